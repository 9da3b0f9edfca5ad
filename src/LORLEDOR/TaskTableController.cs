/*
 * Lays out task entries as a vertical list inside a scrollable content panel, keyed by task id.
 * Awake records the content's original size, and takes the item height and first slot position
 * from the main task template. Each entry is placed a whole number of item heights below the first
 * slot. Main and Boss tasks use the main template and all other tasks use the reward template. The
 * content grows to fit whenever the entries would overflow its original height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR
{
    public class TaskTableController : MonoBehaviour
    {
        public GameObject content;
        public Vector2 contentSize;
        public float itemHeight;
        public Vector3 itemLocalPos;

        public Dictionary<string, TaskItem> dictionary = new Dictionary<string, TaskItem>();

        public GameObject m_mainTaskItem;
        public GameObject m_rewardTaskItem;
        

        // Use this for initialization
        void Awake()
        {
            contentSize = content.GetComponent<RectTransform>().sizeDelta;
            itemHeight = m_mainTaskItem.GetComponent<RectTransform>().rect.height;
            itemLocalPos = m_mainTaskItem.transform.localPosition;
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        public void AddItem(Task _task)
        {
            if (_task.TaskType == TaskType.Main || _task.TaskType == TaskType.Boss)
            {
                GameObject mainTaskItem = MonoBehaviour.Instantiate(m_mainTaskItem);
                mainTaskItem.transform.parent = content.transform;
                // The position uses the count before this task is added. With three entries and an
                // item height of 50, the new entry sits 150 units below the first slot.
                mainTaskItem.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - dictionary.Count * itemHeight, 0);
                TaskItem item = mainTaskItem.GetComponent<MainTaskItem>();
                // Dictionary.Add throws ArgumentException if a task with the same Id is already
                // listed.
                dictionary.Add(_task.Id, item);
                item.Init(_task);
            }
            else
            {
                GameObject rewardTaskItem = MonoBehaviour.Instantiate(m_rewardTaskItem);
                rewardTaskItem.transform.parent = content.transform;
                rewardTaskItem.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - dictionary.Count * itemHeight, 0);
                TaskItem itemreward = rewardTaskItem.GetComponent<RewardTaskItem>();
                dictionary.Add(_task.Id, itemreward);
                itemreward.Init(_task);
            }

            if (contentSize.y <= dictionary.Count * itemHeight)
            {
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, dictionary.Count * itemHeight);
            }
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        public void RemoveItem(Task _task)
        {
            if (dictionary.ContainsKey(_task.Id))
            {
                TaskItem itemToRemove = dictionary[_task.Id];

                dictionary.Remove(_task.Id);

                MonoBehaviour.Destroy(itemToRemove.gameObject);

                int index = 0;
                // The remaining entries are re-stacked from slot 0, in the dictionary's
                // enumeration order, to close the gap.
                foreach (var item in dictionary)
                {
                    item.Value.gameObject.transform.localPosition = new Vector3(itemLocalPos.x, itemLocalPos.y - index * itemHeight, 0);
                    index++;
                }

                if (contentSize.y <= dictionary.Count * itemHeight)
                {
                    content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, dictionary.Count * itemHeight);
                }
                else
                {
                    // Once the entries fit again, the content shrinks back to the size recorded in
                    // Awake.
                    content.GetComponent<RectTransform>().sizeDelta = contentSize;
                }
            }
        }

        /// <summary>
        /// 删除所有任务
        /// </summary>
        public void RemoveItem()
        {
            foreach (var item in dictionary)
            {
                // The content size is left unchanged after clearing.
                MonoBehaviour.Destroy(item.Value.gameObject);
            }
            dictionary.Clear();
        }
    }
}
