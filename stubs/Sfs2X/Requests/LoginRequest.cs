// Stands in for the SmartFoxServer 2X client API: log a user name into a zone, with extra parameters.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public class LoginRequest : IRequest
    {
        public LoginRequest(string userName, string zoneName, ISFSObject parameters)
        {
            Params = new SFSObject();
            Params.PutUtfString("user", userName ?? string.Empty);
            Params.PutUtfString("zone", zoneName ?? string.Empty);
            Params.PutSFSObject("params", parameters ?? new SFSObject());
        }

        public string Command { get { return "login"; } }
        public ISFSObject Params { get; private set; }
    }
}
