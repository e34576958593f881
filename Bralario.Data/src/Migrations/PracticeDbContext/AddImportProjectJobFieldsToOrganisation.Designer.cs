namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddImportProjectJobFieldsToOrganisation : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddImportProjectJobFieldsToOrganisation));
        
        string IMigrationMetadata.Id
        {
            get { return "201707050157060_AddImportProjectJobFieldsToOrganisation"; }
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
