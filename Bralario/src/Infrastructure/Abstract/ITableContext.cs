/*
 * Disposable context returning a typed ITableSet for each table key, for entity types with a
 * parameterless constructor.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Abstract
{
    public interface ITableContext : IContext, IDisposable
    {
        ITableSet<TElement> TableSet<TElement>(string tableKey) where TElement : ITableEntity, new();
        /// <summary>
        /// prefix is optional and null by default.
        /// </summary>
        void DropAllTableSets(string prefix=null);
    }
}
