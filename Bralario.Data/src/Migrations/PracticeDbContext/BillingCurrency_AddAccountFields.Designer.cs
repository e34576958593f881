namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class BillingCurrency_AddAccountFields : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BillingCurrency_AddAccountFields));
        
        string IMigrationMetadata.Id
        {
            get { return "201708170509419_BillingCurrency_AddAccountFields"; }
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
