using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class subscriptionLastStorageCalc : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(subscriptionLastStorageCalc));
        
        string IMigrationMetadata.Id
        {
            get { return "201708291358540_subscriptionLastStorageCalc"; }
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
