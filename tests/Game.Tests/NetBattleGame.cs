using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Assets.Target.App.Game.Modules;
using com.chameleon.moba.entitys;
using GameServer;
using SC.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    // The game from its start into the lobby (LobbyGame) with the SmartFox server stand-in
    // in-process on a free port, which the HTTP "rf" answer names. Frames run at the game's pace,
    // 1/30 s each in real time, so the client's logic clock keeps step with the server's turns.
    internal sealed class NetBattleGame : IDisposable
    {
        public readonly SfsServer Sfs;
        public readonly LobbyGame Game;
        /// <summary>Runs after each frame, such as another client's pump.</summary>
        public Action EachFrame;

        public NetBattleGame(string token, int battleSeconds, Action<HttpUser> setUp = null)
        {
            Sfs = new SfsServer(0);
            Sfs.MatchWaitMs = 300;
            Sfs.BattleDurationMs = battleSeconds * 1000;
            Sfs.Start();
            Game = new LobbyGame(token, setUp);
            Game.Server.Lobby.SfsPort = Sfs.Port;
            Sfs.PointsAwarded = Game.Server.Lobby.AwardBattle;
            // One player a side; the login screen's empty model would choose the debug direct join.
            BattleRoomAgent.singleton.Config.Model = 1;
        }

        public void Dispose()
        {
            Game.Dispose();
            Sfs.Dispose();
        }

        // The battle flow's state, by name.
        public string State
        {
            get
            {
                BattleControllerModule battle = UT_Core.Module.FindModule<BattleControllerModule>();
                return battle == null ? "none" : typeof(BattleControllerModule)
                    .GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(battle).ToString();
            }
        }

        public void Fight()
        {
            Game.Click("GameLobbyWindow/layer_matchMap/btn_fight");
        }

        // Runs frames at the game's pace until the condition holds.
        public void Until(Func<bool> condition, float seconds = 15f)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out in state " + State + "; log:\n" + Game.Log);
                Frames(1);
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Stopwatch frame = Stopwatch.StartNew();
                PlayerLoop.RunFrame(1f / 30f);
                if (EachFrame != null) EachFrame();
                int rest = 33 - (int)frame.ElapsedMilliseconds;
                if (rest > 0) Thread.Sleep(rest);
            }
        }
    }

    // Another player on the SmartFox stand-in, as a bare client: it joins a room of `model` players
    // a side, reports itself loaded when loading starts and sends no input.
    internal sealed class SecondPlayer : IDisposable
    {
        private readonly SmartFox m_sfs = new SmartFox();

        public SecondPlayer(SfsServer server, string name, int model)
        {
            m_sfs.AddEventListener(SFSEvent.CONNECTION, e => m_sfs.Send(new LoginRequest(name, server.Zone, new SFSObject())));
            m_sfs.AddEventListener(SFSEvent.LOGIN, e =>
            {
                SFSObject join = new SFSObject();
                join.PutInt("model", model);
                join.PutInt("profession", 1);
                m_sfs.Send(new JoinRoomRequest(join));
            });
            m_sfs.AddEventListener(SFSEvent.ROOM_JOIN, e => Slot = m_sfs.MySelf.PlayerId);
            m_sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e =>
            {
                if ((string)e.Params["cmd"] != typeof(s2c_startLoading).Name) return;
                c2c_BattleLoaded loaded = new c2c_BattleLoaded();
                loaded.setPlayerid(Slot);
                m_sfs.Send(new ExtensionRequest(loaded.getName(), (ISFSObject)loaded.encode(), m_sfs.LastJoinedRoom));
            });
            m_sfs.Connect("127.0.0.1", server.Port);
        }

        /// <summary>Its member id in the room, once joined.</summary>
        public int Slot { get; private set; }

        public void Update()
        {
            m_sfs.ProcessEvents();
        }

        public void Dispose()
        {
            m_sfs.Disconnect();
        }
    }
}
