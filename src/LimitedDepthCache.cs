/*
 * Keeps at most a fixed number of entries and, when full, evicts the one read or added least
 * recently. Each add and each successful read stamps its entry with the next value of a shared
 * counter, and eviction removes the entry with the smallest stamp. For example, with depth 2, add
 * A (stamp 0) and B (stamp 1), then read A (stamp 2); adding C now evicts B.
 */
using System;
using System.Collections.Generic;


namespace Agilent.N2X.MeasurementAnalysis.UI
{
    internal class LimitedDepthCache<TKey, TValue>
    {
        Dictionary<TKey, CacheItem<TValue>> m_Dictionary = new Dictionary<TKey, CacheItem<TValue>>();

        int m_DepthCount;
        /// <summary>
        /// Counter that only grows; each add or successful read takes its current value and
        /// increments it.
        /// </summary>
        ulong m_Clock;


        public LimitedDepthCache() : this(50)
        { }

        public LimitedDepthCache(int depth)
        {
            m_DepthCount = depth ;
        }

        public void Add(TKey key, TValue value)
        {
            // Null values are rejected, so a stored entry's Value is never null.
            if (value == null)
                throw new ArgumentNullException(typeof(TValue).FullName);

            // Eviction runs before the insert, so the dictionary holds at most depth entries
            // afterwards.
            if (m_Dictionary.Count >= m_DepthCount)
            {
                // remove
                // whatever item has the earliest time stamp
                KeyValuePair<TKey, CacheItem<TValue>> oldestItem = new KeyValuePair<TKey, CacheItem<TValue>>();
                // Linear scan for the smallest stamp; the default pair has a null Value, so the
                // first entry always becomes the initial candidate.
                foreach (KeyValuePair<TKey, CacheItem<TValue>> item in m_Dictionary)
                {
                    if (oldestItem.Value == null)
                        oldestItem = item;
                    else if (item.Value.Timestamp < oldestItem.Value.Timestamp)
                        oldestItem = item;
                }

                m_Dictionary.Remove(oldestItem.Key);
            }

            // add new item
            m_Dictionary.Add(key, 
                new CacheItem<TValue>(value, m_Clock++));
        }

        public TValue this[TKey key]
        {
            get
            {
                // A missing key throws KeyNotFoundException here, and the stamp is not updated.
                CacheItem<TValue> value = m_Dictionary[key];

                // update timestamp
                value.Timestamp = m_Clock++;

                return value.Value;
            }
        }

        public bool TryGetValue(
            TKey key,
            out TValue value)
        {
            CacheItem<TValue> retrievedValue;

            if (m_Dictionary.TryGetValue(key, out retrievedValue))
            {
                value = retrievedValue.Value;

                // update timestamp
                retrievedValue.Timestamp = m_Clock++;
                
                return true;
            }
            
            value = default(TValue);
            return false;
        }

        public void Clear()
        {
            m_Dictionary.Clear();
        }

        // nested class
        private class CacheItem<T>
        {
            public ulong Timestamp;
            public T Value;
            public CacheItem(T value, ulong timestamp)
            {
                this.Value = value;
                this.Timestamp = timestamp;
            }
        }
    }
}
