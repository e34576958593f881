namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class EnableSharepointFileSync : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EnableSharepointFileSync", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "EnableSharepointFileSync");
        }
    }
}
