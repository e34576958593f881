namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class Update_InvoiceVsCostView_Where_Condition : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Update_InvoiceVsCostView_Where_Condition));
        
        string IMigrationMetadata.Id
        {
            get { return "201908142135091_Update_InvoiceVsCostView_Where_Condition"; }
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
