using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class OrganisationSharepointSettings : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "OfficeIntegrationTenantId", c => c.String());
            AddColumn("dbo.Organisations", "SharepointBasePath", c => c.String());
            AddColumn("dbo.Organisations", "siteName", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "siteName");
            DropColumn("dbo.Organisations", "SharepointBasePath");
            DropColumn("dbo.Organisations", "OfficeIntegrationTenantId");
        }
        
        string IMigrationMetadata.Id
        {
            get { return "201912262240497_OrganisationSharepointSettings"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(OrganisationSharepointSettings));
    }
}
