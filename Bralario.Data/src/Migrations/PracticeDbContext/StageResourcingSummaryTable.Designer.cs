using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class StageResourcingSummaryTable : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(StageResourcingSummaryTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201911250129118_StageResourcingSummaryTable"; }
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
