// Stand-in for the SmartFox client's IUserManager: the users this client knows, by id.
namespace Sfs2X.Entities.Managers
{
    public interface IUserManager
    {
        User GetUserById(int userId);
    }
}
