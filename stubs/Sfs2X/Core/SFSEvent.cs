// Stands in for the SmartFoxServer 2X client API: an event the client raises, with its named values.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public class SFSEvent
    {
        public const string CONNECTION = "connection";             // success (bool), errorMessage
        public const string CONNECTION_LOST = "connectionLost";    // reason
        public const string LOGIN = "login";                       // user
        public const string LOGIN_ERROR = "loginError";            // errorMessage
        public const string ROOM_JOIN = "roomJoin";                // room
        public const string ROOM_JOIN_ERROR = "roomJoinError";     // errorMessage
        public const string ROOM_ITEMS_UPDATE = "roomItemsUpdate"; // room (its items were replaced)
        public const string EXTENSION_RESPONSE = "extensionResponse"; // cmd, params (ISFSObject)
        public const string PING_PONG = "pingPong";                // lagValue (int, ms round trip)

        public SFSEvent(string type, Dictionary<string, object> args)
        {
            Type = type;
            Params = args ?? new Dictionary<string, object>();
        }

        public string Type { get; private set; }
        public Dictionary<string, object> Params { get; private set; }
    }
}
