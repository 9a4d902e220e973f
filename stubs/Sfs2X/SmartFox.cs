// Stands in for the SmartFoxServer 2X client API: the client. It talks to the game server stand-in over
// TCP (frames of PacketIO); a reader thread queues what arrives, and ProcessEvents, called on the
// game's main thread, applies it and raises the events there.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        private const string CMD_CONNECTED = "__connected";
        private const string CMD_LOST = "__lost";

        private readonly Dictionary<string, Action<SFSEvent>> mListeners = new Dictionary<string, Action<SFSEvent>>();
        private readonly Queue<KeyValuePair<string, ISFSObject>> mInbox = new Queue<KeyValuePair<string, ISFSObject>>();
        private readonly object mSendLock = new object();
        private readonly Stopwatch mClock = Stopwatch.StartNew();
        private TcpClient mSocket;
        private NetworkStream mStream;
        private int mSession;
        private int mLagInterval;
        private long mLastPing;

        public bool IsConnected { get; private set; }
        public User MySelf { get; private set; }
        public Room LastJoinedRoom { get; private set; }

        public void AddEventListener(string type, Action<SFSEvent> listener)
        {
            Action<SFSEvent> old;
            mListeners.TryGetValue(type, out old);
            mListeners[type] = old + listener;
        }

        public void RemoveAllEventListeners()
        {
            mListeners.Clear();
        }

        // Connects in the background; CONNECTION tells the outcome on a later ProcessEvents.
        public void Connect(string host, int port)
        {
            Disconnect();
            int session;
            lock (mInbox)
                session = ++mSession;
            Thread reader = new Thread(() => ReadLoop(session, host, port));
            reader.IsBackground = true;
            reader.Name = "Sfs2X reader";
            reader.Start();
        }

        // A disconnect asked for by the caller raises no CONNECTION_LOST.
        public void Disconnect()
        {
            TcpClient socket;
            lock (mInbox)
            {
                mSession++;
                socket = mSocket;
                mSocket = null;
                mStream = null;
                mInbox.Clear();
            }
            if (socket != null)
                socket.Close();
            // The SmartFoxServer client instead dispatches CONNECTION_LOST with the reason manual.
            IsConnected = false;
            MySelf = null;
            LastJoinedRoom = null;
        }

        public void Send(IRequest request)
        {
            NetworkStream stream = mStream;
            if (!IsConnected || stream == null)
                return;
            if (request is LeaveRoomRequest)
                LastJoinedRoom = null;
            try
            {
                lock (mSendLock)
                    PacketIO.Write(stream, request.Command, request.Params);
            }
            catch (Exception)
            {
                // The reader thread notices the broken link and reports it.
            }
        }

        // Measures the round trip every intervalMs while connected; PING_PONG reports it.
        public void EnableLagMonitor(bool enabled, int intervalMs)
        {
            // The interval is taken as milliseconds, at least 100, while the SmartFoxServer client
            // takes seconds and reports an average over several pings; here PING_PONG gives each
            // single round trip.
            mLagInterval = enabled ? Math.Max(100, intervalMs) : 0;
        }

        public void ProcessEvents()
        {
            while (true)
            {
                KeyValuePair<string, ISFSObject> packet;
                lock (mInbox)
                {
                    if (mInbox.Count == 0)
                        break;
                    packet = mInbox.Dequeue();
                }
                Handle(packet.Key, packet.Value);
            }

            if (IsConnected && mLagInterval > 0 && mClock.ElapsedMilliseconds - mLastPing >= mLagInterval)
            {
                mLastPing = mClock.ElapsedMilliseconds;
                SFSObject ping = new SFSObject();
                ping.PutLong("t", mLastPing);
                Send(new RawRequest("ping", ping));
            }
        }

        private void Handle(string cmd, ISFSObject p)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            switch (cmd)
            {
                case CMD_CONNECTED:
                    IsConnected = p.GetBool("success");
                    args["success"] = IsConnected;
                    args["errorMessage"] = p.GetUtfString("error");
                    Raise(SFSEvent.CONNECTION, args);
                    break;
                case CMD_LOST:
                    IsConnected = false;
                    MySelf = null;
                    LastJoinedRoom = null;
                    args["reason"] = p.GetUtfString("reason");
                    Raise(SFSEvent.CONNECTION_LOST, args);
                    break;
                case "login":
                    if (p.GetBool("ok"))
                    {
                        MySelf = new User(p.GetInt("id"), p.GetUtfString("name"));
                        args["user"] = MySelf;
                        Raise(SFSEvent.LOGIN, args);
                    }
                    else
                    {
                        args["errorMessage"] = p.GetUtfString("error");
                        Raise(SFSEvent.LOGIN_ERROR, args);
                    }
                    break;
                case "join":
                    if (p.GetBool("ok") && MySelf != null)
                    {
                        LastJoinedRoom = new Room(p.GetInt("roomId"), p.GetUtfString("roomName"));
                        MySelf.PlayerId = p.GetInt("playerId");
                        args["room"] = LastJoinedRoom;
                        Raise(SFSEvent.ROOM_JOIN, args);
                    }
                    else
                    {
                        args["errorMessage"] = p.GetUtfString("error");
                        Raise(SFSEvent.ROOM_JOIN_ERROR, args);
                    }
                    break;
                case "items":
                    if (LastJoinedRoom != null && p.GetInt("roomId") == LastJoinedRoom.Id)
                    {
                        List<IMMOItem> items = new List<IMMOItem>();
                        ISFSArray list = p.GetSFSArray("items");
                        for (int i = 0; list != null && i < list.Size(); i++)
                        {
                            ISFSObject item = list.GetSFSObject(i);
                            items.Add(new MMOItem(item.GetInt("id"), item.GetSFSObject("vars") ?? new SFSObject()));
                        }
                        LastJoinedRoom.SetMMOItems(items);
                        args["room"] = LastJoinedRoom;
                        Raise(SFSEvent.ROOM_ITEMS_UPDATE, args);
                    }
                    break;
                case "ext":
                    args["cmd"] = p.GetUtfString("cmd");
                    args["params"] = p.GetSFSObject("params") ?? new SFSObject();
                    Raise(SFSEvent.EXTENSION_RESPONSE, args);
                    break;
                case "pong":
                    args["lagValue"] = (int)(mClock.ElapsedMilliseconds - p.GetLong("t"));
                    Raise(SFSEvent.PING_PONG, args);
                    break;
            }
        }

        private void Raise(string type, Dictionary<string, object> args)
        {
            Action<SFSEvent> listener;
            if (mListeners.TryGetValue(type, out listener) && listener != null)
                listener(new SFSEvent(type, args));
        }

        private void ReadLoop(int session, string host, int port)
        {
            TcpClient socket = new TcpClient();
            try
            {
                socket.NoDelay = true;
                socket.Connect(host, port);
            }
            catch (Exception e)
            {
                socket.Close();
                SFSObject fail = new SFSObject();
                fail.PutBool("success", false);
                fail.PutUtfString("error", e.Message);
                Enqueue(session, CMD_CONNECTED, fail);
                return;
            }

            NetworkStream stream = socket.GetStream();
            lock (mInbox)
            {
                if (session != mSession)
                {
                    socket.Close();
                    return;
                }
                mSocket = socket;
                mStream = stream;
            }
            SFSObject ok = new SFSObject();
            ok.PutBool("success", true);
            Enqueue(session, CMD_CONNECTED, ok);

            string reason = "closed by server";
            try
            {
                string cmd;
                ISFSObject param;
                while (PacketIO.Read(stream, out cmd, out param))
                    Enqueue(session, cmd, param);
            }
            catch (Exception e)
            {
                reason = e.Message;
            }
            socket.Close();
            SFSObject lost = new SFSObject();
            lost.PutUtfString("reason", reason);
            Enqueue(session, CMD_LOST, lost);
        }

        // Packets of an older connection are dropped.
        private void Enqueue(int session, string cmd, ISFSObject param)
        {
            lock (mInbox)
            {
                if (session == mSession)
                    mInbox.Enqueue(new KeyValuePair<string, ISFSObject>(cmd, param));
            }
        }

        private class RawRequest : IRequest
        {
            public RawRequest(string command, ISFSObject param)
            {
                Command = command;
                Params = param;
            }

            public string Command { get; private set; }
            public ISFSObject Params { get; private set; }
        }
    }
}
