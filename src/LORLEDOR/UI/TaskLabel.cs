/*
 * Holds a text control and public fields for one task's name, caption, progress, completion and
 * reward. Init and RemoveTask take the (object, TaskEventArgs) handler shape.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.UI;

namespace Multiverse.LORLEDOR.UI {
	public class TaskLabel : MonoBehaviour {
		/// <summary>
		/// 任务内容空间
		/// </summary>
		[SerializeField]
		private Text m_taskContent;
		public Task m_task;
		public string m_taskName;
		public string m_taskCaption;
		public string m_taskProcess;
		public string m_isTaskFinish;
		public string m_taskReward;
		private bool m_isFinish;

		private void Start()
		{
			
		}

		public void Init(object sender, TaskEventArgs e)
		{
			
		}

		public void RemoveTask(object sender, TaskEventArgs _e)
		{
			
		}
	}
}
