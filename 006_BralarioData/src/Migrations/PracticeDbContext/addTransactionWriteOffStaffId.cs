namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addTransactionWriteOffStaffId : DbMigration
    {
        public override void Up()
        {
             // Non-nullable with no default given, so EF fills existing transactions with 0.
             AddColumn("dbo.Transactions", "WriteOffStaffId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "WriteOffStaffId");
        }
    }
}
