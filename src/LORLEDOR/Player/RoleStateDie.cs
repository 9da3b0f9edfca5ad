/*
 * Handles death: it clears the charged-attack flag, jumps the animator to Hold, tells the UI,
 * plays the die animation and freezes the player as Immovability; leaving restores normal
 * movement.
 */
using UnityEngine;
using DG.Tweening;
using Multiverse.LORLEDOR.UI;

namespace Multiverse.LORLEDOR.Player
{
    public class RoleStateDie : RoleStateAbstract
    {

        public RoleStateDie(RoleFSMManager roleFSMMgr) : base(roleFSMMgr)
        {
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CurrRoleFSMMgr.CurrRoleCtrl.isChargeComplete = false;
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.GetAnimator().Play("Hold");
            //UI死亡方式
            MonoSingleton<UIManager>.Instance.TriggerEvent(UIEvent.Die, new object[0]);
            CurrRoleFSMMgr.CurrRoleCtrl.AnimationController.SetAnimation(AnimationType.Die, 0);
            // The result is ignored, so a refused freeze leaves movement as it was.
            CurrRoleFSMMgr.ChangeToFreeze(FreezeType.Immovability);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnLeave()
        {
            base.OnLeave();
            CurrRoleFSMMgr.ChangeToNormal();
        }
    }
}
