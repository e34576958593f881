namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddActualCostToContact : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddActualCostToContact));
        
        string IMigrationMetadata.Id
        {
            get { return "201708220433071_AddActualCostToContact"; }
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
