/*
 * Declares report table metadata lookups and a raw row iterator.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;

namespace Bralario.Data.Abstract
{
    public interface IReportsConfigurationRepository
    {
        ReportTable Find(long organisationId, string table);
        List<ReportTable> Tables(long organisationId);
        /// <summary>
        /// Runs caller-supplied SQL text with a positional List&lt;object&gt; of parameters, and
        /// processRow receives DataRow values. There is no organisationId, so any scoping must be
        /// written into the SQL.
        /// </summary>
        void ForEachRow(string sqlText, List<Object> parameters, Action<DataRow> processRow);
    }
}
