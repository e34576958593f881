/*
 * Adds a required PreBillOffset boolean column to Transactions with a default of false, and
 * removes it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddPreBillOffsetFlag : DbMigration
    {
        public override void Up()
        {
            // The default of false fills the new column on rows that already exist, which a
            // non-nullable column needs.
            AddColumn("dbo.Transactions", "PreBillOffset", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "PreBillOffset");
        }
    }
}
