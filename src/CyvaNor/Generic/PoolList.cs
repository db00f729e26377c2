using System.Collections.Generic;

namespace CyvaNor.Generic
{
    /// <summary>
    /// A pool of free objects: Add puts a new one in, Use takes one out (null when none is free),
    /// Collect gives a used one back.
    /// </summary>
    public class PoolList<T> where T : class
    {
        private List<T> freeList = new List<T>();

        public void Add(T obj)
        {
            if (null == obj)
                return;

            freeList.Add(obj);
        }

        public T Use()
        {
            if (freeList.Count == 0)
                return null;

            // Last in, first out.
            int last = freeList.Count - 1;
            T obj = freeList[last];
            freeList.RemoveAt(last);
            return obj;
        }

        public void Collect(T obj)
        {
            // A second Collect of the same object is ignored.
            if (null == obj || freeList.Contains(obj))
                return;

            freeList.Add(obj);
        }
    }
}
