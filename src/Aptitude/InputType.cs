// How the player places bets: a click (mouse or touch) places the chosen chip, the keyboard types amounts.
namespace Aptitude {
    public enum InputType {
        MOUSE,
        KEYBOARD
    }
}
