namespace DALRITRO.AbilitySystem.Properties
{
    /// <summary>
    /// The numeric properties of a role. Regen values are per second; scales are factors (0.3 is
    /// 30%).
    /// </summary>
    public enum PropertyKey
    {
        Health,
        MinHealth,
        MaxHealth,
        HealthRegen,
        HealthRegenFaction,
        HealthRegenFactionBonusScale,
        HealthRegenFactionPunishmentScale,

        Mana,
        MinMana,
        MaxMana,
        ManaRegen,
        ManaRegenFaction,
        ManaRegenFactionBonusScale,
        ManaRegenFactionPunishmentScale,
        /// <summary>
        /// The cost of the last cast refused for want of mana.
        /// </summary>
        LowManaThreshold,

        Power,
        MinPower,
        MaxPower,
        PowerRegen,
        PowerRegenFaction,
        PowerRegenFactionBonusScale,
        PowerRegenFactionPunishmentScale,

        MoveSpeed,
        MinMoveSpeed,
        MaxMoveSpeed,
        /// <summary>
        /// The factor the ground under the role puts on its speed, set every frame.
        /// </summary>
        MoveSpeedFactionScale,
        MoveSpeedFactionBonusScale,
        MoveSpeedFactionPunishmentScale,

        ArmorAttackBonus,
        ArmorTrickPowerCostBonus,
        /// <summary>
        /// Logic time of the last hurt.
        /// </summary>
        LastHurtTime,
        /// <summary>
        /// Ground tiles the role has painted.
        /// </summary>
        Score,
    }
}
