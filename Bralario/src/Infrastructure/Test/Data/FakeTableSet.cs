/*
 * Test double for ITableSet that keeps table entities in a private in-memory list. The list is
 * filled at construction, either empty or from a seed collection, and GetAll hands out its
 * contents. Because each instance owns its list, tests can build separate sets without sharing
 * state.
 */
namespace Bralario.Infrastructure.Test.Data
{
    using System.Collections.Generic;
    using System.Linq;
    using Bralario.Infrastructure.Abstract;
    using Microsoft.WindowsAzure.Storage.Table;

    public class FakeTableSet<T> : ITableSet<T> where T : ITableEntity, new()
    {
        /// <summary>
        /// Each FakeTableSet holds its own list, so one test's items do not reach another's.
        /// </summary>
        private List<T> _items;

        /// <summary>
        /// A new instance's field is always null here, so the set always starts with an empty list.
        /// </summary>
        public FakeTableSet()
        {
            if (_items == null)
            {
                _items = new List<T>();
            }
        }

        /// <summary>
        /// The seed collection is copied into this set's own list.
        /// </summary>
        public FakeTableSet(IEnumerable<T> initCollection)
        {
            if (_items == null)
            {
                _items = new List<T>(initCollection);
            }
        }

        /// <summary>
        /// Returns a new list, so a caller that adds to or removes from the result leaves the set's
        /// own items unchanged.
        /// </summary>
        public IList<T> GetAll()
        {
            return _items.ToList();
        }

        public IList<T> GetAll(string filter)
        {
            throw new System.NotImplementedException();
        }

        public IList<T> GetAllOfPartition(string partitionKey)
        {
            throw new System.NotImplementedException();
        }

        public T Find(string partitionKey, string rowKey)
        {
            throw new System.NotImplementedException();
        }

        public T FindByUniqueId(string id)
        {
            throw new System.NotImplementedException();
        }

        public T Create(System.Action<T> onCreating)
        {
            throw new System.NotImplementedException();
        }

        public T Create(T entity, System.Action<T> onCreating)
        {
            throw new System.NotImplementedException();
        }

        public void Update(T entity)
        {
            throw new System.NotImplementedException();
        }

        public T Update(T entity, System.Action<T> onUpdated)
        {
            throw new System.NotImplementedException();
        }

        public T Upsert(System.Action<T> onUpserting, bool mergeWithOld = false)
        {
            throw new System.NotImplementedException();
        }

        public T Upsert(T entity, System.Action<T> onUpserting, bool mergeWithOld = false)
        {
            throw new System.NotImplementedException();
        }

        public void Delete(T entity)
        {
            throw new System.NotImplementedException();
        }

        public void Delete(string partitionKey, string rowKey)
        {
            throw new System.NotImplementedException();
        }
    }
}
