/*
 * Runs AI-driven players for sessions flagged SelfRobot through a behaviac workspace.
 * InitWithPlayers stores the SyncLogic, configures and initializes the workspace, and creates an
 * AIPlayer for each robot session. OnUpdate advances the workspace clock, the shared
 * AIPlayerController and each enabled AIPlayer, but only once the workspace is initialized. Two
 * dictionaries keyed by session ID track robot sessions and their AIPlayers. OnUnload removes
 * every robot, clears both dictionaries, tears the workspace down and resets the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using behaviac;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using UT_Core;
using UT_Utility;
using Assets.Target.App.Game.Windows;
using Assets.Target.Common.Tools;
using SC.Network.Http;

namespace Assets.Target.App.Game.Modules
{
    [WindowAttribute(typeof(RobotControllerWindow), false)]
    public class RobotControllerModule : UT_Core.Module
    {
        private SyncLogic mSyncLogic = null;

        /// <summary>
        /// 行为控制Workspace
        /// </summary>
        protected Workspace mBehaviorWS = new Workspace();
        /// <summary>
        /// 机器人用户
        /// </summary>
        protected Dictionary<int, PlayerSession> mRobotUsers = new Dictionary<int, PlayerSession>();
        /// <summary>
        /// 机器人用户<=>AIPlayer映射
        /// </summary>
        protected Dictionary<int, AIPlayer> mRobotUsePlayerMapping = new Dictionary<int, AIPlayer>();

        protected void Log(string format, params object[] para)
        {
        }

        protected override void OnLoad()
        {
            base.OnLoad();

            TDebug.Log("<color=#00FFFF>{0}.OnLoaded</color>", GetType().Name);
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            // Nothing ticks until InitWithPlayers has initialized the workspace. The workspace
            // receives Unity's frame count and time before the controller and the players update.
            if (mBehaviorWS.IsInited)
            {
                mBehaviorWS.FrameSinceStartup = Time.frameCount;
                mBehaviorWS.TimeSinceStartup = Time.time;

                AIPlayerController.singleton.Update(deltaTime);
                foreach (var kvp in mRobotUsePlayerMapping)
                {
                    var player = kvp.Value;
                    if (player == null || !player.Enabled) { continue; }
                    player.Update(deltaTime);
                }
            }
        }

        public List<AIPlayer> GetRobots()
        {
            return mRobotUsePlayerMapping.Values.ToList();
        }

        /// <summary>
        /// The byte ID widens to the int key; returns null when no AIPlayer is registered.
        /// </summary>
        public AIPlayer GetRobotByID(byte playerID)
        {
            AIPlayer player = null;
            mRobotUsePlayerMapping.TryGetValue(playerID, out player);
            return player;
        }

        /// <summary>
        /// Returns how many sessions were newly added as robots. Non-robot sessions, already known
        /// IDs and robots whose AIPlayer failed to set up are not counted.
        /// </summary>
        public int InitWithPlayers(SyncLogic syncLogic)
        {
            Log("InitWithPlayers.start");

            mSyncLogic = syncLogic;
            mBehaviorWS.IsExecAgents = false;
            mBehaviorWS.FileFormat = Workspace.EFileFormat.EFF_cs;
            behaviac.Config.IsLogging = false;
            behaviac.Config.IsLoggingFlush = false;
            behaviac.Config.IsSocketing = false;
            mBehaviorWS.TryInit();

            int robotCount = 0;

            var sessions = syncLogic.SessionMgr.Sessions;
            foreach (var session in sessions)
            {
                if (addPlayer(session))
                {
                    ++robotCount;
                }
            }

            Log("InitWithPlayers[{0}/{1}]", robotCount, sessions.Count);
            Log("InitWithPlayers.end");
            return robotCount;
        }

        /// <summary>
        /// A known ID only calls onRobotPlayerChanged and returns false. A new one enters
        /// mRobotUsers only when its AIPlayer was created and loaded.
        /// </summary>
        protected bool addPlayer(PlayerSession player)
        {
            if (!player.HasFlag(PlayerSession.Flag.SelfRobot))
            {
                return false;
            }

            if (!mRobotUsers.ContainsKey(player.ID))
            {
                if (onRobotPlayerAdded(player))
                {
                    mRobotUsers.Add(player.ID, player);
                    return true;
                }
            }
            else
            {
                onRobotPlayerChanged(player);
            }

            return false;
        }

        protected void removePlayer(PlayerSession player)
        {
            if (mRobotUsers.Remove(player.ID))
            {
                onRobotPlayerRemoved(player);
            }
        }

        protected bool onRobotPlayerAdded(PlayerSession player)
        {
            Log("onRobotPlayerAdded:{0}", player.ID);
            AIPlayer aiPlayer = null;
            // An ID already in the mapping returns false without a new AIPlayer, so addPlayer does
            // not record it in mRobotUsers.
            if (!mRobotUsePlayerMapping.TryGetValue(player.ID, out aiPlayer))
            {
                string behaviorName = "NewNoneStopRunning";

                float searchEnemyChance = 1;

                // With no HTTP session the chance stays 1. Otherwise points, scaled by a random 1
                // to 2 for allies, are divided by 50 and clamped to 0 to 1 by Mathf.Lerp: 30
                // points give 0.6, an ally with 30 points and factor 1.5 gets 0.9, and 60 or more
                // give 1. The constructor flag is set when the chance is at least 0.8, that is 40
                // or more effective points.
                if (Singleton<HttpClient>.singleton.Session != null)
                {
                    float points = Singleton<HttpClient>.singleton.Session.Points;
                    if (player.HasFlag(PlayerSession.Flag.Ally))
                    {
                        points *= UnityEngine.Random.Range(1f, 2f);
                    }
                    searchEnemyChance = Mathf.Lerp(0, 1, points / 50);
                }
                aiPlayer = new AIPlayer(mSyncLogic, player, behaviorName, searchEnemyChance >= 0.8f ? true : false);
                aiPlayer._set_SearchEnemyChance(searchEnemyChance);

                // Without a role, the AIPlayer is discarded before Load and never enters the
                // mapping.
                if (aiPlayer.GetRole() == null)
                {
                    return false;
                }
                if (aiPlayer.Load())
                {
                    mRobotUsePlayerMapping[player.ID] = aiPlayer;
                    return true;
                }
                else
                {
                    TDebug.LogError("Cannot load behavior[{0}]", behaviorName);
                }
            }

            return false;
        }

        protected void onRobotPlayerChanged(PlayerSession player)
        {
            Log("onRobotPlayerChanged:{0}", player.ID);
        }

        protected void onRobotPlayerRemoved(PlayerSession player)
        {
            AIPlayer aiPlayer = null;
            // Destroys the AIPlayer but leaves its mapping entry; reset clears the mapping
            // afterwards.
            if (mRobotUsePlayerMapping.TryGetValue(player.ID, out aiPlayer))
            {
                aiPlayer.Destory();
            }

            Log("onRobotPlayerRemoved:{0}", player.ID);
        }

        protected void reset()
        {
            // Iterates over a copy because removePlayer removes from mRobotUsers, and changing a
            // Dictionary during its own enumeration throws.
            var users = mRobotUsers.ToArray();
            foreach (var kvp in users)
            {
                removePlayer(kvp.Value);
            }
            mRobotUsers.Clear();

            mRobotUsePlayerMapping.Clear();

            if (mBehaviorWS.IsInited)
            {
                mBehaviorWS.Cleanup();
                mBehaviorWS.Dispose();
            }

            AIPlayerController.singleton.Reset();
        }

        protected override void OnUnload()
        {
            base.OnUnload();

            TDebug.Log("<color=#00FF00>{0}.OnUnload</color>", GetType().Name);

            reset();
        }
    }
}
