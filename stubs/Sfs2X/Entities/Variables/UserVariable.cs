// Stand-in for the SmartFox client's UserVariable: a Variable that belongs to a user.
namespace Sfs2X.Entities.Variables
{
    public class UserVariable : Variable
    {
        internal UserVariable(string name, string value) : base(name, value)
        {
        }
    }
}
