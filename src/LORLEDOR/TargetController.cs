/*
 * Tracks the current land's goal, shows its progress and offers the return-to-ship button once the
 * goal is met. SetTargetController picks the goal by scene type, sets up the tips text and
 * widgets, and subscribes handlers to EventManager events. The handlers raise a shared progress
 * counter and call CanClearance when the goal is reached, which unsubscribes them and shows a
 * message. OnClick_ReturnShip undoes the per-land widgets, clears the scene and the map node, and
 * loads the start scene.
 */
namespace Multiverse.LORLEDOR
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Multiverse.LORLEDOR.Map;
    using Multiverse.LORLEDOR.UI;

    public class TargetController : MonoSingleton<TargetController>
    {
        [SerializeField]
        private Text m_targetTips;

        [SerializeField]
        private GameObject m_returnShipButtom;

        [SerializeField]
        private GameObject m_energyCollection;

        [SerializeField]
        private Transform m_currentEnergy;

        /// <summary>
        /// Energy needed to finish a battle land; each kill adds 3 and each box adds 1.
        /// </summary>
        float m_energyForReturnShip = 10;

        [SerializeField]
        Transform m_taskButton;

        /// <summary>
        /// 目标进度
        /// </summary>
        int m_targetFinishDegree;

        /// <summary>
        /// Scene type chosen by SetTargetController. CanClearance and ResetTargetWindow use it to
        /// know which listeners and widgets belong to the current land.
        /// </summary>
        SceneType m_currentSceneType;

        public TargetController()
        {
        }

        public void Start()
        {
            if (null == m_returnShipButtom)
            {
                Debug.LogError("@@");
            }

            // Registers the FinishTask event name with EventManager so it exists for the listener
            // that SetTargetController adds.
            MonoSingleton<EventManager>.Instance.AddEvent("FinishTask");
        }

        public void Init()
        {
            m_targetTips.gameObject.SetActive(false);

            m_returnShipButtom.SetActive(false);

            m_energyCollection.SetActive(false);

            m_taskButton.gameObject.SetActive(false);
        }

        public void SetTargetController(SceneType _sceneType)
        {
            m_currentSceneType = _sceneType;
            switch (m_currentSceneType)
            {
                // Event land: progress starts at 0 of the map's main task count, for example 0 /
                // 3.
                case SceneType.EventLand:
                    m_returnShipButtom.SetActive(false);
                    m_targetTips.gameObject.SetActive(true);
                    m_taskButton.gameObject.SetActive(true);
                    m_targetFinishDegree = 0;
                    m_targetTips.text = "主线任务：" + m_targetFinishDegree + " / " + MonoSingleton<MapManagement>.Instance.m_mainTasksCount;
                    MonoSingleton<EventManager>.Instance.AddEventListener("FinishTask", FinishTask);
                    break;
                // Battle land: the energy bar starts empty by scaling its x to 0, and both kills
                // and broken objects fill it.
                case SceneType.BattleLand:
                    m_returnShipButtom.SetActive(false);
                    m_targetTips.gameObject.SetActive(true);
                    m_energyCollection.SetActive(true);
                    m_targetFinishDegree = 0;
                    m_targetTips.text = "已收集能量：";
                    m_currentEnergy.localScale = new Vector3(0, 1, 1);
                    MonoSingleton<EventManager>.Instance.AddEventListener("KillNPC", CollectEnergyByKillNPC);
                    MonoSingleton<EventManager>.Instance.AddEventListener("Break", CollectEnergyByBreakObject);
                    break;
                case SceneType.EndLand:
                    m_returnShipButtom.SetActive(false);
                    m_targetTips.gameObject.SetActive(true);
                    m_targetTips.text = "击杀BOSS： 0 / 1";
                    MonoSingleton<EventManager>.Instance.AddEventListener("KillHierarch", KillBoss);
                    break;
                // Any other scene type has no goal, so the return button shows at once.
                default:
                    m_returnShipButtom.SetActive(true);
                    break;
            }
        }

        public void OnClick_ReturnShip()
        {
            // Widget cleanup runs first, while the old scene type is still known, because
            // ResetTargetWindow then sets it to None.
            ResetTargetWindow();

            MonoSingleton<UIManager>.Instance.m_playerController.m_playerInteract.ClearAllInteractObj();

            m_targetTips.gameObject.SetActive(false);

            m_returnShipButtom.SetActive(false);

            MonoSingleton<MapManagement>.Instance.CleanScene();

            MonoSingleton<Map.Map>.Instance.ExitNode();

            // In Unity a non-additive LoadScene completes on the next frame, so the closing and
            // panel push below still run in this frame.
            SceneManager.LoadScene("Start_Scene");

            MonoSingleton<UIManager>.Instance.CloseDragViewArea();

            MonoSingleton<UIManager>.Instance.CloseMinimap();

            MonoSingleton<UIController>.Instance.PushUIPanel("MapUI");
        }

        void ResetTargetWindow()
        {
            switch (m_currentSceneType)
            {
                case SceneType.EventLand:
                    MonoSingleton<TaskManager>.Instance.Init();
                    m_taskButton.gameObject.SetActive(false);
                    break;
                case SceneType.BattleLand:
                    m_energyCollection.SetActive(false);
                    break;
                case SceneType.EndLand:

                    break;
                default:
                    break;
            }
            // Resetting to None makes a later CanClearance skip all listener removal.
            m_currentSceneType = SceneType.None;
        }

        void FinishTask(Hashtable _args)
        {
            m_targetFinishDegree++;

            // Reaching the main task count calls CanClearance. With a count of 3, the third call
            // shows 3 / 3 and clears the land, and a count of 0 clears it on the first call.
            if (m_targetFinishDegree >= MonoSingleton<MapManagement>.Instance.m_mainTasksCount)
            {
                m_targetTips.text = "主线任务：" + m_targetFinishDegree + " / " + MonoSingleton<MapManagement>.Instance.m_mainTasksCount;
                CanClearance();
            }
            else
            {
                m_targetTips.text = "主线任务：" + m_targetFinishDegree + " / " + MonoSingleton<MapManagement>.Instance.m_mainTasksCount;
            }
        }

        void CollectEnergyByKillNPC(Hashtable _args)
        {
            // Each kill adds 3 points toward 10: three kills give 9 and a bar 0.9 wide, and a
            // fourth gives 12 and fills the bar.
            m_targetFinishDegree += 3;
            if (m_targetFinishDegree >= m_energyForReturnShip)
            {
                m_currentEnergy.localScale = new Vector3(1, 1, 1);
                m_targetTips.text = "能量充满";
                CanClearance();
            }
            else
            { 
                // The count is cast to float (the target already is one) so the ratio is
                // fractional, for example 3 / 10 gives 0.3.
                m_currentEnergy.localScale = new Vector3((float)m_targetFinishDegree / m_energyForReturnShip, 1, 1);
            }
        }

        void CollectEnergyByBreakObject(Hashtable _args)
        {
            // Only breaks whose arguments carry ObjectType equal to "Box" count, and null
            // arguments or other types are ignored. The sources add up, so three kills and one box
            // reach exactly 10.
            if ((_args != null) && (_args.Contains("ObjectType")) && (_args["ObjectType"].Equals("Box")))
            {
                m_targetFinishDegree += 1;
                if (m_targetFinishDegree >= m_energyForReturnShip)
                {
                    m_currentEnergy.localScale = new Vector3(1, 1, 1);
                    m_targetTips.text = "能量充满";
                    CanClearance();
                }
                else
                {
                    m_currentEnergy.localScale = new Vector3((float)m_targetFinishDegree / m_energyForReturnShip, 1, 1);
                }
            }
        }

        void KillBoss(Hashtable _args)
        {
            // Killing the boss completes the end land in one step and marks the run as finished.
            m_targetTips.text = "击杀BOSS： 1 / 1";
            CanClearance(true);
        }

        /// <summary>
        /// Unsubscribes the current land's handlers so later events no longer move progress, and
        /// resets the task counter on an event land. When _isEnd is true, which comes only from the
        /// boss kill, just a congratulation message shows. Otherwise a next-stage message shows and
        /// the return button appears.
        /// </summary>
        void CanClearance(bool _isEnd = false)
        {
            switch (m_currentSceneType)
            {
                case SceneType.EventLand:
                    MonoSingleton<EventManager>.Instance.RemoveEventListener("FinishTask", FinishTask);
                    m_targetFinishDegree = 0;
                    break;
                case SceneType.BattleLand:
                    MonoSingleton<EventManager>.Instance.RemoveEventListener("KillNPC", CollectEnergyByKillNPC);
                    MonoSingleton<EventManager>.Instance.RemoveEventListener("Break", CollectEnergyByBreakObject);
                    break;
                case SceneType.EndLand:
                    MonoSingleton<EventManager>.Instance.RemoveEventListener("KillHierarch", KillBoss);
                    break;
                default:
                    break;
            }
            if (_isEnd)
            {
                MonoSingleton<UIManager>.Instance.SetText("恭喜你通关了", 3);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.SetText("可前往下一关", 2);
                m_returnShipButtom.SetActive(true);
            }
        }
    }
}
