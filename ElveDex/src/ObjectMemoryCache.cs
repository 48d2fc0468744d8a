using System.Runtime.Caching;

namespace ElveDex
{
    /// <summary>
    /// A named in-memory cache of values of one type; every entry gets the same policy (for
    /// example a sliding expiration).
    /// </summary>
    public class ObjectMemoryCache<T>
    {
        private readonly MemoryCache cache;
        private readonly CacheItemPolicy policy;

        public ObjectMemoryCache(string name, CacheItemPolicy policy)
        {
            this.cache = new MemoryCache(name);
            this.policy = policy;
        }

        /// <summary>
        /// Returns the value now cached under the key: the one already there, else the one given.
        /// </summary>
        public T AddOrGetExisting(string key, T value)
        {
            var existing = this.cache.AddOrGetExisting(key, value, this.policy);
            return existing is T ? (T)existing : value;
        }

        /// <summary>
        /// Returns default(T) when nothing is cached under the key or the entry has expired.
        /// </summary>
        public T Get(string key)
        {
            var value = this.cache.Get(key);
            return value is T ? (T)value : default(T);
        }
    }
}
