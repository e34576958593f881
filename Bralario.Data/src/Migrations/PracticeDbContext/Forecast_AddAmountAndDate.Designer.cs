using System.CodeDom.Compiler;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class Forecast_AddAmountAndDate : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Forecast_AddAmountAndDate));
        
        string IMigrationMetadata.Id
        {
            get { return "201805290438255_Forecast_AddAmountAndDate"; }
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
