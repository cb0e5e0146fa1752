// The states of the lobby that UIManager.ChangeState switches between.
namespace Aptitude {
    public enum LobbyState {
        LOGIN,
        LOBBY,
        NETWORK_ERROR,
        UPDATE_PANEL,
        IN_GAME,
        STOPPED,
        RECONNECTING,
        SIGN_UP,
        LOADING
    }
}
