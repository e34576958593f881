/*
 * Creates S5.ContractorCancellation with the same column layout as the acceptance table, and adds
 * required CancellationDate and CancellationUser columns to S5.Contractor. Down drops the two
 * columns, then the index and the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddContractorCancellation : DbMigration
    {
        public override void Up()
        {
            // All columns are required. Id is the identity primary key and CompanyGroupId is the
            // only indexed column. ValidationDate and NotificationDate cannot be null, so each row
            // needs both dates when it is inserted.
            CreateTable(
                "S5.ContractorCancellation",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CompanyGroupId = c.Long(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        CreationUser = c.Long(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        ModificationUser = c.Long(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true),
                        MailReaderTaskId = c.Long(nullable: false),
                        ContractorId = c.Long(nullable: false),
                        ContractorCigId = c.Long(nullable: false),
                        ValidationUser = c.Long(nullable: false),
                        ValidationDate = c.DateTime(nullable: false),
                        NotificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CompanyGroupId);
            
            // Both added columns are non-nullable, so existing contractor rows need a value for
            // each of them when the migration runs.
            AddColumn("S5.Contractor", "CancellationDate", c => c.DateTime(nullable: false));
            AddColumn("S5.Contractor", "CancellationUser", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            // Down undoes Up in reverse. The index goes before the table, and the two contractor
            // columns go in the opposite order to the one they were added in.
            DropIndex("S5.ContractorCancellation", new[] { "CompanyGroupId" });
            DropColumn("S5.Contractor", "CancellationUser");
            DropColumn("S5.Contractor", "CancellationDate");
            DropTable("S5.ContractorCancellation");
        }
    }
}
