namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class AddFlagForMigrationBudgetCreatedTasks : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddFlagForMigrationBudgetCreatedTasks));
        
        string IMigrationMetadata.Id
        {
            get { return "202002120257400_AddFlagForMigrationBudgetCreatedTasks"; }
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
