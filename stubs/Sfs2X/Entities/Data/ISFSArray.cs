// Stand-in for the SmartFox client's ISFSArray: an ordered list of SFSObjects; foreach yields SFSObject.
using System.Collections;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray : IEnumerable
    {
        int Count { get; }
        void AddSFSObject(ISFSObject value);
    }
}
