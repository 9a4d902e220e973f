using System;

using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Modifiers;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Configs
{
    /// <summary>
    /// 驱动器配置
    /// </summary>
    public class ModifierCfg: NamedCfg
    {
        /// <summary>
        /// The name is handed to the base config. ModifierHolder groups and replaces modifiers by
        /// this name, so two configs with the same name share one group.
        /// </summary>
        public ModifierCfg(string name): base(name)
        {
        }

        /// <summary>
        /// 驱动器特性
        /// </summary>
        public ModifierAttribyteType Attribute { get; set; }

        /// <summary>
        /// 驱动器原认行为
        /// </summary>
        public ModifierBehavior Behavior { get; set; }

        /// <summary>
        /// 驱动器持续时间
        /// </summary>
        public Fix Duration { get; set; }

        /// <summary>
        /// 是否被动技能
        /// </summary>
        public bool Passive { get; set; }  

        /// <summary>
        /// 检测执行间隔
        /// </summary>
        public Fix? ThinkInterval { get; set; }

        /// <summary>
        /// 被移除的时候是否撤销应用效果
        /// </summary>
        public bool UnapplyWhenRemove { get; set; }
    }
}
