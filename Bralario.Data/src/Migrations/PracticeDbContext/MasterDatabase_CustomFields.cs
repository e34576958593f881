/*
 * Up seeds reference data for organisation 1 with one raw SQL batch and makes no schema changes.
 * The batch renames, adds and deactivates rows in Industries, inserts seven contact statuses, and
 * creates four custom fields, three of them with option lists. The whole batch sits behind two
 * existence checks: these let it run on databases that have no organisation 1, and they stop it
 * from inserting duplicates when the data is already there. Down is empty, so rolling back keeps
 * every row that Up changed or added.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MasterDatabase_CustomFields : DbMigration
    {
        /// <summary>
        /// The first IF skips everything when Organisations has no row with Id 1, because every
        /// ContactStatus, CustomFields and CustomFieldOptions row below is hard-wired to
        /// OrganisationId 1. The second IF uses 'Landscape design' as a marker, since the batch
        /// itself inserts that industry. On a first run the marker is absent and every statement
        /// executes. On any later run it exists and nothing happens. A database where that industry
        /// name was created by other means therefore gets none of the renames, statuses or custom
        /// fields.
        /// </summary>
        public override void Up()
        {
            // The renames run before the inserts, so names such as 'Architect' become
            // 'Architectural'. The Industry field options below repeat those final names as plain
            // text, with no key tying them to Industries. Each DECLARE reads SCOPE_IDENTITY()
            // right after its own CustomFields insert. An insert into any other identity table in
            // between would make it return that row's id instead and attach the options to the
            // wrong parent. Industry options take Sort 1 to 8, with 'Other' at 10. None of the
            // seven statuses is the default, and only the three 'Lost' ones set ContactIsActive to
            // 0. 'Security access level' gets no options.
            Sql(@"
            IF EXISTS(SELECT Id FROM Organisations WHERE Id = 1)
            BEGIN

                IF NOT EXISTS(SELECT Id FROM Industries WHERE Name = 'Landscape design')
                BEGIN

	               --Update Industries table

	               UPDATE Industries SET Name = 'Architectural' WHERE Name = 'Architect'

	               UPDATE Industries SET Name = 'Engineering' WHERE Name = 'Engineer'

	               UPDATE Industries SET Name = 'Project management' WHERE Name = 'Project Management'

	               UPDATE Industries SET Name = 'Surveying' WHERE Name = 'Survey'

	               UPDATE Industries SET Name = 'Town and urban planning' WHERE Name = 'Urban'

	               UPDATE Industries SET Name = 'Other' WHERE Name = 'General'


	               INSERT INTO Industries(Name, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate) VALUES('Building design', 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO Industries(Name, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate) VALUES('Interior design', 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO Industries(Name, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate) VALUES('Landscape design', 1, 'System', GETDATE(), 'System', GETDATE())


	               UPDATE Industries SET IsActive = 0 WHERE Name IN('Construction', 'Environmental')


	               --create new contact statuses


	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Lead', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Evaluator', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Lost evaluator', 1, 1, 1, 1, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Subscriber', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Lost subscriber', 1, 1, 1, 1, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'User', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Lost user', 1, 1, 1, 1, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE())

	               --create new Industry custom fields

	               insert into CustomFields
	               (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces,
	               Sort, AlertAfterDays, AlertMessage, AlertBefore, AlertBeforeDays, AlertBeforeMessage)

	               Values(1, 'Industry', 'Industry', 2, 5, 0, 0, 1, 'system', getdate(), 'system', getdate(), 0, 1, 0, '', 0, 0, '')


	               DECLARE @IndustryCustomFieldId BIGINT = SCOPE_IDENTITY()


	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Architectural', '', 1, 'system', getdate(), 'system', getdate(), 1)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Engineering', '', 1, 'system', getdate(), 'system', getdate(), 2)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Building design', '', 1, 'system', getdate(), 'system', getdate(), 3)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Interior design', '', 1, 'system', getdate(), 'system', getdate(), 4)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Landscape design', '', 1, 'system', getdate(), 'system', getdate(), 5)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Project management', '', 1, 'system', getdate(), 'system', getdate(), 6)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Surveying', '', 1, 'system', getdate(), 'system', getdate(), 7)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Town and urban planning', '', 1, 'system', getdate(), 'system', getdate(), 8)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @IndustryCustomFieldId, 'Other', '', 1, 'system', getdate(), 'system', getdate(), 10)

	               --create new Plans custom fields

	               insert into CustomFields
	               (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces,
	               Sort, AlertAfterDays, AlertMessage, AlertBefore, AlertBeforeDays, AlertBeforeMessage)

	               Values(1, 'Plans', 'Plans', 2, 5, 0, 0, 1, 'system', getdate(), 'system', getdate(), 0, 1, 0, '', 0, 0, '')


	               DECLARE @PlanCustomFieldId BIGINT = SCOPE_IDENTITY()


	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @PlanCustomFieldId, 'Professional', '', 1, 'system', getdate(), 'system', getdate(), 1)


	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @PlanCustomFieldId, 'Business', '', 1, 'system', getdate(), 'system', getdate(), 2)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @PlanCustomFieldId, 'Enterprise', '', 1, 'system', getdate(), 'system', getdate(), 3)

	               insert into CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               Values(1, @PlanCustomFieldId, 'None', '', 1, 'system', getdate(), 'system', getdate(), 4)

	               --create new Gender custom fields

	               INSERT INTO CustomFields
	               (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)

	               VALUES(1, 'Gender', 'Gender', 3, 5, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)


	               DECLARE @GenderCustomFieldId BIGINT = SCOPE_IDENTITY()


	               INSERT INTO CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               VALUES(1, @GenderCustomFieldId, 'Male', '', 1, 'System', GETDATE(), 'System', GETDATE(), 1)


	               INSERT INTO CustomFieldOptions
	               (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)

	               VALUES(1, @GenderCustomFieldId, 'Female', '', 1, 'System', GETDATE(), 'System', GETDATE(), 2)

	               --create new Security access level custom fields

	               INSERT INTO CustomFields
	               (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)

	               VALUES(1, 'Security access level', 'Security access level', 3, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)
                END
            END
        ");
        }
        
        /// <summary>
        /// Down runs no SQL, so migrating below this point leaves the renamed industries, the new
        /// industries, the statuses and the custom fields in place. If Up is applied again
        /// afterwards, the 'Landscape design' row still exists, so the guard skips the batch and no
        /// duplicates are created. Undoing the data has to be done by hand, including reversing
        /// each rename such as 'Other' back to 'General' and setting IsActive back to 1 for
        /// 'Construction' and 'Environmental'.
        /// </summary>
        public override void Down()
        {
        }
    }
}
