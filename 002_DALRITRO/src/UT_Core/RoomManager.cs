/*
 * Holds shared room values: a mode number, a trophy count and a random numeric player name.
 */
using UnityEngine;
using SC.Network;
using com.chameleon.moba.entitys;

namespace UT_Core
{
    public class RoomManager : Singleton<RoomManager>
    {
        public static int Model = 0;
        public static string PlayerName = string.Format("{0}", Random.Range(10000, 1000000));
        public int trophy;
    }
}
