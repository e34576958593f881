namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddActualCostToContact : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Contacts", "ActualCost", c => c.Decimal(nullable: false, precision: 18, scale: 2, defaultValue: 0));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Contacts", "ActualCost");
        }
    }
}
