using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Targets
{
    /// <summary>
    /// Target selection rules, each true when the target passes.
    /// </summary>
    public static class TargetSelectHelper
    {
        public static bool IsMatch(ExcludeType exclude, LogicRole caster, LogicRole target)
        {
            switch (exclude)
            {
                case ExcludeType.Dead:
                    return !target.AbilitySystem.IsOwnerDead;
            }
            return true;
        }

        /// <summary>
        /// Sides are factions: an enemy is a role of another faction, so the caster is never its
        /// own enemy.
        /// </summary>
        public static bool IsMatch(TeamType team, LogicRole caster, LogicRole target)
        {
            bool sameFaction = caster.Session.Faction == target.Session.Faction;
            switch (team)
            {
                case TeamType.Friend:
                    return sameFaction;
                case TeamType.Enemy:
                    return !sameFaction;
            }
            return true;
        }
    }
}
