// Stands in for the game's HTTP server: its user store, in memory. A login makes or finds the
// user by token; a new user starts with the first hero (profession 1) at level 1 everywhere.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class HttpUser
    {
        public long Uid;
        public string Token;
        public string Nickname;
        public long Points;
        public float Score;
        public float Rainbow;
        public int TutorialStage;
        public long Regtime;
        public List<HttpRole> Roles = new List<HttpRole>();

        public JsonObject ToJson()
        {
            JsonArray roles = new JsonArray();
            foreach (HttpRole role in Roles) roles.Add(role.ToJson());
            return new JsonObject
            {
                ["uid"] = Uid,
                ["token"] = Token,
                ["nickname"] = Nickname,
                ["points"] = Points,
                ["score"] = Score,
                ["rainbow"] = Rainbow,
                ["tutorialstage"] = TutorialStage,
                ["regtime"] = Regtime,
                ["roles"] = roles,
            };
        }
    }

    public sealed class HttpRole
    {
        public int Id;
        public int RoleId;
        public int AttackLevel = 1;
        public int LifeLevel = 1;
        public int PowerLevel = 1;

        public JsonObject ToJson()
        {
            return new JsonObject
            {
                ["id"] = Id,
                ["roleid"] = RoleId,
                ["attack_level"] = AttackLevel,
                ["life_level"] = LifeLevel,
                ["power_level"] = PowerLevel,
            };
        }
    }

    public sealed partial class HttpUserStore
    {
        readonly object m_lock = new object();
        readonly Dictionary<string, HttpUser> m_byToken = new Dictionary<string, HttpUser>();
        long m_nextUid = 1;
        int m_nextRoleId = 1;

        // Null for an empty token: nobody is logged in.
        public HttpUser Login(string token)
        {
            if (string.IsNullOrWhiteSpace(token)) return null;
            lock (m_lock)
            {
                HttpUser user;
                if (m_byToken.TryGetValue(token, out user)) return user;
                user = new HttpUser
                {
                    Uid = m_nextUid++,
                    Token = token,
                    Nickname = token,
                    Regtime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                };
                user.Roles.Add(new HttpRole { Id = m_nextRoleId++, RoleId = 1 });
                m_byToken[token] = user;
                return user;
            }
        }
    }
}
