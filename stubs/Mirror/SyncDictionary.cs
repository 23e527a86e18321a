// Stand-in for Mirror.SyncDictionary: a SyncIDictionary kept in a Dictionary.
using System.Collections.Generic;

namespace Mirror
{
    public class SyncDictionary<TKey, TValue> : SyncIDictionary<TKey, TValue>
    {
        public SyncDictionary() : base(new Dictionary<TKey, TValue>())
        {
        }
    }
}
