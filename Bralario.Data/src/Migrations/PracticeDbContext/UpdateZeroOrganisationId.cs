/*
 * Replaces zero OrganisationId values in Tasks, StaffOvertimes and StaffRates with the
 * organisation of each row's project or contact. All three updates run in one transaction, which
 * is rolled back if any of them raises an error. Down does nothing, so the copied values stay
 * after the migration is rolled back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateZeroOrganisationId : DbMigration
    {
        public override void Up()
        {
            // The inner joins skip rows with no matching project or contact, so those rows keep 0.
            // For example, a task with ProjectId 5, whose project has OrganisationId 3, gets 3.
            Sql(@"

                BEGIN TRANSACTION;  

                BEGIN TRY  

	                UPDATE t
                    set t.organisationid = p.OrganisationId
                    from Tasks t
                    inner join projects p
                    on p.id=t.projectid
                    where t.OrganisationId = 0 

                    UPDATE so
                    set so.organisationid = c.OrganisationId
                    from StaffOvertimes so
                    inner join contacts c
                    on c.id=so.contactid
                    where so.OrganisationId = 0 

                    UPDATE sr
                    set sr.organisationid = c.OrganisationId
                    from StaffRates sr
                    inner join contacts c
                    on c.id=sr.contactid
                    where sr.OrganisationId = 0 

                END TRY  
                BEGIN CATCH  
                    IF @@TRANCOUNT > 0 
                        ROLLBACK TRANSACTION;  
                END CATCH;  

                IF @@TRANCOUNT > 0  
                    COMMIT TRANSACTION;  
                GO 

            ");
        }
        
        public override void Down()
        {
        }
    }
}
