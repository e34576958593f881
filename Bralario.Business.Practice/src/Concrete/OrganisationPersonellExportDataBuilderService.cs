/*
 * Exports every contact that has a parent contact, of any type, as one sorted table, with the
 * parent's name in the Company column. Failures are logged and become AppendErrors' entry.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Exports the people and offices that sit under a company (contacts with a parent), one row
    /// each, with the parent's name.
    /// </summary>
    public class OrganisationPersonellExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationPersonellExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();

            try
            {
                // Only ParentContactId is tested here, so a child whose ParentContact navigation
                // is null still gets through and is handled below.
                var contacts = _db.Contacts.OrganisationContactsQueryable(organisationId)
                    .Where(x => x.ParentContactId != null)
                    .ToList();

                // Sorted in memory by parent name, then by own name. A null ParentContact sorts as
                // an empty string, so such rows come first and show <UNKNOWN> as the company.
                var table = contacts.OrderBy(x => x.ParentContact == null ? "" : x.ParentContact.Name).ThenBy(x => x.Name).Select(x => new
                {
                    Company = x.ParentContact == null ? "<UNKNOWN>" : x.ParentContact.Name,
                    x.Name,
                    Type = x.TypeDisplay,
                    x.FirstName,
                    x.LastName,
                    x.Position,
                    x.Email,
                    Phone = x.PhoneDisplay,
                    Mobile = x.MobileDisplay,
                    x.IsActive
                }).ToDataTable();

                // tableName labels the table here and, in the catch, the error entry.
                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
                tables.Add(table);
            }
            catch (Exception ex)
            {
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
