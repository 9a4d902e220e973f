using DALRITRO.Basic.Json;
using SC.Network.Http;

namespace Assets.Target.App.Game.Controllors
{
    /// <summary>
    /// Reads the user data that the HTTP server answers (to the login, the role upgrade and the
    /// box) into the session's types.
    /// </summary>
    public static class LoginController
    {
        /// <summary>
        /// A role object: {id, roleid, attack_level, life_level, power_level}.
        /// </summary>
        public static HttpSession.UserRole HandleUserRole(JSONObject data)
        {
            HttpSession.UserRole role = new HttpSession.UserRole();
            role.Id = ReadInt(data, "id");
            role.Roleid = ReadInt(data, "roleid");
            role.AttackLevel = ReadInt(data, "attack_level");
            role.LifeLevel = ReadInt(data, "life_level");
            role.PowerLevel = ReadInt(data, "power_level");
            return role;
        }

        /// <summary>
        /// The login's answer: {uid, token, nickname, points, score, rainbow, tutorialstage,
        /// regtime, roles:[role]}. Replaces the session's user; the map slots are asked for later
        /// by the lobby.
        /// </summary>
        public static void HandleUserLogin(HttpSession session, JSONObject data)
        {
            session.UserId = data["uid"].ValueAsLong();
            session.UserToken = data["token"].ValueAsString();
            session.Nickname = data["nickname"].ValueAsString();
            session.Points = data["points"].ValueAsLong();
            session.Score = data["score"].ValueAsFloat();
            session.Rainbow = data["rainbow"].ValueAsFloat();
            session.TutorialStage = ReadInt(data, "tutorialstage");
            session.Regtime = data["regtime"].ValueAsLong();
            session.UserRoles.Clear();
            JSONObject roles = data["roles"];
            for (int i = 0; roles != null && i < roles.Count; i++)
            {
                HttpSession.UserRole role = HandleUserRole(roles[i]);
                session.UserRoles[role.Id] = role;
            }
            session.UserMaps = null;
        }

        private static int ReadInt(JSONObject data, string name)
        {
            JSONObject value = data[name];
            return value != null ? (int)value.ValueAsLong() : 0;
        }
    }
}
