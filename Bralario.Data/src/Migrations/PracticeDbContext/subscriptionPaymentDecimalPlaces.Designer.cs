using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class subscriptionPaymentDecimalPlaces : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(subscriptionPaymentDecimalPlaces));
        
        string IMigrationMetadata.Id
        {
            get { return "201708250439456_subscriptionPaymentDecimalPlaces"; }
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
