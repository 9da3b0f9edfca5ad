/*
 * Opens and closes a task panel by tweening its vertical scale between 0 and 1; m_isExpand decides
 * which way the next click goes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR {
	public class TaskGroup : MonoBehaviour{

		[SerializeField]
		private Image m_taskGroup;
		private bool m_isExpand;

		private void Start()
		{
			m_taskGroup.rectTransform.localScale = new Vector3(1, 0, 1);
		}

		/// <summary>
		/// 执行点击任务按钮事件
		/// </summary>
		public void DoClickTaskButton()
		{
			if (!m_isExpand)
				Expand();
			else
				Close();
		}

		/// <summary>
		/// 展开标签
		/// </summary>
		private void Expand()
		{
			m_isExpand = true;
			// Clicks on the panel are enabled only after the opening tween completes but disabled
			// at once on closing, so a panel in motion never takes input.
			m_taskGroup.rectTransform.DOScaleY(1, 0.15f).SetUpdate(true).SetEase(Ease.Linear).onComplete = delegate()
            {
                m_taskGroup.raycastTarget = true;
            };
		}

		/// <summary>
		/// 收起标签
		/// </summary>
		private void Close()
		{
			m_isExpand = false;
			m_taskGroup.rectTransform.DOScaleY(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
			m_taskGroup.raycastTarget = false;
		}
	}
}
