using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FlightsTracker
{
    /// <summary>
    /// Keeps each key's value until it expires. The factory runs only on a miss, and a factory
    /// that fails caches nothing.
    /// </summary>
    public class MemoryCache<TKey, TValue>
    {
        private readonly TimeSpan _lifetime;
        private readonly Dictionary<TKey, Tuple<DateTime, TValue>> _items = new Dictionary<TKey, Tuple<DateTime, TValue>>();

        public MemoryCache(TimeSpan lifetime)
        {
            _lifetime = lifetime;
        }

        public async Task<TValue> GetAsync(TKey key, Func<Task<TValue>> factory)
        {
            lock (_items)
            {
                if (_items.TryGetValue(key, out var item) && item.Item1 > DateTime.UtcNow)
                {
                    return item.Item2;
                }
            }
            var value = await factory();
            lock (_items)
            {
                _items[key] = Tuple.Create(DateTime.UtcNow + _lifetime, value);
            }
            return value;
        }
    }
}
