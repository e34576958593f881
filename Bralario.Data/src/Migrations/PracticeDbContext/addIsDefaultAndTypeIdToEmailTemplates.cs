/*
 * Adds a required IsDefault flag and a required long TypeId to dbo.EmailTemplates, and Down drops
 * them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addIsDefaultAndTypeIdToEmailTemplates : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.EmailTemplates", "IsDefault", c => c.Boolean(nullable: false));
            // TypeId is added as a plain column, with no foreign key or index created alongside
            // it.
            AddColumn("dbo.EmailTemplates", "TypeId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.EmailTemplates", "TypeId");
            DropColumn("dbo.EmailTemplates", "IsDefault");
        }
    }
}
