/*
 * Stops the player by sending a zero Move vector through the UI manager and clearing the dragging
 * flag on the touch area held in inArea.
 */
namespace Multiverse.LORLEDOR
{
    using UnityEngine;

    public class CloseMove : MonoBehaviour
    {
        [SerializeField]
        private GameObject inArea;

        /// <summary>
        /// 停止行进
        /// </summary>
        public void ClosePlayerMove()
        {
            MonoSingleton<UI.UIManager>.Instance.TriggerEvent(UI.UIEvent.Move, Vector2.zero);

            inArea.GetComponent<UI.MoveTouchArea>().m_isDragging = false;
        }
    }
}
