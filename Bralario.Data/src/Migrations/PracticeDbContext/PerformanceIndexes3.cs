namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class PerformanceIndexes3 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PerformanceIndexes3));
        
        string IMigrationMetadata.Id
        {
            get { return "201805230057109_PerformanceIndexes3"; }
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
            Sql("CREATE NONCLUSTERED INDEX[IX_Transactions_AgedWip_1] ON [dbo].[Transactions]([OrganisationId],[ProjectId],[StatusId])");
            Sql("CREATE NONCLUSTERED INDEX[IX_Transactions_ProjectHours_1] ON [dbo].[Transactions] ([OrganisationId],[TransactionTypeId],[Date])");
        }
        
        public override void Down()
        {
            DropIndex("[dbo].[Transactions]", "IX_Transactions_AgedWip_1");
            DropIndex("[dbo].[Transactions]", "IX_Transactions_ProjectHours_1");
        }
    }
}
