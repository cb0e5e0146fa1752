// The game screens' action buttons, as EnableGameButtons and the group buttons name them.
namespace GameUtil
{
    public enum ButtonType
    {
        BET,
        CLEAR,
        DOUBLE,
        TRIPLE,
        REPEAT,
        REMOVE,
        INFO,
        EVEN,
        ODD
    }
}
