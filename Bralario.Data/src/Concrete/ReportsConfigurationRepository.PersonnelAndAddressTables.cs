/*
 * Builds the report-designer table definitions for contacts and their addresses: two contact
 * tables (non-staff Personnel and staff StageManager) and five address tables (site, home, other,
 * billing, postal). Each builder makes one ReportTable, adds its typed columns, and for contact
 * tables wires the SQL joins by which the other tables are reached. The first ReportTable argument
 * is the SQL alias that the filters, join conditions and row lookups such as "HomeAddress.Town"
 * all refer to, so these strings must stay in step. Address tables add two computed columns that
 * rebuild an Address from the row and format it.
 */
namespace Bralario.Data.Concrete
{
	using Bralario.Infrastructure;
	using Bralario.Models;
	using L10n = Bralario.L10n;

	public partial class ReportsConfigurationRepository : Abstract.IReportsConfigurationRepository
	{
		/// <summary>
		/// Returns the definition for non-staff contacts, with their fields and joins to custom
		/// fields, roles, addresses, status, invoices, salutations, parent contact and account
		/// manager.
		/// </summary>
		ReportTable personnelTable()
		{
			// Reads the same Contacts source as stageManagerTable; the IsStaff filter is what
			// keeps the two apart, 0 here and 1 there. CanStartFrom is false, as in every table
			// built in this file.
			var table = new ReportTable("Personnel", "Contacts")
			{
				Display = L10n.Strings.Personnel,
				ColumnPrefix = L10n.Strings.Personnel,
				Filter = "Personnel.IsStaff = 0",
				DefaultSecurity = Constants.SecurityNames.ContactRead,
				CanStartFrom = false,
			};
		
			table.AddString("Name", L10n.Strings.Name);
			table.AddString("CardId", L10n.Strings.CardId);
			// Lookup columns take a display expression, the stored id column, a label and a query
			// giving Id/Description pairs scoped by the @1 parameter on OrganisationId. The
			// display expression names the Salutations alias, which exists in the query only
			// through the Salutations join added near the end of this method.
			table.AddList("Salutations.Name", "SalutationId", L10n.Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1");
			table.AddString("FirstName", L10n.Strings.FirstName);
			table.AddString("LastName", L10n.Strings.LastName);
			table.AddString("Position", L10n.Strings.JobTitle);
			table.AddString("TimezoneId", L10n.Strings.Timezone);
			table.AddString("ABN", L10n.Strings.ABN);
			table.AddString("ACN", L10n.Strings.ACN);
			table.AddString("Email", L10n.Strings.Email);
			table.AddString("Email2", L10n.Strings.Email2);
			table.AddString("Email3", L10n.Strings.Email3);
			table.AddString("Email4", L10n.Strings.Email4);
			table.AddString("Website", L10n.Strings.Website);
			table.AddString("Mobile", L10n.Strings.Mobile);
			table.AddString("Phone", L10n.Strings.Phone);
			table.AddString("Phone2", L10n.Strings.Phone2);
			table.AddString("Phone3", L10n.Strings.Phone3);
			table.AddString("Phone4", L10n.Strings.Phone4);
			table.AddString("Phone5", L10n.Strings.Phone5);
			table.AddString("Phone6", L10n.Strings.Phone6);
			table.AddString("SkypeName", L10n.Strings.SkypeName);
			table.AddString("Twitter", L10n.Strings.Twitter);
			table.AddString("LinkedIn", L10n.Strings.LinkedIn);
			// The display expression depends on the ContactStatus join below, which is LEFT OUTER,
			// so contacts without a status still appear.
			table.AddList("ContactStatus.Name", "ContactStatusId", L10n.Strings.Status, "SELECT Id as [Id], Name as [Description] FROM ContactStatus WHERE OrganisationId = @1");
			// Unlike AddList, the choices come from WellKnownConstants.ContactTypes rather than a
			// per-organisation query, and the same column serves as both display and stored value.
			table.AddFixedList("ContactTypeId", "ContactTypeId", L10n.Strings.ContactType, WellKnownConstants.ContactTypes);
			table.AddString("EmailDomain", L10n.Strings.EmailDomain);

			table.AddCreatedUpdatedDateAndBy();

			// PersonnelCustomFields shares the contact's Id, so at most one custom-field row
			// matches each contact by that key.
			table.Joins.Add(new ReportJoin("PersonnelCustomFields", "[PersonnelCustomFields].Id = [Personnel].Id"));
			// LEFT OUTER keeps contacts that have no role rows; a contact with several roles
			// yields one row per role.
			table.Joins.Add(new ReportJoin("ContactRoles", "[ContactRoles].ContactId = [Personnel].Id") { Join = "LEFT OUTER" });
			// Each address join first joins ContactAddresses under the alias [j], filtered to one
			// ContactAddressTypeId, then joins the address through [j].AddressId. Because the
			// pre-join is INNER, a contact without a link of that type drops out whenever this
			// address table is used.
			table.Joins.Add(new ReportJoin("StreetAddress", "[j].AddressId = [StreetAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Personnel].Id = [j].ContactId AND [j].ContactAddressTypeId = 10" });
			table.Joins.Add(new ReportJoin("PostalAddress", "[j].AddressId = [PostalAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Personnel].Id = [j].ContactId AND [j].ContactAddressTypeId = 30" });
			table.Joins.Add(new ReportJoin("BillingAddress", "[j].AddressId = [BillingAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Personnel].Id = [j].ContactId AND [j].ContactAddressTypeId = 20" });
			table.Joins.Add(new ReportJoin("OtherAddress", "[j].AddressId = [OtherAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [Personnel].Id = [j].ContactId AND [j].ContactAddressTypeId = 40" });
			// LEFT OUTER so a null or unmatched ContactStatusId gives null status columns instead
			// of removing the contact.
			table.Joins.Add(new ReportJoin("ContactStatus", "[ContactStatus].Id = [Personnel].ContactStatusId") { Join = "LEFT OUTER" });
			table.Joins.Add(new ReportJoin("Invoices", "[Invoices].ContactId = [Personnel].Id"));
			table.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [Personnel].SalutationId") { Join = "LEFT OUTER" });

			// The IsStaff = 0 test sits in the ON clause of a LEFT OUTER join, so a parent that is
			// staff yields null parent columns rather than dropping the child row.
			table.Joins.Add(new ReportJoin("ParentContact", "[Personnel].ParentContactId = [ParentContact].Id AND [ParentContact].IsStaff = 0") { Join = "LEFT OUTER" });

			// Mirrors the parent join: the account manager must be staff (IsStaff = 1), and a
			// non-staff or missing manager only nulls these columns.
			table.Joins.Add(new ReportJoin("AccountManager", "[Personnel].AccountManagerId = [AccountManager].Id AND [AccountManager].IsStaff = 1") { Join = "LEFT OUTER" });

			return table;
		}

		/// <summary>
		/// Returns the definition for staff contacts, with employment dates, security level and
		/// four address joins but no invoices, roles or custom fields.
		/// </summary>
		ReportTable stageManagerTable()
		{
			// Access defaults to StaffRead rather than ContactRead, so staff data is governed by a
			// different permission from the non-staff Personnel table.
			var table = new ReportTable("StageManager", "Contacts")
			{
				Display = L10n.Strings.StageManager,
				ColumnPrefix = L10n.Strings.StageManager,
				Filter = "StageManager.IsStaff = 1",
				DefaultSecurity = Constants.SecurityNames.StaffRead,
				CanStartFrom = false,
			};

			table.AddString("Name", L10n.Strings.Name);
			// The stored StaffId column is shown under the same CardId label that Personnel uses
			// for its CardId column.
			table.AddString("StaffId", L10n.Strings.CardId);
			table.AddList("Salutations.Name", "SalutationId", L10n.Strings.Title, "SELECT Id as [Id], Name as [Description] FROM Salutations WHERE OrganisationId = @1");
			table.AddString("FirstName", L10n.Strings.FirstName);
			table.AddString("LastName", L10n.Strings.LastName);
			table.AddString("Position", L10n.Strings.JobTitle);
			table.AddString("TimezoneId", L10n.Strings.Timezone);
			// The display expression relies on the SecurityLevels join at the end of this method;
			// the lookup query is scoped to the organisation through @1.
			table.AddList("SecurityLevels.Name", "SecurityLevelId", L10n.Strings.SecurityLevel, "SELECT Id as [Id], Name as [Description] FROM SecurityLevels WHERE OrganisationId = @1");
			// Employment and termination dates are added as date columns, not strings, unlike
			// every other field in this table.
			table.AddDate("DateEmployment", L10n.Strings.StartDate);
			table.AddDate("DateTermination", L10n.Strings.EndDate);
			table.AddString("Email", L10n.Strings.Email);
			table.AddString("Email2", L10n.Strings.Email2);
			table.AddString("Email3", L10n.Strings.Email3);
			table.AddString("Email4", L10n.Strings.Email4);
			table.AddString("Mobile", L10n.Strings.Mobile);
			table.AddString("Phone", L10n.Strings.Phone);
			table.AddString("Phone2", L10n.Strings.Phone2);
			table.AddString("Phone3", L10n.Strings.Phone3);
			table.AddString("Phone4", L10n.Strings.Phone4);
			table.AddString("Phone5", L10n.Strings.Phone5);
			table.AddString("Phone6", L10n.Strings.Phone6);
			table.AddString("SkypeName", L10n.Strings.SkypeName);
			table.AddString("Twitter", L10n.Strings.Twitter);
			table.AddString("LinkedIn", L10n.Strings.LinkedIn);

			// The ContactAddressTypeId values are paired with different aliases than in
			// personnelTable: 20 is WorkAddress here but BillingAddress there, and 10 is
			// HomeAddress here but StreetAddress there.
			table.Joins.Add(new ReportJoin("WorkAddress", "[j].AddressId = [WorkAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [StageManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 20" });
			table.Joins.Add(new ReportJoin("HomeAddress", "[j].AddressId = [HomeAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [StageManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 10" });
			table.Joins.Add(new ReportJoin("PostalAddress", "[j].AddressId = [PostalAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [StageManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 30" });
			table.Joins.Add(new ReportJoin("OtherAddress", "[j].AddressId = [OtherAddress].Id") { PreJoin = "INNER JOIN [ContactAddresses] as [j] ON [StageManager].Id = [j].ContactId AND [j].ContactAddressTypeId = 40" });
			// Both lookup joins are LEFT OUTER so staff without a salutation or security level
			// still appear.
			table.Joins.Add(new ReportJoin("Salutations", "[Salutations].Id = [StageManager].SalutationId") { Join = "LEFT OUTER" });
			table.Joins.Add(new ReportJoin("SecurityLevels", "[SecurityLevels].Id = [StageManager].SecurityLevelId") { Join = "LEFT OUTER" });

			return table;
		}

		/// <summary>
		/// Returns the site address definition; it alone uses ProjectRead and has latitude and
		/// longitude columns.
		/// </summary>
		ReportTable siteAddressTable()
		{
			// The alias "SiteAddress" is the prefix every row.StringValue key in this method uses,
			// so renaming it means renaming each key.
			var table = new ReportTable("SiteAddress", "Addresses")
			{
				Display = L10n.Strings.SiteAddress,
				ColumnPrefix = L10n.Strings.SiteAddress,
				CanStartFrom = false,
				DefaultSecurity = Constants.SecurityNames.ProjectRead
			};

			// Each source column passes ProjectRead explicitly as its own security name, matching
			// the table default.
			table.AddString("Address1", L10n.Strings.AddressLine1, Constants.SecurityNames.ProjectRead);
			table.AddString("Address2", L10n.Strings.AddressLine2, Constants.SecurityNames.ProjectRead);
			table.AddString("Town", L10n.Strings.Town, Constants.SecurityNames.ProjectRead);
			table.AddString("State", L10n.Strings.State, Constants.SecurityNames.ProjectRead);
			table.AddString("ZipCode", L10n.Strings.PostCode, Constants.SecurityNames.ProjectRead);
			table.AddString("Country", L10n.Strings.Country, Constants.SecurityNames.ProjectRead);

			// AddString returns the column it creates, so the display hook can be attached
			// afterwards.
			var latitude = table.AddString("Latitude", L10n.Strings.Latitude, Constants.SecurityNames.ProjectRead);
			// The hook receives the row being rendered and reads the raw value by its
			// alias-qualified key "SiteAddress.Latitude".
			latitude.PrepareDisplay = (p, row, t, c) =>
			{
				var d = 0m;
				// A value that does not parse, or parses to zero, shows as blank; otherwise it is
				// shown as the parsed decimal. For example "-33.8600" shows as "-33.8600", while
				// "0", "0.000" and "" all show as an empty string.
				return decimal.TryParse(row.StringValue("SiteAddress.Latitude"), out d) && d != decimal.Zero ? d.ToString() : string.Empty;
			};

			var longitude = table.AddString("Longitude", L10n.Strings.Longitude, Constants.SecurityNames.ProjectRead);
			longitude.PrepareDisplay = (p, row, t, c) =>
			{
				var d = 0m;
				return decimal.TryParse(row.StringValue("SiteAddress.Longitude"), out d) && d != decimal.Zero ? d.ToString() : string.Empty;
			};

			// Computed column: its value comes only from the display hook, which combines the six
			// address parts through Address.Singleline.
			var singleLine = table.AddString("SingleLine", L10n.Strings.SingleLine, Constants.SecurityNames.ProjectRead);
			// RequiredColumns lists, pipe-separated, the six columns the hook reads; keep the list
			// and the hook's keys matching when either changes.
			singleLine.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			// Rebuilds an Address from the row so the single-line formatting lives in the Address
			// model and not in each report table.
			singleLine.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("SiteAddress.Address1"),
					Address2 = row.StringValue("SiteAddress.Address2"),
					Town = row.StringValue("SiteAddress.Town"),
					State = row.StringValue("SiteAddress.State"),
					ZipCode = row.StringValue("SiteAddress.ZipCode"),
					Country = row.StringValue("SiteAddress.Country")
				}.Singleline;
			};

