/*
 * Typed create, read, update and delete over Azure Table Storage entities addressed by partition
 * key and row key. Reads cover all rows, a filter string or one partition, and lookups go by key
 * pair or unique id.
 */
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Abstract
{
    public interface ITableSet<T> where T : ITableEntity, new()
    {
        IList<T> GetAll();
        IList<T> GetAll(string filter);
        IList<T> GetAllOfPartition(string partitionKey);
        T Find(string partitionKey, string rowKey);
        T FindByUniqueId(string id);

        /// <summary>
        /// Both take an onCreating callback over the entity. The first needs no entity, because T
        /// must have a parameterless constructor.
        /// </summary>
        T Create(System.Action<T> onCreating);
        T Create(T entity, System.Action<T> onCreating);

        void Update(T entity);
        /// <summary>
        /// One Update returns nothing; the other takes onUpdated and returns the entity.
        /// </summary>
        T Update(T entity, System.Action<T> onUpdated);

        /// <summary>
        /// Marked obsolete, so each new call draws a build warning; mergeWithOld defaults to false
        /// on both overloads.
        /// </summary>
        [System.Obsolete("WARNING: Do not use Upsert in new code, unless you really know what you are doing as it will not work with concurrency and data consistency to an SLA as defined by Azure Table Storage.")]
        T Upsert(System.Action<T> onUpserting, bool mergeWithOld = false);
        [System.Obsolete("WARNING: Do not use Upsert in new code, unless you really know what you are doing as it will not work with concurrency and data consistency to an SLA as defined by Azure Table Storage.")]
        T Upsert(T entity, System.Action<T> onUpserting, bool mergeWithOld = false);

        void Delete(T entity);
        /// <summary>
        /// Deletes by keys alone, with no loaded entity needed.
        /// </summary>
        void Delete(string partitionKey, string rowKey);
    }
}
