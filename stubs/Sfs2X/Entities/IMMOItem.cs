// Stands in for the SmartFoxServer 2X client API: an item of an MMO room with its variables.
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface IMMOItem
    {
        int Id { get; }
        IMMOItemVariable GetVariable(string name);
    }
}
