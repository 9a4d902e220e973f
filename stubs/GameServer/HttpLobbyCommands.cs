// Stands in for the game's HTTP server: the lobby's commands, answered from the user store. The
// costs, levels, box rewards and maps are read from the game's own tables (rolegrow, item, room
// in the config folder), so the server checks what the client shows:
//   up  {uid}                          the profile, in the login's form
//   um  {uid}                          {maps:[{pos, mapid, score, max_score, end_time}]}, two slots
//   rug {uid, id, type, next_level}    {data: role}; 400 rainbow short, 401 not the user's hero,
//                                      402 top level, 403 any other refusal
//   l   {uid}                          {cost, hit{item_id, item_count}, add{type, value}};
//                                      400 coins short, 404 no box
//   mn  {uid, nickname}                {nickname}; 56 name used, 400 not 1-12 letters and digits
//   gr  {uid}                          {list:[{uid, country, nickname, points}], self}; self -1
//                                      beyond the list
//   us  {uid, stage, separator, ext}   {tutorialstage}
//   rf  {model, uid}                   {serverInfo{domain, ip, port, zone}}: the SmartFox address
// An unknown uid answers 403.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public sealed class HttpLobbyCommands
    {
        public const int CodeShort = 400;
        public const int CodeNotOwned = 401;
        public const int CodeTopLevel = 402;
        public const int CodeRefused = 403;
        public const int CodeNoBox = 404;
        public const int CodeNameUsed = 56;
        public const int BoxCost = 100;          // the lobby's LayerBox.COST_COIN
        public const int RankListSize = 200;     // the rank screen shows "200+" beyond
        public const int MapSlots = 2;
        public const float MapMaxScore = 200f;
        public static readonly TimeSpan MapRefresh = TimeSpan.FromHours(4);

        static readonly Regex NamePattern = new Regex("^[a-zA-Z0-9]{1,12}$");

        // One hero's growth: the cost to reach level i+1 at [i]; the list's length is the top level.
        sealed class Grow
        {
            public float[] Life, Attack, Power;
        }

        sealed class Slot
        {
            public int MapId;
            public float Score = 0f;     // the coins won on the map, up to MapMaxScore
            public long EndTime;
        }

        readonly HttpUserStore m_users;
        readonly Dictionary<int, Grow> m_grows = new Dictionary<int, Grow>();
        readonly List<KeyValuePair<int, string[]>> m_items = new List<KeyValuePair<int, string[]>>();
        readonly List<int> m_mapIds = new List<int>();
        readonly Dictionary<int, float[]> m_roomCoins = new Dictionary<int, float[]>();   // win, lose
        readonly Dictionary<long, Slot[]> m_slots = new Dictionary<long, Slot[]>();
        readonly Random m_random = new Random(1);

        // The SmartFox address that "rf" answers; from server.ini (sfs.host, sfs.port, sfs.zone).
        public string SfsHost = "127.0.0.1";
        public int SfsPort = 9933;
        public string SfsZone = "Dalritro";

        // configFolder: the game's data/Config folder; null looks for it above the working folder.
        public HttpLobbyCommands(HttpUserStore users, string configFolder = null)
        {
            m_users = users;
            configFolder = configFolder ?? FindConfigFolder();
            if (configFolder == null)
            {
                Console.Error.WriteLine("http: the game's config folder was not found; the lobby has no tables");
                return;
            }
            foreach (string[] row in ReadTable(Path.Combine(configFolder, "rolegrow.txt")))
                m_grows[int.Parse(row[0])] = new Grow { Life = Floats(row[2]), Attack = Floats(row[4]), Power = Floats(row[6]) };
            foreach (string[] row in ReadTable(Path.Combine(configFolder, "item.txt")))
                m_items.Add(new KeyValuePair<int, string[]>(int.Parse(row[0]), row));
            // Room 0 is the tutorial's battle; the lobby's slots get the others.
            foreach (string[] row in ReadTable(Path.Combine(configFolder, "room.txt")))
            {
                if (int.Parse(row[0]) > 0) m_mapIds.Add(int.Parse(row[0]));
                m_roomCoins[int.Parse(row[0])] = Floats(row[2] + "," + row[3]);
            }
            ReadServerSettings(Path.Combine(configFolder, "server.ini"));
        }

        // The answer to one of the lobby's commands; null when the name is not one of them.
        public JsonObject Run(string name, JsonObject param)
        {
            switch (name)
            {
                case "up": return WithUser(param, user => user.ToJson());
                case "um": return WithUser(param, Maps);
                case "rug": return WithUser(param, user => RoleUpgrade(user, param));
                case "l": return WithUser(param, Unpack);
                case "mn": return WithUser(param, user => Rename(user, (string)param["nickname"]));
                case "gr": return WithUser(param, Rank);
                case "us": return WithUser(param, user =>
                {
                    user.TutorialStage = (int)param["stage"];
                    return new JsonObject { ["tutorialstage"] = user.TutorialStage };
                });
                case "rf": return WithUser(param, user => new JsonObject
                {
                    ["serverInfo"] = new JsonObject { ["domain"] = SfsHost, ["ip"] = SfsHost, ["port"] = SfsPort, ["zone"] = SfsZone },
                });
                default: return null;
            }
        }

        JsonObject WithUser(JsonObject param, Func<HttpUser, JsonObject> run)
        {
            HttpUser user = param["uid"] != null ? m_users.Find((long)param["uid"]) : null;
            if (user == null) return Code(CodeRefused);
            lock (user) return run(user);
        }

        JsonObject Maps(HttpUser user)
        {
            Slot[] slots;
            if (!m_slots.TryGetValue(user.Uid, out slots))
                m_slots[user.Uid] = slots = new Slot[MapSlots];
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            JsonArray maps = new JsonArray();
            for (int pos = 0; pos < slots.Length; pos++)
            {
                // A slot past its time gets a new map with its coins to win again.
                if (slots[pos] == null || slots[pos].EndTime <= now)
                {
                    slots[pos] = new Slot
                    {
                        MapId = m_mapIds.Count > 0 ? m_mapIds[m_random.Next(m_mapIds.Count)] : 0,
                        EndTime = now + (long)MapRefresh.TotalSeconds,
                    };
                }
                maps.Add(new JsonObject
                {
                    ["pos"] = pos,
                    ["mapid"] = slots[pos].MapId,
                    ["score"] = slots[pos].Score,
                    ["max_score"] = MapMaxScore,
                    ["end_time"] = slots[pos].EndTime,
                });
            }
            return new JsonObject { ["maps"] = maps };
        }

        // A battle's result for a user (SfsServer.PointsAwarded): the points, never below zero, and
        // the room's coins for a win or a loss, counted on the map slot played too. Answers the points given.
        public int AwardBattle(long uid, int points, bool won, int mapId, int pos)
        {
            HttpUser user = m_users.Find(uid);
            if (user == null) return points;
            lock (user)
            {
                points = (int)Math.Max(points, -user.Points);
                user.Points += points;
                float[] coins;
                float coin = m_roomCoins.TryGetValue(mapId, out coins) ? coins[won ? 0 : 1] : 0f;
                user.Score += coin;
                Slot[] slots;
                if (m_slots.TryGetValue(uid, out slots) && pos >= 0 && pos < slots.Length && slots[pos] != null)
                    slots[pos].Score = Math.Min(MapMaxScore, slots[pos].Score + coin);
            }
            return points;
        }

        JsonObject RoleUpgrade(HttpUser user, JsonObject param)
        {
            HttpRole role = user.Roles.Find(r => r.Id == (int)param["id"]);
            if (role == null) return Code(CodeNotOwned);
            Grow grow;
            if (!m_grows.TryGetValue(role.RoleId, out grow)) return Code(CodeRefused);
            string type = (string)param["type"];
            float[] costs = type == "attack" ? grow.Attack : type == "life" ? grow.Life : type == "power" ? grow.Power : null;
            if (costs == null) return Code(CodeRefused);
            int level = type == "attack" ? role.AttackLevel : type == "life" ? role.LifeLevel : role.PowerLevel;
            if (level >= costs.Length) return Code(CodeTopLevel);
            if ((int)param["next_level"] != level + 1) return Code(CodeRefused);
            float cost = costs[level];
            if (user.Rainbow < cost) return Code(CodeShort);

            user.Rainbow -= cost;
            if (type == "attack") role.AttackLevel++;
            else if (type == "life") role.LifeLevel++;
            else role.PowerLevel++;
            return new JsonObject { ["data"] = role.ToJson() };
        }

        // A box holds one item of the item table, drawn at random. A hero the user owns already
        // comes as rainbow instead, as much as a rainbow item holds.
        JsonObject Unpack(HttpUser user)
        {
            if (m_items.Count == 0) return Code(CodeNoBox);
            if (user.Score < BoxCost) return Code(CodeShort);

            user.Score -= BoxCost;
            string[] item = m_items[m_random.Next(m_items.Count)].Value;
            string type = item[1];
            int value = int.Parse(item[2]);
            JsonObject add;
            if (type == "role" && !user.Roles.Exists(r => r.RoleId == value))
            {
                add = new JsonObject { ["type"] = "role", ["value"] = m_users.AddRole(user, value).ToJson() };
            }
            else
            {
                if (type == "role")
                {
                    type = "rainbow";
                    value = m_items.Where(i => i.Value[1] == "rainbow").Select(i => int.Parse(i.Value[2])).FirstOrDefault();
                }
                if (type == "point") user.Points += value;
                else if (type == "score") user.Score += value;
                else user.Rainbow += value;
                add = new JsonObject { ["type"] = type, ["value"] = value };
            }
            return new JsonObject
            {
                ["cost"] = BoxCost,
                ["hit"] = new JsonObject { ["item_id"] = int.Parse(item[0]), ["item_count"] = 1 },
                ["add"] = add,
            };
        }

        JsonObject Rename(HttpUser user, string nickname)
        {
            if (nickname == null || !NamePattern.IsMatch(nickname)) return Code(CodeShort);
            if (m_users.Users().Exists(u => u != user && string.Equals(u.Nickname, nickname, StringComparison.OrdinalIgnoreCase)))
                return Code(CodeNameUsed);
            user.Nickname = nickname;
            return new JsonObject { ["nickname"] = nickname };
        }

        // By points, most first; equal points by who came first.
        JsonObject Rank(HttpUser user)
        {
            List<HttpUser> ranked = m_users.Users().OrderByDescending(u => u.Points).ThenBy(u => u.Uid).ToList();
            JsonArray list = new JsonArray();
            foreach (HttpUser u in ranked.Take(RankListSize))
                list.Add(new JsonObject { ["uid"] = u.Uid, ["country"] = "", ["nickname"] = u.Nickname, ["points"] = u.Points });
            int self = ranked.IndexOf(user) + 1;
            return new JsonObject { ["list"] = list, ["self"] = self <= RankListSize ? self : -1 };
        }

        static JsonObject Code(int code)
        {
            return new JsonObject { ["code"] = code };
        }

        // The rows of a tab-separated table after its header line.
        static IEnumerable<string[]> ReadTable(string path)
        {
            return File.ReadAllLines(path).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t'));
        }

        static float[] Floats(string text)
        {
            return text.Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        void ReadServerSettings(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string[] pair = raw.Split('=', 2);
                if (pair.Length < 2 || raw.TrimStart().StartsWith(";")) continue;
                string value = pair[1].Trim();
                switch (pair[0].Trim().ToLowerInvariant())
                {
                    case "sfs.host": SfsHost = value; break;
                    case "sfs.port": SfsPort = int.Parse(value); break;
                    case "sfs.zone": SfsZone = value; break;
                }
            }
        }

        static string FindConfigFolder()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string folder = Path.Combine(dir.FullName, "002_DALRITRO", "StreamingAssets", "data", "Config");
                    if (Directory.Exists(folder)) return folder;
                }
            }
            return null;
        }
    }
}
