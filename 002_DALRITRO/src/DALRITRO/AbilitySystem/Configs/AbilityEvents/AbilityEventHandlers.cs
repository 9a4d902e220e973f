using DALRITRO.AbilitySystem.Abilities;
using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Configs.AbilityEvents
{
    /// <summary>
    /// The hooks an ability config fills in; Ability calls each one that is set. They are plain
    /// delegate fields, so assigning one replaces the earlier handler.
    /// </summary>
    public class AbilityEventHandlers
    {
        public delegate bool AbilityPhaseStartEventHandler(Ability ability);
        public delegate void AbilityEventHandler(Ability ability);
        public delegate void AbilityFinishEventHandler(Ability ability, bool interrupted);
        public delegate void ProjectileThinkEventHandler(Ability ability, FixVec2 location);
        public delegate void ProjectileHitEventHandler(Ability ability, LogicRole target, FixVec2 location);

        /// <summary>
        /// Returning false refuses the cast.
        /// </summary>
        public AbilityPhaseStartEventHandler OnAbilityPhaseStart;
        public AbilityEventHandler OnAbilityPhaseInterrupted;
        public AbilityEventHandler OnChannelStart;
        public AbilityFinishEventHandler OnChannelFinish;
        public AbilityEventHandler OnSpellStart;
        public AbilityFinishEventHandler OnSpellFinish;
        public AbilityFinishEventHandler OnAbilityFinish;
        public ProjectileThinkEventHandler OnProjectileThink;
        public ProjectileHitEventHandler OnProjectileHit;
    }
}
