// Stand-in for ExitGames.Client.Photon's Hashtable and DebugLevel (Photon's client library is not available here).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // Photon's Hashtable: a Dictionary<object, object> whose indexer gives null for a missing key.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}
