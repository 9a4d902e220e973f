using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.AbilitySystem.Base;
using DALRITRO.AbilitySystem.Configs.AbilityEvents;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.AbilitySystem.Configs
{
    /// <summary>
    /// One skill: its times, cost and hooks, each time and cost given per level. A time that is
    /// not set is zero, so that stage passes on its first tick.
    /// </summary>
    public class AbilityCfg : NamedCfg
    {
        private AbilityEventHandlers mEventHandlers = new AbilityEventHandlers();

        public AbilityCfg(string name) : base(name)
        {
            Cooldown = new LevelBasedFix();
            PhaseTime = new LevelBasedFix();
            ChannelTime = new LevelBasedFix();
            SpellTime = new LevelBasedFix();
            Cost = new LevelBasedFix();
            CastRange = new LevelBasedFix();
        }

        public LevelBasedFix Cooldown { get; private set; }
        public LevelBasedFix PhaseTime { get; private set; }
        public LevelBasedFix ChannelTime { get; private set; }
        public LevelBasedFix SpellTime { get; private set; }
        public LevelBasedFix Cost { get; private set; }
        public LevelBasedFix CastRange { get; private set; }

        /// <summary>
        /// The property the cost is paid from (Mana or Power).
        /// </summary>
        public PropertyKey CostTargetPropery { get; set; }

        public AbilityBehavior Behavior { get; set; }

        public AbilityEventHandlers EventHandlers
        {
            get { return mEventHandlers; }
        }

        public Fix GetCooldown(int level)
        {
            return Cooldown.GetByLevel(level);
        }

        public Fix GetPhaseTime(int level)
        {
            return PhaseTime.GetByLevel(level);
        }

        public Fix GetChannelTime(int level)
        {
            return ChannelTime.GetByLevel(level);
        }

        public Fix GetSpellTime(int level)
        {
            return SpellTime.GetByLevel(level);
        }

        public Fix GetCost(int level)
        {
            return Cost.GetByLevel(level);
        }

        public Fix GetCastRange(int level)
        {
            return CastRange.GetByLevel(level);
        }
    }
}
