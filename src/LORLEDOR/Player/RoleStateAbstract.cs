/*
 * Base for role states: it keeps the owning manager and provides no-op OnEnter, OnUpdate,
 * OnFixedUpdate and OnLeave hooks that subclasses override, calling the base version first as the
 * shown states do.
 */
using UnityEngine;

namespace Multiverse.LORLEDOR.Player
{
    public abstract class RoleStateAbstract
    {
        public RoleStateAbstract(RoleFSMManager roleFSMMgr)
        {
            CurrRoleFSMMgr = roleFSMMgr;
        }

        public RoleFSMManager CurrRoleFSMMgr
        {
            get;
            private set;
        }

        public AnimatorStateInfo CurrRoleAnimatorStateInfo
        {
            get;
            set;
        }

        //进入执行
        public virtual void OnEnter()
        {
        }

        //帧刷新
        public virtual void OnUpdate()
        {
        }

        //固定时间间隔刷新
        public virtual void OnFixedUpdate()
        {
        }

        //离开执行
        public virtual void OnLeave()
        {
        }
    }
}
