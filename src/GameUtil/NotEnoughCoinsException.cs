// Thrown by a bet check when the balance does not cover the bet.
namespace GameUtil
{
    public class NotEnoughCoinsException : System.Exception
    {
    }
}
