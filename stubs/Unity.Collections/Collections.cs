// Stand-in for Unity.Collections: native containers as managed collections; one that was never created holds no storage.
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator
    {
        Temp,
        Persistent
    }

    public struct NativeArray<T> : IEnumerable<T>
    {
        private readonly T[] m_Items;

        public NativeArray(T[] items)
        {
            m_Items = items;
        }

        public int Length => m_Items.Length;

        public T this[int index]
        {
            get => m_Items[index];
            set => m_Items[index] = value;
        }

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)m_Items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct NativeList<T>
    {
        private List<T> m_Items;

        public bool IsCreated => m_Items != null;

        public int Length => m_Items.Count;

        public T this[int index]
        {
            get => m_Items[index];
            set => m_Items[index] = value;
        }

        public void Add(T value) => m_Items.Add(value);

        public void RemoveAtSwapBack(int index)
        {
            int last = m_Items.Count - 1;
            m_Items[index] = m_Items[last];
            m_Items.RemoveAt(last);
        }

        /// <summary>
        /// Here AsArray returns a copy, so writes to it don't reach the list, unlike Unity, where
        /// the array shares the list's memory.
        /// </summary>
        public NativeArray<T> AsArray() => new NativeArray<T>(m_Items.ToArray());

        public void Dispose() => m_Items = null;
    }

    public struct NativeParallelHashMap<TKey, TValue>
    {
        private Dictionary<TKey, TValue> m_Items;

        public bool IsCreated => m_Items != null;

        public bool TryGetValue(TKey key, out TValue value) => m_Items.TryGetValue(key, out value);

        public void Add(TKey key, TValue value) => m_Items.Add(key, value);

        public bool Remove(TKey key) => m_Items.Remove(key);

        /// <summary>
        /// The allocator argument is ignored here.
        /// </summary>
        public NativeArray<TValue> GetValueArray(Allocator allocator) => new NativeArray<TValue>(new List<TValue>(m_Items.Values).ToArray());

        public void Dispose() => m_Items = null;
    }
}
