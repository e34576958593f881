/*
 * Builds one export table of an organisation's project contacts, ordered by project name.
 * GenerateData reads the contacts through the injected unit of work and flattens a fixed list of
 * properties into a DataTable, including members of the nested PersonnelContact and Contact
 * objects. It gives most columns localised headings, passes every heading through
 * ToLocalisedString, then names the table. Any exception inside the try is logged and turned into
 * a call to AppendErrors on the result list instead of reaching the caller, so the returned list
 * carries both success and failure.
 */
using System;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using System.Collections.Generic;
using System.Data;
using Bralario.Models;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// An IExportDataBuilderService implementation that keeps no state between calls apart from the
    /// unit of work, so GenerateData can be called repeatedly for different organisations.
    /// </summary>
    public class ProjectContactsExportDataBuilderService : IExportDataBuilderService
    {
        /// <summary>
        /// Used for every query; set once by the constructor and only read afterwards.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;

        public ProjectContactsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// On success the returned list holds exactly one table named tableName; on failure it
        /// holds whatever AppendErrors adds for tableName. The same name labels the log lines.
        /// </summary>
        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var errorTables = new List<DataTable>();
            // Only the All call runs here, outside the try. OrderBy is deferred, so the rows are
            // read and sorted when ToDataTable enumerates them inside the try, and a failure at
            // that point is caught below.
            var list = _db.ProjectContacts.All(organisationId).OrderBy(x => x.ProjectNameDisplay);
            try
            {
                // Each entry is a property path on the contact record and selects one column, in
                // this order; a dotted path reads a member of a nested object. The renames below
                // look columns up with a space where the path has a dot, e.g. "Contact.Email" is
                // found as "Contact Email". A path added here needs a lookup spelled that way if
                // it should get a localised heading.
                var dblist = list.ToDataTable( new List<string>()
                {
                    "ProjectNameDisplay",
                    "ProjectNumberDisplay",
                    "PersonnelFullDetails",
                    "PersonnelContact.Name",
                    "PersonnelContact.CardId",
                    "PersonnelContact.StaffId",
                    "RoleName",
                    "DefaultJVPercentage",
                    "HasPortalAccess",
                    "StageNameDisplay",
                    "StageSortOrder",
                    "StagePosition",
                    "Contact.TypeColumnDisplay",
                    "Contact.SalutationDisplay",
                    "Contact.Name",
                    "Contact.FirstName",
                    "Contact.LastName",
                    "Contact.ParentContactNameDisplay",
                    "Contact.ParentContactCardIdDisplay",
                    "Contact.Position",
                    "Contact.ABN",
                    "Contact.ACN",
                    "Contact.CardId",
                    "Contact.StaffId",
                    "Contact.AccountCode",
                    "Contact.AccountManagerDisplay",
                    "Contact.ContactStatusDisplay",
                    "Contact.MobileDisplay",
                    "Contact.PhoneDisplay",
                    "Contact.Phone2Display",
                    "Contact.Phone3Display",
                    "Contact.TwitterDisplay",
                    "Contact.LinkedInDisplay",
                    "Contact.SkypeNameDisplay",
                    "Contact.Email",
                    "Contact.Email2",
                    "Contact.Email3",
                    "Contact.Email4",
                    "Contact.Website",
                    "Contact.Address1Address1Display",
                    "Contact.Address1Address2Display",
                    "Contact.Address1TownDisplay",
                    "Contact.Address1StateDisplay",
                    "Contact.Address1ZipCodeDisplay",
                    "Contact.Address1CountryDisplay",
                    "Contact.Address2Address1Display",
                    "Contact.Address2Address2Display",
                    "Contact.Address2TownDisplay",
                    "Contact.Address2StateDisplay",
                    "Contact.Address2ZipCodeDisplay",
                    "Contact.Address2CountryDisplay",
                    "Contact.Address3Address1Display",
                    "Contact.Address3Address2Display",
                    "Contact.Address3TownDisplay",
                    "Contact.Address3StateDisplay",
                    "Contact.Address3ZipCodeDisplay",
                    "Contact.Address3CountryDisplay",
                    "Contact.Address4Address1Display",
                    "Contact.Address4Address2Display",
                    "Contact.Address4TownDisplay",
                    "Contact.Address4StateDisplay",
                    "Contact.Address4ZipCodeDisplay",
                    "Contact.Address4CountryDisplay",
                    "Contact.RolesDisplay",
                    "Contact.Tags",
                    "IsActive",
                    "IsManager",
                    "IsCareOf",
                    "IsPrimary",
                    "IsInvoice",
                    "IsStageManager"
                });

                // DataColumnCollection's string indexer returns null for a name it does not hold,
                // so a lookup that matches no generated column throws a NullReferenceException
                // here and sends the whole table to the error path.
                dblist.Columns["ProjectNameDisplay"].ColumnName = L10n.Strings.ProjectName;
                dblist.Columns["ProjectNumberDisplay"].ColumnName = L10n.Strings.ProjectNumber;
                dblist.Columns["PersonnelFullDetails"].ColumnName = L10n.Strings.FullDetails;
                // Nested paths are looked up with a space, not the dot used in the column list
                // above.
                dblist.Columns["PersonnelContact Name"].ColumnName = L10n.Strings.PersonnelName;
                // Personnel and contact card ids and staff ids get different headings, which keeps
                // the two sets of columns apart. Giving two columns the same name makes DataTable
                // throw a DuplicateNameException, which would also end in the catch.
                dblist.Columns["PersonnelContact CardId"].ColumnName = L10n.Strings.Personnel + " " + L10n.Strings.CardId;
                dblist.Columns["PersonnelContact StaffId"].ColumnName = L10n.Strings.Personnel + " StaffId";
                dblist.Columns["RoleName"].ColumnName = L10n.Strings.Role;
                dblist.Columns["StageNameDisplay"].ColumnName = L10n.Strings.Stage;
                // Flag columns keep their position from the column list; only their headings
                // change.
                dblist.Columns["IsManager"].ColumnName = L10n.Strings.Manager;
                dblist.Columns["IsCareOf"].ColumnName = L10n.Strings.IsCareOf;
                dblist.Columns["IsPrimary"].ColumnName = L10n.Strings.IsPrimary;
                dblist.Columns["IsInvoice"].ColumnName = L10n.Strings.IsInvoiceContact;
                dblist.Columns["IsStageManager"].ColumnName = L10n.Strings.StageManager;
                dblist.Columns["Contact TypeColumnDisplay"].ColumnName = L10n.Strings.ContactType;
                dblist.Columns["Contact SalutationDisplay"].ColumnName = L10n.Strings.Title;
                dblist.Columns["Contact Name"].ColumnName = L10n.Strings.Name;
                dblist.Columns["Contact FirstName"].ColumnName = L10n.Strings.FirstName;
                dblist.Columns["Contact LastName"].ColumnName = L10n.Strings.LastName;
                dblist.Columns["Contact ParentContactNameDisplay"].ColumnName = L10n.Strings.ParentContactName;
                dblist.Columns["Contact ParentContactCardIdDisplay"].ColumnName = L10n.Strings.ParentContactCardId;
                dblist.Columns["Contact Position"].ColumnName = L10n.Strings.Position;
                dblist.Columns["Contact ABN"].ColumnName = L10n.Strings.ABN;
                dblist.Columns["Contact ACN"].ColumnName = L10n.Strings.ACN;
                dblist.Columns["Contact CardId"].ColumnName = L10n.Strings.CardId;
                dblist.Columns["Contact StaffId"].ColumnName = L10n.Strings.Contact + " " + L10n.Strings.StaffId;
                dblist.Columns["Contact AccountCode"].ColumnName = L10n.Strings.AccountCode;
                dblist.Columns["Contact AccountManagerDisplay"].ColumnName = L10n.Strings.AccountManager;
                dblist.Columns["Contact ContactStatusDisplay"].ColumnName = L10n.Strings.ContactStatus;
                dblist.Columns["Contact MobileDisplay"].ColumnName = L10n.Strings.Mobile;
                dblist.Columns["Contact PhoneDisplay"].ColumnName = L10n.Strings.Phone;
                dblist.Columns["Contact Phone2Display"].ColumnName = L10n.Strings.Phone2;
                dblist.Columns["Contact Phone3Display"].ColumnName = L10n.Strings.Phone3;
                dblist.Columns["Contact TwitterDisplay"].ColumnName = L10n.Strings.Twitter;
                dblist.Columns["Contact LinkedInDisplay"].ColumnName = L10n.Strings.LinkedIn;
                dblist.Columns["Contact SkypeNameDisplay"].ColumnName = L10n.Strings.SkypeName;
                dblist.Columns["Contact Email"].ColumnName = L10n.Strings.Email;
                dblist.Columns["Contact Email2"].ColumnName = L10n.Strings.Email2;
                dblist.Columns["Contact Email3"].ColumnName = L10n.Strings.Email3;
                dblist.Columns["Contact Email4"].ColumnName = L10n.Strings.Email4;
                dblist.Columns["Contact Website"].ColumnName = L10n.Strings.Website;
                dblist.Columns["Contact Address1Address1Display"].ColumnName = L10n.Strings.StreetAddressStreet;
                dblist.Columns["Contact Address1Address2Display"].ColumnName = L10n.Strings.StreetAddressStreet2;
                dblist.Columns["Contact Address1TownDisplay"].ColumnName = L10n.Strings.StreetAddressTown;
                dblist.Columns["Contact Address1StateDisplay"].ColumnName = L10n.Strings.StreetAddressState;
                dblist.Columns["Contact Address1ZipCodeDisplay"].ColumnName = L10n.Strings.StreetAddressPostCode;
                dblist.Columns["Contact Address1CountryDisplay"].ColumnName = L10n.Strings.StreetAddressCountry;
                dblist.Columns["Contact Address2Address1Display"].ColumnName = L10n.Strings.BillingAddressStreet;
                dblist.Columns["Contact Address2Address2Display"].ColumnName = L10n.Strings.BillingAddressStreet2;
                dblist.Columns["Contact Address2TownDisplay"].ColumnName = L10n.Strings.BillingAddressTown;
                dblist.Columns["Contact Address2StateDisplay"].ColumnName = L10n.Strings.BillingAddressState;
                dblist.Columns["Contact Address2ZipCodeDisplay"].ColumnName = L10n.Strings.BillingAddressPostCode;
                dblist.Columns["Contact Address2CountryDisplay"].ColumnName = L10n.Strings.BillingAddressCountry;
                dblist.Columns["Contact Address3Address1Display"].ColumnName = L10n.Strings.Address3AddressStreet;
                dblist.Columns["Contact Address3Address2Display"].ColumnName = L10n.Strings.Address3AddressStreet2;
                dblist.Columns["Contact Address3TownDisplay"].ColumnName = L10n.Strings.Address3AddressTown;
                dblist.Columns["Contact Address3StateDisplay"].ColumnName = L10n.Strings.Address3AddressState;
                dblist.Columns["Contact Address3ZipCodeDisplay"].ColumnName = L10n.Strings.Address3AddressPostCode;
                dblist.Columns["Contact Address3CountryDisplay"].ColumnName = L10n.Strings.Address3AddressCountry;
                dblist.Columns["Contact Address4Address1Display"].ColumnName = L10n.Strings.Address4AddressStreet;
                dblist.Columns["Contact Address4Address2Display"].ColumnName = L10n.Strings.Address4AddressStreet2;
                dblist.Columns["Contact Address4TownDisplay"].ColumnName = L10n.Strings.Address4AddressTown;
                dblist.Columns["Contact Address4StateDisplay"].ColumnName = L10n.Strings.Address4AddressState;
                dblist.Columns["Contact Address4ZipCodeDisplay"].ColumnName = L10n.Strings.Address4AddressPostCode;
                dblist.Columns["Contact Address4CountryDisplay"].ColumnName = L10n.Strings.Address4AddressCountry;
                dblist.Columns["Contact RolesDisplay"].ColumnName = L10n.Strings.Roles;
                dblist.Columns["Contact Tags"].ColumnName = L10n.Strings.Tags;
                // DefaultJVPercentage, HasPortalAccess, StageSortOrder and StagePosition are not
                // renamed above, so they reach the loop below still under their property names.
                dblist.Columns["IsActive"].ColumnName = L10n.Strings.Active;

                // Runs over every column, including those just given L10n headings, so
                // ToLocalisedString is applied to all headings.
                foreach (DataColumn dblistColumn in dblist.Columns)
                    dblistColumn.ColumnName = dblistColumn.ColumnName.ToLocalisedString();


                // The caller-supplied name is set after the headings; it is the name the trace
                // line reports and the one AppendErrors uses if this export fails.
                dblist.TableName = tableName;
                // The count is zero when the organisation has no project contacts; an empty table
                // is still added as a success.
                TraceLogger.LogTrace($"Generated {dblist.Rows.Count} rows for {dblist.TableName}");

                // Reached only if every step above succeeded, so a partly renamed table is never
                // returned.
                errorTables.Add(dblist);
            }
            catch (Exception e)
            {
                // The error output for this table name takes the table's place; the exception is
                // logged but not rethrown.
                errorTables.AppendErrors(tableName);
                // The organisation id goes into the message so a failed export can be traced to
                // the data that caused it.
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(e);
            }

            // An exception from the All call, made before the try, is not caught here and reaches
            // the caller.
            return errorTables;
        }
    }
}
