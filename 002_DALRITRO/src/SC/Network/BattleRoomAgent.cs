using System;
using System.Collections.Generic;
using com.chameleon.moba.data;
using com.chameleon.moba.entitys;
using DALRITRO.Basic.Cache;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UT_Core;
using UT_Utility;

namespace SC.Network
{
    /// <summary>
    /// The link to the SmartFox battle server: connect, log into the zone, join a room for
    /// Config.Model players a side, then exchange messages named after their classes as extension
    /// commands. The socket thread only queues; Update, called once a frame on the main thread,
    /// applies what arrived and runs the handlers there.
    /// </summary>
    public class BattleRoomAgent : Singleton<BattleRoomAgent>
    {
        private const string ITEM_NAME = "name";
        private const int LAG_MONITOR_INTERVAL = 1000;

        private SmartFox mSfs;
        private readonly Dictionary<string, Type> mMessageTypes = new Dictionary<string, Type>();
        private readonly Dictionary<string, Action<SFSMessage>> mMessageHandlers = new Dictionary<string, Action<SFSMessage>>();
        private readonly Queue<KeyValuePair<string, ISFSObject>> mHeldMessages = new Queue<KeyValuePair<string, ISFSObject>>();
        private Action<Room> mEntityHandler;
        private Room mPendingEntities;
        private List<MMO_User> mUsers = new List<MMO_User>();

        public event Action OnConnected;
        public event Action OnDisconnected;

        public BattleRoomConfig Config { get; private set; }
        public BattleRoomSession Session { get; private set; }
        public BattleRoomStatistic Statistic { get; private set; }
        /// <summary>Pool of the messages received and of the requests built to be sent.</summary>
        public ObjectCache DataObjectCache { get; private set; }

        /// <summary>While set, received messages wait; join sets it, the battle flow clears it once joined.</summary>
        public bool BlockMessageEvent { get; set; }
        /// <summary>While set, room member changes wait; set when loading starts so every client loads the same members.</summary>
        public bool BlockEntityEvent { get; set; }
        /// <summary>While set, sendRequest sends nothing; join clears it.</summary>
        public bool IgnoreRequest { get; set; }

        public BattleRoomAgent()
        {
            Config = new BattleRoomConfig();
            Session = new BattleRoomSession();
            Statistic = new BattleRoomStatistic();
            DataObjectCache = new ObjectCache();
        }

        /// <summary>True once the room is joined, until leave or a lost connection.</summary>
        public bool IsConnected
        {
            get { return mSfs != null && mSfs.IsConnected && mSfs.LastJoinedRoom != null; }
        }

        /// <summary>The joined room's name; the server makes it unique, so it names the battle.</summary>
        public string BattleToken
        {
            get { return mSfs != null && mSfs.LastJoinedRoom != null ? mSfs.LastJoinedRoom.Name : string.Empty; }
        }

        /// <summary>Members of the room, players and robots.</summary>
        public int UserCount
        {
            get { return mUsers.Count; }
        }

        public MMO_User PlayerSelf
        {
            get { return mUsers.Find(user => user.IsMine); }
        }

        /// <summary>A new list each call, so callers may sort it.</summary>
        public List<MMO_User> GetAllUsers()
        {
            return new List<MMO_User>(mUsers);
        }

        public void addMessageHandler<T>(Action<SFSMessage> handler) where T : SFSMessage, new()
        {
            string name = typeof(T).Name;
            mMessageTypes[name] = typeof(T);
            Action<SFSMessage> old;
            mMessageHandlers.TryGetValue(name, out old);
            mMessageHandlers[name] = old + handler;
        }

        public void clearAllMessageHandlers()
        {
            mMessageHandlers.Clear();
            mMessageTypes.Clear();
        }

        /// <summary>After this, room member changes are no longer applied until the next join.</summary>
        public void clearAllEntityHandlers()
        {
            mEntityHandler = null;
            mPendingEntities = null;
        }

