using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
namespace Bralario.Data.Migrations.PracticeDbContext
{
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class BillingCurrency_BankFee : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BillingCurrency_BankFee));
        
        string IMigrationMetadata.Id
        {
            get { return "201708230438097_BillingCurrency_BankFee"; }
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
