// Stand-in for the SmartFox client's Room: a joined room's id, name and whether it is a game room.
namespace Sfs2X.Entities
{
    public class Room
    {
        internal Room(int id, string name, bool isGame)
        {
            Id = id;
            Name = name;
            IsGame = isGame;
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsGame { get; }
    }
}
