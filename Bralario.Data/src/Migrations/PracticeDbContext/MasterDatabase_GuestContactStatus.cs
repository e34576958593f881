/*
 * Adds a 'Guest' contact status to organisation 1 when that organisation exists and does not yet
 * have a status by that name.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MasterDatabase_GuestContactStatus : DbMigration
    {
        public override void Up()
        {
            // Because of the NOT EXISTS check, applying this again adds no second row. IsDefault
            // is 0, so the new status is not made the default. Down is empty, so the row stays
            // after a rollback.
            Sql(
            @"
            IF EXISTS(SELECT Id FROM Organisations WHERE Id = 1)
            BEGIN

                IF NOT EXISTS(SELECT Id FROM ContactStatus WHERE Name = 'Guest' AND OrganisationId = 1)
                BEGIN

	               INSERT INTO ContactStatus
	               (OrganisationId, Name, AllowNewProjects, AllowNewTimesheets, AllowNewInvoices, AllowNewBills, ContactIsActive, IsDefault, IsActive, CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)

	               VALUES(1, 'Guest', 1, 1, 1, 1, 1, 0, 1, 'System', GETDATE(), 'System', GETDATE())


                END
            END
        ");
        }
        
        public override void Down()
        {
        }
    }
}
