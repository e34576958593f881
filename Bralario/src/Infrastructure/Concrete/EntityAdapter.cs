/*
 * Adapts a plain object of type T to the table entity interface, so it can be stored without
 * deriving from a storage base class. The static class keeps one key mapping per type in a shared
 * dictionary. RegisterType writes that mapping and the adapter constructors read it, so a type
 * must be registered before its adapters are built; otherwise the adapter gets no mapping and its
 * keys stay unset. On write, SetKeys derives the partition and row keys from the object and
 * WriteEntity stores its properties as columns. On read, ReadEntity builds a new T from the
 * columns and copies the keys back into it through the reverse mappings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Key mappings per entity type, registered by TableStorageContext when it opens the table.
    /// </summary>
    public static class EntityAdapter
    {
        internal class KeyMapping<T>
        {
            public Func<T, string> ObjectToPartitionKey;
            public Func<T, string> ObjectToRowKey;
            public Action<T, string> PartitionKeyToObject;
            public Action<T, string> RowKeyToObject;
        }

        /// <summary>
        /// Holds mappings for many different T, so values are typed as object. The cast in
        /// GetMapping holds because RegisterType only stores a KeyMapping&lt;T&gt; under typeof(T).
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> _mappings = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// The last registration for a type wins.
        /// </summary>
        public static void RegisterType<T>(Func<T, string> objectToPartitionKey, Func<T, string> objectToRowKey, Action<T, string> partitionKeyToObject, Action<T, string> rowKeyToObject)
        {
            _mappings[typeof(T)] = new KeyMapping<T>
            {
                ObjectToPartitionKey = objectToPartitionKey,
                ObjectToRowKey = objectToRowKey,
                PartitionKeyToObject = partitionKeyToObject,
                RowKeyToObject = rowKeyToObject
            };
        }

        internal static KeyMapping<T> GetMapping<T>()
        {
            object mapping;
            // An unregistered type gives null; the private constructor then leaves all four
            // delegates null.
            return _mappings.TryGetValue(typeof(T), out mapping) ? (KeyMapping<T>)mapping : null;
        }
    }

    /// <summary>
    /// Stores a plain object T as a table entity: its readable properties become the columns and
    /// its keys come from the mapping given to the constructor or registered for T.
    /// </summary>
    public class EntityAdapter<T> : ITableEntity where T : new()
    {
        private readonly Func<T, string> _objectToPartitionKey;
        private readonly Func<T, string> _objectToRowKey;
        private readonly Action<T, string> _partitionKeyToObject;
        private readonly Action<T, string> _rowKeyToObject;

        /// <summary>
        /// An empty entity for reading into; its keys are set by the caller.
        /// </summary>
        public EntityAdapter()
            : this(EntityAdapter.GetMapping<T>())
        {
            InnerObject = new T();
        }

        public EntityAdapter(T innerObject)
            : this(EntityAdapter.GetMapping<T>())
        {
            InnerObject = innerObject;
            // Must follow the assignment, because the mapping reads the keys from InnerObject.
            SetKeys();
        }

        private EntityAdapter(EntityAdapter.KeyMapping<T> mapping)
        {
            if (mapping != null)
            {
                _objectToPartitionKey = mapping.ObjectToPartitionKey;
                _objectToRowKey = mapping.ObjectToRowKey;
                _partitionKeyToObject = mapping.PartitionKeyToObject;
                _rowKeyToObject = mapping.RowKeyToObject;
            }
        }

        /// <summary>
        /// Uses the given delegates and ignores any registration for T; a null delegate leaves its
        /// key or its object property untouched.
        /// </summary>
        public EntityAdapter(T innerObject
                           , Func<T, string> objectToPartitionKey
                           , Func<T, string> objectToRowKey
                           , Action<T, string> partitionKeyToObject
                           , Action<T, string> rowKeyToObject)
        {
            _objectToPartitionKey = objectToPartitionKey;
            _objectToRowKey = objectToRowKey;
            _partitionKeyToObject = partitionKeyToObject;
            _rowKeyToObject = rowKeyToObject;
            InnerObject = innerObject;
            SetKeys();
        }

        public T InnerObject { get; set; }

        public string PartitionKey { get; set; }

        public string RowKey { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        public string ETag { get; set; }

        private void SetKeys()
        {
            // A null object leaves the keys as they were, rather than passing null into the
            // mapping.
            if (InnerObject == null)
            {
                return;
            }
            if (_objectToPartitionKey != null)
            {
                PartitionKey = _objectToPartitionKey(InnerObject);
            }
            if (_objectToRowKey != null)
            {
                RowKey = _objectToRowKey(InnerObject);
            }
        }

        /// <summary>
        /// Fills a new T from the stored columns, then hands the keys back to it.
        /// </summary>
        public virtual void ReadEntity(IDictionary<string, EntityProperty> properties, OperationContext operationContext)
        {
            // A fresh T on each read, so a column missing from the row leaves T's default value
            // rather than a value from an earlier read.
            InnerObject = new T();
            TableEntity.ReadUserObject(InnerObject, properties, operationContext);
            // Relies on PartitionKey and RowKey already being set on the adapter before this call.
            // Without a mapping, these calls are skipped and the object never receives the keys.
            _partitionKeyToObject?.Invoke(InnerObject, PartitionKey);
            _rowKeyToObject?.Invoke(InnerObject, RowKey);
        }

        public virtual IDictionary<string, EntityProperty> WriteEntity(OperationContext operationContext)
        {
            // Only InnerObject's properties become columns; the keys, Timestamp and ETag stay on
            // the adapter.
            return TableEntity.WriteUserObject(InnerObject, operationContext);
        }
    }
}
