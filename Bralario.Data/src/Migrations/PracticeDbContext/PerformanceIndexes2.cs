namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class PerformanceIndexes2 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(PerformanceIndexes2));
        
        string IMigrationMetadata.Id
        {
            get { return "201804162302311_PerformanceIndexes2"; }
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
            Sql(@"CREATE NONCLUSTERED INDEX [IX_Contacts_E34EEE18C324CB4E7B776111B019C03E] ON [dbo].[Contacts] ([OrganisationId], [StaffId]) INCLUDE ([CreatedDate], [Email], [IsActive], [Name], [Phone], [Website])");
            Sql(@"CREATE NONCLUSTERED INDEX [IX_RateVariations_C31A5A43282A2695A74AB8937C936FC0] ON [dbo].[RateVariations] ([RateId], [RateGroupId], [IsActive]) INCLUDE ([ContactId], [Cost], [CostCenterId], [CreatedBy], [CreatedDate], [DisciplineId], [End], [IsDeleted], [Markup], [OrganisationId], [OverheadCost], [ProjectId], [ProposalStage_Id], [StaffId], [StageId], [Start], [UpdatedBy], [UpdatedDate], [Value])");
        }
        
        public override void Down()
        {
            DropIndex("[dbo].[Contacts]", "IX_Contacts_E34EEE18C324CB4E7B776111B019C03E");
            DropIndex("[dbo].[RateVariations]", "IX_RateVariations_C31A5A43282A2695A74AB8937C936FC0");
        }
    }
}
