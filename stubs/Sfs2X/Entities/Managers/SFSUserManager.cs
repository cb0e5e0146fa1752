// Stand-in for the SmartFox client's SFSUserManager: the users this client has seen (itself and its rooms' users).
using System.Collections.Generic;

namespace Sfs2X.Entities.Managers
{
    internal class SFSUserManager : IUserManager
    {
        private readonly Dictionary<int, User> users = new Dictionary<int, User>();

        public User GetUserById(int userId)
        {
            User user;
            return users.TryGetValue(userId, out user) ? user : null;
        }

        internal void Add(User user)
        {
            users[user.Id] = user;
        }

        internal void Clear()
        {
            users.Clear();
        }
    }
}
