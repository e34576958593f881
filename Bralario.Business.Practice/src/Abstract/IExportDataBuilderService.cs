/*
 * Declares an export builder that returns several System.Data DataTable objects for one
 * organisation and table name.
 */
using System.Collections.Generic;
using System.Data;

namespace Bralario.Business.Practice.Abstract
{
    public interface IExportDataBuilderService
    {
        IList<DataTable> GenerateData(long organisationId, string tableName);
    }
}
