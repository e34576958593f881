namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class AlterView_BudgetActuals : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AlterView_BudgetActuals));
        
        string IMigrationMetadata.Id
        {
            get { return "201905082231222_AlterView_BudgetActuals"; }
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
