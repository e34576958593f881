/*
 * Creates the S5.ContractorAcceptance table and adds a required AcceptanceUser column to
 * S5.Contractor. Down removes both, so rolling back restores the schema that Up found.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddContractorAcceptance : DbMigration
    {
        public override void Up()
        {
            // Every column is required. Id is a long identity primary key, and CompanyGroupId
            // carries the table's only index. MailReaderTaskId, ContractorId and ContractorCigId
            // are plain longs with no declared foreign keys.
            CreateTable(
                "S5.ContractorAcceptance",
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
            
            // The column is non-nullable, so every row already in S5.Contractor must receive a
            // value when it is added.
            AddColumn("S5.Contractor", "AcceptanceUser", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            // Down reverses Up's order: the index is dropped before its table.
            DropIndex("S5.ContractorAcceptance", new[] { "CompanyGroupId" });
            DropColumn("S5.Contractor", "AcceptanceUser");
            DropTable("S5.ContractorAcceptance");
        }
    }
}
