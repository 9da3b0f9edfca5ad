/*
 * Runs two scripted boss cutscenes. Each one takes control from the player and the camera, moves
 * the camera with DOTween, and hands control back in the last completion callback.
 * ActionBossOneCloseDoor finds a wooden door near the trigger. Walk then pushes the player forward
 * for about one second, pans to the door or the trigger, puts a metal wall there, and pans back.
 * ActionBossAppear pans to the Hierarch, plays its effect and sound, pans back and starts the boss
 * fight. The door and player fields carry state between these steps, so each entry point sets them
 * before its callbacks read them.
 */
namespace Multiverse.LORLEDOR
{
    using System.Collections;
    using DG.Tweening;
    using UI;
    using UnityEngine;

    public class ActionManager : MonoSingleton<ActionManager>
    {

        /// <summary>
        /// Cached once in Awake, so a main camera swapped in later is not picked up.
        /// </summary>
        private Camera camera;


        /// <summary>
        /// Set by GetNearbyDoor and read by both Walk and CloseBossDoor. Null means no door was
        /// found, and the trigger position is used instead.
        /// </summary>
        private Obj_Base_Door door;

        private Transform player;

        private void Awake()
        {
            camera = Camera.main;
        }

        public void ActionBossOneCloseDoor(Vector3 _triggerPosition)
        {
            player = UIManager.Instance.m_player;
            // This must run before Walk starts, because Walk chooses the pan target from the door
            // field.
            GetNearbyDoor(_triggerPosition);

            // OutOfControl(false) takes control away; in this path it is given back only in Walk's
            // final tween callback.
            UIManager.Instance.m_playerController.OutOfControl(false);
            // Input stays locked (m_canControl), but the freeze is lifted so that Walk moves the player in.
            UIManager.Instance.m_playerController.CurrRoleFSMMgr.ChangeToNormal();

            StartCoroutine(Walk(1, _triggerPosition));

        }


        private Hierarch hierarch;
        public void ActionBossAppear(Vector3 _triggerPosition)
        {
            player = UIManager.Instance.m_player;
            // Clears any leftover move direction so the player stops for the cutscene.
            UIManager.Instance.m_playerController.m_moveDir = Vector2.zero;
            hierarch = FindObjectOfType<Hierarch>();

            UIManager.Instance.m_playerController.OutOfControl(false);
            CameraBehaviour.Instance.OutOfControl(false);

            Sequence sequence = DOTween.Sequence();
            // Only x and z follow the Hierarch; the camera keeps its height. The move takes 4
            // seconds.
            Tweener tweener = camera.transform.DOMove(new Vector3(hierarch.transform.position.x, camera.transform.position.y, hierarch.transform.position.z), 4);
            sequence.Append(tweener);

            sequence.onComplete = delegate
            {
                FXManager.Instance.CreateFX("BossAppear", hierarch.transform.position, hierarch.transform);

                AudioManager.Instance.PlaySound("HierarchAppear");

                // The player's position is read when this callback runs, not when the cutscene
                // starts.
                Tweener closeTweener = camera.transform.DOMove(new Vector3(player.transform.position.x, camera.transform.position.y, player.transform.position.z), 3);
                closeTweener.onComplete = delegate
                {
                    Debug.Log("give back control");
                    UIManager.Instance.m_playerController.OutOfControl(true);
                    CameraBehaviour.Instance.OutOfControl(true);

                    UIManager.Instance.m_playerAndBossInfoUI.StartBossFight("教主", "Hierarch");

                    FindObjectOfType<Hierarch>().GetComponent<Hierarch>().StartBehavior();

                    AudioManager.Instance.PlaySoundLoop("BOSSBGM");
                };
            };
        }


