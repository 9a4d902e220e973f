// Stands in for the SmartFoxServer 2X client API: an MMO item built from the variables the server sent.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class MMOItem : IMMOItem
    {
        private readonly Dictionary<string, IMMOItemVariable> mVariables = new Dictionary<string, IMMOItemVariable>();

        public MMOItem(int id, ISFSObject variables)
        {
            Id = id;
            foreach (string key in variables.GetKeys())
                mVariables[key] = new MMOItemVariable(key, variables.GetData(key));
        }

        public int Id { get; private set; }

        // A variable the item doesn't have gives null.
        public IMMOItemVariable GetVariable(string name)
        {
            IMMOItemVariable v;
            mVariables.TryGetValue(name, out v);
            return v;
        }
    }
}
