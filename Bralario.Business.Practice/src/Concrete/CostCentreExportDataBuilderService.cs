/*
 * Exports an organisation's cost centres as one DataTable with code, name, the account code under
 * GLCode, and the active and default flags. GenerateData queries the unit of work passed to the
 * constructor and projects each record into an anonymous row shape. It then names the table after
 * the tableName argument and returns it in a list. If building the table throws, the error is
 * logged with the organisation id, and AppendErrors fills the returned list in place of the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    public class CostCentreExportDataBuilderService  : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public CostCentreExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            // A freshly constructed FilterCriteria is passed, so the repository's own defaults
            // decide the filtering. The call sits outside the try, so its errors are not caught
            // here.
            var costCentres = _db.CostCentres.GetAll(organisationId, new FilterCriteria());

            try
            {
                DataTable table = costCentres.Select(x => new
                {
                    Code = x.Code,
                    Name = x.Name,
                    GLCode = x.AccountCode,
                    IsActive = x.Active,
                    IsDefault = x.IsDefault
                }).ToDataTable();

                table.TableName = tableName;

                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));

                tables.Add(table);
            }
            catch (Exception e)
            {
                tables.AppendErrors(tableName);
                TraceLogger.LogError(string.Format("Failed to export data for {0}. OrganisationId = {1}", tableName, organisationId));
                TraceLogger.LogException(e);
            }

            return tables;
        }
    }
}
