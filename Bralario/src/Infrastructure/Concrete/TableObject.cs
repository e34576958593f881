using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Base of the rows kept in table sets: a table entity with partition and row keys.
    /// </summary>
    public class TableObject : TableEntity
    {
        /// <summary>
        /// The row's id in its table set (what ITableSet.FindByUniqueId takes).
        /// </summary>
        public string UniqueID
        {
            get { return TableKey.GetId(PartitionKey, RowKey); }
        }

        /// <summary>
        /// When the row was last written, from the storage timestamp.
        /// </summary>
        public DateTime DateCreated
        {
            get { return Timestamp.DateTime; }
        }
    }
}
