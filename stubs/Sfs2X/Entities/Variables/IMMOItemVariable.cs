// Stands in for the SmartFoxServer 2X client API: one named variable of an MMO item.
namespace Sfs2X.Entities.Variables
{
    public interface IMMOItemVariable
    {
        string Name { get; }
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
    }
}
