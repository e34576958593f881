namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class addTransactionWipValueColumns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "WipValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "WipValueTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            Sql(@"UPDATE transactions 
                    SET WipValue = [Value], WipValueTotal = [ValueTotal]
                    WHERE
                    statusid in (20, 55) AND projectId NOT IN (SELECT id FROM Projects WHERE IsOfficeProject = 1)");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "WipValueTotal");
            DropColumn("dbo.Transactions", "WipValue");
        }
    }
}
