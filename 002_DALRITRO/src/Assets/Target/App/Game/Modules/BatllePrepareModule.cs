/*
 * Runs the battle-preparation screen for a list of players and calls a callback once every player
 * is ready. Players are tracked by id until SetPlayerPrepared marks each one ready. Each update,
 * at 0.05-second intervals and while someone is not ready, it sends a loaded-battle request for
 * one player whose parent id matches the local player. After all players are ready, or in debug
 * mode, one second passes before the callback fires. Reset then clears all state.
 */
using System.Collections.Generic;
using UnityEngine;
using UT_Core;
using Assets.Target.App.Game.Windows;
using UT_Utility;
using SC.Network;
using com.chameleon.moba.entitys;
using com.chameleon.moba.cmd;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(BatllePrepareWindow), true)]
    public class BatllePrepareModule : Module
    {
        #region- Class -

        /// <summary>
        /// Seconds to wait after everyone is prepared (or in debug mode) before the callback fires.
        /// </summary>
        static readonly float PREPARED_GO_BATTLE_DELAY = 1f;

        protected class PlayerPrepareState
        {
            public MMO_User User { get; set; }
            public bool     Prepared { get; set; }
            public bool     Sended { get; set; }
            public float    SendedTime { get; set; }
            /// <summary>
            /// The test is strict, so a request sent at 10.0 times out at 13.5 but not at 13.0.
            /// </summary>
            public bool     Timeout(float now){
                if (now - SendedTime > 3f)
                    return true;
                return false;
            }
        }

        #endregion

        #region- Members -

        BatllePrepareWindow         mWindow                 = null;
        Dictionary<int, PlayerPrepareState> mPlayerStateMap = new Dictionary<int,PlayerPrepareState>();
        System.Action               mAllPlayersPrepared     = null;
        protected float             mGoBattleDelay = 0f ;
        protected float             mTickTimeCounter            = 0f;
        /// <summary>
        /// Goes up only the first time a known id is marked prepared, so it never exceeds the map's
        /// count.
        /// </summary>
        protected int               mPreparedPlayerCount        = 0;
        protected bool              mDebug                      = false;

        #endregion

        #region- Functions -

        protected void Log(string format, params object[] para)
        {
            TDebug.Log("<color=#00FFFF>{0}:{1}</color>", GetType().Name, string.Format(format, para));
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            mWindow = m_window as BatllePrepareWindow;
        }

        /// <summary>
        /// Sends at most one request per call, because of the break, to a player whose parent is
        /// the local player. Sending is skipped unless that player was never sent a request or its
        /// last one timed out.
        /// </summary>
        protected void processRobotOnce()
        {
            float now = Time.time;
            foreach (var row in mPlayerStateMap)
            {
                if (row.Value.User.getParentid() == Singleton<BattleRoomAgent>.singleton.PlayerSelf.getId())
                {

                    if (!row.Value.Sended ||
                        row.Value.Timeout(now))
                    {
                        RequestHelper.LoadedBattle(row.Value.User.getId());
                        row.Value.Sended = true;
                        row.Value.SendedTime = now;
                        break;
                    }
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            // Once all players are prepared they stay prepared, so the delay keeps growing until
            // Reset.
            if (mDebug ||
                isAllPlayersPrepared() )
            {
                mGoBattleDelay += deltaTime;
            }

            mTickTimeCounter += deltaTime;
            const float cChecktime = 0.05f;
            if (mTickTimeCounter>=cChecktime)
            {
                // Subtracting instead of zeroing keeps the remainder: a 0.07 frame leaves 0.02
                // toward the next tick. A long frame still triggers only one tick.
                mTickTimeCounter -= cChecktime;
                if (!isAllPlayersPrepared())
                    processRobotOnce();
            }

            if (mGoBattleDelay >= PREPARED_GO_BATTLE_DELAY)
            {
                if (mAllPlayersPrepared != null)
                    mAllPlayersPrepared();
                // Reset clears the callback, so it fires once per ShowAndWaiting call.
                Reset();
            }
        }
        
        protected override void OnUnload()
        {
            base.OnUnload();
        }

        public void Reset()
        {
            mGoBattleDelay = 0f;
            mAllPlayersPrepared = null ;
            mPlayerStateMap.Clear();
            mDebug = false;
            mPreparedPlayerCount = 0;
            mTickTimeCounter = 0f;
        }

        protected bool isAllPlayersPrepared()
        {
            // An empty map counts as not prepared, so nothing fires before players are registered.
            if (mPlayerStateMap.Count <= 0)
                return false;
            return mPreparedPlayerCount == mPlayerStateMap.Count;
        }

        public void ShowAndWaiting(System.Action callbackAllPlayerPrepared,List<MMO_User> players, MMO_User myself , bool debug)
        {
            Log("ShowAndWaiting");
            // Starts from a clean state, which drops any pending callback from an earlier call.
            Reset();
            mDebug = debug;
            mAllPlayersPrepared = callbackAllPlayerPrepared;
            foreach (var user in players)
            {
                PlayerPrepareState state = null;
                if (!mPlayerStateMap.TryGetValue(user.getId(), out state))
                {
                    state = new PlayerPrepareState();
                    state.User = user;
                    mPlayerStateMap.Add(user.getId(), state);
                } else
                {
                    // For a repeated id, the first entry is kept; the window still receives the
                    // full list.
                    Log("Battle prepare found existing user:{0}", user.dump());
                }
            }
            mWindow.InitWithUsers(players, myself);
            // Moves the window last among its siblings, so it draws above them.
            mWindow.transform.SetAsLastSibling();
            mWindow.Show();
        }

        public void Hide()
        {
            // Resetting after hiding means a pending callback never fires.
            m_window.Hide();
            Reset();
        }

        public void SetPlayerPrepared(int playerId)
        {
            PlayerPrepareState state = null;
            if (mPlayerStateMap.TryGetValue(playerId, out state))
            {
                bool alreadyPrepared = state.Prepared;
                state.Prepared = true;
                mWindow.SetUserHeaderAsLoaded(playerId);
                // Counting only on the first change stops a repeated notice from making the count
                // too high.
                if (!alreadyPrepared)
                    mPreparedPlayerCount++;
                Log("User:{0}({1}) is prepared", state.User.DisplayName, state.User.getId());
            }
            else
            {
                Log("Battle prepare set prepared found not exist user id:{0}", playerId);
            }
        }

        #endregion
    }
}
