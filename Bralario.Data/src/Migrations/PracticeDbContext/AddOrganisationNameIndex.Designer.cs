namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddOrganisationNameIndex : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddOrganisationNameIndex));
        
        string IMigrationMetadata.Id
        {
            get { return "202001072346408_AddOrganisationNameIndex"; }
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
