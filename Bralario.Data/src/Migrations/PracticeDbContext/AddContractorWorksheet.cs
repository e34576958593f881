/*
 * Creates the S5.ContractorWorksheet table on Up and removes it, with its CompanyGroupId index, on
 * Down. No other table is touched.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddContractorWorksheet : DbMigration
    {
        public override void Up()
        {
            // The layout matches the acceptance and cancellation tables column for column. It has
            // a long identity Id as primary key, required audit dates and users, and a required
            // fixed-length RowVersion. MailReaderTaskId, ContractorId, ContractorCigId,
            // ValidationUser, ValidationDate and NotificationDate are all required.
            CreateTable(
                "S5.ContractorWorksheet",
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
            
        }
        
        public override void Down()
        {
            // The index is dropped before the table, the reverse of Up's order.
            DropIndex("S5.ContractorWorksheet", new[] { "CompanyGroupId" });
            DropTable("S5.ContractorWorksheet");
        }
    }
}
