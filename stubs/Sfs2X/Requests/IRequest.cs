// Stands in for the SmartFoxServer 2X client API: a request the client sends as one frame.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        string Command { get; }
        ISFSObject Params { get; }
    }
}