        /// <summary>
        /// Connects to Config.ConnectionConfig, logs Session.PlayerName into its zone and asks for
        /// a room; OnConnected follows once joined, OnDisconnected if any step fails.
        /// </summary>
        public void join()
        {
            leave();
            BlockMessageEvent = true;
            BlockEntityEvent = false;
            IgnoreRequest = false;
            mEntityHandler = ApplyRoomUsers;

            ConnectionConfig connection = Config.ConnectionConfig;
            TDebug.Log("BattleRoomAgent: join {0}:{1} zone {2}", connection.Host, connection.Port, connection.Zone);
            mSfs = new SmartFox();
            mSfs.AddEventListener(SFSEvent.CONNECTION, OnSfsConnection);
            mSfs.AddEventListener(SFSEvent.CONNECTION_LOST, evt => Fail("connection lost: " + evt.Params["reason"]));
            mSfs.AddEventListener(SFSEvent.LOGIN, OnSfsLogin);
            mSfs.AddEventListener(SFSEvent.LOGIN_ERROR, evt => Fail("login failed: " + evt.Params["errorMessage"]));
            mSfs.AddEventListener(SFSEvent.ROOM_JOIN, OnSfsRoomJoin);
            mSfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, evt => Fail("join failed: " + evt.Params["errorMessage"]));
            mSfs.AddEventListener(SFSEvent.ROOM_ITEMS_UPDATE, OnSfsRoomItems);
            mSfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSfsExtension);
            mSfs.AddEventListener(SFSEvent.PING_PONG, evt => Statistic.DelayStatistic.Add((int)evt.Params["lagValue"]));
            mSfs.EnableLagMonitor(true, LAG_MONITOR_INTERVAL);
            mSfs.Connect(connection.Host, connection.Port);
        }

        /// <summary>Leaves the room and closes the link; raises no OnDisconnected.</summary>
        public void leave()
        {
            if (mSfs != null)
            {
                if (IsConnected)
                    mSfs.Send(new LeaveRoomRequest());
                mSfs.RemoveAllEventListeners();
                mSfs.Disconnect();
                mSfs = null;
            }
            mHeldMessages.Clear();
            mPendingEntities = null;
            mUsers = new List<MMO_User>();
        }

        /// <summary>Sends msg as the extension command named after its class, unless IgnoreRequest is set or no room is joined.</summary>
        public void sendRequest(SFSMessage msg)
        {
            if (IgnoreRequest || !IsConnected)
                return;
            string name = msg.getName();
            mSfs.Send(new ExtensionRequest(name, (ISFSObject)msg.encode(), mSfs.LastJoinedRoom));
            Statistic.CountSend(name);
        }

        /// <summary>The per-frame pump: must be called once a frame on the main thread.</summary>
        public void Update()
        {
            if (mSfs != null)
                mSfs.ProcessEvents();
            if (!BlockEntityEvent && mPendingEntities != null)
            {
                Room room = mPendingEntities;
                mPendingEntities = null;
                if (mEntityHandler != null)
                    mEntityHandler(room);
            }
            while (!BlockMessageEvent && mHeldMessages.Count > 0)
            {
                KeyValuePair<string, ISFSObject> held = mHeldMessages.Dequeue();
                Dispatch(held.Key, held.Value);
            }
        }

        private void OnSfsConnection(SFSEvent evt)
        {
            if (!(bool)evt.Params["success"])
            {
                Fail("cannot connect: " + evt.Params["errorMessage"]);
                return;
            }
            SFSObject login = new SFSObject();
            login.PutLong("uid", Session.PlayerId);
            mSfs.Send(new LoginRequest(Session.PlayerName, Config.ConnectionConfig.Zone, login));
        }

        private void OnSfsLogin(SFSEvent evt)
        {
            SFSObject match = new SFSObject();
            match.PutLong("uid", Session.PlayerId);
            match.PutUtfString("name", Session.PlayerName ?? string.Empty);
            match.PutInt("profession", Session.Profession);
            match.PutInt("roledbid", Session.RoleDbId);
            match.PutInt("model", Config.Model);
            match.PutBool("tutorial", Config.IsTutorial);
            match.PutInt("pos", Config.Pos);
            match.PutInt("mapid", Config.Mapid);
            mSfs.Send(new JoinRoomRequest(match));
        }

        private void OnSfsRoomJoin(SFSEvent evt)
        {
            TDebug.Log("BattleRoomAgent: joined room {0}", BattleToken);
            if (OnConnected != null)
                OnConnected();
        }

        private void OnSfsRoomItems(SFSEvent evt)
        {
            Room room = (Room)evt.Params["room"];
            if (BlockEntityEvent)
                mPendingEntities = room;
            else if (mEntityHandler != null)
                mEntityHandler(room);
        }

        private void OnSfsExtension(SFSEvent evt)
        {
            mHeldMessages.Enqueue(new KeyValuePair<string, ISFSObject>((string)evt.Params["cmd"], (ISFSObject)evt.Params["params"]));
        }

        // Reads every room item as a member; the one in this user's slot is IsMine.
        private void ApplyRoomUsers(Room room)
        {
            int mySlot = mSfs != null && mSfs.MySelf != null ? mSfs.MySelf.PlayerId : -1;
            List<MMO_User> users = new List<MMO_User>();
            foreach (IMMOItem item in room.GetMMOItems())
            {
                MMO_User user = new MMO_User();
                user.read(new SFSItem2EntityReader(item));
                user.IsMine = user.getId() == mySlot;
                var name = item.GetVariable(ITEM_NAME);
                user.DisplayName = name != null ? name.GetStringValue() : string.Empty;
                users.Add(user);
            }
            mUsers = users;
        }

        // A message nobody handles is dropped; a handled one goes back to the pool afterwards.
        private void Dispatch(string name, ISFSObject data)
        {
            Statistic.CountRecieve(name);
            if (name == typeof(s2c_startLoading).Name)
                BlockEntityEvent = true;
            Type type;
            Action<SFSMessage> handler;
            if (!mMessageTypes.TryGetValue(name, out type) || !mMessageHandlers.TryGetValue(name, out handler))
                return;
            SFSMessage msg = (SFSMessage)DataObjectCache.CreateOrReuse(type);
            msg.decode(data);
            handler(msg);
            msg.Recycle();
        }

        private void Fail(string reason)
        {
            TDebug.LogError("BattleRoomAgent: {0}", reason);
            leave();
            if (OnDisconnected != null)
                OnDisconnected();
        }
    }
}