			// Same inputs as SingleLine but formatted through Address.Block, giving the multi-part
			// layout.
			var block = table.AddString("Block", L10n.Strings.Block, Constants.SecurityNames.ProjectRead);
			block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			// The same six "SiteAddress." keys as SingleLine are read, so both computed columns
			// need the same RequiredColumns.
			block.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("SiteAddress.Address1"),
					Address2 = row.StringValue("SiteAddress.Address2"),
					Town = row.StringValue("SiteAddress.Town"),
					State = row.StringValue("SiteAddress.State"),
					ZipCode = row.StringValue("SiteAddress.ZipCode"),
					Country = row.StringValue("SiteAddress.Country")
				}.Block;
			};

			return table;
		}

		/// <summary>
		/// Returns the home address definition under ContactRead; it and the other, billing and
		/// postal builders differ only in alias and label.
		/// </summary>
		ReportTable homeAddressTable()
		{
			var table = new ReportTable("HomeAddress", "Addresses")
			{
				Display = L10n.Strings.HomeAddress,
				ColumnPrefix = L10n.Strings.HomeAddress,
				CanStartFrom = false,
				DefaultSecurity = Constants.SecurityNames.ContactRead
			};

			table.AddString("Address1", L10n.Strings.AddressLine1, Constants.SecurityNames.ContactRead);
			table.AddString("Address2", L10n.Strings.AddressLine2, Constants.SecurityNames.ContactRead);
			table.AddString("Town", L10n.Strings.Town, Constants.SecurityNames.ContactRead);
			table.AddString("State", L10n.Strings.State, Constants.SecurityNames.ContactRead);
			table.AddString("ZipCode", L10n.Strings.PostCode, Constants.SecurityNames.ContactRead);
			table.AddString("Country", L10n.Strings.Country, Constants.SecurityNames.ContactRead);

			// The computed columns here are added without the security argument given to the six
			// source columns.
			var singleLine = table.AddString("SingleLine", L10n.Strings.SingleLine);
			singleLine.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			singleLine.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("HomeAddress.Address1"),
					Address2 = row.StringValue("HomeAddress.Address2"),
					Town = row.StringValue("HomeAddress.Town"),
					State = row.StringValue("HomeAddress.State"),
					ZipCode = row.StringValue("HomeAddress.ZipCode"),
					Country = row.StringValue("HomeAddress.Country")
				}.Singleline;
			};

			var block = table.AddString("Block", L10n.Strings.Block);
			block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			block.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("HomeAddress.Address1"),
					Address2 = row.StringValue("HomeAddress.Address2"),
					Town = row.StringValue("HomeAddress.Town"),
					State = row.StringValue("HomeAddress.State"),
					ZipCode = row.StringValue("HomeAddress.ZipCode"),
					Country = row.StringValue("HomeAddress.Country")
				}.Block;
			};

			return table;
		}

		/// <summary>
		/// Builds the OtherAddress table, reached through the ContactAddresses link with type 40
		/// from both contact tables.
		/// </summary>
		ReportTable otherAddressTable()
		{
			var table = new ReportTable("OtherAddress", "Addresses")
			{
				Display = L10n.Strings.OtherAddress,
				ColumnPrefix = L10n.Strings.OtherAddress,
				CanStartFrom = false,
				DefaultSecurity = Constants.SecurityNames.ContactRead
			};

			table.AddString("Address1", L10n.Strings.AddressLine1, Constants.SecurityNames.ContactRead);
			table.AddString("Address2", L10n.Strings.AddressLine2, Constants.SecurityNames.ContactRead);
			table.AddString("Town", L10n.Strings.Town, Constants.SecurityNames.ContactRead);
			table.AddString("State", L10n.Strings.State, Constants.SecurityNames.ContactRead);
			table.AddString("ZipCode", L10n.Strings.PostCode, Constants.SecurityNames.ContactRead);
			table.AddString("Country", L10n.Strings.Country, Constants.SecurityNames.ContactRead);

			var singleLine = table.AddString("SingleLine", L10n.Strings.SingleLine);
			singleLine.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			singleLine.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("OtherAddress.Address1"),
					Address2 = row.StringValue("OtherAddress.Address2"),
					Town = row.StringValue("OtherAddress.Town"),
					State = row.StringValue("OtherAddress.State"),
					ZipCode = row.StringValue("OtherAddress.ZipCode"),
					Country = row.StringValue("OtherAddress.Country")
				}.Singleline;
			};

			var block = table.AddString("Block", L10n.Strings.Block);
			block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			block.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("OtherAddress.Address1"),
					Address2 = row.StringValue("OtherAddress.Address2"),
					Town = row.StringValue("OtherAddress.Town"),
					State = row.StringValue("OtherAddress.State"),
					ZipCode = row.StringValue("OtherAddress.ZipCode"),
					Country = row.StringValue("OtherAddress.Country")
				}.Block;
			};

			return table;
		}

		/// <summary>
		/// Builds the BillingAddress table, which personnelTable joins through link type 20.
		/// </summary>
		ReportTable billingAddressTable()
		{
			var table = new ReportTable("BillingAddress", "Addresses")
			{
				Display = L10n.Strings.BillingAddress,
				ColumnPrefix = L10n.Strings.BillingAddress,
				CanStartFrom = false,
				DefaultSecurity = Constants.SecurityNames.ContactRead
			};

			table.AddString("Address1", L10n.Strings.AddressLine1, Constants.SecurityNames.ContactRead);
			table.AddString("Address2", L10n.Strings.AddressLine2, Constants.SecurityNames.ContactRead);
			table.AddString("Town", L10n.Strings.Town, Constants.SecurityNames.ContactRead);
			table.AddString("State", L10n.Strings.State, Constants.SecurityNames.ContactRead);
			table.AddString("ZipCode", L10n.Strings.PostCode, Constants.SecurityNames.ContactRead);
			table.AddString("Country", L10n.Strings.Country, Constants.SecurityNames.ContactRead);

			var singleLine = table.AddString("SingleLine", L10n.Strings.SingleLine);
			singleLine.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			singleLine.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("BillingAddress.Address1"),
					Address2 = row.StringValue("BillingAddress.Address2"),
					Town = row.StringValue("BillingAddress.Town"),
					State = row.StringValue("BillingAddress.State"),
					ZipCode = row.StringValue("BillingAddress.ZipCode"),
					Country = row.StringValue("BillingAddress.Country")
				}.Singleline;
			};

			var block = table.AddString("Block", L10n.Strings.Block);
			block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			block.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("BillingAddress.Address1"),
					Address2 = row.StringValue("BillingAddress.Address2"),
					Town = row.StringValue("BillingAddress.Town"),
					State = row.StringValue("BillingAddress.State"),
					ZipCode = row.StringValue("BillingAddress.ZipCode"),
					Country = row.StringValue("BillingAddress.Country")
				}.Block;
			};

			return table;
		}

		/// <summary>
		/// Builds the PostalAddress table, which both contact tables join through link type 30; its
		/// row keys all use the "PostalAddress." prefix.
		/// </summary>
		ReportTable postalAddressTable()
		{
			var table = new ReportTable("PostalAddress", "Addresses")
			{
				Display = L10n.Strings.PostalAddress,
				ColumnPrefix = L10n.Strings.PostalAddress,
				CanStartFrom = false,
				DefaultSecurity = Constants.SecurityNames.ContactRead
			};

			table.AddString("Address1", L10n.Strings.AddressLine1, Constants.SecurityNames.ContactRead);
			table.AddString("Address2", L10n.Strings.AddressLine2, Constants.SecurityNames.ContactRead);
			table.AddString("Town", L10n.Strings.Town, Constants.SecurityNames.ContactRead);
			table.AddString("State", L10n.Strings.State, Constants.SecurityNames.ContactRead);
			table.AddString("ZipCode", L10n.Strings.PostCode, Constants.SecurityNames.ContactRead);
			table.AddString("Country", L10n.Strings.Country, Constants.SecurityNames.ContactRead);

			var singleLine = table.AddString("SingleLine", L10n.Strings.SingleLine);
			singleLine.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			singleLine.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("PostalAddress.Address1"),
					Address2 = row.StringValue("PostalAddress.Address2"),
					Town = row.StringValue("PostalAddress.Town"),
					State = row.StringValue("PostalAddress.State"),
					ZipCode = row.StringValue("PostalAddress.ZipCode"),
					Country = row.StringValue("PostalAddress.Country")
				}.Singleline;
			};

			var block = table.AddString("Block", L10n.Strings.Block);
			block.RequiredColumns = "Address1|Address2|Town|State|ZipCode|Country";
			block.PrepareDisplay = (p, row, t, c) =>
			{
				return new Address
				{
					Address1 = row.StringValue("PostalAddress.Address1"),
					Address2 = row.StringValue("PostalAddress.Address2"),
					Town = row.StringValue("PostalAddress.Town"),
					State = row.StringValue("PostalAddress.State"),
					ZipCode = row.StringValue("PostalAddress.ZipCode"),
					Country = row.StringValue("PostalAddress.Country")
				}.Block;
			};

			return table;
		}
	}
}
