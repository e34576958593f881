using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class OrganisationEnableSharepoint : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EnableSharepointSync", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "EnableSharepointSync");
        }
        
        string IMigrationMetadata.Id
        {
            get { return "202001021155395_OrganisationEnableSharepoint"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(OrganisationEnableSharepoint));
    }
}
