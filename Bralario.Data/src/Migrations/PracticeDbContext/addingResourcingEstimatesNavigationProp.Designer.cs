namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class addingResourcingEstimatesNavigationProp : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addingResourcingEstimatesNavigationProp));
        
        string IMigrationMetadata.Id
        {
            get { return "202001210251188_addingResourcingEstimatesNavigationProp"; }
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
