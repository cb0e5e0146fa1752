// Stand-in for the SmartFox client's SFSUser: a User with its user variables.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class SFSUser : User
    {
        private readonly List<UserVariable> variables = new List<UserVariable>();

        internal SFSUser(int id, string name, bool isItMe) : base(id, name, isItMe)
        {
        }

        public List<UserVariable> GetVariables()
        {
            return new List<UserVariable>(variables);
        }

        internal void SetVariable(string name, string value)
        {
            variables.RemoveAll(v => v.Name == name);
            variables.Add(new UserVariable(name, value));
        }
    }
}
