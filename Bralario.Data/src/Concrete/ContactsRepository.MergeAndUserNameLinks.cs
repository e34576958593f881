/*
 * Runs hand-written SQL against the contacts database and does five jobs: a one-row statistics
 * query for a contact, a lookup of the organisations a staff email can sign into, a script that
 * merges one contact into another, and three routines that recompute Contacts.UserName from the
 * SynergyLogins table. The two read methods build their own SqlConnection from the
 * "DefaultConnection" connection string and fill a DataSet. They swallow any exception and return
 * whatever result object they had built. The merge and username methods go through the Entity
 * Framework Context.Database instead. The username routines follow a fixed order: blank UserName
 * on contacts with an empty Email, run a scoped CTE update, then clear cache entries by key
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Diagnostics;

namespace Bralario.Data.Concrete
{
    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        /// <summary>
        /// Builds the statistics from one row. Each scalar subquery in the SELECT list supplies one
        /// figure, and the outer FROM Contacts keeps the row only when the contact belongs to
        /// OrganisationId. A contact from another organisation, or an unknown id, gives no row.
        /// Rows[0] then throws inside the try, and the caller receives the freshly constructed
        /// Result unchanged.
        /// </summary>
        public ContactStatistics GetContactStatisitcs(long OrganisationId, long ContactId)
        {
            // Created before the query so that every failure path, including the empty catch
            // below, still has an object to return.
            ContactStatistics Result = new ContactStatistics();
            // Invoice totals skip DRAFT invoices, and the unpaid total counts only OWING ones.
            // ISNULL turns the NULL that SUM gives over no rows into 0. The project counts use
            // LEFT JOINs with COUNT(DISTINCT), so a contact with no matching projects yields 0
            // rather than losing the row. They also avoid counting a project twice when several
            // ProjectContacts rows link it. The image count filters Documents by the Extension
            // patterns listed.
            using (SqlCommand ReportCommand = new SqlCommand(
                @"
                       SELECT 
                           (SELECT isnull(SUM(TotalIncTax),0)
                              FROM Invoices i
                             where i.ContactId = @ContactId and i.Status <> 'DRAFT') InvoiceTotal,
                           (SELECT isnull(SUM(OwingIncTax),0)
                              FROM Invoices i
                             where i.ContactId = @ContactId and i.Status = 'OWING') UnpaidInvoiceTotal,
                           (SELECT isnull(count(b.Id),0)
                              FROM Bills b
                             where ContactId = @ContactId) BillCount,
		                    (select isnull(count(distinct activeProjects.Id),0)
			                    from Contacts Contact
			                    left join ProjectContacts pc on pc.ContactId = Contact.Id
			                    left join Projects ActiveProjects on activeProjects.Id = pc.ProjectId and activeProjects.StatusTypeId in (20, 10)
			                    where Contact.Id = @ContactId) ActiveProjectCount,
		                    (select isnull(count(distinct CompletedProjects.Id),0)
			                    from Contacts Contact
			                    left join ProjectContacts pc on pc.ContactId = Contact.Id
			                    left join Projects CompletedProjects on CompletedProjects.Id = pc.ProjectId and CompletedProjects.StatusTypeId = 60
			                    where Contact.Id = @ContactId) CompletedProjectCount,
		                    (select count(Contact.Id)
			                    from Contacts Contact
			                    where Contact.ParentContactId = @ContactId and IsActive = 1) as PersonnelCount,
		                    (select count(Links.ContactId)
			                    from NoteLinks Links
			                    where Links.ContactId = @ContactId) NoteCount,
		                    (select count(Docs.ContactId)
			                    from Documents Docs
			                    where Docs.ContactId = @ContactId
                                and Docs.IsActive = 1) DocCount,
                            (select count(Images.ContactId)
			                    from Documents Images
			                    where Images.ContactId = @ContactId
                                and Images.IsActive = 1
                                and (Extension like '%.jpg' or Extension like '.jpeg' or Extension like '%.bmp' or Extension like '%.gif' or Extension like '%.png' )) ImagesCount,
		                    (select count(Variations.ContactId)
			                    from RateVariations Variations
			                    where Variations.ContactId = @ContactId) as RateVariationCount
                      FROM Contacts c
                      where c.id = @ContactId and c.OrganisationId = @OrganisationId
                "
                ))
            {
                ReportCommand.CommandType = CommandType.Text;
                // The connection is never opened explicitly. SqlDataAdapter.Fill opens a closed
                // connection for the duration of the fill and closes it again, and the using block
                // disposes it afterwards.
                using (var Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    ReportCommand.Connection = Connection;
                    // The names must match the @ContactId and @OrganisationId placeholders in the
                    // SQL text, because they are bound by name.
                    ReportCommand.Parameters.Add(new SqlParameter("@ContactId", ContactId));
                    ReportCommand.Parameters.Add(new SqlParameter("@OrganisationId", OrganisationId));
                    try
                    {
                        System.Data.DataSet Ds = new System.Data.DataSet();
                        var DataAdapter = new SqlDataAdapter(ReportCommand);
                        // Fill adds the result set as a table named DATA. When the query returns
                        // its columns, the table exists even if it has no rows, so the
                        // Tables.Count check below does not guard against an empty result.
                        DataAdapter.Fill(Ds, "DATA");

                        if (Ds.Tables.Count > 0)
                        {
                            var row = Ds.Tables[0].Rows[0];
                            // Convert.ToDecimal is given a value that is never DBNull, because
                            // both money columns are wrapped in ISNULL(…, 0) in the query.
                            Result.InvoiceTotal = Convert.ToDecimal(row["InvoiceTotal"]);
                            Result.UnpaidInvoiceTotal = Convert.ToDecimal(row["UnpaidInvoiceTotal"]);
                            // The count columns are read through the IntValue row extension, by
                            // the same column aliases the SQL assigns.
                            Result.BillCount = row.IntValue("BillCount");
                            Result.ActiveProjectCount = row.IntValue("ActiveProjectCount");
                            Result.CompletedProjectCount = row.IntValue("CompletedProjectCount");
                            Result.PersonnelCount = row.IntValue("PersonnelCount");
                            Result.NoteCount = row.IntValue("NoteCount");
                            Result.DocCount = row.IntValue("DocCount");
                            Result.ImagesCount = row.IntValue("ImagesCount");
                            Result.RateVariationCount = row.IntValue("RateVariationCount");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns one entry per row where an active staff contact has exactly this email and a
        /// security level whose BaseAccessLevel is above 0. A contact in three organisations
        /// therefore yields three entries. A null or empty email returns an empty list without
        /// querying. Any exception is swallowed, leaving whatever entries had been added so far.
        /// </summary>
        public List<EmailOrganisation> FindOrganisationsForEmail(string email)
        {
            
            var Organisations = new List<EmailOrganisation>();
            if (!string.IsNullOrEmpty(email))
            {
                using (SqlCommand ReportCommand = new SqlCommand(
                    @"
                    select 
	                    contacts.Name
	                    , contacts.Email
	                    , SecurityLevels.Name as [SecurityLevel]
	                    , Organisations.Name as [Organisation]
	                    , Organisations.Slug
                        , Organisations.IsActive
                    from 
	                    contacts 
	                    INNER JOIN SecurityLevels on contacts.SecurityLevelId = SecurityLevels.Id
	                    INNER JOIN Organisations on contacts.OrganisationId = Organisations.Id
                    where 
	                    contacts.IsStaff = 1 
	                    and contacts.email = @1 
	                    and contacts.IsActive = 1
	                    and SecurityLevels.BaseAccessLevel > 0
                ")
                )
                {
                    ReportCommand.CommandType = CommandType.Text;
                    using (var Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                    {
                        ReportCommand.Connection = Connection;
                        // Bound to the @1 placeholder in the WHERE clause. The email is matched
                        // with plain equality, so the result depends on the column's collation for
                        // case and trailing spaces.
                        ReportCommand.Parameters.Add(new SqlParameter("@1", email));
                        try
                        {
                            System.Data.DataSet Ds = new System.Data.DataSet();
                            var DataAdapter = new SqlDataAdapter(ReportCommand);
                            DataAdapter.Fill(Ds, "DATA");

                            if (Ds.Tables.Count > 0)
                            {
                                foreach (DataRow Row in Ds.Tables[0].Rows)
                                {
                                    var Organisation = new EmailOrganisation();
                                    // Name is set to an empty string and is not taken from the
                                    // contacts.Name column that the query selects.
                                    Organisation.Name = "";
                                    Organisation.Slug = Row.StringValue("Slug");
                                    // Organisation and SecurityLevel come from the column aliases
                                    // in the SELECT, so the aliases and these keys must change
                                    // together.
                                    Organisation.Organisation = Row.StringValue("Organisation");
                                    Organisation.SecurityLevel = Row.StringValue("SecurityLevel");
                                    Organisation.Email = Row.StringValue("Email");
                                    // This IsActive is the organisation's flag, aliased from
                                    // Organisations.IsActive. The contact's own IsActive is
                                    // already required to be 1 by the WHERE clause, so inactive
                                    // organisations still appear here with IsActive false.
                                    Organisation.IsActive = Row.BooleanValue("IsActive");
                                    Organisations.Add(Organisation);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return Organisations;
        }

        /// <summary>
        /// Folds the source contact into the target and deletes the source. Everything happens in
        /// one batch sent to the database as a single command. The target keeps its own non-null
        /// values and gains the source's values only where its own are null. Rows that point at the
        /// source are moved to the target. Link rows that would duplicate an existing target link
        /// are deleted instead of moved.
        /// </summary>
        public void MergeContacts(long SourceContactId, long TargetContactId)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            // For each column, CASE keeps t's value unless it is NULL. For example, a target Phone
            // of NULL with a source Phone of '555' becomes '555', but a target Phone of '' stays
            // ''. The UPDATE runs only when both ids exist, since the self-join needs both rows.
            string sql = @"UPDATE t 
	SET 
		ContactStatusId = (CASE WHEN (t.ContactStatusId is null) THEN s.ContactStatusId ELSE t.ContactStatusId END),
		StaffTypeId = (CASE WHEN (t.StaffTypeId is null) THEN s.StaffTypeId ELSE t.StaffTypeId END),
		TypeColumnDisplay = (CASE WHEN (t.TypeColumnDisplay is null) THEN s.TypeColumnDisplay ELSE t.TypeColumnDisplay END),
		UserName = (CASE WHEN (t.UserName is null) THEN s.UserName ELSE t.UserName END),
		ParentContactId = (CASE WHEN (t.ParentContactId is null) THEN s.ParentContactId ELSE t.ParentContactId END),
		ReportsToId = (CASE WHEN (t.ReportsToId is null) THEN s.ReportsToId ELSE t.ReportsToId END),
		PublicContactId = (CASE WHEN (t.PublicContactId is null) THEN s.PublicContactId ELSE t.PublicContactId END),
		[Description] = (CASE WHEN (t.[Description] is null) THEN s.[Description] ELSE t.[Description] END),
		ABN = (CASE WHEN (t.ABN is null) THEN s.ABN ELSE t.ABN END),
		ACN = (CASE WHEN (t.ACN is null) THEN s.ACN ELSE t.ACN END),
		CardId = (CASE WHEN (t.CardId is null) THEN s.CardId ELSE t.CardId END),
		SupplierId = (CASE WHEN (t.SupplierId is null) THEN s.SupplierId ELSE t.SupplierId END),
		StaffId = (CASE WHEN (t.StaffId is null) THEN s.StaffId ELSE t.StaffId END),
		AccountCode = (CASE WHEN (t.AccountCode is null) THEN s.AccountCode ELSE t.AccountCode END),
		AccountManagerId = (CASE WHEN (t.AccountManagerId is null) THEN s.AccountManagerId ELSE t.AccountManagerId END),
		IsPublic = (CASE WHEN (t.IsPublic is null) THEN s.IsPublic ELSE t.IsPublic END),
		Mobile = (CASE WHEN (t.Mobile is null) THEN s.Mobile ELSE t.Mobile END),
		Phone = (CASE WHEN (t.Phone is null) THEN s.Phone ELSE t.Phone END),
		Phone2 = (CASE WHEN (t.Phone2 is null) THEN s.Phone2 ELSE t.Phone2 END),
		Phone3 = (CASE WHEN (t.Phone3 is null) THEN s.Phone3 ELSE t.Phone3 END),
		SkypeName = (CASE WHEN (t.SkypeName is null) THEN s.SkypeName ELSE t.SkypeName END),
		Twitter = (CASE WHEN (t.Twitter is null) THEN s.Twitter ELSE t.Twitter END),
		LinkedIn = (CASE WHEN (t.LinkedIn is null) THEN s.LinkedIn ELSE t.LinkedIn END),
		Email = (CASE WHEN (t.Email is null) THEN s.Email ELSE t.Email END),
		Email2 = (CASE WHEN (t.Email2 is null) THEN s.Email2 ELSE t.Email2 END),
		Email3 = (CASE WHEN (t.Email3 is null) THEN s.Email3 ELSE t.Email3 END),
		Email4 = (CASE WHEN (t.Email4 is null) THEN s.Email4 ELSE t.Email4 END),
		Website = (CASE WHEN (t.Website is null) THEN s.Website ELSE t.Website END),
		UseAddress2 = (CASE WHEN (t.UseAddress2 is null) THEN s.UseAddress2 ELSE t.UseAddress2 END),
		UseAddress3 = (CASE WHEN (t.UseAddress3 is null) THEN s.UseAddress3 ELSE t.UseAddress3 END),
		UseAddress4 = (CASE WHEN (t.UseAddress4 is null) THEN s.UseAddress4 ELSE t.UseAddress4 END),
		SalutationId = (CASE WHEN (t.SalutationId is null) THEN s.SalutationId ELSE t.SalutationId END),
		Position = (CASE WHEN (t.Position is null) THEN s.Position ELSE t.Position END),
		FirstName = (CASE WHEN (t.FirstName is null) THEN s.FirstName ELSE t.FirstName END),
		LastName = (CASE WHEN (t.LastName is null) THEN s.LastName ELSE t.LastName END),
		FormalTitle = (CASE WHEN (t.FormalTitle is null) THEN s.FormalTitle ELSE t.FormalTitle END),
		DateEmployment = (CASE WHEN (t.DateEmployment is null) THEN s.DateEmployment ELSE t.DateEmployment END),
		DateTermination = (CASE WHEN (t.DateTermination is null) THEN s.DateTermination ELSE t.DateTermination END),
		SecurityLevelId = (CASE WHEN (t.SecurityLevelId is null) THEN s.SecurityLevelId ELSE t.SecurityLevelId END),
		RateString = (CASE WHEN (t.RateString is null) THEN s.RateString ELSE t.RateString END)

	FROM Contacts s 
	JOIN Contacts t ON s.id = @SourceContactId AND t.id = @TargetContactId;

	declare @HomeAddressId bigint
	declare @HomeAddress1 varchar(100)
	declare @HomeAddress2 varchar(100)
	declare @HomeTown varchar(50)
	declare @HomeState varchar(50)
	declare @HomeZipCode varchar(20)

	select @HomeAddressId = id, @HomeAddress1 = address1, @HomeAddress2 = address2, @HomeTown = Town, @HomeState = [State], @HomeZipCode = ZipCode
	from Addresses
	where id = (select AddressId from ContactAddresses where ContactId = @TargetContactId and ContactAddressTypeId = 10)

	IF (@HomeAddress1 = '' and @HomeAddress2 = '' and @HomeTown = '' and @HomeState = '' and @HomeZipCode = '')
		BEGIN
			update TargetAddress
				set Address1 = SourceAddress.Address1,
				Address2 = SourceAddress.Address2,
				Town = SourceAddress.Town, 
				[State] = SourceAddress.State,
				ZipCode = SourceAddress.ZipCode

			FROM Addresses SourceAddress
			JOIN Addresses TargetAddress ON TargetAddress.Id = @HomeAddressId and SourceAddress.Id = (select AddressId from ContactAddresses where ContactId = @SourceContactId and ContactAddressTypeId = 10)
		END

	declare @WorkAddressId bigint
	declare @WorkAddress1 varchar(100)
	declare @WorkAddress2 varchar(100)
	declare @WorkTown varchar(50)
	declare @WorkState varchar(50)
	declare @WorkZipCode varchar(20)

	select @WorkAddressId = id, @WorkAddress1 = address1, @WorkAddress2 = address2, @WorkTown = Town, @WorkState = [State], @WorkZipCode = ZipCode
	from Addresses
	where id = (select AddressId from ContactAddresses where ContactId = @TargetContactId and ContactAddressTypeId = 20)

	IF (@WorkAddress1 = '' and @WorkAddress2 = '' and @WorkTown = '' and @WorkState = '' and @WorkZipCode = '')
		BEGIN
			update TargetAddress
				set Address1 = SourceAddress.Address1,
				Address2 = SourceAddress.Address2,
				Town = SourceAddress.Town, 
				[State] = SourceAddress.State,
				ZipCode = SourceAddress.ZipCode

			FROM Addresses SourceAddress
			JOIN Addresses TargetAddress ON TargetAddress.Id = @WorkAddressId and SourceAddress.Id = (select AddressId from ContactAddresses where ContactId = @SourceContactId and ContactAddressTypeId = 20)
		END

	declare @PostalAddressId bigint
	declare @PostalAddress1 varchar(100)
	declare @PostalAddress2 varchar(100)
	declare @PostalTown varchar(50)
	declare @PostalState varchar(50)
	declare @PostalZipCode varchar(20)

	select @PostalAddressId = id, @PostalAddress1 = address1, @PostalAddress2 = address2, @PostalTown = Town, @PostalState = [State], @PostalZipCode = ZipCode
	from Addresses
	where id = (select AddressId from ContactAddresses where ContactId = @TargetContactId and ContactAddressTypeId = 30)

	IF (@PostalAddress1 = '' and @PostalAddress2 = '' and @PostalTown = '' and @PostalState = '' and @PostalZipCode = '')
		BEGIN
			update TargetAddress
				set Address1 = SourceAddress.Address1,
				Address2 = SourceAddress.Address2,
				Town = SourceAddress.Town, 
				[State] = SourceAddress.State,
				ZipCode = SourceAddress.ZipCode

			FROM Addresses SourceAddress
			JOIN Addresses TargetAddress ON TargetAddress.Id = @PostalAddressId and SourceAddress.Id = (select AddressId from ContactAddresses where ContactId = @SourceContactId and ContactAddressTypeId = 30)
		END

	declare @OtherAddressId bigint
	declare @OtherAddress1 varchar(100)
	declare @OtherAddress2 varchar(100)
	declare @OtherTown varchar(50)
	declare @OtherState varchar(50)
	declare @OtherZipCode varchar(20)

	select @OtherAddressId = id, @OtherAddress1 = address1, @OtherAddress2 = address2, @OtherTown = Town, @OtherState = [State], @OtherZipCode = ZipCode
	from Addresses
	where id = (select AddressId from ContactAddresses where ContactId = @TargetContactId and ContactAddressTypeId = 40)

	IF (@OtherAddress1 = '' and @OtherAddress2 = '' and @OtherTown = '' and @OtherState = '' and @OtherZipCode = '')
		BEGIN
			update TargetAddress
				set Address1 = SourceAddress.Address1,
				Address2 = SourceAddress.Address2,
				Town = SourceAddress.Town, 
				[State] = SourceAddress.State,
				ZipCode = SourceAddress.ZipCode

			FROM Addresses SourceAddress
			JOIN Addresses TargetAddress ON TargetAddress.Id = @OtherAddressId and SourceAddress.Id = (select AddressId from ContactAddresses where ContactId = @SourceContactId and ContactAddressTypeId = 40)
		END

	delete from ContactAddresses where ContactId = @SourceContactId;
	delete from Addresses where id in (select addressid from ContactAddresses ca where ca.ContactId = @SourceContactId);

	update Contacts set ParentContactId = @TargetContactId where ParentContactId = @SourceContactId;
	update Contacts set ReportsToId = @TargetContactId where ReportsToId = @SourceContactId;
	update Contacts set AccountManagerId = @TargetContactId where AccountManagerId = @SourceContactId;

	delete from TaskContacts where Contact_Id = @SourceContactId and Task_Id in (Select Task_Id from TaskContacts Where Contact_Id = @TargetContactId);
	update TaskContacts set Contact_Id = @TargetContactId where Contact_Id = @SourceContactId;
	
	delete from ProjectContacts where ContactId = @SourceContactId and ProjectId in (Select ProjectId from ProjectContacts Where ContactId = @TargetContactId);
	update ProjectContacts set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update ProjectContacts set PersonnelContactId = @TargetContactId where PersonnelContactId = @SourceContactId;
	
	update StaffRates set ContactId = @TargetContactId, IsDefault = 0 where ContactId = @SourceContactId;
	update StaffCosts set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update DocumentShares set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update ContactCalendars set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update Invoices set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update Invoices set AttentionId = @TargetContactId where AttentionId = @SourceContactId;
	update Bills set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update NoteLinks set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update Documents set ContactId = @TargetContactId where ContactId = @SourceContactId;
	update RateVariations set ContactId = @TargetContactId where ContactId = @SourceContactId;

	delete from ContactRoles where ContactId = @SourceContactId and RoleId in (Select RoleId from ContactRoles Where ContactId = @TargetContactId);
	update ContactRoles set ContactId = @TargetContactId where ContactId = @SourceContactId;

	delete from RecentContacts where ContactId = @SourceContactId;

	delete from Contacts where Id = @SourceContactId;
";

            // Both ids are passed as named SqlParameters matching @SourceContactId and
            // @TargetContactId in the script. Entity Framework 6 runs ExecuteSqlCommand inside a
            // transaction by default, so an error in any statement rolls back the whole merge.
            Context.Database.ExecuteSqlCommand( sql, 
                new SqlParameter("@SourceContactId", SourceContactId),
                new SqlParameter("@TargetContactId", TargetContactId)
                );

            stopwatch.Stop();
           
        }

        /// <summary>
        /// Recomputes UserName for every contact whose Email equals the given address, then clears
        /// cached login data so the change takes effect on the next lookup. Unlike the organisation
        /// and username variants, this one does not require the contact to be active before it
        /// gives a valid login's username.
        /// </summary>
        public void UpdateUserNameLinksForEmail(string email)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            //always start by ensuring the contact data is correct or the username for the subscription holder non existent contact won't be cleared
            Context.Database.ExecuteSqlCommand(
                    @"UPDATE Contacts SET UserName = '' WHERE Email = '' and (username <> '' or username is null)"
            );
            
            // The CASE picks the new UserName. A contact whose email is its subscription's
            // OwnerEmail gets the login's UserName regardless of Valid. Otherwise it gets the
            // login's UserName only when Valid = 1. In every other case UserName becomes NULL, and
            // that includes having no login row at all, because of the LEFT JOIN. Only contacts in
            // active organisations with active subscriptions are touched. For example, a contact
            // with a login whose Valid is 0, and who is not the owner, ends up with a NULL
            // UserName.
            string updateSql = @"
                                ;WITH
                                emailsToUpdate (Id, OrganisationId, UserName) AS
                                (
	                                select 
		                                c.Id,
		                                c.OrganisationId,
		                                CASE 
			                                WHEN c.Email = s.OwnerEmail THEN l.UserName
			                                WHEN l.Valid = 1 THEN l.UserName
			                                ELSE null
		                                END as [UserName]
		                                from 
		                                contacts c 
		                                INNER JOIN Organisations o on c.OrganisationId = o.Id AND o.IsActive = 1   
		                                INNER JOIN Subscriptions s on o.SubscriptionId = s.id AND s.IsActive = 1 
		                                LEFT OUTER JOIN SynergyLogins l on c.Email = l.ClaimEmail
	                                where 
		                                --c.IsStaff = 1 and 
                                        c.Email = {0}
                                )
                                UPDATE
	                                contacts
                                SET
	                                UserName = emailsToUpdate.UserName
                                from 
	                                emailsToUpdate
                                WHERE	
	                                contacts.Id = emailsToUpdate.Id 
                                    --and contacts.IsStaff = 1
	                                and contacts.OrganisationId = emailsToUpdate.OrganisationId                             
                ";

            // Entity Framework turns the {0} placeholder into a DbParameter holding email, rather
            // than formatting the value into the text.
            Context.Database.ExecuteSqlCommand(updateSql, email);

            //ClearLoginCache
            ApplicationDataCache.ClearStartsWith("org_user_service_list");
            ApplicationDataCache.ClearStartsWith("user_service_active_organisations_");
            ApplicationDataCache.ClearStartsWith("security_matrix_");
            // The auto_ prefix is cleared only in this email variant. The organisation and
            // username variants stop after security_matrix_.
            ApplicationDataCache.ClearStartsWith("auto_");


            stopwatch.Stop();
          
        }

        /// <summary>
        /// Same recomputation as the email variant, but applied to every contact in one
        /// organisation. A non-owner contact now also needs IsActive = 1 to keep a valid login's
        /// username, so deactivating a contact and running this method sets its UserName to NULL.
        /// </summary>
        public void UpdateUserNameLinksForOrganisation(long organisationId)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            //always start by ensuring the contact data is correct or the username for the subscription holder non existent contact won't be cleared
            Context.Database.ExecuteSqlCommand(
                    @"UPDATE Contacts SET UserName = '' WHERE Email = '' and (username <> '' or username is null)"
            );
            // The CTE filters by c.OrganisationId. If that organisation or its subscription is
            // inactive, the inner joins drop every row and no contact is changed. The update's
            // join repeats the OrganisationId match alongside the Id.
            string updateSql = @"
                                ;WITH
                                emailsToUpdate (Id, OrganisationId, UserName) AS
                                (
	                                select 
		                                c.Id,
		                                c.OrganisationId,
		                                CASE 
			                                WHEN c.Email = s.OwnerEmail THEN l.UserName
			                                WHEN (l.Valid = 1  AND c.IsActive = 1) THEN l.UserName
			                                ELSE null
		                                END as [UserName]
		                                from 
		                                contacts c 
		                                INNER JOIN Organisations o on c.OrganisationId = o.Id AND o.IsActive = 1   
		                                INNER JOIN Subscriptions s on o.SubscriptionId = s.id AND s.IsActive = 1  
		                                LEFT OUTER JOIN SynergyLogins l on c.Email = l.ClaimEmail
	                                where 
		                                --c.IsStaff = 1 and 
                                        c.OrganisationId = {0}
                                )
                                UPDATE
	                                contacts
                                SET
	                                UserName = emailsToUpdate.UserName
                                from 
	                                emailsToUpdate
                                WHERE	
	                                contacts.Id = emailsToUpdate.Id 
                                    --and contacts.IsStaff = 1
	                                and contacts.OrganisationId = emailsToUpdate.OrganisationId                             
                ";

            // organisationId becomes the parameter behind {0}.
            Context.Database.ExecuteSqlCommand(updateSql, organisationId);

            //ClearLoginCache
            ApplicationDataCache.ClearStartsWith("org_user_service_list");
            // These prefixes match the first three cleared by the email variant.
            ApplicationDataCache.ClearStartsWith("user_service_active_organisations_");
            ApplicationDataCache.ClearStartsWith("security_matrix_");

            stopwatch.Stop();
        
        }

        /// <summary>
        /// Recomputes UserName for the contacts affected by one login username, across all active
        /// organisations. A row is updated when either its newly computed UserName or its current
        /// one, with NULL read as '', equals the argument. That covers both contacts gaining the
        /// link and contacts losing it.
        /// </summary>
        public void UpdateUserNameLinksForUsername(string username)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            //always start by ensuring the contact data is correct or the username for the subscription holder non existent contact won't be cleared
            Context.Database.ExecuteSqlCommand(
                    @"UPDATE Contacts SET UserName = '' WHERE Email = '' and (username <> '' or username is null)"
            );
            
            // The CTE has no WHERE clause, so it evaluates every contact in active organisations
            // and subscriptions, and the filter is applied only in the UPDATE's WHERE. For
            // example, a non-owner contact currently holding username U, whose login has become
            // invalid, computes NULL. It still matches through ISNULL(contacts.UserName,'') = U
            // and is cleared. With an empty argument, every in-scope contact whose UserName is
            // NULL or '' matches and is recomputed.
            string updateSql = @"
                                ;WITH
                                emailsToUpdate (Id, OrganisationId, UserName) AS
                                (
	                                select 
		                                c.Id,
		                                c.OrganisationId,
		                                CASE 
			                                WHEN c.Email = s.OwnerEmail THEN l.UserName
			                                WHEN (l.Valid = 1 AND c.IsActive = 1) THEN l.UserName
			                                ELSE null
		                                END as [UserName]
		                                from 
		                                contacts c 
		                                INNER JOIN Organisations o on c.OrganisationId = o.Id AND o.IsActive = 1   
		                                INNER JOIN Subscriptions s on o.SubscriptionId = s.id AND s.IsActive = 1  
		                                LEFT OUTER JOIN SynergyLogins l on c.Email = l.ClaimEmail
	                                --where 
		                                --c.IsStaff = 1 
                                )
                                UPDATE
	                                contacts
                                SET
	                                UserName = emailsToUpdate.UserName
                                from 
	                                emailsToUpdate
                                WHERE	
	                                contacts.Id = emailsToUpdate.Id 
                                    --and contacts.IsStaff = 1
	                                and contacts.OrganisationId = emailsToUpdate.OrganisationId    
                                    and (emailsToUpdate.UserName = {0} or ISNULL(contacts.UserName,'') = {0})                      
                ";

            // The username is bound as a parameter and used in both comparisons in the WHERE
            // clause.
            Context.Database.ExecuteSqlCommand(updateSql, username);

            //ClearLoginCache
            ApplicationDataCache.ClearStartsWith("org_user_service_list");
            // Clears the same three prefixes as the organisation variant, so cached organisation
            // lists and security matrices are rebuilt after the username change.
            ApplicationDataCache.ClearStartsWith("user_service_active_organisations_");
            ApplicationDataCache.ClearStartsWith("security_matrix_");

            stopwatch.Stop();
        }


        //private methods
        private IQueryable<Contact> contactsQuery(long organisationId)
        {
            // Limits the results to non-staff contacts of the given organisation and eager-loads
            // Roles, Salutation and ParentContact, so reading them does not issue one query per
            // contact. The query is composed here but not run until the caller enumerates it, so
            // callers can still add filters, ordering or paging on the server side.
            return Context.Contacts.Where(x => x.OrganisationId == organisationId && x.IsStaff == false)
                .Include(c => c.Roles)
                .Include(c => c.Salutation)
                .Include(c => c.ParentContact);
        }
    }
}
