namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class addSourceApplicationColumnToTransactions : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addSourceApplicationColumnToTransactions));
        
        string IMigrationMetadata.Id
        {
            get { return "202003180511052_addSourceApplicationColumnToTransactions"; }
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
