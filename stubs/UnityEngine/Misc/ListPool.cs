// Stand-in for UnityEngine.Pool.ListPool<T>: hands out cleared lists and takes them back when the handle is disposed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> pool = new Stack<List<T>>();

        public static PooledObject<List<T>> Get(out List<T> value)
        {
            value = pool.Count > 0 ? pool.Pop() : new List<T>();
            return new PooledObject<List<T>>(value, Release);
        }

        /// <summary>
        /// A list released twice is pushed twice here; Unity's pool throws
        /// InvalidOperationException instead when its collection check is on.
        /// </summary>
        public static void Release(List<T> toRelease)
        {
            toRelease.Clear();
            pool.Push(toRelease);
        }
    }

    public struct PooledObject<T> : IDisposable where T : class
    {
        private readonly T value;
        private readonly Action<T> release;

        public PooledObject(T value, Action<T> release)
        {
            this.value = value;
            this.release = release;
        }

        void IDisposable.Dispose()
        {
            release(value);
        }
    }
}
