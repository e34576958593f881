/*
 * Seeds a 'Company size' custom field for the organisation with Id 1, and only that one; Down is
 * empty, so reverting leaves the inserted row in place.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddingOrgSizeCustomAttribute : DbMigration
    {
        public override void Up()
        {

            // Both IF checks make the script do nothing when organisation 1 is absent or already
            // has a field of that name, so rerunning it adds no duplicate.
            Sql(@"
            IF EXISTS(SELECT Id FROM Organisations WHERE Id = 1)
            BEGIN
                
                IF NOT EXISTS(SELECT Id FROM CustomFields WHERE Name = 'Company size' AND OrganisationId = 1)
                BEGIN

                    INSERT INTO CustomFields
                    (OrganisationId, Name, Description, ParentTypeId, DataTypeId, IsMandatory, IsAlert, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate, DecimalPlaces, Sort, AlertAfterDays, AlertBefore, AlertBeforeDays)
                    VALUES(1, 'Company size', 'Company size', 2, 2, 0, 0, 1, 'System', GETDATE(), 'System', GETDATE(), 0, 0, 0, 0, 0)
                
                END
           END");

        }
        
        public override void Down()
        {
        }
    }
}
