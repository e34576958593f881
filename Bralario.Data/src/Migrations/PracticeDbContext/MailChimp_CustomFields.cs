/*
 * Seeds custom fields, their options and a contact status for the organisation whose Id is 1, all
 * in one raw SQL batch that runs when the migration is applied. The same five field names are
 * inserted twice, once with ParentTypeId 3 and once with ParentTypeId 2. Each 'Synergy news' field
 * gets a 'True' option and a 'False' option. Nothing is written to a database that has no
 * organisation 1, and Down leaves the seeded rows in place.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MailChimp_CustomFields : DbMigration
    {
        /// <summary>
        /// Two checks guard the whole batch. Organisation 1 must exist, and it must have no custom
        /// field named 'Synergy news' under any ParentTypeId. If either check fails, no row is
        /// written, so running the script again on a seeded database adds nothing. The guard looks
        /// only at that one name, so the other four fields and the 'Follower' status are not
        /// checked one by one.
        /// </summary>
        public override void Up()
        {
            // SCOPE_IDENTITY() returns the identity from the last insert in the current scope, so
            // each DECLARE must come straight after the 'Synergy news' insert it reads. Putting
            // another insert between them would attach the 'True' and 'False' options to the wrong
            // field. Two variables are needed because the second 'Synergy news' row, with
            // ParentTypeId 2, gets its own Id. The options sort as 1 and 2 and have an empty
            // AccountCode. Each field name keeps the same DataTypeId (5, 3 or 2) in both sets.
            Sql(
            @"
            IF EXISTS(SELECT Id FROM Organisations WHERE Id = 1)
            BEGIN

                IF NOT EXISTS(SELECT Id FROM CustomFields WHERE OrganisationId = 1 AND Name = 'Synergy news')
                BEGIN
                    

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Synergy news', 'Synergy news', 3, 5, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    DECLARE @SynergyNewsCustomFieldId BIGINT = SCOPE_IDENTITY()

                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @SynergyNewsCustomFieldId, 'True', '', 1, 'system', getdate(), 'system', getdate(), 1)
                
                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @SynergyNewsCustomFieldId, 'False', '', 1, 'system', getdate(), 'system', getdate(), 2)
            
                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Date subscribed', 'Date subscribed', 3, 3, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Source', 'Source', 3, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)
              
                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Date unsubscribed', 'Date unsubscribed', 3, 3, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Campaign', 'Campaign', 3, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    INSERT INTO ContactStatus
                    (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

                    VALUES(1, 'Follower', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())


                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Synergy news', 'Synergy news', 2, 5, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    DECLARE @SynergyNewsContactCustomFieldId BIGINT = SCOPE_IDENTITY()

                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @SynergyNewsContactCustomFieldId, 'True', '', 1, 'system', getdate(), 'system', getdate(), 1)
                
                    INSERT INTO CustomFieldOptions
                    (OrganisationId, CustomFieldId, Name, AccountCode, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, Sort)
                    Values(1, @SynergyNewsContactCustomFieldId, 'False', '', 1, 'system', getdate(), 'system', getdate(), 2)
            
                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Date subscribed', 'Date subscribed', 2, 3, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Source', 'Source', 2, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)
              
                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Date unsubscribed', 'Date unsubscribed', 2, 3, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Campaign', 'Campaign', 2, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)

                END
            END
            ");
        }
        
        /// <summary>
        /// Down is empty, so rolling back past this migration deletes none of the inserted
        /// CustomFields, CustomFieldOptions or ContactStatus rows. Applying it again then finds
        /// 'Synergy news' and skips the whole batch.
        /// </summary>
        public override void Down()
        {
        }
    }
}