        public IEnumerator Walk(float walkTime, Vector3 _triggerPosition)
        {
            float totalTime = 0;


            // totalTime grows after each yield, and the loop runs while it is at most walkTime. At
            // 60 fps with walkTime 1, that is about 61 frames of pushing.
            while (totalTime <= walkTime)
            {
                UIManager.Instance.m_playerController.ScriptControlMove(Vector2.up * 0.2f);

                yield return null;
                totalTime += Time.deltaTime;
            }


            // Camera control is taken away only after the walk, just before the tween starts
            // moving the camera.
            CameraBehaviour.Instance.OutOfControl(false);
            UIManager.Instance.m_playerController.m_moveDir = Vector2.zero;
            UIManager.Instance.m_playerController.CurrRoleFSMMgr.ChangeRoleState(RoleState.Idle);

 
            Tweener tweener;
            

            // Unity's null check is used, so a destroyed door also falls back to the trigger
            // position.
            if (null != door)
            {
                tweener =
                camera.transform.DOMove(
                    new Vector3(door.transform.position.x, camera.transform.position.y, door.transform.position.z), 3);
            }
            else
            {
                tweener =
                camera.transform.DOMove(
                    new Vector3(_triggerPosition.x, camera.transform.position.y, _triggerPosition.z), 3);
            }

            // The wall appears only when the camera reaches the door. The camera then pans back to
            // the player over 3 seconds.
            tweener.onComplete = delegate
            {

                //关门

                CloseBossDoor(_triggerPosition);
                
                Debug.Log("playerpos" + new Vector3(player.transform.position.x, camera.transform.position.y, player.transform.position.z).ToString());
                
                Tweener tweener1 =
                camera.transform.DOMove(
                    new Vector3(player.transform.position.x, camera.transform.position.y, player.transform.position.z),
                    3);

                tweener1.onComplete = delegate
                {
                    Debug.Log("give back control");
                    // The only place in the door cutscene where player and camera control are
                    // given back.
                    UIManager.Instance.m_playerController.OutOfControl(true);
                    CameraBehaviour.Instance.OutOfControl(true);
                };
            };
        }


        /// <summary>
        /// Probes one unit forward, back, left and right of the trigger, in that order, and stops
        /// at the first wooden door found. If none is hit, door stays null.
        /// </summary>
        private void GetNearbyDoor(Vector3 _triggerPosition)
        {
            //射线检测门
            door = ObjectManager.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_triggerPosition + Vector3.forward, "Multiverse.LORLEDOR.Obj_WoodenDoor") as Obj_Base_Door;
            if (null == door)
            {
                door = ObjectManager.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_triggerPosition + Vector3.back, "Multiverse.LORLEDOR.Obj_WoodenDoor") as Obj_Base_Door;
            }
            else
                return;
            if (null == door)
            {
                door = ObjectManager.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_triggerPosition + Vector3.left, "Multiverse.LORLEDOR.Obj_WoodenDoor") as Obj_Base_Door;
            }
            else
                return;
            if (null == door)
            {
                door = ObjectManager.Instance.GetObjectByLocateRay_FivePointSamplingDetection(_triggerPosition + Vector3.right, "Multiverse.LORLEDOR.Obj_WoodenDoor") as Obj_Base_Door;
            }
            else
                return;
        }

        private void CloseBossDoor(Vector3 _triggerPosition)
        {
            Debug.Log("dadadadad");
            if (null != door)
            {
                // The metal wall is created at the door's position and drawn with sorting order
                // 1000; the door is removed after that.
                LORLEDOR_Object tmpWall = ObjectManager.Instance.GenerateStaticObjectAndGet(SpriteType.MetalWallHalf_Wall_MetalWall_Horizontal.ToString(), door.transform.position, false);
                tmpWall.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                ObjectManager.Instance.RemoveStaticObject(door);
            }
            else
            {
                // With no door found, the wall goes 1.5 units along negative z from the trigger.
                LORLEDOR_Object tmpWall = ObjectManager.Instance.GenerateStaticObjectAndGet(SpriteType.MetalWallHalf_Wall_MetalWall_Horizontal.ToString(), _triggerPosition - new Vector3(0, 0, 1.5f), false);
                tmpWall.GetComponent<SpriteRenderer>().sortingOrder = 1000;
            }

        }


    }
}
