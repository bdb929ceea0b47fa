/*
 * Holds EnumAliasAttribute, which lets an enum field carry display text that is read back through
 * Alias.
 */
using System;

namespace DravoVel.Framework.Helper
{
    public static class EnumHelper
    {
        /// <summary>
        /// 枚举值的别名（显示文字）
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class EnumAliasAttribute : Attribute
        {
            public string Alias { get; }

            public EnumAliasAttribute(string alias)
            {
                Alias = alias;
            }
        }
    }
}
