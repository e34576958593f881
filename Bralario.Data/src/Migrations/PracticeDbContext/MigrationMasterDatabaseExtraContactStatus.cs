/*
 * Seeds organisation 1 with an 'Add ons' custom field and its three options, adds two contact
 * statuses, and renames a 'Plans' custom field to 'Plan', all in one raw SQL batch run by Up. The
 * batch does nothing unless organisation 1 exists and has no 'Add ons' field yet, so running it
 * again adds no duplicate rows.
 */
using System.Data.Entity.Migrations;
 
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class MigrationMasterDatabaseExtraContactStatus : DbMigration
    {
        /// <summary>
        /// Sql only queues the batch; Entity Framework runs it against the database when the
        /// migration is applied.
        /// </summary>
        public override void Up()
        {

			// SCOPE_IDENTITY is read straight after the CustomFields insert so that all three
			// options point at the new field's Id, with Sort 1 to 3. The two statuses differ only
			// in ContactIsActive, 1 against 0, and neither is the default. The 'Plans' rename sits
			// inside the 'Add ons' guard, so it happens only on the run that creates that field.
			Sql(@"
            IF EXISTS(SELECT Id FROM Organisations WHERE Id = 1)
            BEGIN

                IF NOT EXISTS(SELECT Id FROM CustomFields WHERE OrganisationId = 1 AND Name = 'Add ons')
                BEGIN
                    

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Add ons', 'Add ons', 2, 1, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    DECLARE @AddOnsCustomFieldId BIGINT = SCOPE_IDENTITY()

                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @AddOnsCustomFieldId, 'Xero', '', 1, 'system', getdate(), 'system', getdate(), 1)
                
                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @AddOnsCustomFieldId, 'MYOB', '', 1, 'system', getdate(), 'system', getdate(), 2)

                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @AddOnsCustomFieldId, 'QBO', '', 1, 'system', getdate(), 'system', getdate(), 3)

                    INSERT INTO ContactStatus
                    (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

                    VALUES(1, 'Evaluator user', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())

                    INSERT INTO ContactStatus
                    (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

                    VALUES(1, 'Lost evaluator user', 1, 1, 1, 1, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE())

					IF EXISTS(SELECT Id FROM CustomFields WHERE OrganisationId = 1 AND Name = 'Plans')
					BEGIN
						UPDATE CustomFields
						SET Name = 'Plan', Description = 'Plan'
						WHERE OrganisationId = 1 AND Name = 'Plans'
					END


                END
            END
            ");
        }
        
        /// <summary>
        /// Down is empty, so rolling back keeps every row Up inserted and leaves the 'Plan' name as
        /// it is.
        /// </summary>
        public override void Down()
        {
        }
    }
}
