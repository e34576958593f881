namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class CustomFieldsMissingIndex : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(CustomFieldsMissingIndex));
        
        string IMigrationMetadata.Id
        {
            get { return "202003100101078_CustomFieldsMissingIndex"; }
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
