// Stand-in for the SmartFox client's ISFSObject: a map of typed values sent with requests and responses.
namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        int GetInt(string key);
        long GetLong(string key);
        bool GetBool(string key);
        string GetText(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutText(string key, string value);
        void PutUtfString(string key, string value);
        void PutSFSArray(string key, ISFSArray value);
    }
}
