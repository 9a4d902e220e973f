using System.Collections.Generic;
using UT_Config;
using UT_Data;

namespace SC.Network.Http
{
    /// <summary>
    /// The logged-in user as the HTTP server knows them. Filled by the login, then changed by the
    /// answers of later commands and by the screens.
    /// </summary>
    public class HttpSession
    {
        /// <summary>
        /// One hero the user owns. Roleid is the hero's profession.
        /// </summary>
        public class UserRole
        {
            public int Id { get; set; }
            public int Roleid { get; set; }
            public int AttackLevel { get; set; }
            public int LifeLevel { get; set; }
            public int PowerLevel { get; set; }
        }

        /// <summary>
        /// One map slot of the lobby: its map, the coins collected of its maximum, and the
        /// timestamp at which it refreshes.
        /// </summary>
        public class UserMap
        {
            public int Pos { get; set; }
            public int Mapid { get; set; }
            public float Score { get; set; }
            public float MaxScore { get; set; }
            public long EndTime { get; set; }
        }

        public long UserId { get; set; }
        public string UserToken { get; set; }
        public string Nickname { get; set; }
        public long Points { get; set; }
        public float Score { get; set; }
        public float Rainbow { get; set; }
        public int TutorialStage { get; set; }
        public long Regtime { get; set; }
        public Dictionary<int, UserRole> UserRoles { get; private set; }
        public UserMap[] UserMaps { get; set; }

        public HttpSession()
        {
            UserRoles = new Dictionary<int, UserRole>();
        }

        /// <summary>
        /// The rank title as RankModule.GetTitle picks it: the highest score the points exceed, else the first.
        /// </summary>
        public DTitle title
        {
            get
            {
                DTitle reached = null;
                foreach (DTitle item in Data.GetAll<DTitle>())
                {
                    if (reached == null || item.score < Points && item.score > reached.score)
                        reached = item;
                }
                return reached;
            }
        }

        /// <summary>
        /// The user's hero of that profession, or null when the user does not own it.
        /// </summary>
        public UserRole GetUserRole(int profession)
        {
            foreach (UserRole role in UserRoles.Values)
            {
                if (role.Roleid == profession)
                    return role;
            }
            return null;
        }
    }
}
