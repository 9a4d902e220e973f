/*
 * Builds battle player actors. CreatePlayer turns a server user record into a registered player
 * session and a LogicRole. It sets the role's fixed-point position and facing, then fills its
 * ability system's stats from the hero config combined with the user's life, power and attack
 * levels. CreateDummyUser fabricates a user record with default stats and a generated id, sends it
 * through CreatePlayer and tags the session as ally or enemy. CreateRobot adds the robot and
 * input-gathering flags on top of such a dummy.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Battle.Configs.Defines;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;

namespace Assets.Target.App.Game.Battle.Actors
{
    internal class ActorFactory
    {
        private static ActorFactory sInstance;
        public static ActorFactory Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new ActorFactory();
                }
                return sInstance;
            }
        }
        public ActorFactory()
        {
        }

        /// <summary>
        /// The session is flagged, then registered with syncLogic, and only then is the LogicRole
        /// created and given that session. A user who is mine gets Self, a robot gets SelfRobot,
        /// and both gather input; a user with neither gets no flags here.
        /// </summary>
        public LogicRole CreatePlayer(SyncLogic syncLogic, MMO_User user, bool isMyRobot = false)
        {
            GSGamePlayerSession gsGamePlayerSession = new GSGamePlayerSession(user);
            if (user.IsMine)
            {
                gsGamePlayerSession.AddFlag(PlayerSession.Flag.Self);
                gsGamePlayerSession.AddFlag(PlayerSession.Flag.GatherInput);
            }
            if (isMyRobot)
            {
                gsGamePlayerSession.AddFlag(PlayerSession.Flag.SelfRobot);
                gsGamePlayerSession.AddFlag(PlayerSession.Flag.GatherInput);
            }
            syncLogic.AddPlayerSession(gsGamePlayerSession);
            LogicRole logic = syncLogic.CreateLogicObjectByType<LogicRole>();
            logic.Session = gsGamePlayerSession;
            // The server's X and Z ground coordinates become the x and y of a 2D vector before
            // conversion to fixed point, and the converted value is also stored as the ability
            // system's initial position.
            Vector2 position = new Vector2((float)user.getX(), (float)user.getZ());
            logic.Position = FixHelper.ToFix(position);
            logic.AbilitySystem.InitPosition = logic.Position;
            Vector2 forward = new Vector2((float)user.getFwdfacex(), (float)user.getFwdfacez());
            logic.MoveForward = FixHelper.ToFix(forward);
            logic.FaceForward = FixHelper.ToFix(forward);
            logic.AbilitySystem.InitForward = logic.FaceForward;
            // The user's display value serves as the hero id for the name lookup.
            int heroId = (int)user.getDisplay();
            logic.HeroName = HeroConfigManager.Instance.GetHeroNameById(heroId);
            AbilitySystemComponent abilitySystem = logic.AbilitySystem;
            PropertyManager properties = abilitySystem.Properties;
            abilitySystem.ApplyPropertyByValue(PropertyKey.MinMoveSpeed, Fix.Zero);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.MoveSpeed, ValueNames.hero_move_speed.ToString(), 1);
            // Reads the MoveSpeed value applied just above, so it must stay after that step; the
            // maximum is twice the base, e.g. a base of 6 gives 12.
            abilitySystem.ApplyPropertyByValue(PropertyKey.MaxMoveSpeed, properties[PropertyKey.MoveSpeed].Value * Fix.Ratio(2, 1));
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.MoveSpeedFactionBonusScale, ValueNames.hero_faction_speed_bonus_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.MoveSpeedFactionPunishmentScale, ValueNames.hero_faction_speed_punishment_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByValue(PropertyKey.MinHealth, Fix.Zero);
            // Maximum health is the level-1 base plus the growth value at the user's life level,
            // e.g. a base of 1000 and a growth of 250 give 1250, and health starts full at that
            // value.
            Fix fix = abilitySystem.HeroConfig.GetNamedValueByLevel(ValueNames.hero_hp_max.ToString(), 1);
            int lifeLv = user.getLifeLv();
            Fix fix2 = abilitySystem.HeroConfig.GetNamedValueByLevel(ValueNames.hero_hp_grow.ToString(), lifeLv);
            Fix value = fix + fix2;
            abilitySystem.ApplyPropertyByValue(PropertyKey.MaxHealth, value);
            abilitySystem.ApplyPropertyByValue(PropertyKey.Health, value);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.HealthRegen, ValueNames.hero_hp_regen.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.HealthRegenFactionBonusScale, ValueNames.hero_faction_hp_regen_bonus_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.HealthRegenFactionPunishmentScale, ValueNames.hero_faction_hp_regen_punishment_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByValue(PropertyKey.MinMana, Fix.Zero);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.MaxMana, ValueNames.hero_mana_max.ToString(), 1);
            // Mana starts full because current and maximum mana read the same config entry.
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.Mana, ValueNames.hero_mana_max.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.ManaRegen, ValueNames.hero_mana_regen.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.ManaRegenFactionBonusScale, ValueNames.hero_faction_mana_regen_bonus_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.ManaRegenFactionPunishmentScale, ValueNames.hero_faction_mana_regen_punishment_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByValue(PropertyKey.MinPower, Fix.Zero);
            // Maximum power uses the same base-plus-growth sum as health, and the growth part
            // alone also becomes the armor trick power cost bonus; current power starts from its
            // own init entry rather than the maximum.
            Fix fix3 = abilitySystem.HeroConfig.GetNamedValueByLevel(ValueNames.hero_power_max.ToString(), 1);
            int powerLv = user.getPowerLv();
            Fix fix4 = abilitySystem.HeroConfig.GetNamedValueByLevel(ValueNames.hero_power_grow.ToString(), powerLv);
            Fix value2 = fix3 + fix4;
            abilitySystem.ApplyPropertyByValue(PropertyKey.MaxPower, value2);
            abilitySystem.ApplyPropertyByValue(PropertyKey.ArmorTrickPowerCostBonus, fix4);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.Power, ValueNames.hero_power_init.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.PowerRegen, ValueNames.hero_power_regen.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.PowerRegenFactionBonusScale, ValueNames.hero_faction_power_regen_bonus_scale.ToString(), 1);
            abilitySystem.ApplyPropertyByConfigKey(PropertyKey.PowerRegenFactionPunishmentScale, ValueNames.hero_faction_power_regen_punishment_scale.ToString(), 1);
            // The attack growth at the user's attack level becomes the armor attack bonus; apart
            // from the three growth lookups, every config read in this method passes the constant
            // 1.
            int attackLv = user.getAttackLv();
            Fix namedValueByLevel = abilitySystem.HeroConfig.GetNamedValueByLevel(ValueNames.hero_attack_projectile_damage_grow.ToString(), attackLv);
            abilitySystem.ApplyPropertyByValue(PropertyKey.ArmorAttackBonus, namedValueByLevel);
            return logic;
        }

        /// <summary>
        /// Static counter shared by all dummies and incremented before use, so the first dummy gets
        /// id 1 and the next 2.
        /// </summary>
        private static int _DumpUserIDGenerator;
        /// <summary>
        /// Fills a local user record with fixed defaults (avatar 1, life 100, power 0, every level
        /// 1); position.y and forward.y go into the Z components.
        /// </summary>
        public LogicRole CreateDummyUser(SyncLogic syncLogic, string name, bool isMine, bool isEnemy, PlayerDisplay display, Faction faction, Vector2 position, Vector2 forward)
        {
            MMO_User user = new MMO_User();
            user.setAvatar(1);
            user.setDisplay(display);
            user.setFaction(faction);
            user.setX(position.x);
            user.setZ(position.y);
            user.setFwdfacex(forward.x);
            user.setFwdfacez(forward.y);
            user.setLife(100);
            user.setPower(0);
            user.setLifeLv(1);
            user.setPowerLv(1);
            user.setAttackLv(1);
            user.setLifeframe(10);
            user.setScore(0);
            user.setParentid(0);
            user.IsMine = isMine;
            user.DisplayName = name;
            user.setId(_DumpUserIDGenerator += 1);

            // isMyRobot stays false, so only isMine can add Self and GatherInput; the ally or
            // enemy flag is added after the session is registered.
            LogicRole logicRole = CreatePlayer(syncLogic, user);
            if (logicRole != null)
            {

                if (isEnemy)
                    logicRole.Session.AddFlag(PlayerSession.Flag.Enemy);
                else
                    logicRole.Session.AddFlag(PlayerSession.Flag.Ally);
            }
            return logicRole;
        }
        /// <summary>
        /// SelfRobot and GatherInput are added after the dummy's session is already registered, not
        /// through CreatePlayer's isMyRobot argument.
        /// </summary>
        public LogicRole CreateRobot(SyncLogic syncLogic, string name, bool isMine, bool isEnemy, PlayerDisplay display, Faction faction, Vector2 position, Vector2 forward)
        {

            LogicRole dummyUser = CreateDummyUser(syncLogic, name, isMine, isEnemy, display, faction, position, forward);
            dummyUser.Session.AddFlag(PlayerSession.Flag.SelfRobot);
            dummyUser.Session.AddFlag(PlayerSession.Flag.GatherInput);
            return dummyUser;
        }

    }
}
