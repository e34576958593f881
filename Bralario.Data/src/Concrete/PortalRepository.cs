/*
 * Loads the projects a user can reach through the portal and returns them as Portal objects, one
 * per matching project-contact link. Both methods follow the same path: run a fixed SQL join over
 * projects, organisations, subscriptions, project contacts, contacts and roles; fill a DataSet;
 * then copy each row's columns onto a new Portal. The injected context is used only to read the
 * current user's name. Each call opens its own connection from the configured connection string,
 * and neither method throws, since any exception ends in returning the list.
 */
using Bralario.Data.Abstract;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Models;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public class PortalRepository: IPortalRepository
    {
        /// <summary>
        /// Holds the injected context; it is read only for CurrentUser, and the queries do not go
        /// through it.
        /// </summary>
        private IPracticeDbContext context;
        
        public PortalRepository(IPracticeDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Returns portals for the signed-in user, identified by context.CurrentUser.UserName, as
        /// staff or as a portal-enabled outside contact.
        /// </summary>
        public List<Portal> FindForCurrentUser()
        {
            List<Portal> portals = new List<Portal>();
            // A row passes if the project has status 10 or 20, is not a template, and its
            // organisation is active. The contact link must not be a stage manager. The user must
            // be either an active staff contact or a non-staff contact with portal access level
            // above zero. The inner join on subscriptions drops organisations that have no
            // subscription row. The left join keeps links with no role, and IsNull turns their
            // role into an empty string. A user linked twice to one project yields two rows.
            string sqlText = @"
                    select 
	                    Projects.Id
	                    , Projects.Number
	                    , Projects.ReferenceName 
	                    , Projects.OrganisationId
	                    , o.Name as [Organisation]
	                    , o.OrganisationLogo as [Logo]
	                    , o.HasLogo
	                    , o.Slug
	                    , Projects.Scope
	                    , IsNull(Roles.Name, '') as [Role]
	                    , Contacts.Name as [Contact]
	                    , Contacts.Email
						, sub.Expiry
                    from 
	                    Projects
	                    inner join Organisations o on projects.OrganisationId = o.id
						inner join subscriptions sub on o.SubscriptionId = sub.Id
	                    inner join ProjectContacts on projects.Id = ProjectContacts.ProjectId
	                    inner join Contacts ON ProjectContacts.PersonnelContactId = Contacts.Id
	                    left outer join Roles on ProjectContacts.ContactRoleId = Roles.Id
                    where 
	                    Projects.StatusTypeId in (10, 20)
                        and Projects.isTemplate = 0
                        and o.IsActive = 1
	                    and ProjectContacts.IsStageManager = 0                      
                        and ((Contacts.UserName = @1 and contacts.IsStaff = 1 and contacts.IsActive = 1) or ((Contacts.UserName = @1) and ProjectContacts.portalaccesslevel is not null and ProjectContacts.portalaccesslevel > 0 and contacts.IsStaff = 0))
            ";
            
                using (SqlCommand command = new SqlCommand(sqlText))
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // The connection is never opened here, because SqlDataAdapter.Fill opens a
                    // closed connection and closes it again afterwards.
                    using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                    {
                        command.Connection = conn;
                        // The query uses @1 in both branches of its user test, so one parameter
                        // covers both.
                        command.Parameters.Add(new SqlParameter("@1", context.CurrentUser.UserName.ToString()));
                        command.Parameters.Add(new SqlParameter("@2", context.CurrentUser.UserEmail.ToString()));
                        try
                        {
                            DataSet ds = new DataSet();
                            SqlDataAdapter da = new SqlDataAdapter(command);
                            // Fill puts the result into a table named DATA, which is the first
                            // table read below.
                            da.Fill(ds, "DATA");
                            if (ds.Tables.Count > 0)
                            {
                                foreach (DataRow ndr in ds.Tables[0].Rows)
                                {
                                    Portal p = new Portal();
                                    // Every key passed to these row helpers must match a column
                                    // name or alias in the select list, for example Organisation
                                    // and Logo rather than o.Name.
                                    p.PortalID = ndr.IntValue("Id");                                    
                                    p.ProjectNumber = ndr.StringValue("Number");
                                    p.ReferenceName = ndr.StringValue("ReferenceName");
                                    p.Scope = ndr.StringValue("Scope");
                                    p.OrganisationId = ndr.IntValue("OrganisationId");
                                    p.Organisation = ndr.StringValue("Organisation");                                    
                                    p.Slug = ndr.StringValue("Slug");
                                    p.Logo = ndr.StringValue("Logo");
                                    p.HasLogo = ndr.BooleanValue("HasLogo");
                                    p.Role = ndr.StringValue("Role");
                                    p.Contact = ndr.StringValue("Contact");
                                    p.Email = ndr.StringValue("Email");
                                    // Expiry belongs to the organisation's subscription, not to
                                    // the project, so every project of one organisation gets the
                                    // same date.
                                    p.Expiry = ndr.DateValue("Expiry");
                                    portals.Add(p);
                                }

                        }
                        return portals;
                        }
                        catch
                        {
                         // If the query or the mapping fails, the caller gets the rows added so
                         // far, which is an empty list when Fill itself failed.
                         return portals;

                    }
                }                
            }
        }

       /// <summary>
       /// Returns portals that the given non-staff user has actually opened, found by an explicit
       /// user name instead of the current user.
       /// </summary>
       public List<Portal> FindAccessedPortalsByUserName(string userName)
        {
            

            List<Portal> portals = new List<Portal>();
            // This query selects the same columns as FindForCurrentUser but filters differently.
            // It requires a LastPortalAccessDate after 1900-01-01, which also excludes null dates,
            // and a portal access level above zero. It does not check project status, template
            // flag, organisation activity or stage-manager links.
            string sqlText = @"
                    select 
	                    Projects.Id
	                    , Projects.Number
	                    , Projects.ReferenceName 
	                    , Projects.OrganisationId
	                    , o.Name as [Organisation]
	                    , o.OrganisationLogo as [Logo]
	                    , o.HasLogo
	                    , o.Slug
	                    , Projects.Scope
	                    , IsNull(Roles.Name, '') as [Role]
	                    , Contacts.Name as [Contact]
	                    , Contacts.Email
						, sub.Expiry
                    from 
	                    Projects
	                    inner join Organisations o on projects.OrganisationId = o.id
						inner join subscriptions sub on o.SubscriptionId = sub.Id
	                    inner join ProjectContacts on projects.Id = ProjectContacts.ProjectId
	                    inner join Contacts ON ProjectContacts.PersonnelContactId = Contacts.Id
	                    left outer join Roles on ProjectContacts.ContactRoleId = Roles.Id
                    where 
                        Contacts.IsStaff = 0
                        and ProjectContacts.LastPortalAccessDate > '1900-01-01'
	                    and (Contacts.UserName = @1 and ProjectContacts.portalaccesslevel is not null and ProjectContacts.portalaccesslevel > 0 and contacts.IsStaff = 0)
            ";

            using (SqlCommand command = new SqlCommand(sqlText))
            {
                command.CommandType = System.Data.CommandType.Text;
                using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    command.Connection = conn;
                    // Only @1 is bound here, matching the single parameter the query uses.
                    command.Parameters.Add(new SqlParameter("@1", userName));
                    try
                    {
                        DataSet ds = new DataSet();
                        SqlDataAdapter da = new SqlDataAdapter(command);
                        da.Fill(ds, "DATA");
                        if (ds.Tables.Count > 0)
                        {
                            foreach (DataRow ndr in ds.Tables[0].Rows)
                            {
                                Portal p = new Portal();
                                p.PortalID = ndr.IntValue("Id");
                                p.ProjectNumber = ndr.StringValue("Number");
                                p.ReferenceName = ndr.StringValue("ReferenceName");
                                p.Scope = ndr.StringValue("Scope");
                                p.OrganisationId = ndr.IntValue("OrganisationId");
                                p.Organisation = ndr.StringValue("Organisation");
                                p.Slug = ndr.StringValue("Slug");
                                p.Logo = ndr.StringValue("Logo");
                                p.HasLogo = ndr.BooleanValue("HasLogo");
                                p.Role = ndr.StringValue("Role");
                                p.Contact = ndr.StringValue("Contact");
                                p.Email = ndr.StringValue("Email");
                                p.Expiry = ndr.DateValue("Expiry");
                                portals.Add(p);
                            }

                        }
                        // An empty result set gives an empty list, not null.
                        return portals;
                    }
                    catch
                    {                        
                        // As in FindForCurrentUser, any exception is swallowed and the list as
                        // built so far is returned.
                        return portals;

                    }
                }
            }
        }
    }
}
