/*
 * Generic view models: a list model bundling filter criteria, filter options, a paged result and a
 * plain item list; a save model pairing an item with an edit flag; and a file expiry record.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure.Models
{
    public class FileExpiryDetails
    {
        public string UniqueName { get; set; }

        public string Name { get; set; }
        public DateTime Expiry { get; set; }
    }

    public class ListViewModel<T>
    {
        public FilterCriteria Criteria { get; set; }

        public IList<ListItem> FilterItems { get; set; }

        /// <summary>
        /// Data and Items are independent and may be set separately.
        /// </summary>
        public IPagingList<T> Data { get; set; }

        public IList<T> Items { get; set; }
    }

    /// <summary>
    /// T must be a reference type with a public parameterless constructor.
    /// </summary>
    public class SaveViewModel<T> where T : class, new()
    {
        #region Properties

        /// <summary>
        /// false = New, true = Edit
        /// </summary>
        public bool IsEdit { get; set; }

        public T Item { get; set; }

        #endregion Properties
    }
}
