namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class PerformanceIndexes1 : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PerformanceIndexes1));
        
        string IMigrationMetadata.Id
        {
            get { return "201710222359249_PerformanceIndexes1"; }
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
