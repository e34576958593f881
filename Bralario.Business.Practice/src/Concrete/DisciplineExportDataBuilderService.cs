/*
 * Builds the export table for an organisation's disciplines: code, name, AccountCode exposed as
 * GLCode, and the active and default flags. The repository sequence is mapped to an anonymous type
 * and converted by the ToDataTable extension. The table then takes the caller's tableName and is
 * traced with its row count. An exception during conversion is logged and reported through
 * AppendErrors, so that failure still ends with a returned list rather than an exception.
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
    public class DisciplineExportDataBuilderService :IExportDataBuilderService
    {
         private readonly IDatabaseUnitOfWork _db;

        public DisciplineExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            IList<DataTable> tables = new List<DataTable>();
            var disciplines = _db.Disciplines.GetAll(organisationId, new FilterCriteria());

            try
            {
                // Select is deferred, so each discipline's properties are read inside ToDataTable,
                // and a failure there is caught below.
                DataTable table = disciplines.Select(x => new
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
