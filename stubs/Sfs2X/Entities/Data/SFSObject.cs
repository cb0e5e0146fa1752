// Stand-in for the SmartFox client's SFSObject: typed values held for real; a getter of a missing key fails as the real casts do.
using System.Collections.Generic;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        public string[] GetKeys()
        {
            return values.Keys.ToArray();
        }

        // The value as stored, null when missing (the real client's GetValue).
        internal object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        // Like the real client, a missing key or a value of another type makes the cast throw.
        public int GetInt(string key) { return (int)Get(key); }
        public long GetLong(string key) { return (long)Get(key); }
        public bool GetBool(string key) { return (bool)Get(key); }
        public string GetText(string key) { return (string)Get(key); }
        public ISFSArray GetSFSArray(string key) { return (ISFSArray)Get(key); }

        public void PutInt(string key, int value) { values[key] = value; }
        public void PutLong(string key, long value) { values[key] = value; }
        internal void PutBool(string key, bool value) { values[key] = value; }
        public void PutText(string key, string value) { values[key] = value; }
        public void PutUtfString(string key, string value) { values[key] = value; }
        public void PutSFSArray(string key, ISFSArray value) { values[key] = value; }
    }
}
