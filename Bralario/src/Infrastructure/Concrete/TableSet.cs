using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Nito.AsyncEx;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// One Azure table of T. A creator callback registered with the context fills the keys of new
    /// entities; the unique id of an entity is TableKey.GetId of its keys.
    /// </summary>
    public class TableSet<T> : ITableSet<T> where T : ITableEntity, new()
    {
        private readonly CloudTable _table;
        private readonly Action<T> _onCreated;

        public TableSet(CloudTable table)
            : this(table, null)
        {
        }

        public TableSet(CloudTable table, Action<T> onCreated)
        {
            _table = table;
            _onCreated = onCreated;
        }

        public IList<T> GetAll()
        {
            return GetAll(null);
        }

        public IList<T> GetAll(string filter)
        {
            var query = new TableQuery<T>();
            if (!string.IsNullOrWhiteSpace(filter))
            {
                query = query.Where(filter);
            }

            var list = new List<T>();
            TableContinuationToken token = null;
            do
            {
                var segment = AsyncContext.Run(() => _table.ExecuteQuerySegmentedAsync(query, token));
                list.AddRange(segment.Results);
                token = segment.ContinuationToken;
            } while (token != null);
            return list;
        }

        public IList<T> GetAllOfPartition(string partitionKey)
        {
            return GetAll(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, partitionKey));
        }

        /// <summary>
        /// Null when no row has these keys.
        /// </summary>
        public T Find(string partitionKey, string rowKey)
        {
            var result = AsyncContext.Run(() => _table.ExecuteAsync(TableOperation.Retrieve<T>(partitionKey, rowKey)));
            return result.Result is T ? (T)result.Result : default(T);
        }

        public T FindByUniqueId(string id)
        {
            var key = TableKey.Parse(id);
            if (string.IsNullOrWhiteSpace(key.PartitionKey) || key.RowKey == null)
            {
                return default(T);
            }
            return Find(key.PartitionKey, key.RowKey);
        }

        public T Create(Action<T> onCreating)
        {
            return Create(new T(), onCreating);
        }

        /// <summary>
        /// The caller's callback runs first, then the registered creator, so a creator can build
        /// the keys from the values the caller set.
        /// </summary>
        public T Create(T entity, Action<T> onCreating)
        {
            onCreating?.Invoke(entity);
            _onCreated?.Invoke(entity);
            Execute(TableOperation.Insert(entity));
            return entity;
        }

        /// <summary>
        /// Fails when the row changed since it was read, unless the entity's ETag is "*".
        /// </summary>
        public void Update(T entity)
        {
            Execute(TableOperation.Replace(entity));
        }

        public T Update(T entity, Action<T> onUpdated)
        {
            Update(entity);
            onUpdated?.Invoke(entity);
            return entity;
        }

        [Obsolete("WARNING: Do not use Upsert in new code, unless you really know what you are doing as it will not work with concurrency and data consistency to an SLA as defined by Azure Table Storage.")]
        public T Upsert(Action<T> onUpserting, bool mergeWithOld = false)
        {
            return Upsert(new T(), onUpserting, mergeWithOld);
        }

        /// <summary>
        /// Keys left empty by the callback are filled by the registered creator. With mergeWithOld
        /// the stored columns not set here are kept; otherwise the row is replaced.
        /// </summary>
        [Obsolete("WARNING: Do not use Upsert in new code, unless you really know what you are doing as it will not work with concurrency and data consistency to an SLA as defined by Azure Table Storage.")]
        public T Upsert(T entity, Action<T> onUpserting, bool mergeWithOld = false)
        {
            onUpserting?.Invoke(entity);
            if (string.IsNullOrEmpty(entity.PartitionKey) || string.IsNullOrEmpty(entity.RowKey))
            {
                _onCreated?.Invoke(entity);
            }
            Execute(mergeWithOld ? TableOperation.InsertOrMerge(entity) : TableOperation.InsertOrReplace(entity));
            return entity;
        }

        public void Delete(T entity)
        {
            if (string.IsNullOrEmpty(entity.ETag))
            {
                entity.ETag = "*";
            }
            Execute(TableOperation.Delete(entity));
        }

        public void Delete(string partitionKey, string rowKey)
        {
            var entity = new T { PartitionKey = partitionKey, RowKey = rowKey, ETag = "*" };
            Execute(TableOperation.Delete(entity));
        }

        private TableResult Execute(TableOperation operation)
        {
            return AsyncContext.Run(() => _table.ExecuteAsync(operation));
        }
    }
}
