/*
 * Creates S5.ContractorAuthentication, which holds a login and password-expiry settings linked to
 * a contractor, and drops it with its index on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ContractorAuthentication : DbMigration
    {
        public override void Up()
        {
            // Login and ContractorCode are required strings of up to 50 characters. ContractorId
            // is a plain long with no declared foreign key. PasswordExpirationDate is the only
            // nullable column, so a row can exist without an expiry date, while
            // PasswordExpirationType and LostPasswordAttempts are required longs.
            // ContractorCigData and ContractorAndCigUpdated add further columns to this table.
            CreateTable(
                "S5.ContractorAuthentication",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        CompanyGroupId = c.Long(nullable: false),
                        CreationDate = c.DateTime(nullable: false),
                        CreationUser = c.Long(nullable: false),
                        ModificationDate = c.DateTime(nullable: false),
                        ModificationUser = c.Long(nullable: false),
                        RowVersion = c.Binary(nullable: false, fixedLength: true),
                        Login = c.String(nullable: false, maxLength: 50),
                        ContractorId = c.Long(nullable: false),
                        ContractorCode = c.String(nullable: false, maxLength: 50),
                        PasswordExpirationType = c.Long(nullable: false),
                        PasswordExpirationDate = c.DateTime(),
                        LostPasswordAttempts = c.Long(nullable: false),
                        IsDisabled = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CompanyGroupId);
            
        }
        
        public override void Down()
        {
            // The index is dropped before the table, reversing Up.
            DropIndex("S5.ContractorAuthentication", new[] { "CompanyGroupId" });
            DropTable("S5.ContractorAuthentication");
        }
    }
}
