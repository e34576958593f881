namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class BillingCurrencyChanges : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BillingCurrencyChanges));
        
        string IMigrationMetadata.Id
        {
            get { return "201708170205187_BillingCurrencyChanges"; }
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
