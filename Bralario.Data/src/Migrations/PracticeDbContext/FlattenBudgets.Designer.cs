namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class FlattenBudgets : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Bralario.Data.Migrations.PracticeDbContext.FlattenBudgets));
        
        string IMigrationMetadata.Id
        {
            get { return "201704060353221_FlattenBudgets"; }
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
