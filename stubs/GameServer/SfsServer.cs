// Stands in for the SmartFox battle server: accepts clients on 127.0.0.1, logs them into its zone, seats
// them in rooms and passes their extension requests (messages named after their classes) to the room.
// One lock guards all rooms and sessions; a ticker thread drives the rooms' clocks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.chameleon.moba.data;
using com.chameleon.moba.entitys;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    /// <summary>
    /// Each accepted socket gets its own reader thread, and Handle runs every packet under the
    /// shared lock, switching on login, join, leave, ext and ping. A join needs a login first,
    /// leaves any current room and takes the first room whose CanTake accepts, else opens a new
    /// one. An ext packet reaches the room only when its room id matches the session's room and its
    /// cmd names one of the six classes in Requests; anything else is dropped without an answer.
    /// Rooms with no players are removed after every tick and whenever a session ends.
    /// </summary>
    public class SfsServer : IDisposable
    {
        private static readonly Dictionary<string, Func<SFSMessage>> Requests = new Dictionary<string, Func<SFSMessage>>
        {
            { typeof(c2c_BattleLoaded).Name, () => new c2c_BattleLoaded() },
            { typeof(Req_Actions).Name, () => new Req_Actions() },
            { typeof(Req_Action).Name, () => new Req_Action() },
            { typeof(Req_BattleReport).Name, () => new Req_BattleReport() },
            { typeof(Req_GMCoommand).Name, () => new Req_GMCoommand() },
            { typeof(Req_TurnSyncVarify).Name, () => new Req_TurnSyncVarify() },
        };

        private readonly object mLock = new object();
        private readonly Stopwatch mClock = new Stopwatch();
        private readonly List<SfsRoom> mRooms = new List<SfsRoom>();
        private readonly List<SfsSession> mSessions = new List<SfsSession>();
        private readonly int mRequestedPort;
        private TcpListener mListener;
        private volatile bool mRunning;
        private int mNextSessionId;
        private int mNextRoomId;

        /// <summary>Port 0 takes a free port; Port tells which once started.</summary>
        public SfsServer(int port)
        {
            mRequestedPort = port;
            Zone = "Dalritro";
            MatchWaitMs = 3000;
            BattleDurationMs = 180000;
            DelayMinLimitMs = 250;
            TurnIntervalMs = 1000 / 15;
            ReportWaitMs = 5000;
            WinPoints = 10;
            LosePoints = 5;
        }

        public int Port { get; private set; }
        /// <summary>The only zone a login may name.</summary>
        public string Zone { get; set; }
        /// <summary>How long a room waits for more players before robots fill it.</summary>
        public int MatchWaitMs { get; set; }
        public int BattleDurationMs { get; set; }
        public int DelayMinLimitMs { get; set; }
        public int TurnIntervalMs { get; set; }
        public int ReportWaitMs { get; set; }
        public int WinPoints { get; set; }
        public int LosePoints { get; set; }
        /// <summary>
        /// Called for every player when a battle result goes out, with (account id, points, won, map id,
        /// map slot); answers the points the account really gets, which the result then carries.
        /// </summary>
        public Func<long, int, bool, int, int, int> PointsAwarded { get; set; }

        public void Start()
        {
            mListener = new TcpListener(IPAddress.Loopback, mRequestedPort);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            mRunning = true;
            mClock.Start();
            StartThread("sfs accept", AcceptLoop);
            StartThread("sfs ticker", TickLoop);
        }

        public void Stop()
        {
            mRunning = false;
            if (mListener != null)
                mListener.Stop();
            lock (mLock)
            {
                foreach (SfsSession session in mSessions)
                    session.Close();
                mSessions.Clear();
                mRooms.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static void StartThread(string name, ThreadStart loop)
        {
            Thread thread = new Thread(loop);
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start();
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                TcpClient socket;
                try
                {
                    socket = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                socket.NoDelay = true;
                SfsSession session;
                lock (mLock)
                {
                    session = new SfsSession(++mNextSessionId, socket);
                    mSessions.Add(session);
                }
                StartThread("sfs session " + session.Id, () => ReadLoop(session));
            }
        }

        private void ReadLoop(SfsSession session)
        {
            try
            {
                string cmd;
                ISFSObject param;
                while (mRunning && PacketIO.Read(session.Stream, out cmd, out param))
                {
                    lock (mLock)
                        Handle(session, cmd, param);
                }
            }
            catch (Exception)
            {
            }
            session.Close();
            lock (mLock)
            {
                if (session.Room != null)
                    session.Room.Remove(session);
                mSessions.Remove(session);
                mRooms.RemoveAll(room => !room.HasPlayers);
            }
        }

        private void TickLoop()
        {
            while (mRunning)
            {
                lock (mLock)
                {
                    foreach (SfsRoom room in mRooms.ToArray())
                        room.Tick(mClock.ElapsedMilliseconds);
                    mRooms.RemoveAll(room => !room.HasPlayers);
                }
                Thread.Sleep(5);
            }
        }

        private void Handle(SfsSession session, string cmd, ISFSObject param)
        {
            long now = mClock.ElapsedMilliseconds;
            switch (cmd)
            {
                case "login":
                    SFSObject login = new SFSObject();
                    if (param.GetUtfString("zone") != Zone)
                    {
                        login.PutBool("ok", false);
                        login.PutUtfString("error", "unknown zone " + param.GetUtfString("zone"));
                    }
                    else
                    {
                        session.LoggedIn = true;
                        session.Name = string.IsNullOrEmpty(param.GetUtfString("user")) ? "Guest" + session.Id : param.GetUtfString("user");
                        ISFSObject extra = param.GetSFSObject("params");
                        session.Uid = extra != null ? extra.GetLong("uid") : 0;
                        login.PutBool("ok", true);
                        login.PutInt("id", session.Id);
                        login.PutUtfString("name", session.Name);
                    }
                    session.Send("login", login);
                    break;
                case "join":
                    if (!session.LoggedIn)
                    {
                        SFSObject refused = new SFSObject();
                        refused.PutBool("ok", false);
                        refused.PutUtfString("error", "not logged in");
                        session.Send("join", refused);
                        break;
                    }
                    if (session.Room != null)
                        session.Room.Remove(session);
                    int model = param.GetInt("model"), mapid = param.GetInt("mapid");
                    bool tutorial = param.GetBool("tutorial");
                    SfsRoom room = mRooms.Find(r => r.CanTake(model, mapid, tutorial));
                    if (room == null)
                    {
                        room = new SfsRoom(this, ++mNextRoomId, model, mapid, tutorial, now);
                        mRooms.Add(room);
                    }
                    session.Pos = param.GetInt("pos");
                    room.Add(session, param.GetInt("profession"), now);
                    break;
                case "leave":
                    if (session.Room != null)
                        session.Room.Remove(session);
                    break;
                case "ext":
                    Func<SFSMessage> create;
                    SfsRoom joined = session.Room;
                    if (joined == null || joined.Id != param.GetInt("room") || !Requests.TryGetValue(param.GetUtfString("cmd"), out create))
                        break;
                    SFSMessage request = create();
                    request.decode(param.GetSFSObject("params") ?? new SFSObject());
                    joined.OnRequest(session, request, now);
                    break;
                case "ping":
                    SFSObject pong = new SFSObject();
                    pong.PutLong("t", param.GetLong("t"));
                    session.Send("pong", pong);
                    break;
            }
        }
    }
}
