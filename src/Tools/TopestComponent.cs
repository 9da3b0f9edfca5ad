using UnityEngine;

namespace Multiverse.Tools
{
    /// <summary>
    /// Tool Module 组件基类
    /// </summary>
    public abstract class TopestComponent : MonoBehaviour
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected TopestComponent()
        {
        }

        /// <summary>
        /// Awake调用注册
        /// </summary>
        protected virtual void Awake()
        {
            // Subclasses that override Awake must call base.Awake, or GameEntry can never find the
            // component.
            GameEntry.RegisterComponent(this);
        }

        /// <summary>
        /// OnDestroy调用注销
        /// </summary>
        protected virtual void OnDestroy()
        {
            GameEntry.UnregisterComponent(this);
        }
    }
}
