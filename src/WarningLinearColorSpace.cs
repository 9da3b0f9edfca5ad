/*
 * At start, shows warningText only when the active color space is not Linear.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningLinearColorSpace : MonoBehaviour
{
	public Text warningText;
	
	public void Start()
	{
		warningText.enabled = QualitySettings.activeColorSpace != ColorSpace.Linear;
	}
}
