/*
 * Base for movement states run by a RoleFSMManager. Each state keeps the manager it was built with
 * and overrides only the enter, update, physics and leave hooks it needs; every hook does nothing
 * by default.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    public abstract class MoveStateAbstract
    {
        public MoveStateAbstract(RoleFSMManager roleFSMMgr)
        {
            CurrRoleFSMMgr = roleFSMMgr;
        }

        /// <summary>
        /// 当前Role状态机管理器
        /// </summary>
        public RoleFSMManager CurrRoleFSMMgr { get; private set; }

        /// <summary>
        /// 进入是调用
        /// </summary>
        public virtual void OnEnter()
        { }

        /// <summary>
        /// These extra entry overloads let a state receive a direction flag or a freeze type, and a
        /// state reacts only to the overload it overrides.
        /// </summary>
        public virtual void OnEnter(bool _canChangeDir)
        {

        }

        public virtual void OnEnter(FreezeType _freezeType)
        {

        }

        /// <summary>
        /// 更新是调用
        /// </summary>
        public virtual void OnUpdate()
        { }

        /// <summary>
        /// 物理更新调用
        /// </summary>
        public virtual void OnFixedUpdate()
        { }

        /// <summary>
        /// 离开时调用
        /// </summary>
        public virtual void OnLeave()
        { }
    }
}
