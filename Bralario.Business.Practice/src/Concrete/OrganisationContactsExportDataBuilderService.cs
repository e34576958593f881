/*
 * Produces one export table of the organisation's top-level company and individual contacts, or of
 * just one of them, wrapped in a list for the export pipeline. Both public methods lead into
 * Generate, which queries, sorts, projects each contact to an anonymous row, converts the rows
 * with ToDataTable and names the table. Any failure is logged and replaced by what AppendErrors
 * adds under the same name, so the caller always gets a list back.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Exports the organisation's companies and individuals (contacts without a parent), one row
    /// each, with their work address.
    /// </summary>
    public class OrganisationContactsExportDataBuilderService : IExportDataBuilderService
    {
        public OrganisationContactsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        private readonly IDatabaseUnitOfWork _db;

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            return Generate(organisationId, tableName, null);
        }

        /// <summary>
        /// The same table for one contact only (the contact's own Excel export).
        /// </summary>
        public IList<DataTable> GenerateDataSpecific(long organisationId, string tableName, long contactId)
        {
            return Generate(organisationId, tableName, contactId);
        }

        private IList<DataTable> Generate(long organisationId, string tableName, long? contactId)
        {
            var tables = new List<DataTable>();

            try
            {
                // Only contacts without a parent and of the company or individual type pass. A
                // null contactId lets the second filter pass every row; a given one leaves at most
                // one contact.
                var contacts = _db.Contacts.OrganisationContactsQueryable(organisationId)
                    .Where(x => x.ParentContactId == null
                        && (x.ContactTypeId == (long)ContactTypeEnum.ContactCompany || x.ContactTypeId == (long)ContactTypeEnum.ContactIndivisual))
                    .Where(x => contactId == null || x.Id == contactId)
                    .ToList();

                // Sorting happens in memory after ToList. Each address column becomes an empty
                // string when the contact has no work address, so every row has the same columns
                // either way.
                var table = contacts.OrderBy(x => x.Name).Select(x => new
                {
                    x.Name,
                    Type = x.TypeDisplay,
                    x.FirstName,
                    x.LastName,
                    x.Email,
                    x.Website,
                    x.ABN,
                    Phone = x.PhoneDisplay,
                    Mobile = x.MobileDisplay,
                    Address1 = x.AddressWork == null ? "" : x.AddressWork.Address1,
                    Address2 = x.AddressWork == null ? "" : x.AddressWork.Address2,
                    Town = x.AddressWork == null ? "" : x.AddressWork.Town,
                    State = x.AddressWork == null ? "" : x.AddressWork.State,
                    ZipCode = x.AddressWork == null ? "" : x.AddressWork.ZipCode,
                    Country = x.AddressWork == null ? "" : x.AddressWork.Country,
                    x.IsActive
                }).ToDataTable();

                // The caller's tableName labels the table; the catch uses the same name for the
                // error entry.
                table.TableName = tableName;
                TraceLogger.LogTrace(string.Format("Generated {0} rows for {1}", table.Rows.Count, table.TableName));
                tables.Add(table);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging; the list then holds AppendErrors'
                // entry instead of data.
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
