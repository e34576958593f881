// Stand-in for CacheManager.Core's ICacheManager: the members the application cache calls.
namespace CacheManager.Core
{
    public interface ICacheManager<T>
    {
        /// <summary>
        /// Adds the item only when the key holds nothing yet; false when it already does.
        /// </summary>
        bool Add(CacheItem<T> item);

        /// <summary>
        /// Adds the item when the key holds nothing yet; else stores updateValue of the value held,
        /// again over a value that another writer changed in between. Gives the value stored.
        /// </summary>
        T AddOrUpdate(CacheItem<T> addItem, System.Func<T, T> updateValue);

        bool Exists(string key);

        /// <summary>
        /// The value held for the key, or default when there is none.
        /// </summary>
        T Get(string key);

        T this[string key] { get; }

        bool Remove(string key);
    }
}
