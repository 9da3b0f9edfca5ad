/*
 * Debug-console cheat handler. DealWithCustomCheatCode splits a typed command into words and
 * checks the first word against a whitelist of method names. It then looks that public method up
 * by reflection and invokes it with the remaining words as string arguments. Each cheat method
 * passes its effect on as a Unity SendMessage to the GameObject of Common.Instance, which is
 * cached in Start, so commands need Start to have run first. The parameterless methods tagged with
 * DebuggerCheat are not in the whitelist, so typed codes cannot reach them.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Multiverse.LORLEDOR;
using System.Reflection;
using System;

namespace Multiverse.Tools.Debugger
{
    /// <summary>
    /// 调试器作弊功能扩展
    /// </summary>
    public class DebuggerCheatExtension : MonoBehaviour
    {
        private Common CommonInstance;
        private GameObject CommonGameobject;
        /// <summary>
        /// Whitelist of command words; matching here and in GetMethod is case-sensitive, so
        /// "addmoney" is rejected.
        /// </summary>
        private HashSet<string> m_codePrefix;

        /// <summary>
        /// 构造
        /// </summary>
        public DebuggerCheatExtension()
        {
            m_codePrefix = new HashSet<string>();
            m_codePrefix.Add("Addmoney");
            m_codePrefix.Add("Addhp");
        }

        void Start()
        {
            CommonInstance = Common.Instance;
            CommonGameobject = CommonInstance.gameObject;
        }

        /// <summary>
        /// 尝试达成作弊码
        /// </summary>
        public void DealWithCustomCheatCode(string code)
        {
            code = code.Trim();
            // After Trim, an empty or all-space input splits to a single empty string, which the
            // check below catches; "Addmoney   50" splits to ["Addmoney", "50"].
            string[] codeSplit = Regex.Split(code, "\\s+");

            var len = codeSplit.Length;
            if ((len <= 0) || (codeSplit[0] == string.Empty))
            {
                return;
            }

            if (!m_codePrefix.Contains(codeSplit[0]))
            {
                Log.Info("No Such Code");
                return;
            }

            // Resolves the public method with exactly the command's name; the private AddMoney and
            // AddHp differ in case and are not matched.
            MethodInfo method = typeof(DebuggerCheatExtension).GetMethod(codeSplit[0]);
            // The word count must equal the parameter count plus one for the name: for "Addmoney
            // 50", len is 2 and Addmoney has 1 parameter, so it passes.
            if (len != method.GetParameters().Length + 1)
            {
                Log.Info("Wrong Code, Reason: Number of Parameters");
                return;
            }

            string[] codeParam = new string[len - 1];
            for (int i = 0; i < len - 1; ++i)
            {
                codeParam[i] = codeSplit[i + 1];
            }

            // The success message is logged before the call, so it appears even when the method
            // then ignores an unparsable number.
            Log.Info("Apply Code: [" + code + "] Successful.");

            method.Invoke(this, codeParam);
        }

        public void Addmoney(string num)
        {
            int n;
            // Text that is non-numeric or outside the int range is dropped silently; a valid
            // number is sent to every AddMoney receiver on the Common object.
            if (int.TryParse(num, out n))
            {
                CommonGameobject.SendMessage("AddMoney", n);
            }
        }

        public void Addhp(string num)
        {
            int n;
            if (int.TryParse(num, out n))
            {
                CommonGameobject.SendMessage("AddHp", n);
            }
        }

        /// <summary>
        /// 锁血
        /// </summary>
        [DebuggerCheat("锁血")]
        public void LockHp()
        {
            CommonGameobject.SendMessage("LockHp");
        }

        /// <summary>
        /// 解锁血
        /// </summary>
        [DebuggerCheat("放血")]
        public void UnLockHp()
        {
            CommonGameobject.SendMessage("UnLockHp");
        }

        /// <summary>
        /// 随机奖励
        /// </summary>
        [DebuggerCheat("随机奖励")]
        public void RandomReward()
        {
            CommonGameobject.SendMessage("RandomReward");
        }

        /// <summary>
        /// 增加
        /// </summary>
        [DebuggerCheat("加100钱")]
        private void AddMoney()
        {
            // Fixed amount of 100, unlike Addmoney, which takes the amount from the typed command.
            CommonGameobject.SendMessage("AddMoney", 100);
        }

        /// <summary>
        /// 增加血
        /// </summary>
        [DebuggerCheat("加20血")]
        private void AddHp()
        {
            CommonGameobject.SendMessage("AddHp", 20);
        }
    }
}
