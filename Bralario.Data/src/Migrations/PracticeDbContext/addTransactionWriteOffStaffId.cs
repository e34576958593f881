namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addTransactionWriteOffStaffId : DbMigration
    {
        public override void Up()
        {
             // Nullable, so existing transactions are left with no staff id rather than 0.
             AddColumn("dbo.Transactions", "WriteOffStaffId", c => c.Long(nullable: true));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "WriteOffStaffId");
        }
    }
}
