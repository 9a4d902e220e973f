using System;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// Traits of a modifier config.
    /// </summary>
    [Flags]
    public enum ModifierAttribyteType
    {
        None = 0,
        /// <summary>
        /// Several modifiers of one name stack; without it a new one replaces the old.
        /// </summary>
        Multiple = 1 << 0,
    }
}
