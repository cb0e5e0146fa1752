// The lobby panels that UIManager.EnablePanel shows and hides.
namespace Aptitude {
    public enum PanelType {
        Login,
        Lobby,
        Loader,
        RetryConnection,
        NetworkError,
        Update,
        Bulletin,
        Password,
        EXIT
    }
}
