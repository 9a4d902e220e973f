// Stands in for the SmartFoxServer 2X client API: the logged-in user; PlayerId is its slot in the joined room.
namespace Sfs2X.Entities
{
    public class User
    {
        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public int PlayerId { get; internal set; }
    }
}
