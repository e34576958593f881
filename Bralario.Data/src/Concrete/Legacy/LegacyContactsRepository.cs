/*
 * Reads one account's contacts and the people attached to them from the legacy contacts and
 * personnel tables, in the schema named by the connection slug. FindAll returns one Contact per
 * joined contact row, with the name parts taken from the matching personnel row. FindAllPersonnel
 * returns personnel rows as Contact objects linked back to their parent through ContactID. Both
 * run their query through the inherited getSQLAsDataSet, skip rows whose mapping throws, and stamp
 * each result with the connection's timezone.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyContactsRepository : BaseLegacyRepository, ILegacyContactsRepository
    {
        public List<Contact> FindAll(AccountConnection connection)
        {
            List<Contact> items = new List<Contact>();

            // The CTE collects contact counters that have a personnel row marked as a person but
            // not as a contact, and no personnel row marked as a contact at all. The join then
            // keeps the personnel row flagged dIsContact = 1 or, for a contact in that set, every
            // personnel row it has, so such contacts still get name fields. A contact with more
            // than one matching personnel row appears once per row.
            string sql = string.Format(@";with broken_individuals (dContactCounter ) AS 
(
select DISTINCT dContactCounter from [{0}].personnel where personnel.dIsContact = 0 AND personnel.dPerson = 1
and dContactCounter not in
 (select dContactCounter from [{0}].personnel where personnel.dIsContact = 1)
)
                select contacts.*, personnel.dSalutation, personnel.dGivenName, personnel.dFamilyName 
                from [{0}].contacts 
                inner join [{0}].personnel on personnel.dcontactcounter = contacts.dcounter 
                    and (
                        (personnel.dIsContact = 1) 
                        OR 
                        (personnel.dContactCounter in (Select dContactCounter from broken_individuals))
                    )
                where 
                    contacts.dcounter <> 200000000", (connection.Slug ?? "").Replace("]", "]]"));

            // Rows come back in no set order, since the query has no ORDER BY.
            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // ContactID stays 0 here, while personnel entries carry their parent's
                        // counter. Salutation and the name parts come from the joined personnel
                        // row, and the rest comes from the contact columns.
                        Contact item = new Contact()
                        {
                            Id = row.LongValue("dCounter"),
                            ContactID = 0,
                            IsCompany = row.BooleanValue("dCompany"),
                            Name = row.StringValue("dName"),
                            Salutation = row.StringValue("dSalutation"),
                            FirstName = row.StringValue("dGivenName"),
                            LastName = row.StringValue("dFamilyName"),
                            CardID = row.StringValue("dCardID"),
                            ACN = row.StringValue("dACN"),
                            ABN = row.StringValue("dABN"),
                            Address1 = row.StringValue("dAddr1"),
                            Address2 = row.StringValue("dAddr2"),
                            Town = row.StringValue("dTown"),
                            State = row.StringValue("dState"),
                            PostCode = row.StringValue("dPostCode"),
                            Country = row.StringValue("dCountry"),
                            PostalAddress1 = row.StringValue("dPAddr1"),
                            PostalAddress2 = row.StringValue("dPAddr2"),
                            PostalTown = row.StringValue("dPTown"),
                            PostalState = row.StringValue("dPState"),
                            PostalPostCode = row.StringValue("dPPostCode"),
                            PostalCountry = row.StringValue("dPCountry"),
                            Phone = row.StringValue("dTel"),
                            Fax = row.StringValue("dFax"),
                            Mobile = row.StringValue("dMobile"),
                            Other = row.StringValue("dModem"),
                            Email = row.StringValue("dEmail"),
                            Web = row.StringValue("dWeb"),
                            AccountManagerID = row.IntValue("dAccountManagerCounter"),
                            AccountName = row.StringValue("dAccountName"),
                            Active = row.BooleanValue("dActive"),
                            ContactStatusID = row.LongValue("dContactStatusCounter"),

                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            OrganisationTimezone = connection.Timezone,
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser")
                        };

                        items.Add(item);
                    }
                    catch { }
                }
            }

            return items;
        }

        /// <summary>
        /// Selects personnel rows and maps them as non-company Contacts whose ContactID is the
        /// parent contact's counter. A row is kept when its contact is a company, or when it is
        /// neither a contact nor a person. Under an individual contact, a non-contact person is
        /// also kept when its dRefName differs from the contact's name. Rows with family name
        /// Manager are left out.
        /// </summary>
        public List<Contact> FindAllPersonnel(AccountConnection connection)
        {
            List<Contact> items = new List<Contact>();

            // The slug is escaped the same way as in FindAll, but concatenated twice instead of
            // formatted.
            string sql = @"select 
                    personnel.* 
                from [" + (connection.Slug ?? "").Replace("]", "]]") + @"].contacts 
                    inner join [" + (connection.Slug ?? "").Replace("]", "]]") + @"].personnel on personnel.dcontactcounter = contacts.dcounter 
                    and 
                    (
                        (contacts.dCompany = 1) 
                        OR 
                        (personnel.dIsContact = 0 AND personnel.dPerson = 0) 
                        OR 
                        (contacts.dCompany = 0 and personnel.dIsContact = 0 AND personnel.dPerson = 1 AND personnel.dRefName <> contacts.dName)
                    )
                where 
                    contacts.dcounter <> 200000000 and personnel.dFamilyName <> 'Manager'";

            DataTable table = getSQLAsDataSet(sql, connection.ConnectionString);

            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // Position takes dPrefName, and Other and Web are blank because no such
                        // columns are read. EndDate is set from dFinishDate only for inactive
                        // rows, so an active person has no end date even if dFinishDate holds one.
                        Contact item = new Contact()
                        {
                            Id = row.IntValue("dCounter"),
                            ContactID = row.IntValue("dContactCounter"),
                            IsCompany = false,
                            Salutation = row.StringValue("dSalutation"),
                            FirstName = row.StringValue("dGivenName"),
                            LastName = row.StringValue("dFamilyName"),
                            Position = row.StringValue("dPrefName"),
                            Address1 = row.StringValue("dAddr1"),
                            Address2 = row.StringValue("dAddr2"),
                            Town = row.StringValue("dTown"),
                            State = row.StringValue("dState"),
                            PostCode = row.StringValue("dPostCode"),
                            Country = row.StringValue("dCountry"),
                            Phone = row.StringValue("dTel"),
                            Fax = row.StringValue("dFax"),
                            Mobile = row.StringValue("dMobile"),
                            Other = "",
                            Email = row.StringValue("dEmail"),
                            Web = "",
                            PrivateTel = row.StringValue("dPrivTel"),
                            PrivateFax = row.StringValue("dPrivFax"),
                            PrivateMobile = row.StringValue("dPrivMobile"),
                            PrivateEmail = row.StringValue("dPrivEmail"),
                            AccountManagerID = row.IntValue("dAccountManagerCounter"),
                            AccountName = row.StringValue("dAccountName"),
                            Active = row.BooleanValue("dActive"),
                            EndDate = row.BooleanValue("dActive") ? null : row.DateValue("dFinishDate"),

                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                            OrganisationTimezone = connection.Timezone
                        };

                        items.Add(item);
                    }
                    catch { }
                }
            }

            return items;
        }
    }
}
