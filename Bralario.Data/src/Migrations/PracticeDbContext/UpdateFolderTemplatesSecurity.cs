using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class UpdateFolderTemplatesSecurity : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            Sql(@"update Folders
	                set SecurityLevelId = SecurityLevels.Id
	                from (select Id, BaseAccessLevel, OrganisationId from SecurityLevels) as SecurityLevels
	                where SecurityLevels.BaseAccessLevel = 7 and SecurityLevels.OrganisationId = Folders.OrganisationsId and Folders.StaffId is not null and Folders.Name <> 'Temporary files';

                  update FolderTemplates
	                set SecurityLevelId = SecurityLevels.Id
	                from (select Id, BaseAccessLevel, OrganisationId from SecurityLevels) as SecurityLevels
	                where SecurityLevels.BaseAccessLevel = 7 and SecurityLevels.OrganisationId = FolderTemplates.OrganisationId and FolderTermplateType = 2;");
        }
        
        public override void Down()
        {
           
        }
        
        string IMigrationMetadata.Id
        {
            get { return "202001070231348_UpdateFolderTemplatesSecurity"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(UpdateFolderTemplatesSecurity));
    }
}
