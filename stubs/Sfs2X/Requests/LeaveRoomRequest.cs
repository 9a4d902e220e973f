// Stands in for the SmartFoxServer 2X client API: leave the joined room.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LeaveRoomRequest : IRequest
    {
        public LeaveRoomRequest()
        {
            Params = new SFSObject();
        }

        public string Command { get { return "leave"; } }
        public ISFSObject Params { get; private set; }
    }
}
