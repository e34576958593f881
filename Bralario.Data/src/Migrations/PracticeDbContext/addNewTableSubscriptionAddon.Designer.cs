namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class addNewTableSubscriptionAddon : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addNewTableSubscriptionAddon));
        
        string IMigrationMetadata.Id
        {
            get { return "202003130350020_addNewTableSubscriptionAddon"; }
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
