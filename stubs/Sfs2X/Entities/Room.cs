// Stands in for the SmartFoxServer 2X client API: a joined room and the MMO items the server keeps in it.
using System.Collections.Generic;

namespace Sfs2X.Entities
{
    public class Room
    {
        private List<IMMOItem> mItems = new List<IMMOItem>();

        public Room(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }

        public List<IMMOItem> GetMMOItems()
        {
            return new List<IMMOItem>(mItems);
        }

        internal void SetMMOItems(List<IMMOItem> items)
        {
            mItems = items;
        }
    }
}
