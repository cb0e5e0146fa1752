// Stand-in for the SmartFox client's Variable: a named value (only text values are used here).
namespace Sfs2X.Entities.Variables
{
    public class Variable
    {
        private readonly string value;

        internal Variable(string name, string value)
        {
            Name = name;
            this.value = value;
        }

        public string Name { get; }

        public string GetStringValue()
        {
            return value;
        }
    }
}
