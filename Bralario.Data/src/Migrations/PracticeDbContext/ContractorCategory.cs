/*
 * Creates the S5.ContractorCategory table on Up and drops it, with its CompanyGroupId index, on
 * Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ContractorCategory : DbMigration
    {
        public override void Up()
        {
            // Besides the shared audit columns, each category has a required Description of up to
            // 100 characters and a required long Type. Id is the identity primary key and
            // CompanyGroupId is the only index. S5.Contractor refers to categories through its
            // required ContractorCategoryId, with no declared foreign key.
            CreateTable(
                "S5.ContractorCategory",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CompanyGroupId = c.Long(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        CreationUser = c.Long(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        ModificationUser = c.Long(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true),
                        Description = c.String(nullable: false, maxLength: 100),
                        Type = c.Long(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CompanyGroupId);
            
        }
        
        public override void Down()
        {
            DropIndex("S5.ContractorCategory", new[] { "CompanyGroupId" });
            DropTable("S5.ContractorCategory");
        }
    }
}
