// Stand-in for the SmartFox client's User: a user's id and name as this client sees them.
namespace Sfs2X.Entities
{
    public class User
    {
        internal User(int id, string name, bool isItMe)
        {
            Id = id;
            Name = name;
            IsItMe = isItMe;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }
    }
}
