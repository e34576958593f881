/*
 * Base class for Azure table storage that opens one CloudTableClient from a named connection
 * string and hands out ITableSet instances cached by table name. Subclasses override
 * RegisterCreators to attach an onCreated callback per entity type. The constructor calls it
 * before any TableSet lookup, so the callbacks are in place for every set built. TableSet creates
 * the table on first use, and DropAllTableSets and DeleteTableSet remove tables from storage.
 */
using Nito.AsyncEx;
using Bralario.Infrastructure.Abstract;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace Bralario.Infrastructure.Concrete
{
    public abstract class TableContext : ITableContext
    {
        private CloudTableClient _tableClient;
        private Dictionary<string, Object> _tableSets;
        private Dictionary<Type, Object> _tableCreators;

        public TableContext(string nameOfConnectionString)
        {
            var account = CloudStorageAccount
                .Parse(ConfigurationManager.ConnectionStrings[nameOfConnectionString].ConnectionString);

            _tableClient = account.CreateCloudTableClient();
            _tableSets = new Dictionary<string, object>();

            _tableCreators = new Dictionary<Type, object>();
            // This is a virtual call from the base constructor, so the override runs before the
            // subclass constructor body. It must not rely on fields that body sets.
            RegisterCreators();
        }

        protected virtual void RegisterCreators() { }

        /// <summary>
        /// The first registration for a type wins; later ones for the same TElement are ignored.
        /// </summary>
        protected void RegisterCreator<TElement>(Action<TElement> onCreated)
        {
            if (!_tableCreators.Keys.Contains(typeof(TElement)))
            {
                _tableCreators.Add(typeof(TElement), onCreated);
            }
        }

        /// <summary>
        /// The cache is keyed by table name only, so asking for a cached name with a different
        /// TElement gives null from the as cast. On a miss, the table is created if needed, wrapped
        /// with the callback registered for TElement if there is one, and cached.
        /// </summary>
        public ITableSet<TElement> TableSet<TElement>(string tableKey)
            where TElement : ITableEntity, new()
        {
            if (string.IsNullOrWhiteSpace(tableKey))
            {
                throw new ArgumentNullException("tableKey");
            }

            if (_tableSets.Keys.Contains(tableKey))
            {
                return (_tableSets[tableKey] as ITableSet<TElement>);
            }

            var cloudTable = _tableClient.GetTableReference(tableKey);
            AsyncContext.Run(() =>cloudTable.CreateIfNotExistsAsync());

            ITableSet<TElement> set;
            if (_tableCreators.Keys.Contains(typeof(TElement)))
            {
                var onCreated = _tableCreators[typeof(TElement)] as Action<TElement>;
                set = new TableSet<TElement>(cloudTable, onCreated);
            }
            else
            {
                set = new TableSet<TElement>(cloudTable);
            }

            _tableSets.Add(tableKey, set);

            return set;
        }

        /// <summary>
        /// Deletes every cached table from storage, or only those whose names start with prefix.
        /// Tables never requested through TableSet on this instance are not touched.
        /// </summary>
        public void DropAllTableSets(string prefix = null)
        {
            var tableSetProperties = GetType().GetProperties().Where(x => x.PropertyType.Name == "ITableSet`1").ToList();
            foreach (var tableSetProperty in tableSetProperties)
            {
                var tableSet = tableSetProperty.GetValue(this, null);
            }

            var tableNames = String.IsNullOrWhiteSpace(prefix) ? _tableSets.Keys : _tableSets.Keys.Where(x => x.StartsWith(prefix));
            foreach (var tableName in tableNames)
            {
                var table = _tableClient.GetTableReference(tableName);
                AsyncContext.Run(()=>table.DeleteIfExistsAsync());
            }
        }

        /// <summary>
        /// Accepts any table name, cached or not, and does nothing if the table is absent.
        /// </summary>
        public void DeleteTableSet(string tableKey)
        {
            var cloudTable = _tableClient.GetTableReference(tableKey);
            AsyncContext.Run(() =>cloudTable.DeleteIfExistsAsync());
        }

        public ICurrentUser CurrentUser { get; set; }

        public void Dispose()
        {
        }

    }
}
