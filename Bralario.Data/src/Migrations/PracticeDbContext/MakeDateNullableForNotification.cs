namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class MakeDateNullableForNotification : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(MakeDateNullableForNotification));
        
        string IMigrationMetadata.Id
        {
            get { return "201801080135094_MakeDateNullableForNotification"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AlterColumn("dbo.Notifications", "StartDate", c => c.DateTime());
            AlterColumn("dbo.Notifications", "ExpiryDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Notifications", "ExpiryDate", c => c.DateTime(nullable: false));
            AlterColumn("dbo.Notifications", "StartDate", c => c.DateTime(nullable: false));
        }
    }
}
