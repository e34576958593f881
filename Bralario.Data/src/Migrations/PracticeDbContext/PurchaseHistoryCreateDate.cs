namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class PurchaseHistoryCreateDate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.PurchaseHistories", "CreatedDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.PurchaseHistories", "CreatedDate");
        }
    }
}
