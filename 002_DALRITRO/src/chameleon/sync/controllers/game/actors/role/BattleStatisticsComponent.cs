/*
 * Keeps per-role battle counters: deaths, kills split by the cost property of the last hitting
 * ability, and per-type counts of user operations. The constructor subscribes to the owner's
 * ability-system unit-death event; the handler updates the dead unit's statistics and those of the
 * caster behind the last hit. The counters feed compact dot-separated dumps and an XOR content
 * hash.
 */
using DALRITRO.Sync.Controllers.Logic;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using DALRITRO.AbilitySystem.Properties;
using System.Text;
using System.Collections.Generic;
using DALRITRO.AbilitySystem.Events;

using DALRITRO.AbilitySystem.Configs;

using chameleon.sync.controllers.game.actors.role;

namespace chameleon.sync.controllers.game.actors.role
{
    public class BattleStatisticsComponent : ILogicComponent, IContentVarifiable, ISyncLogicProcessor
    {
        public BattleStatisticsComponent(LogicRole owner)
        {
            Owner = owner;
            Owner.AbilitySystem.Events.OnUnitDead += Events_OnUnitDead;
        }

        public LogicRole Owner
        {
            get;
            private set;
        }

        public int DeathCount
        {
            get;
            private set;
        }

        public int AttKillCount
        {
            get;
            private set;
        }

        public int SkillKillCount { get; private set; }

        /// <summary>
        /// Keyed by operation type; the sorted order fixes the order of values in
        /// OperationShortDump.
        /// </summary>
        SortedDictionary<int, int> mOperationCounters = new SortedDictionary<int, int>();
        /// <summary>
        /// SortedDictionary.Add throws if the type is already registered; each type starts at zero.
        /// </summary>
        public void RegisterUserOperation(int opType)
        {
            mOperationCounters.Add(opType, 0);
        }
        /// <summary>
        /// Types that were never registered are ignored rather than added.
        /// </summary>
        public void RecordUserOperationIncrease(int type)
        {
            if (mOperationCounters.ContainsKey(type))
            {
                mOperationCounters[type]++;
            }
        }

        /// <summary>
        /// Counters are reached through each role's Statistician, so the roles updated need not be
        /// this component's owner.
        /// </summary>
        private void Events_OnUnitDead(LogicRole unit)
        {
            if (unit == null)
            {
                return;
            }

            unit.Statistician.DeathCount++;

            if (unit.AbilitySystem.LastHitterAbility == null)
            {
                return;
            }

            AbilityCfg lastHitterSkill = unit.AbilitySystem.LastHitterAbility.Config;

            // A Mana-cost ability counts as an attack kill and a Power-cost ability as a skill
            // kill; any other cost property, or no last hitting ability, leaves kill counts
            // unchanged while the death is still counted.
            switch (lastHitterSkill.CostTargetPropery)
            {
                case PropertyKey.Mana:
                    {
                        unit.AbilitySystem.LastHitterAbility.Caster.Statistician.AttKillCount++;
                    }
                    break;

                case PropertyKey.Power:
                    {
                        unit.AbilitySystem.LastHitterAbility.Caster.Statistician.SkillKillCount++;
                    }
                    break;
            }
        }

        public void TickLogicFrame(SyncLogicContext context)
        {
        }

        /// <summary>
        /// Attack kills, skill kills and deaths in that order, e.g. "3.1.2" for three attack kills,
        /// one skill kill and two deaths.
        /// </summary>
        public string KDShortDump()
        {
            return string.Format("{0}.{1}.{2}", AttKillCount, SkillKillCount, DeathCount);
        }

        /// <summary>
        /// Values in ascending type order, joined by dots, e.g. types 1 and 5 with counts 4 and 0
        /// give "4.0"; with no registered types the result is an empty string.
        /// </summary>
        public string OperationShortDump()
        {
            bool first = true;
            StringBuilder strBuilder = new StringBuilder();

            foreach (KeyValuePair<int, int> pair in mOperationCounters)
            {
                if (first)
                {
                    strBuilder.Append(pair.Value);
                    first = false;
                }
                else
                {
                    strBuilder.AppendFormat(".{0}", pair.Value);
                }
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// int.GetHashCode returns the value itself, so the hash is the XOR of the three counts,
        /// e.g. 2 deaths, 1 attack kill and 0 skill kills give 2 ^ 1 ^ 0 = 3. Operation counters
        /// are not included.
        /// </summary>
        public int GetContentHashCode()
        {
            int hash = 0;

            hash ^= DeathCount.GetHashCode();

            hash ^= AttKillCount.GetHashCode();
            hash ^= SkillKillCount.GetHashCode();

            return hash;
        }
    }
}
