/*
 * Models one session-bound character in the fixed-point logic simulation. The constructor creates
 * its movement and statistics components. Assigning a Session loads hero config and may make the
 * role the static Self. Each logic frame ticks abilities before movement; turn input reaches
 * SetInput through the turn data handler built in Reset, and the hash methods summarise state held
 * by the ability system.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.Common.Configs;
using Assets.Target.Common.Controllers;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using UT_Core;
using UT_Modules;
using UT_Utility;

namespace chameleon.sync.controllers.game.actors.role
{
    public class LogicRole : LogicObject
    {

        public LogicRole()
        {
            // Statistician must exist before Reset runs, because the LogicRoleTurnDataHandler
            // built there registers operations with it.
            AbilitySystem = new AbilitySystemComponent(this);
            Mover         = new LogicSimple2DMoverComponent(this);
            Statistician   = new BattleStatisticsComponent(this);
        }
        
        private PlayerSession   m_Session;

        /// <summary>
        /// Holds the last role given a session carrying the Self flag; this class never clears it.
        /// </summary>
        public static LogicRole Self { get; private set; }

        public PlayerSession  Session {
            get
            {
                return m_Session;
            }
            set
            {
                // Reassigning the same session does nothing, so QueryHeroConfig runs once per
                // distinct session. A null session is stored without loading config.
                if(m_Session == value)
                {
                    return;
                }

                m_Session = value;
                if(m_Session == null)
                {
                    return;
                }
                AbilitySystem.QueryHeroConfig();

                if(m_Session.HasFlag(PlayerSession.Flag.Self))
                {
                    Self = this;
                }
            }
        }

        
        public string HeroName
        {
            get; set;
        }

        /// <summary>
        /// Only SetInput changes this. The mover reads it each logic frame to decide whether to
        /// step.
        /// </summary>
        public bool MoveActived
        {
            get; private set;
        }

        public LogicSimple2DMoverComponent Mover
        {
            get; set;
        }

        public BattleStatisticsComponent Statistician
        {
            get; set;
        }
        /// <summary>
        /// Builds a fresh turn data handler on every reset and puts the role back at the initial
        /// position and facing that ApplySession computes.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            TurnDataHandler = new LogicRoleTurnDataHandler(this);
            Position        = AbilitySystem.InitPosition;
            MoveForward     = AbilitySystem.InitForward;
            FaceForward     = AbilitySystem.InitForward;
        }

        /// <summary>
        /// Abilities tick before movement, so a move step in the same frame reads the speed
        /// properties as the ability system left them.
        /// </summary>
        protected override void OnTickLogicFrame(SyncLogicContext context)
        {
            base.OnTickLogicFrame(context);

            // AbilitySystem tick frame
            AbilitySystem?.TickLogicFrame(context);

            if(Mover != null)
            {
                Mover.TickLogicFrame(context);
            }
        }

        public override int GetTransformHashCode()
        {
            int hash = base.GetTransformHashCode();
            return hash;
        }

        /// <summary>
        /// Returns the ability system's property content hash, or 0 when there is no ability
        /// system.
        /// </summary>
        public override int GetPropertyHashCode()
        {
            int hash = 0;

            if (AbilitySystem != null)
            {
                hash = AbilitySystem.Properties.GetContentHashCode();
            }
            return hash;
        }

        public override int GetBattleStateHashCode()
        {
            int hash = 0;
            if (AbilitySystem != null)
            {
                hash ^= AbilitySystem.GetContentHashCode();
            }
            return hash;
        }
        /// <summary>
        /// Input with both directions zero is dropped entirely, so MoveActived keeps its previous
        /// value. A dead or channel-locked role is forced to stop. While moving, the role faces the
        /// way it moves; when it is not moving, both directions stay as they were.
        /// </summary>
        public void SetInput(bool moveIsActive, FixVec2 moveForward, FixVec2 faceForward)
        {
            if (moveForward.ToNoneFix() == Vector2.zero && faceForward.ToNoneFix() == Vector2.zero)
            {
                return;
            }
            bool isMoveInvalid = false;
            if (AbilitySystem.IsOwnerDead)
            {
                isMoveInvalid = true;
            }

            if(AbilitySystem.States.HasState(DALRITRO.AbilitySystem.States.StateType.ChannelLock))
            {
                isMoveInvalid = true;
            }
            if(isMoveInvalid)
            {
                MoveActived = false;
                return;
            }

            MoveActived = moveIsActive;
            if(MoveActived)
            {
                MoveForward = moveForward;
                FaceForward = MoveForward;
            }
        }
    }
}
