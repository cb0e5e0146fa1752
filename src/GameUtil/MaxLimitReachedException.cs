// Thrown by a bet check when the bet would pass a seat's limit.
namespace GameUtil
{
    public class MaxLimitReachedException : System.Exception
    {
    }
}
