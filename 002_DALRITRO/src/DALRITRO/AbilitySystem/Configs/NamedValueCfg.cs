/*
 * Holds a named configuration whose only data is a LevelBasedFix value created with each instance
 * and exposed through a read-only property. A static Empty instance is built once under a fixed
 * name.
 */
using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Exceptions;
using DALRITRO.AbilitySystem.Helper;

namespace DALRITRO.AbilitySystem.Configs
{
    /// <summary>
    /// 命名变量配置
    /// </summary>
    public class NamedValueCfg: NamedCfg
    {
        public static readonly NamedValueCfg Empty = new NamedValueCfg("_Empty_");

        public NamedValueCfg(string name): base(name)
        {
        }

        /// <summary>
        /// 存储的变量
        /// </summary>
        private LevelBasedFix mValue = new LevelBasedFix();
        public LevelBasedFix Content
        {
            get { return mValue; }
        }
    }
}
