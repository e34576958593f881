namespace Bralario.Data.Migrations.PracticeDbContext {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class UpdateInvoiceVsCostView_TransactionCorrection : IMigrationMetadata {
        
        private readonly ResourceManager Resources = new ResourceManager(typeof(UpdateInvoiceVsCostView_TransactionCorrection));
        
        string IMigrationMetadata.Id {
            get { return "201908080554393_UpdateInvoiceVsCostView_TransactionCorrection"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
