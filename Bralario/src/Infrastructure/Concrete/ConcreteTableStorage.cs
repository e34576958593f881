/*
 * Maps domain objects to Azure table rows and back, and sets up one repository per type. A
 * TableStorageContext subclass registers a TableConfig per repository type in Initialize and uses
 * the fluent extensions to set the factory and key mapping. Resolve then creates the table if
 * needed, builds the repository once, hands its key delegates to EntityAdapter and caches it.
 * TableStorageRepository subclasses read through DomainQuery filters and write through
 * DomainAdapter, which keeps Id and DateCreated out of the stored columns and rebuilds them on
 * read. Each storage call is blocked on synchronously through AsyncContext.Run.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.WindowsAzure.Storage.Table;
using Microsoft.WindowsAzure.Storage;

using NodaTime;
using Nito.AsyncEx;

namespace Bralario.Infrastructure.Concrete
{
    public class DomainAdapter<T> : EntityAdapter<T> where T : new()
    {
        public DomainAdapter() : base() { }

        public DomainAdapter(T innerObject) : base(innerObject) { }

        public DomainAdapter(T innerObject
                           , Func<T, string> objectToPartitionKey
                           , Func<T, string> objectToRowKey
                           , Action<T, string> partitionKeyToObject
                           , Action<T, string> rowKeyToObject)
            : base(innerObject, objectToPartitionKey, objectToRowKey, partitionKeyToObject, rowKeyToObject) { }

        /// <summary>
        /// Serialises through the base adapter, then drops the Id and DateCreated entries, so a
        /// write never stores them as ordinary columns.
        /// </summary>
        public override IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            var dict = base.WriteEntity(operationContext);

            var idProperty = GetIdProperty();
            if (idProperty != null)
            {
                dict.Remove(idProperty.Name);
            }

            var timestampProperty = GetTimestampProperty();
            if (timestampProperty != null)
            {
                dict.Remove(timestampProperty.Name);
            }

            return dict;
        }

        /// <summary>
        /// Lower-casing makes the match case-insensitive, so "Id" or "ID" also qualify. If there
        /// are several, the first one GetProperties returns wins; null means T has none.
        /// </summary>
        public static PropertyInfo GetIdProperty()
        {
            return typeof(T).GetProperties().FirstOrDefault(x => x.Name.ToLower() == "id");
        }

        public static PropertyInfo GetTimestampProperty()
        {
            return typeof(T).GetProperties().FirstOrDefault(x => x.Name.ToLower() == "datecreated");
        }

        /// <summary>
        /// The parameter list matches the storage SDK's EntityResolver&lt;T&gt; delegate, so this
        /// can serve as a query resolver. Keys, timestamp and ETag are set on the adapter before
        /// ReadEntity fills the remaining properties from the columns.
        /// </summary>
        public static T AdapterResolver(string partitionKey, string rowKey, DateTimeOffset timestamp, IDictionary<string, EntityProperty> properties, string etag)
        {
            var adapter = new DomainAdapter<T>();
            adapter.PartitionKey = partitionKey;
            adapter.RowKey = rowKey;
            adapter.Timestamp = timestamp;
            adapter.ETag = etag;
            adapter.ReadEntity(properties, null);

            // Id is not a stored column, so it is rebuilt from the two keys by TableKey.GetId.
            // SetValue throws if the property cannot accept that value's type.
            var idProperty = typeof(T).GetProperties().FirstOrDefault(x => x.Name.ToLower() == "id");
            if (idProperty != null)
            {
                idProperty.SetValue(
                    adapter.InnerObject,
                    TableKey.GetId(partitionKey, rowKey)
                );
            }

            // DateCreated takes the row's service timestamp. DateTimeOffset.DateTime drops the
            // offset, and SetValue throws unless the property accepts a DateTime.
            var timestampProperty = typeof(T).GetProperties().FirstOrDefault(x => x.Name.ToLower() == "datecreated");
            if (timestampProperty != null)
            {
                timestampProperty.SetValue(
                        adapter.InnerObject,
                        adapter.Timestamp.DateTime
                    );
            }

            return adapter.InnerObject;
        }
    }

    /// <summary>
    /// Holds the per-repository settings that Register and the fluent extensions fill in and
    /// Resolve reads. A blank TableName selects ConstFactory; otherwise Factory receives the
    /// CloudTable.
    /// </summary>
    public class TableConfig<TRepository, T>
        where TRepository : class
        where T : class, new()
    {
        public TableConfig(string tableName)
        {
            TableName = tableName;
            // No-op defaults mean Resolve always has setter delegates to pass to
            // EntityAdapter.RegisterType, even when none were configured.
            PartitionKeyToObject = (T e, string pk) => { };
            RowKeyToObject = (T e, string pk) => { };
        }

        public string TableName { get; set; }
        public Func<CloudTable, TRepository> Factory { get; set; }
        public Func<TRepository> ConstFactory { get; set; }
        /// <summary>
        /// Both key getters call ObjectToKey when they run, not when they are read. MapKey must
        /// therefore be set before they are invoked, or they throw NullReferenceException. Each
        /// call computes the whole TableKey again.
        /// </summary>
        public Func<T, string> ObjectToPartitionKey { get { return (T e) => ObjectToKey(e).PartitionKey; } }
        public Func<T, string> ObjectToRowKey { get { return (T e) => ObjectToKey(e).RowKey; } }
        public Action<T, string> PartitionKeyToObject { get; set; }
        public Action<T, string> RowKeyToObject { get; set; }
        public Func<T, TableKey> ObjectToKey { get; set; }
    }

    /// <summary>
    /// Each extension sets a value on the given config and returns that same config, so calls chain
    /// after Register. Resolve uses Factory for a named table and ConstFactory when the table name
    /// is blank.
    /// </summary>
    public static class TableConfigExtensions
    {
        public static TableConfig<TRepository, T> Repository<TRepository, T>(this TableConfig<TRepository, T> config, Func<CloudTable, TRepository> factory)
            where TRepository : class
            where T : class, new()
        {
            config.Factory = factory;
            return config;
        }
        public static TableConfig<TRepository, T> Repository<TRepository, T>(this TableConfig<TRepository, T> config, Func<TRepository> factory)
            where TRepository : class
            where T : class, new()
        {
            config.ConstFactory = factory;
            return config;
        }

        public static TableConfig<TRepository, T> MapKey<TRepository, T>(this TableConfig<TRepository, T> config, Func<T, TableKey> keyMapper)
            where TRepository : class
            where T : class, new()
        {
            config.ObjectToKey = keyMapper;
            return config;
        }
    }

    public abstract class TableStorageContext
    {
        protected abstract void Initialize();

        public TableStorageContext(string nameOfConnectionString)
        {
            // ConnectionStrings returns null for an unknown name, so a missing entry throws here.
            _storageAccount = CloudStorageAccount.Parse(System.Configuration.ConfigurationManager.ConnectionStrings[nameOfConnectionString].ConnectionString);
            // Initialize runs from the base constructor, before the subclass constructor body, so
            // it cannot rely on fields that body sets.
            Initialize();
        }

        /// <summary>
        /// Both registries are keyed by repository type and created lazily on first use.
        /// </summary>
        CloudTableClient _tableClient;
        CloudStorageAccount _storageAccount;
        Dictionary<Type, object> _registry;
        Dictionary<Type, object> _configs;

        public TableConfig<TRepository, T> Register<TRepository, T>(string tableName)
            where TRepository : class
            where T : class, new()
        {

            // A name ending in V5 has each V5 occurrence removed, e.g. "UsersV5" becomes "Users".
            if (!string.IsNullOrEmpty(tableName) && tableName.EndsWith("V5")) tableName = tableName.Replace("V5", "");
            // create config registry
            if (_configs == null)
            {
                _configs = new Dictionary<Type, object>();
            }
            // return if config exists for specified repository
            if (_configs.ContainsKey(typeof(TRepository)))
            {
                // The lookup uses the repository type alone. A second Register for the same
                // TRepository returns the first config and ignores the new tableName; with a
                // different T, the cast throws InvalidCastException.
                return (TableConfig<TRepository, T>)_configs[typeof(TRepository)];
            }

            // create config
            var config = new TableConfig<TRepository, T>(tableName);

            // add config to registry
            _configs.Add(typeof(TRepository), config);

            return config;
        }

        /// <summary>
        /// Returns the cached repository, or builds it once from its config. Register must already
        /// have run for the same TRepository and T.
        /// </summary>
        public TRepository Resolve<TRepository, T>()
            where TRepository : class
            where T : class, new()
        {
            // create repository registry
            if (_registry == null)
            {
                _registry = new Dictionary<Type, object>();
            }

            // return repository if already registered
            if (_registry.ContainsKey(typeof(TRepository)))
            {
                return (TRepository)_registry[typeof(TRepository)];
            }

            // create cloud table client if needed
            if (_tableClient == null)
            {
                _tableClient = _storageAccount.CreateCloudTableClient();
            }

            if (!_configs.ContainsKey(typeof(TRepository)))
            {
                throw new ArgumentOutOfRangeException("Config is missing for [" + typeof(TRepository).Name + "]");
            }
            var config = (TableConfig<TRepository, T>)_configs[typeof(TRepository)];

            TRepository repository = default(TRepository);

            // create repository
            if (string.IsNullOrWhiteSpace(config.TableName))
            {
                // create const repository
                repository = config.ConstFactory();
            }
            else
            {
                // create table-backed repository

                // get table reference for type T
                var table = _tableClient.GetTableReference(config.TableName);
                
                // check if table exists
                var exists = AsyncContext.Run(() => table.ExistsAsync());
                
                // if it doesn't then wait for it to be created
                if (!exists)
                {                    
                    // Creation happens only when the table is missing and goes through Retry.Do.
                    // CreateIfNotExistsAsync does not fail if the table appeared meanwhile.
                    Retry.Do(() => AsyncContext.Run(() => table.CreateIfNotExistsAsync()), TimeSpan.FromSeconds(1), 15);
                }

                // create repository from passed in CloudTable
                repository = config.Factory(table);

                // register type with the adapter so it knows how to deserialize
                EntityAdapter.RegisterType(
                      config.ObjectToPartitionKey
                    , config.ObjectToRowKey
                    , config.PartitionKeyToObject
                    , config.RowKeyToObject
                );
            }

            // add repository to registry 
            _registry.Add(typeof(TRepository), repository);

            // The repository is cached, so later calls return this same instance. Const
            // repositories skip both table creation and EntityAdapter.RegisterType.
            return repository;

        }
    }

    public abstract class TableStorageRepository<T> where T : class, new()
    {
        protected CloudTable Table;

        public TableStorageRepository(CloudTable table)
        {
            Table = table;
        }

        /// <summary>
        /// id is the combined key parsed by TableKey.Parse. A blank id or a blank partition key
        /// returns null without a query. A blank row key is dropped by QueryProcess, so the first
        /// row of the partition is returned.
        /// </summary>
        public T FindByUniqueId(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }
            var tableKey = TableKey.Parse(id);
            if (string.IsNullOrWhiteSpace(tableKey.PartitionKey))
            {
                return null;
            }
            else return Find(tableKey.PartitionKey, tableKey.RowKey);
        }

        /// <summary>
        /// PartitionKey and RowKey together identify at most one row; null means not found.
        /// </summary>
        protected T Find(string partitionKey, string rowKey)
        {
            return Query(partitionKey, rowKey).ToList().FirstOrDefault();
        }

        protected DomainQuery<T> Query(long partitaionKey)
        {
            return QueryProcess(partitaionKey.ToString());
        }

        protected DomainQuery<T> Query(string partitaionKey)
        {
            return QueryProcess(partitaionKey);
        }

        protected DomainQuery<T> Query(string partitionKey, string rowKey)
        {
            return QueryProcess(partitionKey, rowKey);
        }

        protected DomainQuery<T> All()
        {
            return QueryProcess();
        }

        /// <summary>
        /// Unlike QueryProcess, this adds the partition condition even for "", which then matches
        /// only rows with an empty PartitionKey. Skip and Take are left to DomainQuery for paging.
        /// </summary>
        protected DomainQuery<T> Query(string partitionKey, int skip, int take)
        {
            string filter = null;
            filter = DomainQuery.Where(filter, TableQuery.GenerateFilterCondition("PartitionKey", "eq", partitionKey));
            return new DomainQuery<T>(Table)
            {
                Filter = filter,
                Skip = skip,
                Take = take
            };
        }

        /// <summary>
        /// The caller's filter replaces QueryProcess's null filter outright; it is not ANDed with
        /// anything.
        /// </summary>
        protected DomainQuery<T> QueryFilter(string filter)
        {
            var query = QueryProcess();
            query.Filter = filter;
            return query;
        }

        /// <summary>
        /// Adds one equality per non-blank key. With "7" and "a" the filter is "(PartitionKey eq
        /// '7') and (RowKey eq 'a')"; with neither it stays null and the query covers the whole
        /// table.
        /// </summary>
        private DomainQuery<T> QueryProcess(string partitaionKey = null, string rowKey = null)
        {
            string filter = null;
            if (!string.IsNullOrWhiteSpace(partitaionKey))
            {
                filter = DomainQuery.Where(filter, TableQuery.GenerateFilterCondition("PartitionKey", "eq", partitaionKey));
            }

            if (!string.IsNullOrWhiteSpace(rowKey))
            {
                filter = DomainQuery.Where(filter, TableQuery.GenerateFilterCondition("RowKey", "eq", rowKey));
            }
            return new DomainQuery<T>(Table)
            {
                Filter = filter
            };
        }

        /// <summary>
        /// A failed insert, including one on existing keys, is logged and not rethrown. The adapter
        /// is returned either way, so the result does not show whether the row was written.
        /// </summary>
        protected DomainAdapter<T> Add(T entity)
        {
            var adapter = new DomainAdapter<T>(entity);
            var op = TableOperation.Insert(adapter);

            try
            {
                AsyncContext.Run(() => Table.ExecuteAsync(op));
            }
            catch (Exception ex)
            {
                TraceLogger.LogTrace("Error adding to table storage", null, false);
                TraceLogger.LogException(ex, null);
            }

            return adapter;
        }

        protected void Set(T entity)
        {

            var convertedEntity = new DomainAdapter<T>(entity);
            // The "*" ETag makes Replace overwrite whatever version is stored. Replace still fails
            // if no row has these keys.
            convertedEntity.ETag = "*";
            var op = TableOperation.Replace(convertedEntity);
            AsyncContext.Run(() => Table.ExecuteAsync(op));
        }

        /// <summary>
        /// Finds the entity by its combined id, deletes it through Remove(T), and returns the
        /// entity as read before deletion.
        /// </summary>
        protected T Remove(string id)
        {
            var entityToRemove = FindByUniqueId(id);
            Remove(entityToRemove);
            return entityToRemove;
        }

        protected void Remove(T entity)
        {
            var convertedEntity = new DomainAdapter<T>(entity);
            convertedEntity.ETag = "*";
            var op = TableOperation.Delete(convertedEntity);
            AsyncContext.Run(() => Table.ExecuteAsync(op));
        }

        /// <summary>
        /// Deletes every row in the partition, or in the whole table when partitionKey is null, one
        /// segment at a time through ProcessEntities.
        /// </summary>
        protected void RemoveAllByBatches(string partitionKey)
        {
            Action<IEnumerable<DynamicTableEntity>> processor = (entities) =>
            {
                // A storage batch holds at most 100 operations on a single partition, so deletes
                // are grouped per partition key. The dictionary is rebuilt for each segment.
                var batches = new Dictionary<string, TableBatchOperation>();
                foreach (var entity in entities)
                {
                    TableBatchOperation batch = null;
                    if (!batches.TryGetValue(entity.PartitionKey, out batch))
                        batches[entity.PartitionKey] = batch = new TableBatchOperation();

                    batch.Add(TableOperation.Delete(entity));

                    // A full batch is sent at once and replaced by an empty one. In a segment of
                    // exactly 100 rows from one partition, the batch goes out here and the empty
                    // replacement is skipped by the Count check below.
                    if (batch.Count == 100)
                    {
                        AsyncContext.Run(() => Table.ExecuteBatchAsync(batch));
                        batches[entity.PartitionKey] = new TableBatchOperation();
                    }
                }

                foreach (var batch in batches.Values)
                {
                    if (batch.Count > 0)
                    {
                        AsyncContext.Run(() => Table.ExecuteBatchAsync(batch));
                    }
                }
            };
            ProcessEntities(processor, partitionKey);                        
        }

        /// <summary>
        /// Deletes every row whose entity matches the predicate; the rows are read and tested one
        /// by one.
        /// </summary>
        protected void RemoveAllByBatches(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
        {
            // The predicate runs in memory after QueryProcess().ToList() has loaded every row. The
            // inner ToList collects all matches before the first delete.
            var matches = predicate.Compile();
            foreach (var entity in QueryProcess().ToList().Where(matches).ToList())
            {
                Remove(entity);
            }
        }

        /// <summary>
        /// Drops the table itself, not only its rows.
        /// </summary>
        public void DebugTestOnlyDelete()
        {            
            AsyncContext.Run(() => Table.DeleteAsync());
        }

        /// <summary>
        /// Requests up to 100 rows per segment, starting with a null token, and passes each segment
        /// to processor. The loop stops when a segment has no continuation token; a segment may
        /// come back empty while still carrying one.
        /// </summary>
        private void ProcessEntities(Action<IEnumerable<DynamicTableEntity>> processor, string partitionKey)
        {
            TableQuerySegment<DynamicTableEntity> segment = null;
            while (segment == null || segment.ContinuationToken != null)
            {
                if (partitionKey == null)
                    segment = AsyncContext.Run(() => Table.ExecuteQuerySegmentedAsync(new TableQuery().Take(100), segment == null ? null : segment.ContinuationToken));
                else
                {
                    var query = new TableQuery()
                        .Where(
                            TableQuery.GenerateFilterCondition("PartitionKey", "eq", partitionKey)
                        )
                        .Take(100);
                    segment = AsyncContext.Run(() => Table.ExecuteQuerySegmentedAsync(query, segment == null ? null : segment.ContinuationToken));
                }

                processor(segment.Results);
            }
        }
    }

    public class DomainQuery
    {
        /// <summary>
        /// A blank filter returns newFilter alone. Otherwise CombineFilters gives "(filter) and
        /// (newFilter)", so repeated calls AND any number of conditions.
        /// </summary>
        public static string Where(string filter, string newFilter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return newFilter;
            }
            return TableQuery.CombineFilters(filter, TableOperators.And, newFilter);
        }
    }

}
