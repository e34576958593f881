namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class migrationDateLimitations : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(migrationDateLimitations));
        
        string IMigrationMetadata.Id
        {
            get { return "201804060411119_migrationDateLimitations"; }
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
            AddColumn("dbo.Organisations", "MigrationError", c => c.String(maxLength: 500));
            AddColumn("dbo.Subscriptions", "MigratingOrganisationId", c => c.Long(nullable: false));
            AddColumn("dbo.Subscriptions", "MigrationFromDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "MigrationFromDate");
            DropColumn("dbo.Subscriptions", "MigratingOrganisationId");
            DropColumn("dbo.Organisations", "MigrationError");
        }
    }
}
