// Stands in for the SmartFoxServer 2X client API: a named command with parameters for the room's extension.
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : IRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room)
        {
            Params = new SFSObject();
            Params.PutUtfString("cmd", extCmd);
            Params.PutSFSObject("params", parameters ?? new SFSObject());
            Params.PutInt("room", room != null ? room.Id : -1);
        }

        public string Command { get { return "ext"; } }
        public ISFSObject Params { get; private set; }
    }
}
