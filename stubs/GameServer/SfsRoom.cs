// Stands in for the SmartFox battle server: one battle room. It waits for players, fills the free places
// with robots driven by its first player, then runs loading, start, turns, over and result.
// A room of one player and its own robots runs stand-alone and gets no turns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.chameleon.moba.data;
using com.chameleon.moba.entitys;
using Sfs2X.Entities.Data;

namespace GameServer
{
    /// <summary>
    /// Phase only moves forward, from Waiting to Done; a leave during Loading (error code 1) or a
    /// wait that ends with no player left jumps straight to Done. SfsServer drives the room through
    /// Add, Remove, OnRequest and Tick. Member ids count up from 1 and each newcomer joins the
    /// smaller side, Red on a tie. While Started, one s2c_turn goes out per TurnIntervalMs, turn n
    /// at frame 2(n+1). The result scales the first report's side scores by 100 and rounds them:
    /// 0.5 against 0.25 gives 50 to 25, so the reporter's side gets WinPoints and the other minus
    /// LosePoints, each passed through PointsAwarded for seated players.
    /// </summary>
    public class SfsRoom
    {
        public enum Phase { Waiting, Loading, Started, Over, Done }

        /// <summary>BattleControllerModule's C_DEBUG_NUMBER_OF_PLAYER.</summary>
        public const int DirectJoinModel = 10;

        /// <summary>The client starts its battle clock this long after s2c_BattleStart: the intro
        /// camera (1 s) and the start countdown (2.9 s).</summary>
        private const int ClockLeadMs = 3900;

        private class Member
        {
            public MMO_User User;
            public string Name;
            public SfsSession Session;   // null for a robot, and once the player has left
            public bool IsRobot;
            public bool Loaded;
        }

        private readonly SfsServer mServer;
        private readonly List<Member> mMembers = new List<Member>();
        private readonly SortedDictionary<int, UserAction> mLatestActs = new SortedDictionary<int, UserAction>();
        private readonly Dictionary<int, int> mTurnHashes = new Dictionary<int, int>();
        private readonly HashSet<int> mReported = new HashSet<int>();
        private Req_BattleReport mFirstReport;
        private Faction mFirstReportFaction;
        private long mCreatedAt, mStartedAt, mNextTurnAt, mFirstReportAt;
        private int mTurnId;
        private bool mStandAlone;

