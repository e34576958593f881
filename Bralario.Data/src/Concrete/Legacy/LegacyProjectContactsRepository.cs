/*
 * Loads the project contacts of the projects a connection may see into ProjectContact models,
 * together with personnel, contact and role details. A first query finds a default role. A second
 * loads the contacts, and the default stands in for any contact whose role row is missing. Each
 * contact is also flagged when its contact counter belongs to a person with no contact-flagged
 * personnel row. A null result gives an empty list, and a row that throws while mapping is
 * dropped.
 */
using Bralario.Models.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Admin;
using System.Collections.Generic;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete.Admin.Legacy;
using System.Data;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyProjectContactsRepository : BaseLegacyRepository, ILegacyProjectContactsRepository
    {
        public List<ProjectContact> FindAll(AccountConnection connection)
        {
            var list = new List<ProjectContact>();

            // The text from IncludedProjectsWithoutOffice has to open a WITH list, since
            // broken_individuals is appended after a comma; the leading semicolon lets that WITH
            // start the batch. broken_individuals holds contact counters used by a personnel row
            // with dPerson 1 and dIsContact 0 when no personnel row with dIsContact 1 shares the
            // counter. The query keeps only projects in the connection's offices and contacts that
            // exist in Contacts, and it skips contact counters of -1.
            string sql = @"; 
" + connection.IncludedProjectsWithoutOffice() + @"
, broken_individuals(dContactCounter ) AS
(
select DISTINCT dContactCounter from [" + connection.Slug + @"].personnel where personnel.dIsContact = 0 AND personnel.dPerson = 1
and dContactCounter not in
 (select dContactCounter from [" + connection.Slug + @"].personnel where personnel.dIsContact = 1)
)
                SELECT 
	                ProjectContacts.*
	                , Personnel.dIsContact
                    , Personnel.dCompany
                    , Personnel.dPerson
                    , Personnel.dRefName
					, Contacts.dName
					, ComboBusiness.dDescription
					, ComboBusiness.dCounter as [ComboBusinessCounter]
                    , broken_individuals.dContactCounter as [dBrokenContactCounter]
                FROM 
	                [" + connection.Slug + @"].ProjectContacts 
                    INNER JOIN [" + connection.Slug + @"].Projects on ProjectContacts.dProjectCounter = Projects.dCounter AND Projects.dOfficeCounter IN (" + connection.MultiOfficeIds + @")
                    " + connection.JoinIncludedProjects("Projects.dCounter") + @" 	                
                    inner join [" + connection.Slug + @"].Contacts on ProjectContacts.dContactCounter = Contacts.dCounter
                    left outer join [" + connection.Slug + @"].Personnel on ProjectContacts.dPersonnelCounter = Personnel.dCounter
                    left outer join [" + connection.Slug + @"].ComboBusiness on ProjectContacts.dComboBusinessCounter = ComboBusiness.dCounter
                    left outer join broken_individuals on projectContacts.dContactCounter = broken_individuals.dContactCounter
                where
					projectcontacts.dcontactcounter <> -1
                ORDER BY 
	                ProjectContacts.dCounter
                ";
            // Stays 0 when no combobusiness row has a counter above 400000000, and 0 turns the
            // role fallback off.
            long defaultRoleCounter = 0;
            // Rows come back in ascending counter order, so Rows[0] is the lowest counter above
            // 400000000.
            var defaultRoleDataTable = this.getSQLAsDataSet(@"SELECT * FROM [" + connection.Slug + @"].combobusiness WHERE dCounter > 400000000 ORDER BY dCounter", connection.ConnectionString);
            if(defaultRoleDataTable != null && defaultRoleDataTable.Rows.Count > 0)
            {
                defaultRoleCounter = defaultRoleDataTable.Rows[0].LongValue("dCounter");
            }
            var ds = this.getSQLAsDataSet(sql, connection.ConnectionString);

            if (ds != null)
            {
                foreach (System.Data.DataRow row in ds.Rows)
                {
                    try
                    {
                        ProjectContact model = new ProjectContact();
                        model.Id = row.LongValue("dCounter");
                        model.ProjectID = (long)row.IntValue("dProjectCounter");
                        model.ContactID = (long)row.IntValue("dContactCounter");
                        model.PersonnelID = (long)row.IntValue("dPersonnelCounter");
                        model.IsContact = row.BooleanValue("dIsContact");
                        model.RefName = row.StringValue("dRefName");
                        model.Name = row.StringValue("dName");
                        model.PersonnelIsCompany = row.BooleanValue("dCompany");
                        model.PersonnelIsContact = row.BooleanValue("dIsContact");
                        model.PersonnelIsPerson = row.BooleanValue("dPerson");
                        model.RoleID = (long)row.IntValue("dComboBusinessCounter");
                        // ComboBusinessCounter comes from the outer join, so reading 0 here means
                        // the contact's role row was not found. For example, a
                        // dComboBusinessCounter of 12 with no ComboBusiness row 12 gets the
                        // default role instead.
                        if (row.IntValue("ComboBusinessCounter") == 0 && defaultRoleCounter != 0)
                        {
                            model.RoleID = defaultRoleCounter;
                        }
                        model.Active = row.BooleanValue("dActive");
                        model.Primary = row.BooleanValue("dPrimary");
                        model.Invoice = row.BooleanValue("dInvoice");
                        // True when the outer join to broken_individuals matched this contact's
                        // counter.
                        model.IsBrokenPersonnel = row.LongValue("dBrokenContactCounter") != 0;
                        model.Created = row.DateValue("dEDate");
                        model.CreatedBy = row.StringValue("dEUser");
                        model.Updated = row.DateValue("dUDate");
                        model.UpdatedBy = row.StringValue("dUUser");
                        model.OrganisationTimezone = connection.Timezone;
                        list.Add(model);
                    }
                    catch
                    {
                    }
                }
            }

            return list;
        }
    }
}
