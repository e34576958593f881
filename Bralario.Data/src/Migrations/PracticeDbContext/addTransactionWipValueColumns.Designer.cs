namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class addTransactionWipValueColumns : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addTransactionWipValueColumns));
        
        string IMigrationMetadata.Id
        {
            get { return "201708170121551_addTransactionWipValueColumns"; }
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
