// Stands in for the game's HTTP server: what the lobby's commands (HttpLobbyCommands) need of the
// user store: a user by id, all users, and a new hero for a user.
using System.Collections.Generic;

namespace GameServer
{
    public sealed partial class HttpUserStore
    {
        public HttpUser Find(long uid)
        {
            lock (m_lock)
            {
                foreach (HttpUser user in m_byToken.Values)
                    if (user.Uid == uid) return user;
                return null;
            }
        }

        public List<HttpUser> Users()
        {
            lock (m_lock) return new List<HttpUser>(m_byToken.Values);
        }

        // The hero starts at level 1 everywhere.
        public HttpRole AddRole(HttpUser user, int roleId)
        {
            HttpRole role;
            lock (m_lock) role = new HttpRole { Id = m_nextRoleId++, RoleId = roleId };
            user.Roles.Add(role);
            return role;
        }
    }
}
