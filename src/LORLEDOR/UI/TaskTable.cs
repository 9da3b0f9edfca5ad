/*
 * Lays out one UI row per task inside a scrolling content object. Rows are instantiated from a
 * Main/Boss template or a reward template, stacked downward by row height from the template's
 * position, and tracked by task ID. The content area grows when the rows outgrow its original size
 * and shrinks back after removals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR.UI
{
    //任务列表
    public class TaskTable : MonoBehaviour
    {
        //页面游戏物体
        public GameObject content;
        //列表框大小
        public Vector2 contentSize;
        //列表每条高度
        public float itemHeight;
        //列表初始位置，每个位置都是基于初始位置计算出来的
        public Vector3 itemLocalPos;
        //任务实例化对象，一般任务
        public GameObject m_mainTaskItem;
        //任务实例化对象，与npc交互任务
        public GameObject m_rewardTaskItem;
        public Dictionary<string, TaskItem> dictionary = new Dictionary<string, TaskItem>();

        void Awake()
        {
            //获得任务列表大小
            contentSize = content.GetComponent<RectTransform>().sizeDelta;
            // Row height and first-row position both come from the main template, so rows from
            // both templates are spaced by the main template's height.
            itemHeight = m_mainTaskItem.GetComponent<RectTransform>().rect.height;
            itemLocalPos = m_mainTaskItem.transform.localPosition;
        }

        /// <summary>
        /// 任务列表添加一般任务
        /// </summary>
        /// <param name="_task">任务类</param>
        public void AddItem(Task _task)
        {
            //一般任务包括主线任务和Boss任务
            if (_task.TaskType == TaskType.Main || _task.TaskType == TaskType.Boss)
            {  
                //进度条实例化
                GameObject itemEntity = Instantiate(m_mainTaskItem);
                itemEntity.transform.parent = content.transform;
                // The position uses the count before the add, so the new row goes below the
                // others: start y 0, height 80 and two existing rows give y -160.
                itemEntity.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - dictionary.Count * itemHeight, 0);
                //获取对象
                TaskItem taskitem = itemEntity.GetComponent<MainTaskItem>();
                // Add throws if the task ID is already shown, before Init runs.
                dictionary.Add(_task.Id, taskitem);
                //初始化对象
                taskitem.Init(_task);
            }

            //增加奖励任务            
            else
            {
                //进度条实例化
                GameObject itemEntity = Instantiate(m_rewardTaskItem);
                itemEntity.transform.parent = content.transform;
                itemEntity.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - dictionary.Count * itemHeight, 0);
                //获取对象
                TaskItem taskitem = itemEntity.GetComponent<RewardTaskItem>();
                dictionary.Add(_task.Id, taskitem);
                //初始化对象
                taskitem.Init(_task);
            }

            //根据条数进行调整表格，超过高度就拉伸区域
            if (contentSize.y <= dictionary.Count * itemHeight)
            {
                // With an original height of 300 and rows 80 high, the fourth row gives 320 ≥ 300,
                // so the content grows to 320.
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, dictionary.Count * itemHeight);
            }
        } 

        /// <summary>
        /// 删除Item
        /// </summary>
        /// <param name="_task">任务类</param>
        public void RemoveItem(Task _task)
        {
            if (dictionary.ContainsKey(_task.Id))
            {
                //移除字典元素
                TaskItem ti = dictionary[_task.Id];
                dictionary.Remove(_task.Id);
                //删除物体
                Destroy(ti.gameObject);

                //重置位置
                int i=0;
                // The remaining rows are restacked from the top in the dictionary's enumeration
                // order, closing the gap.
                foreach (var entry in dictionary)
                {
                    entry.Value.gameObject.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - i * itemHeight, 0);
                    i++;
                }

                if (contentSize.y <= dictionary.Count * itemHeight)
                {
                    content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, dictionary.Count * itemHeight);
                }
                else
                {
                    // Once the rows fit the original size, the content goes back to that size
                    // rather than shrinking further.
                    content.GetComponent<RectTransform>().sizeDelta = contentSize;
                }
            }
        }

        public void RemoveItem()
        {
            // Used by TaskManager to wipe the table before new tasks are drawn.
            foreach (var entry in dictionary)
            {
                    Destroy(entry.Value.gameObject);
            }
            dictionary.Clear();
        }

    }
}
