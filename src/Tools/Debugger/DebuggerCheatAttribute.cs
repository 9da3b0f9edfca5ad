/*
 * Attribute that tags a cheat method with a read-only description, set once through the
 * constructor and read back through the Description property.
 */
using System;

namespace Multiverse.Tools.Debugger
{
    /// <summary>
    /// 调试器作弊方法
    /// </summary>
    public class DebuggerCheatAttribute : Attribute
    {
        protected string description;

        /// <summary>
        /// 构造
        /// </summary>
        public DebuggerCheatAttribute(string Descrition_in)
        {
            // Stored as given, with no check for null or empty text.
            this.description = Descrition_in;
        }

        /// <summary>
        /// 作弊方法描述
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }
        }

    }
}
