namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class removeWriteOffBalanceTransactions : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(removeWriteOffBalanceTransactions));
        
        string IMigrationMetadata.Id
        {
            get { return "201803120341475_removeWriteOffBalanceTransactions"; }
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
            Sql("delete from TransactionNotes where transactionId in (select id from transactions where transactionTypeId = 900)", true);
            Sql("delete from transactions where TransactionTypeId = 900", true);
        }
        
        public override void Down()
        {
        }
    }
}
