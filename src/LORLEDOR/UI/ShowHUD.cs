/*
 * Pooled floating HUD text with two modes. ShowHUDText sets text and colour, moves the label up to
 * a local y of 300 and fades it to 0.6 alpha over the given duration, then resets its position and
 * despawns it. ShowHUDDialog ties the label to a world transform that LateUpdate follows on
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ez.Pooly;

namespace Multiverse.LORLEDOR.UI {
	public class ShowHUD : MonoBehaviour {
		[SerializeField]
		private Text m_text;
		private Transform m_parentTr;
		[SerializeField]
		private float m_positionSmoothing;

		public void LateUpdate()
		{
			if (m_parentTr)
				transform.position = Vector3.Lerp(transform.position, Camera.main.WorldToScreenPoint(m_parentTr.position), m_positionSmoothing * Time.deltaTime);
			// First sibling is drawn first, so the label sits behind the other children of its
			// parent.
			transform.SetAsFirstSibling();
		}

		public void ShowHUDText(string _content, float _duration, Color _textColor)
		{
			m_text.text = _content;
			m_text.color = _textColor;

			m_text.rectTransform.DOLocalMoveY(300, _duration).SetUpdate(false).SetEase(Ease.Linear);
			m_text.DOFade(0.6f, _duration).SetUpdate(false).SetEase(Ease.Linear).onComplete = delegate()
            {
                m_text.rectTransform.localPosition = Vector3.zero;
                Pooly.Despawn(transform);
            };
		}

		public void ShowHUDDialog(Transform _tr, string _content, float _duration = -1)
		{
			m_parentTr = _tr;
			m_text.text = _content;
			// With the default duration of -1, or with 0, no fade is scheduled and the dialog
			// stays until despawned elsewhere.
			if (_duration > 0)
			{
				m_text.DOFade(0.6f, _duration).SetUpdate(false).SetEase(Ease.Linear).onComplete = delegate()
				{
					Pooly.Despawn(transform);
				};
			}
		}

		private void OnSpawned() {
				m_text.CrossFadeAlpha(1f, 0, true);
        }
	}
}
