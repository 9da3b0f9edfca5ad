/*
 * Holds the role still: entering zeroes the body's velocity and the other hooks add nothing, so
 * the body stays stopped until another state sets velocity.
 */
namespace Multiverse.LORLEDOR.Player
{
    using UnityEngine;

    /// <summary>
    /// 角色处于减速状态下
    /// </summary>
    public class MoveStateFreeze : MoveStateAbstract
    {
        public MoveStateFreeze(RoleFSMManager roleFSMMgr)
            : base(roleFSMMgr)
        { }

        /// <summary>
        /// Only the freeze-type overload is overridden, so entering through another overload leaves
        /// velocity unchanged.
        /// </summary>
        public override void OnEnter(FreezeType _freezeType)
        {
            base.OnEnter();
            CurrRoleFSMMgr.CurrRoleCtrl.Rigidbody.velocity = Vector3.zero;

        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnLeave()
        {
            base.OnLeave();
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}