        public SfsRoom(SfsServer server, int id, int model, int mapid, bool tutorial, long now)
        {
            mServer = server;
            Id = id;
            Name = string.Format(CultureInfo.InvariantCulture, "battle_{0}_{1:yyyyMMddHHmmss}", id, DateTime.UtcNow);
            Model = Math.Max(1, model);
            Mapid = mapid;
            IsTutorial = tutorial;
            mCreatedAt = now;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int Model { get; private set; }
        public int Mapid { get; private set; }
        public bool IsTutorial { get; private set; }
        public Phase State { get; private set; }
        public int Capacity { get { return Model * 2; } }

        public bool HasPlayers
        {
            get { return mMembers.Any(m => m.Session != null); }
        }

        private IEnumerable<SfsSession> Players
        {
            get { return mMembers.Where(m => m.Session != null).Select(m => m.Session).ToList(); }
        }

        public bool CanTake(int model, int mapid, bool tutorial)
        {
            return State == Phase.Waiting && !IsTutorial && !tutorial && Model == Math.Max(1, model)
                && Mapid == mapid && mMembers.Count < Capacity;
        }

        /// <summary>Seats a player on the side with fewer members, answers the join and shows the new member list.</summary>
        public void Add(SfsSession session, int profession, long now)
        {
            Member member = NewMember(session.Name, profession == (int)PlayerDisplay.Man ? PlayerDisplay.Man : PlayerDisplay.Woman, 0);
            member.Session = session;
            session.Room = this;
            session.Slot = member.User.getId();

            SFSObject join = new SFSObject();
            join.PutBool("ok", true);
            join.PutInt("roomId", Id);
            join.PutUtfString("roomName", Name);
            join.PutInt("playerId", session.Slot);
            session.Send("join", join);
            BroadcastItems();

            // The client's debug direct join (Model >= 10) waits for nobody, nor does the tutorial.
            if (IsTutorial || Model >= DirectJoinModel || mMembers.Count >= Capacity)
                StartLoading();
        }

        public void Remove(SfsSession session)
        {
            Member member = mMembers.Find(m => m.Session == session);
            session.Room = null;
            if (member == null)
                return;
            member.Session = null;
            if (State == Phase.Waiting)
            {
                mMembers.Remove(member);
                BroadcastItems();
            }
            else if (State == Phase.Loading)
            {
                // The leaver (and the robots it drives) will never load: the battle can't start.
                s2c_error error = new s2c_error();
                error.setErrorCode(1);
                Broadcast(error);
                State = Phase.Done;
            }
            else if (State == Phase.Over)
            {
                TryFinish(mFirstReportAt);
            }
        }

        public void Tick(long now)
        {
            switch (State)
            {
                case Phase.Waiting:
                    if (now - mCreatedAt >= mServer.MatchWaitMs)
                        StartLoading();
                    break;
                case Phase.Started:
                    while (!mStandAlone && now >= mNextTurnAt)
                    {
                        SendTurn();
                        mNextTurnAt += mServer.TurnIntervalMs;
                    }
                    if (now - mStartedAt >= ClockLeadMs + mServer.BattleDurationMs)
                        BattleOver();
                    break;
                case Phase.Over:
                    TryFinish(now);
                    break;
            }
        }

        public void OnRequest(SfsSession session, SFSMessage request, long now)
        {
            if (request is c2c_BattleLoaded)
                OnLoaded(session, ((c2c_BattleLoaded)request).getPlayerid(), now);
            else if (request is Req_Actions)
                OnActions(session, ((Req_Actions)request).getActs());
            else if (request is Req_Action)
                OnActions(session, new List<UserAction> { ((Req_Action)request).getAct() });
            else if (request is Req_BattleReport)
                OnReport(session, (Req_BattleReport)request, now);
            else if (request is Req_GMCoommand)
                OnCommand((Req_GMCoommand)request);
            else if (request is Req_TurnSyncVarify)
                OnVarify((Req_TurnSyncVarify)request);
        }

        private Member NewMember(string name, PlayerDisplay display, int parentId)
        {
            int red = mMembers.Count(m => m.User.getFaction() == Faction.Red);
            int blue = mMembers.Count - red;
            MMO_User user = new MMO_User();
            user.setId(mMembers.Count == 0 ? 1 : mMembers.Max(m => m.User.getId()) + 1);
            user.setAvatar(1);
            user.setDisplay(display);
            user.setFaction(red <= blue ? Faction.Red : Faction.Blue);
            user.setLife(100);
            user.setPower(0);
            user.setLifeLv(1);
            user.setPowerLv(1);
            user.setAttackLv(1);
            user.setLifeframe(10);
            user.setScore(0);
            user.setParentid(parentId);
            Member member = new Member { User = user, Name = name, IsRobot = parentId != 0 };
            mMembers.Add(member);
            return member;
        }

        // Robots fill the free places and are driven by the room's first player. Red starts in
        // the north (z=88) facing south, the way its camera looks, Blue in the south (z=8) facing
        // north, spread over x.
        private void StartLoading()
        {
            Member owner = mMembers.FirstOrDefault(m => m.Session != null);
            if (owner == null)
            {
                State = Phase.Done;
                return;
            }
            while (mMembers.Count < Capacity)
            {
                int n = mMembers.Count(m => m.IsRobot) + 1;
                NewMember("Robot " + n, n % 2 == 1 ? PlayerDisplay.Man : PlayerDisplay.Woman, owner.User.getId());
            }
            foreach (Faction faction in new[] { Faction.Red, Faction.Blue })
            {
                List<Member> side = mMembers.Where(m => m.User.getFaction() == faction).ToList();
                for (int i = 0; i < side.Count; i++)
                {
                    side[i].User.setX(64f * (i + 1) / (side.Count + 1));
                    side[i].User.setZ(faction == Faction.Red ? 88f : 8f);
                    side[i].User.setFwdfacex(0f);
                    side[i].User.setFwdfacez(faction == Faction.Red ? -1f : 1f);
                }
            }
            mStandAlone = mMembers.Count(m => !m.IsRobot) == 1;
            State = Phase.Loading;
            BroadcastItems();
            Broadcast(new s2c_startLoading());
        }

        // A player may report itself and the robots it drives; every report is relayed to all.
        private void OnLoaded(SfsSession session, int id, long now)
        {
            Member member = mMembers.Find(m => m.User.getId() == id);
            if (member == null || State == Phase.Waiting || !(member.Session == session || (member.IsRobot && member.User.getParentid() == session.Slot)))
                return;
            member.Loaded = true;
            c2c_BattleLoaded echo = new c2c_BattleLoaded();
            echo.setPlayerid(id);
            Broadcast(echo);
            if (State == Phase.Loading && mMembers.All(m => m.Loaded))
            {
                State = Phase.Started;
                mStartedAt = now;
                mNextTurnAt = now;
                mTurnId = 0;
                s2c_BattleStart start = new s2c_BattleStart();
                start.setDuration(mServer.BattleDurationMs);
                start.setDelayminlimit(mServer.DelayMinLimitMs);
                Broadcast(start);
            }
        }

        private void OnActions(SfsSession session, List<UserAction> acts)
        {
            if (State != Phase.Started || acts == null)
                return;
            foreach (UserAction act in acts)
            {
                Member member = act == null ? null : mMembers.Find(m => m.User.getId() == act.getPlayerid());
                if (member != null && (member.Session == session || (member.IsRobot && member.User.getParentid() == session.Slot)))
                    mLatestActs[act.getPlayerid()] = act;
            }
        }

        // Every turn carries each member's latest input, so a missing input repeats the last one.
        private void SendTurn()
        {
            s2c_turn turn = new s2c_turn();
            turn.setId(mTurnId);
            turn.setFrame((mTurnId + 1) * 2);
            turn.setAct(mLatestActs.Values.ToList());
            Broadcast(turn);
            mTurnId++;
        }

        private void BattleOver()
        {
            State = Phase.Over;
            Broadcast(new s2c_BattleOver());
        }

        // A report may come before the server's own time is up: the reporter's clock ended the battle.
        private void OnReport(SfsSession session, Req_BattleReport report, long now)
        {
            if (State != Phase.Started && State != Phase.Over)
                return;
            session.Send("ext", Ext(new Resp_BattleReport()));
            if (State == Phase.Started)
                BattleOver();
            if (mFirstReport == null)
            {
                mFirstReport = report;
                mFirstReportAt = now;
                mFirstReportFaction = mMembers.First(m => m.Session == session).User.getFaction();
            }
            mReported.Add(session.Slot);
            TryFinish(now);
        }

        // The result goes out once every player still here has reported, or ReportWaitMs after the first report.
        private void TryFinish(long now)
        {
            if (mFirstReport == null)
                return;
            bool all = mMembers.Where(m => m.Session != null).All(m => mReported.Contains(m.User.getId()));
            if (!all && now - mFirstReportAt < mServer.ReportWaitMs)
                return;

            float mine = mFirstReport.getMyside(), other = mFirstReport.getOtherside();
            int red = (int)Math.Round((mFirstReportFaction == Faction.Red ? mine : other) * 100);
            int blue = (int)Math.Round((mFirstReportFaction == Faction.Red ? other : mine) * 100);
            Faction winner = red > blue ? Faction.Red : (blue > red ? Faction.Blue : Faction.None);

            s2c_BattleResult result = new s2c_BattleResult();
            result.setRed(red);
            result.setBlue(blue);
            result.setResult(new List<UserBattleStat>());
            foreach (Member member in mMembers)
            {
                bool won = member.User.getFaction() == winner;
                int points = winner == Faction.None ? 0 : (won ? mServer.WinPoints : -mServer.LosePoints);
                if (member.Session != null && mServer.PointsAwarded != null)
                    points = mServer.PointsAwarded(member.Session.Uid, points, won, Mapid, member.Session.Pos);
                UserBattleStat stat = new UserBattleStat();
                stat.setId(member.User.getId());
                stat.setPoints(points);
                result.getResult().Add(stat);
            }
            Broadcast(result);
            State = Phase.Done;
        }

        private void OnCommand(Req_GMCoommand command)
        {
            string token = (command.getId() * command.getPlayerid()).ToString(CultureInfo.InvariantCulture);
            if (State == Phase.Started && command.getCommand() == GMCommand.Over && command.getToken() == token)
                BattleOver();
        }

        // The first hash a turn gets is the reference; a different one from any player is a desync.
        private void OnVarify(Req_TurnSyncVarify varify)
        {
            int hash;
            if (!mTurnHashes.TryGetValue(varify.getId(), out hash))
            {
                mTurnHashes[varify.getId()] = varify.getGlobalhash();
                mTurnHashes.Remove(varify.getId() - 300);
                return;
            }
            if (hash != varify.getGlobalhash())
            {
                s2c_hashError error = new s2c_hashError();
                error.setId(varify.getId());
                error.setPlayerid(varify.getPlayerid());
                Broadcast(error);
            }
        }

        private void BroadcastItems()
        {
            SFSObject update = new SFSObject();
            update.PutInt("roomId", Id);
            SFSArray items = new SFSArray();
            foreach (Member member in mMembers)
            {
                ISFSObject vars = (ISFSObject)member.User.encode();
                vars.PutUtfString("name", member.Name ?? string.Empty);
                SFSObject item = new SFSObject();
                item.PutInt("id", member.User.getId());
                item.PutSFSObject("vars", vars);
                items.AddSFSObject(item);
            }
            update.PutSFSArray("items", items);
            foreach (SfsSession player in Players)
                player.Send("items", update);
        }

        private void Broadcast(SFSMessage message)
        {
            ISFSObject ext = Ext(message);
            foreach (SfsSession player in Players)
                player.Send("ext", ext);
        }

        private static ISFSObject Ext(SFSMessage message)
        {
            SFSObject ext = new SFSObject();
            ext.PutUtfString("cmd", message.getName());
            ext.PutSFSObject("params", (ISFSObject)message.encode());
            return ext;
        }
    }
}
