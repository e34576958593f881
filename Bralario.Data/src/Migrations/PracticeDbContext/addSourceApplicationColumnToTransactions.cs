namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class addSourceApplicationColumnToTransactions : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "SourceApplication", c => c.Int(nullable: false, defaultValue: 0));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "SourceApplication");
        }
    }
}
