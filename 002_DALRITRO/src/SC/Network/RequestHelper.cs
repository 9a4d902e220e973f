using com.chameleon.moba.entitys;

namespace SC.Network
{
    /// <summary>
    /// The battle requests the screens send through the room agent.
    /// </summary>
    public static class RequestHelper
    {
        /// <summary>
        /// Tells the room that player (or robot) id has loaded the battle; the server relays it
        /// back to everybody as c2c_BattleLoaded.
        /// </summary>
        public static void LoadedBattle(int id)
        {
            c2c_BattleLoaded req = BattleRoomAgent.singleton.DataObjectCache.CreateOrReuse<c2c_BattleLoaded>();
            req.setPlayerid(id);
            BattleRoomAgent.singleton.sendRequest(req);
            req.Recycle();
        }

        /// <summary>
        /// Reports the painted shares (percent) of the reporter's side and of the other side; the
        /// server answers with Resp_BattleReport and then s2c_BattleResult.
        /// </summary>
        public static void ReportBattle(int id, float mySide, float otherSide)
        {
            Req_BattleReport req = BattleRoomAgent.singleton.DataObjectCache.CreateOrReuse<Req_BattleReport>();
            req.setPlayerid(id);
            req.setMyside(mySide);
            req.setOtherside(otherSide);
            BattleRoomAgent.singleton.sendRequest(req);
            req.Recycle();
        }
    }
}
