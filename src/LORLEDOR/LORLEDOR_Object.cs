/*
 * Base component for placed map objects. It wraps a required SpriteRenderer for the sprite and its
 * sorting order, plus two renderers that mark the object as a task target on the map and minimap.
 * InitTask looks the task up through TaskManager and either registers the object as a reward
 * target or shows the marker sprites. ChangeTemperature is an empty hook that the combustible
 * decorator overrides.
 */
using LumenWorks.Framework.IO.Csv;
using UnityEngine;
using UnityEngine.UI;


namespace Multiverse.LORLEDOR
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class LORLEDOR_Object : MonoBehaviour, ITaskTarget
    {
        private int m_id;
        protected string m_name;

        [SerializeField]
        private SpriteRenderer m_spriteRenderer;

        [SerializeField]
        private SpriteRenderer m_taskSpriteRenderer;

        [SerializeField]
        private SpriteRenderer m_taskMinimapRenderer;

        [HideInInspector]
        public int m_groupId;

        [HideInInspector]
        public short m_referenceCount;

        public string m_spriteName;

        // Task Sprite
        private bool m_isTaskTarget;
        private string m_taskID;

		[HideInInspector]
		public float temperature;

        public Sprite SpriteForUI;

		/// <summary>
		/// Both constructors start the reference count at zero; the named one also stores m_name.
		/// </summary>
		public LORLEDOR_Object()
        {
            m_referenceCount = 0;
        }

        public LORLEDOR_Object(string _name)
        {
            m_name = _name;
            m_referenceCount = 0;
        }

        public string GetName()
        {
            return m_name;
        }


        public bool IsTarget
        {
            get { return m_isTaskTarget; }
            set { m_isTaskTarget = value; }
        }

        public string TaskID
        {
            get { return m_taskID; }
            set { m_taskID = value; }
        }

        public SpriteRenderer TaskSpriteRenderer
        {
            get { return m_taskSpriteRenderer; }
            set { m_taskSpriteRenderer = value; }
        }

        public SpriteRenderer TaskMinimapSpriteRenderer
        {
            get { return m_taskMinimapRenderer; }
            set { m_taskMinimapRenderer = value; }
        }

        public virtual void SetSprite(Sprite _sprite)
        {
            m_spriteRenderer.sprite = _sprite;
        }

        public virtual Sprite GetSprite()
        {
            if (null != m_spriteRenderer.sprite)
            {
                return m_spriteRenderer.sprite;
            }

            Debug.LogError("have not sprite yet" + m_spriteName);
            return null;
        }

        public SpriteRenderer GetSpriteRenderer()
        {
            return m_spriteRenderer;
        }

        public virtual bool HasSprite()
        {
            return m_spriteRenderer.sprite != null;
        }

        /// <summary>
        /// The order is written only once a sprite is assigned; otherwise the call just logs an
        /// error, so set the sprite first.
        /// </summary>
        public virtual void SetSpriteOrderInLayer(int _orderInLayer)
        {
            if (m_spriteRenderer.sprite != null)
            {
                m_spriteRenderer.sortingOrder = _orderInLayer;
            }
            else
            {
                Debug.LogError("have not sprite yet name is " + m_spriteName);
            }
        }

        /// <summary>
        /// Returns -1000 when there is no sprite. BackgroundObjectInfo's ordering and order lookups
        /// then treat the object as having that order.
        /// </summary>
        public virtual int GetSpriteOrderInLayer()
        {
            if (m_spriteRenderer.sprite != null)
            {
                return m_spriteRenderer.sortingOrder;
            }
            else
            {
                Debug.LogError("have not sprite yet");
            }

            return -1000;
        }

        public virtual void InitTask(string _taskID)
        {
            // IsTarget and the id are set before the lookup. A Reward task gets this object added
            // to its target list with no marker shown. Any other task type turns on the marker and
            // loads "Target_Main" and "Target_Main_Minimap" from the "Task" atlas.
            IsTarget = true;
            m_taskID = _taskID;

            Task currTask = MonoSingleton<TaskManager>.Instance.FindTaskByTaskID(_taskID);
            //if task type is Reward then the obj can't has task, when taking reward task will be changed 

            if (currTask.TaskType.Equals(TaskType.Reward))
            {
                currTask.m_targetList.Add(this);
            }
            else
            {
                TaskSpriteRenderer.gameObject.SetActive(true);
                TaskSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Main");
                TaskMinimapSpriteRenderer.sprite = MonoSingleton<SpriteManager>.Instance.GetSpriteByName("Task", "Target_Main_Minimap");
            }
        }

        /// <summary>
        /// Does nothing here. Burning combustibles call it on nearby objects through this base
        /// type, and the combustible decorator overrides it to add heat.
        /// </summary>
        public virtual void ChangeTemperature(float _temp)
        {

        }
    }
}
