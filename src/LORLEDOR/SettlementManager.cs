/*
 * Counts what the player does during a level and builds the end-of-level summary text. On Start it
 * registers five named events with EventManager and attaches a handler to each, so raising
 * "KillNPC", "Break", "FinishTask", "ReceiveDamage" or "ReceiveGold" raises the matching per-level
 * counter. InitLevel adds the finished level's counts into running totals and then zeroes them.
 * SettlementResult shows each level count beside the total plus that level, and Init wipes both
 * sets for a new game.
 */
using System.Collections;
using UnityEngine;
using Multiverse.LORLEDOR;

namespace Multiverse.LORLEDOR
{
    public class SettlementManager : MonoSingleton<SettlementManager>
    {
        private int m_killNum;  //玩家杀死怪物数量
        private int m_breakNum;  //玩家破坏场景物体
        private int m_receiveDamage;  //玩家受伤次数
        private int m_taskNum;    //玩家完成任务数量
        private int m_goldNum;  //玩家金币数量
        private int m_currencyNum;  //玩家破坏场景物体获得的额外货币数量

        private string m_currentMap;  //记录前一关
        //总额度
        private int m_totalKill;
        private int m_totalBreak;
        private int m_totalReceiveDamage;
        private int m_totalTaskNum;
        private int m_totalGoldNum;
        private int m_totalCurrencyNum;

        private void Start()
        {
            // Each name is registered with AddEvent before a listener is attached. The strings
            // must match exactly the ones the raising code uses.
            EventManager.Instance.AddEvent("Break");
            EventManager.Instance.AddEvent("KillNPC");
            EventManager.Instance.AddEvent("ReceiveDamage");
            EventManager.Instance.AddEvent("FinishTask");
            EventManager.Instance.AddEvent("ReceiveGold");

            EventManager.Instance.AddEventListener("Break", BreakInGame);
            EventManager.Instance.AddEventListener("KillNPC", KillInGame);
            EventManager.Instance.AddEventListener("ReceiveDamage", ReceiveDamage);
            EventManager.Instance.AddEventListener("FinishTask", FinishTask);
            EventManager.Instance.AddEventListener("ReceiveGold", ReceiveGold);

        }
        
        //游戏开始时调用该方法
        public void InitLevel(string _levelName)
        {
            // Totals absorb the last level's counts before the reset below, so this order matters.
            // For example, 3 kills in level one and 4 in level two leave m_totalKill at 3 during
            // level two.
            CaculateTotalDate();
            m_killNum = 0;
            m_breakNum = 0;
            m_receiveDamage = 0;
            m_taskNum = 0;
            m_goldNum = 0;
            m_currencyNum = 0;

            m_currentMap = _levelName;
        }

        //初始化
        public void Init()
        {
            m_killNum = 0;
            m_breakNum = 0;
            m_receiveDamage = 0;
            m_taskNum = 0;
            m_goldNum = 0;
            m_currencyNum = 0;
            m_currentMap = null;
            m_totalKill = 0;
            m_totalBreak = 0;
            m_totalReceiveDamage = 0;
            m_totalTaskNum = 0;
            m_totalGoldNum = 0;
            m_totalCurrencyNum = 0;
}
        //结算方法
        public string SettlementResult()
        {
            // Totals do not yet include the level in progress, so the game-wide figure is computed
            // as total plus level. With the example above the kill line reads 4 | 7.
            return "当前关卡 | 本次游戏\n"
                + "杀敌数：  " + m_killNum.ToString() + " | " + (m_totalKill + m_killNum).ToString()
                + "\n场景破坏: " + m_breakNum.ToString() + " | " + (m_totalBreak + m_breakNum).ToString()
                + "\n承受伤害：" + m_receiveDamage.ToString() + " | " + (m_totalReceiveDamage + m_receiveDamage).ToString()
                + "\n完成任务：" + m_taskNum.ToString()  + " | " + (m_totalTaskNum + m_taskNum).ToString()
                + "\n拾取金币：" + m_goldNum.ToString() + " | " + (m_totalGoldNum + m_goldNum).ToString()
                + "\n";
        }

        //初始化每场游戏的总数据
        private void CaculateTotalDate()
        {
            m_totalKill += m_killNum;
            m_totalBreak += m_breakNum;
            m_totalReceiveDamage += m_receiveDamage;
            m_totalTaskNum += m_taskNum;
            m_totalGoldNum += m_goldNum;
            m_totalCurrencyNum += m_currencyNum;
        }

        //以下为相关方法
        private void KillInGame(System.Collections.Hashtable _args)
        {
            m_killNum += 1;
        }

        private void ReceiveGold(System.Collections.Hashtable _args)
        {
            // The Hashtable must hold a boxed int under "GoldAmount". Unboxing throws if the key
            // is missing or holds another numeric type, such as a float.
            m_goldNum += (int)_args["GoldAmount"];
        }

        private void FinishTask(System.Collections.Hashtable _args)
        {
            m_taskNum += 1;
        }

        private void ReceiveDamage(System.Collections.Hashtable _args)
        {
            // Adds the damage amount from "DamageAmount", not one per hit, with the same boxed-int
            // requirement as gold.
            m_receiveDamage += (int)_args["DamageAmount"];
        }

        private void BreakInGame(System.Collections.Hashtable _args)
        {
            m_breakNum += 1;
        }
    }
}
