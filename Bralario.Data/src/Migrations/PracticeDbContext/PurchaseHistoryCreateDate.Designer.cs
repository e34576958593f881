namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class PurchaseHistoryCreateDate : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PurchaseHistoryCreateDate));
        
        string IMigrationMetadata.Id
        {
            get { return "201708230051126_PurchaseHistoryCreateDate"; }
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
