namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class correctTheMarkupOnCancelledInvoiceTransactions : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(correctTheMarkupOnCancelledInvoiceTransactions));
        
        string IMigrationMetadata.Id
        {
            get { return "201803140421191_correctTheMarkupOnCancelledInvoiceTransactions"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
