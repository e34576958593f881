namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddVersionToOrganisation : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddVersionToOrganisation));
        
        string IMigrationMetadata.Id
        {
            get { return "201711282349533_AddVersionToOrganisation"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
