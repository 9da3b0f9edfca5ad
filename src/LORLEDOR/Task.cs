/*
 * Builds one quest from an XML node chosen by type, scene and index, fills its name, icon,
 * description, conditions and rewards, and registers its targets with TaskManager. Each condition
 * ID becomes an EventManager event with Check as listener, so progress arrives as hashtables
 * carrying a task ID and a TaskEventArgs. Check adds the amount to matching conditions and updates
 * the attached TaskItem. It then decides completion by the And or Or relationship read from the
 * XML and hands the task to TaskManager.FinishTask. TaskCondition holds one counter and its goal,
 * and TaskEventArgs carries a task ID, a condition ID and a signed amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Multiverse.LORLEDOR;
using Multiverse.LORLEDOR.UI;
using Multiverse.LORLEDOR.Map;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 任务类
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Optional UI entry; every use is guarded, so a task without one still progresses and
        /// finishes.
        /// </summary>
        public TaskItem m_taskItem;
        private string m_id;                           //任务id
        private TaskType m_taskType;                   //任务类型
        private string m_name;                         //任务名
        private string m_icon;                         //任务ICON路径
        private string m_description;                  //任务描述
        private Transform m_talkNpc;                 // 对话NPC
        private TaskProgess m_taskProgess;             // 任务进度
        private List<string> m_conditionName = new List<string>();//任务条件名字
        /// <summary>
        /// Under And this holds one entry; under Or it holds one per condition, and index i pairs
        /// with condition i.
        /// </summary>
        public List<string> m_rewardID = new List<string>();    //玩家任务结束时得到的任务奖励列表
        public List<string> m_talkContent = new List<string>(); //玩家完成跟NPC任务结束时的对话
        public List<LORLEDOR_Object> m_targetList = new List<LORLEDOR_Object>();  //NPC_dispatch事件任务需要完成的任务目标队列
        public List<TaskCondition> taskConditions = new List<TaskCondition>();
        public List<TaskCondition> failConditions = new List<TaskCondition>();
        /// <summary>
        /// Holds the relationship text from the XML, compared against the names of
        /// ConditionRelationship.And and Or; with any other value Check never completes the task.
        /// </summary>
        public string conditionsRelationship;
        public LORLEDOR_Object m_taskPublisher;
        public string m_sceneID;
        public string m_taskID;
        /// <summary>
        /// Only the Main, Reward and Boss types load data; any other type leaves Id, name and
        /// conditions unset.
        /// </summary>
        public Task(int _id, int _sceneId, TaskType _taskType)
        {
            m_sceneID = _sceneId.ToString();
            m_taskID = _id.ToString();
            TaskType = _taskType;
            if (TaskType == TaskType.Main)
            {
                InitMainTask(_id, _sceneId);
            }
            else if (TaskType == TaskType.Reward)
            {
                InitRewardTask(_id, _sceneId);
            }
            else if (TaskType == TaskType.Boss)
            {
                InitBossTask(_id, _sceneId);
            }
        }
        public string Id
        {
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }
        }
        public TaskType TaskType
        {
            get
            {
                return m_taskType;
            }

            set
            {
                m_taskType = value;
            }
        }
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
            }
        }
        public string Icon
        {
            get
            {
                return m_icon;
            }

            set
            {
                m_icon = value;
            }
        }
        public string Description
        {
            get
            {
                return m_description;
            }

            set
            {
                m_description = value;
            }
        }
        public Transform TalkNpc
        {
            get
            {
                return m_talkNpc;
            }

            set
            {
                m_talkNpc = value;
            }
        }
        public TaskProgess TaskProgess
        {
            get
            {
                return m_taskProgess;
            }
            set
            {
                m_taskProgess = value;
            }
        }


        /// <summary>
        /// 主线任务加载
        /// </summary>
        private void InitMainTask(int _id, int _sceneId)
        {
            // The two numbers are joined without a separator, so scene 2 and index 13 give
            // Main213; Check matches events against this string.
            Id = "Main" + _sceneId.ToString() + _id.ToString();
            // SelectSingleNode returns null when no Scene has that ID, and the ChildNodes access
            // that follows then throws.
            XmlNode sceneNode = TaskManager.Instance.xmlDoc.SelectSingleNode("/Tasks/Main/Scene[@ID = '" + _sceneId.ToString() + "']");
            // _id is a zero-based child position, not an attribute; the XmlNodeList indexer yields
            // null past the end, which the check below catches.
            XmlNode _taskNode = sceneNode.ChildNodes[_id];
            if (_taskNode != null)
            {
                InitTask(_taskNode);
            }
            else
                Debug.LogError("读取xml文件失败");
        }

        /// <summary>
        /// Boss任务加载
        /// </summary>
        private void InitBossTask(int _id, int _sceneId)
        {
            Id = "Boss" + _sceneId.ToString() + _id.ToString();
            // Same lookup as for main tasks, under the Boss branch of the document.
            XmlNode sceneNode = TaskManager.Instance.xmlDoc.SelectSingleNode("/Tasks/Boss/Scene[@ID = '" + _sceneId.ToString() + "']");
            XmlNode _taskNode = sceneNode.ChildNodes[_id];
            if (_taskNode != null)
            {
                InitTask(_taskNode);
            }
            else
                Debug.LogError("读取xml文件失败");
        }

        /// <summary>
        /// 奖励任务加载
        /// </summary>
        private void InitRewardTask(int _id, int _sceneId)
        {
            Id = "Reward" + _sceneId.ToString() + _id.ToString();
            XmlNode sceneNode = TaskManager.Instance.xmlDoc.SelectSingleNode("/Tasks/Reward/Scene[@ID = '" + _sceneId.ToString() + "']");
            XmlNode _taskNode = sceneNode.ChildNodes[_id];
            if (_taskNode != null)
            {
                // The publisher attribute of the first child names the dispatching NPC's target,
                // registered before the task's own conditions.
                string npcDispatchNPCPath = ((XmlAttribute)_taskNode.ChildNodes[0].Attributes.GetNamedItem("publisher")).Value;
                // Registered as an in-room NPC_Dispatch target with count and amount both 1.
                TaskTarget npcDispatchTarget = new TaskTarget(Id, npcDispatchNPCPath, TaskTargetType.NPC_Dispatch, true, 1, 1);
                MonoSingleton<TaskManager>.Instance.m_targetList.Add(npcDispatchTarget);

                InitTask(_taskNode);
            }
            else
                Debug.LogError("读取xml文件失败");
        }

        /// <summary>
        /// 读取task节点
        /// </summary>
        private void InitTask(XmlNode _taskNode)
        {
            // Expected layout: child 0 carries taskName and iconID, child 1 caption, child 2 the
            // relationship and one element per condition, and child 3 the rewards. A missing
            // attribute makes GetNamedItem return null, and reading Value then throws.
            Name = ((XmlAttribute)_taskNode.ChildNodes[0].Attributes.GetNamedItem("taskName")).Value;
            Icon = ((XmlAttribute)_taskNode.ChildNodes[0].Attributes.GetNamedItem("iconID")).Value;
            Description = ((XmlAttribute)_taskNode.ChildNodes[1].Attributes.GetNamedItem("caption")).Value;
            string _type = ((XmlAttribute)_taskNode.ChildNodes[2].Attributes.GetNamedItem("type")).Value;

            //读取任务点连接形式
            conditionsRelationship = ((XmlAttribute)_taskNode.ChildNodes[2].Attributes.GetNamedItem("relationship")).Value;
            XmlNodeList _conditionsNode = _taskNode.ChildNodes[2].ChildNodes;
            for (int i = 0; i < _conditionsNode.Count; i++)
            {
                string target = ((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("target")).Value;
                // int.Parse throws a FormatException on non-numeric text.
                int amount = int.Parse(((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("amount")).Value);
                // The literal text null means the condition has no map target, so only its counter
                // is created.
                if (target != "null")
                {
                    int targetCount = int.Parse(((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("targetNumber")).Value);
                    string _objType = ((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("targetType")).Value;
                    string _inRoomStr = ((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("inRoom")).Value;
                    bool _isInRoom = GetBoolByString(_inRoomStr);
                    TaskTargetType t = GetTargetTypeByString(_objType);
                    TaskTarget obj = new TaskTarget(Id, target, t, _isInRoom, targetCount, amount);
                    MonoSingleton<TaskManager>.Instance.m_targetList.Add(obj);
                }
                string conditionName = ((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("conditionName")).Value;
                // Every condition starts at 0 and needs its amount to finish.
                TaskCondition taskCondition = new TaskCondition(conditionName, ((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("conditionID")).Value, 0, amount);
                taskConditions.Add(taskCondition);
                // AddEvent comes before AddEventListener so the listener has an event to attach
                // to; tasks using the same condition ID share the event, and Check filters by task
                // ID.
                MonoSingleton<EventManager>.Instance.AddEvent(((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("conditionID")).Value);
                MonoSingleton<EventManager>.Instance.AddEventListener(((XmlAttribute)_conditionsNode[i].Attributes.GetNamedItem("conditionID")).Value, Check);
            }
            // And expects a single rewardID and talk; Or expects rewardID0, talk0, rewardID1 and
            // so on, one pair per condition.
            if (conditionsRelationship == ConditionRelationship.And.ToString())
            {
                m_rewardID.Add(((XmlAttribute)_taskNode.ChildNodes[3].Attributes.GetNamedItem("rewardID")).Value);
                m_talkContent.Add(((XmlAttribute)_taskNode.ChildNodes[3].Attributes.GetNamedItem("talk")).Value);
            }
            else if (conditionsRelationship == ConditionRelationship.Or.ToString())
            {
                for (int i = 0; i < _conditionsNode.Count; i++)
                {
                    m_rewardID.Add(((XmlAttribute)_taskNode.ChildNodes[3].Attributes.GetNamedItem("rewardID" + i.ToString())).Value);
                    m_talkContent.Add(((XmlAttribute)_taskNode.ChildNodes[3].Attributes.GetNamedItem("talk" + i.ToString())).Value);
                }
            }
        }

        private void Check(Hashtable _args)
        {
            // Other tasks may listen on the same condition ID, so events addressed to a different
            // Id are ignored.
            string taskIDDispatch = (string)_args["TaskID"];

            if (taskIDDispatch != Id)
                return;

            TaskEventArgs _e = (TaskEventArgs)_args["TaskEventArgs"];

            //检查任务的条件是否完成
            for (int i = 0; i < taskConditions.Count; i++)
            {
                TaskCondition _condition = taskConditions[i];
                // A finished condition takes no further amounts.
                if (_condition.m_conditionID == _e.id && _condition.isFinish == false)
                {
                    // Amounts may be negative. Example: target 3 and current 2 with +1 reach 3 and
                    // finish, while current 1 with -5 would drop to -4 and is clamped to 0.
                    _condition.m_currAmount += _e.amount;
                    if (_condition.m_currAmount < 0)
                        _condition.m_currAmount = 0;

                    if (_condition.m_currAmount >= _condition.m_targetAmount)
                    {
                        _condition.isFinish = true;
                        // Once a condition is finished, this task stops listening to that
                        // condition's event.
                        MonoSingleton<EventManager>.Instance.RemoveEventListener(_condition.m_conditionID, Check);
                    }
                    else
                    {
                        _condition.isFinish = false;
                    }
                    if (m_taskItem)
                        m_taskItem.Modify();

                }
                else
                {
                    continue;
                }
            }
            // Completion is checked after every event addressed to this task, even one that
            // matched no condition.
            if (conditionsRelationship == ConditionRelationship.And.ToString())
            {
                for (int i = 0; i < taskConditions.Count; i++)
                {
                    // Any unfinished condition sends Finish(false) to the item and returns,
                    // leaving the remaining listeners in place.
                    if (taskConditions[i].isFinish == false)
                    {
                        if (m_taskItem)
                            m_taskItem.Finish(false, this);
                        return;
                    }
                }

                //执行完成
                if (m_taskItem)
                {
                    // The item is told of completion before its reward ID is set, and under And
                    // the first reward is used.
                    m_taskItem.Finish(true, this);
                    if (m_taskItem is RewardTaskItem)
                    {
                        (m_taskItem as RewardTaskItem).m_rewardID = m_rewardID[0];
                    }
                }
                // FinishTask runs whether or not a TaskItem is attached.
                MonoSingleton<TaskManager>.Instance.FinishTask(this);

            }
            else if (conditionsRelationship == ConditionRelationship.Or.ToString())
            {
                for (int i = 0; i < taskConditions.Count; i++)
                {
                    // The finished condition with the lowest index wins and picks reward i; under
                    // Or nothing is reported while no condition is finished.
                    if (taskConditions[i].isFinish == true)
                    {
                        //执行完成
                        if (m_taskItem)
                        {
                            m_taskItem.Finish(true, this, i);
                            if (m_taskItem is RewardTaskItem)
                            {
                                (m_taskItem as RewardTaskItem).m_rewardID = m_rewardID[i];
                            }
                        }
                        MonoSingleton<TaskManager>.Instance.FinishTask(this);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 通过string取到TaskTargetType
        /// </summary>
        private TaskTargetType GetTargetTypeByString(string _name)
        {
            // Enum.Parse is case-sensitive here and throws an ArgumentException for a name that is
            // not a TaskTargetType member.
            return (TaskTargetType)System.Enum.Parse(typeof(TaskTargetType), _name);
        }
        /// <summary>
        /// 通过string取到bool，用来读取XML文件
        /// </summary>
        private bool GetBoolByString(string _name)
        {
            // Only the exact lowercase text true gives true; True, 1 or anything else gives false.
            if (_name.Equals("true"))
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 任务条件类
    /// </summary>
    public class TaskCondition
    {
        public string m_conditionName;          //任务条件名字
        public string m_conditionID;            //任务条件id
        public int m_currAmount;                //当前条件计数
        public int m_targetAmount;              //完成条件目标次数
        public bool isFinish;                   //条件是否完成
        /// <summary>
        /// The constructor leaves this null.
        /// </summary>
        public string m_rewardID;                 //玩家任务结束时得到的任务奖励
        /// <summary>
        /// isFinish starts false.
        /// </summary>
        public TaskCondition(string _conditionName, string _conditionID, int _currAmount, int _targetAmount)
        {
            m_conditionName = _conditionName;
            m_conditionID = _conditionID;
            m_currAmount = _currAmount;
            m_targetAmount = _targetAmount;
        }
    }

    public class TaskEventArgs : EventArgs
    {
        public string taskID;
        public string id;       //目标id
        public int amount;      //修改数量
        public TaskEventArgs(string _taskID, string _id, int _amount)
        {
            taskID = _taskID;
            id = _id;
            amount = _amount;
        }
        /// <summary>
        /// Leaves taskID null; Check reads the task ID from the hashtable key TaskID, not from this
        /// field.
        /// </summary>
        public TaskEventArgs(string _id, int _amount)
        {
            id = _id;
            amount = _amount;
        }
        /// <summary>
        /// Leaves id null and amount 0.
        /// </summary>
        public TaskEventArgs(string _taskID)
        {
            taskID = _taskID;
        }
    }
}
