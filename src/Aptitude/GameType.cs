// The game screens a room can open; UIManager picks the asset bundle from it.
namespace Aptitude {
    public enum GameType {
        TC1,
        TC2,
        STW1,
        JJ1,
        SELNENOR1,
        SC1,
        FC1,
        RT1
    }
}
