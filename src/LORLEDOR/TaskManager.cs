/*
 * Keeps the player's current tasks. Start parses the task XML from Resources and registers the
 * "Clearance" event. After that, the GetRandom methods pick a random child of a scene's Main, Boss
 * or Reward node, build a Task for it and key it by type, scene and child index. Main and Boss
 * tasks also get a row in UIManager's task table, while reward tasks are stored only here.
 * FinishTask pays out and dispatches "Clearance" and "FinishTask", CancelTask drops a task from
 * both table and dictionary, and the Distribute methods wipe everything before drawing exactly one
 * new task.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class TaskManager : MonoSingleton<TaskManager>, IDistributor
    {
        //读取归属权xml文件的字符串
        private string m_taskXml;
        public  XmlDocument xmlDoc;

        public Dictionary<string, Task> m_taskDictionary = new Dictionary<string, Task>();  //任务列表<任务ID，对应任务>
        public List<Map.TaskTarget> m_targetList = new List<Map.TaskTarget>(); //目标列表
        /// <summary>
        /// Always reports "Clearance", the same event name that RegisterDistributor adds and
        /// FinishTask dispatches. Assignments are ignored.
        /// </summary>
        public string m_eventType
        {
            get
            {
                return "Clearance";
            }
            set
            {
            }
        }

        void Awake () 
		{
			
		}
		/// <summary>
		/// xmlDoc is built here, so the GetRandom methods need this Start to have run first.
		/// </summary>
		void Start () 
		{	
			//读取xml文件
            m_taskXml = Resources.Load(MonoSingleton<Common>.Instance.taskXmlPath).ToString();  //将xml读到字符串
            xmlDoc = new XmlDocument();  //申明一个实例
            xmlDoc.LoadXml(m_taskXml); //将xml的内容加载到xml的实例当中

            RegisterDistributor();
		}
		/// <summary>
		/// Clears tasks, targets and the on-screen task rows together, so the three stay in step.
		/// </summary>
		public void Init()
		{
			m_taskDictionary.Clear ();
			m_targetList.Clear ();
            MonoSingleton<UI.UIManager>.Instance.m_taskTable.RemoveItem();
		}
        
        /// <summary>
        /// 通过sceneID获得初始任务列表
        /// </summary>
        /// <param name="_sceneID"></param>
        public bool GetRandomMainTask(int _sceneID)
        {
            // The XPath selects the Scene element under /Tasks/Main whose ID attribute equals the
            // scene number. A missing scene returns false and leaves all state untouched.
            XmlNode xn = xmlDoc.SelectSingleNode("/Tasks/Main/Scene[@ID = '" + _sceneID.ToString() + "']");
            if (xn == null)
            {
                return false;
            }
            // Random.Range with int bounds excludes the upper bound, so a scene with 3 children
            // yields 0, 1 or 2. That index is passed on to Task.
            int childNum=UnityEngine.Random.Range(0,xn.ChildNodes.Count);            

			// For scene 1 and child 2 the key is "Main12". Drawing the same child again counts as
			// a duplicate and returns false.
			string id = "Main"+_sceneID.ToString ()+childNum.ToString ();
            if (!m_taskDictionary.ContainsKey(id))
            {
                Task task = new Task(childNum, _sceneID, TaskType.Main);
				MonoSingleton<UI.UIManager> .Instance.m_taskTable.AddItem(task);
				m_taskDictionary.Add (id, task);
			}
            else
            {
                Debug.Log("重复的任务");
                return false;
            }
            return true;
        }

        public bool GetRandomBossTask(int _sceneID)
        {
			// Same flow as GetRandomMainTask, but under /Tasks/Boss and with keys prefixed "Boss".
			XmlNode xn = xmlDoc.SelectSingleNode("/Tasks/Boss/Scene[@ID = '" + _sceneID.ToString() + "']");
            if (xn == null)
            {
                return false;
            }
            int childNum=UnityEngine.Random.Range(0,xn.ChildNodes.Count);            

			string id = "Boss"+_sceneID.ToString ()+childNum.ToString ();
			if (!m_taskDictionary.ContainsKey(id))
			{
				Task task = new Task(childNum, _sceneID, TaskType.Boss);
				MonoSingleton<UI.UIManager> .Instance.m_taskTable.AddItem(task);
				m_taskDictionary.Add (id, task);
			}
			else
			{
                Debug.Log("重复的任务");
				return false;
			}
			return true;
        }

        public bool GetRandomRewardTask(int _sceneID)
        {
            XmlNode xn = xmlDoc.SelectSingleNode("/Tasks/Reward/Scene[@ID = '" + _sceneID.ToString() + "']");
            if (xn == null)
            {
                return false;
            }
            int childNum = UnityEngine.Random.Range(0, xn.ChildNodes.Count);

            string id = "Reward" + _sceneID.ToString() + childNum.ToString();
            if (!m_taskDictionary.ContainsKey(id))
            {
                // Unlike the Main and Boss versions, a reward task is stored without a task table
                // row.
                Task task = new Task(childNum, _sceneID, TaskType.Reward);
                m_taskDictionary.Add(id, task);
            }
            else
            {
                Debug.Log("重复的任务");
                return false;
            }
            return true;
        }

		/// <summary>
		/// 完成任务
		/// </summary>
		/// <param name="_task">任务</param>
		public void FinishTask(Task _task)
		{
			// Only Main and Boss tasks are finished here; other types fall through with no effect.
			// _task.Id must already be a key of m_taskDictionary.
			if (m_taskDictionary [_task.Id].TaskType.Equals(TaskType.Main) || m_taskDictionary[_task.Id].TaskType.Equals(TaskType.Boss))
            {
                //gold放到rewardID后
                MonoSingleton<DropManager>.Instance.RewardItemByName(_task.m_rewardID[0]);
                //通关事件通知
                MonoSingleton<EventManager>.Instance.DispatchEvent("Clearance", null);
                
					// Removal comes after the Clearance dispatch, so Clearance listeners can still
					// find the task through FindTaskByTaskID.
					m_taskDictionary.Remove (_task.Id);
					
                    MonoSingleton<EventManager>.Instance.DispatchEvent("FinishTask", null);
                }			

        }



		/// <summary>
		/// 取消任务
		/// </summary>
		/// <param name="_task">任务</param>
		public void CancelTask(Task _task)
		{
			// Unknown IDs are ignored. Otherwise the row leaves the task table before the entry
			// leaves the dictionary.
			if (m_taskDictionary.ContainsKey (_task.Id)) 
			{
				MonoSingleton<UI.UIManager> .Instance.m_taskTable.RemoveItem(_task);
				m_taskDictionary.Remove (_task.Id);		
			}
		}

        public void RegisterDistributor()
        {
            MonoSingleton<EventManager>.Instance.AddEvent("Clearance");
        }

        public void RemoveDistributor()
        {
            MonoSingleton<EventManager>.Instance.RemoveEvent("Clearance");
        }

        public void DistributeMainTask()
        {
            // Rows, targets and tasks are cleared first, so inside the loop a draw fails only when
            // the chosen scene has no matching node.
            MonoSingleton<UI.UIManager>.Instance.m_taskTable.RemoveItem();
            m_targetList.Clear();
            m_taskDictionary.Clear();
            bool taskAdded;
            do
            {
                // Range(0, 2) yields scene 0 or 1, and each failed draw retries with a fresh pick.
                int mapId = UnityEngine.Random.Range(0, 2);
                taskAdded = GetRandomMainTask(mapId);

            } while (!taskAdded);
        }

        /// <summary>
        /// 发布任务
        /// </summary>
        public void DistributeBossFightTask()
        {
            MonoSingleton<UI.UIManager>.Instance.m_taskTable.RemoveItem();
            m_targetList.Clear();
            m_taskDictionary.Clear();
            bool taskAdded;
            do
            {
                // The boss task is always drawn from scene 1.
                taskAdded = GetRandomBossTask(1);

            } while (!taskAdded);
            taskAdded = false;

        }

        public Task FindTaskByTaskID(string _taskID)
        {
            // A missing ID logs an error and returns null, so callers must handle null.
            if (m_taskDictionary.ContainsKey(_taskID))
            {
                return m_taskDictionary[_taskID];
            }
            else
            {
                Debug.LogError("未找到任务" + _taskID);
                return null;
            }
        }

    }
}
