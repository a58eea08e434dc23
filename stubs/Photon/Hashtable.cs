// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's property table): a Dictionary<object,object>
// whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { TryGetValue(key, out object value); return value; }
            set { base[key] = value; }
        }

        /// <summary>Copies every entry of addHash into this table, replacing the values of existing keys.</summary>
        public void Merge(Hashtable addHash)
        {
            if (addHash == null) return;
            foreach (KeyValuePair<object, object> e in addHash) base[e.Key] = e.Value;
        }

        // The keys Photon keeps in custom properties: only strings.
        internal Hashtable StripToStringKeys()
        {
            Hashtable stripped = new Hashtable();
            foreach (KeyValuePair<object, object> e in this)
                if (e.Key is string) stripped[e.Key] = e.Value;
            return stripped;
        }

        internal void StripKeysWithNullValues()
        {
            List<object> remove = new List<object>();
            foreach (KeyValuePair<object, object> e in this) if (e.Value == null) remove.Add(e.Key);
            foreach (object k in remove) Remove(k);
        }
    }
}
