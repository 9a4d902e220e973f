// Stands in for the SmartFoxServer 2X client API: join a game room; the server picks one matching the parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class JoinRoomRequest : IRequest
    {
        public JoinRoomRequest(ISFSObject matchParams)
        {
            Params = matchParams ?? new SFSObject();
        }

        public string Command { get { return "join"; } }
        public ISFSObject Params { get; private set; }
    }
}
