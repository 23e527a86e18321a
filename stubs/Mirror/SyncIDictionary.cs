// Stand-in for Mirror.SyncIDictionary: a dictionary the server keeps in step on clients; here a real dictionary that raises Callback on each change.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Mirror
{
    public class SyncIDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_CLEAR,
            OP_REMOVE,
            OP_SET
        }

        protected readonly IDictionary<TKey, TValue> objects;

        public event Action<Operation, TKey, TValue> Callback;

        public SyncIDictionary(IDictionary<TKey, TValue> objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Count;
        /// <summary>
        /// This is always writable here, while Mirror refuses changes made on a client.
        /// </summary>
        public bool IsReadOnly => false;
        public ICollection<TKey> Keys => objects.Keys;
        public ICollection<TValue> Values => objects.Values;
        IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => objects.Keys;
        IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => objects.Values;

        public TValue this[TKey key]
        {
            get => objects[key];
            set
            {
                var op = objects.ContainsKey(key) ? Operation.OP_SET : Operation.OP_ADD;
                objects[key] = value;
                Callback?.Invoke(op, key, value);
            }
        }

        public void Add(TKey key, TValue value)
        {
            objects.Add(key, value);
            Callback?.Invoke(Operation.OP_ADD, key, value);
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Remove(TKey key)
        {
            if (!objects.TryGetValue(key, out var item) || !objects.Remove(key)) return false;
            Callback?.Invoke(Operation.OP_REMOVE, key, item);
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            if (!objects.Remove(item)) return false;
            Callback?.Invoke(Operation.OP_REMOVE, item.Key, item.Value);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, default, default);
        }

        public bool ContainsKey(TKey key) => objects.ContainsKey(key);
        public bool Contains(KeyValuePair<TKey, TValue> item) => objects.Contains(item);
        public bool TryGetValue(TKey key, out TValue value) => objects.TryGetValue(key, out value);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => objects.CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => objects.GetEnumerator();
    }
}
