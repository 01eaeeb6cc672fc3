using System;
using System.Collections.Concurrent;

namespace Sql2005.Framework.Library
{
    /// <summary>
    /// Thread-safe cache of one value per key, made by the given factory on the key's first request.
    /// </summary>
    public static class StaticCache<TKey, TValue>
    {
        static readonly ConcurrentDictionary<TKey, TValue> _cache = new ConcurrentDictionary<TKey, TValue>();

        public static TValue Get(TKey key, Func<TKey, TValue> create)
        {
            return _cache.GetOrAdd(key, create);
        }
    }
}
