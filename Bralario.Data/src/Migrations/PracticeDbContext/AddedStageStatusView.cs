/*
 * Creates dbo.StageStatusView over dbo.ProjectStatus with raw SQL and drops it on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddedStageStatusView : DbMigration
    {
        public override void Up()
        {
          // The view has no filter, so it returns every row but only the Id, StatusTypeId, Name,
          // IsActive and OrganisationId columns.
          Sql(@"CREATE VIEW dbo.StageStatusView as 
                  SELECT Id, StatusTypeId, Name, IsActive, OrganisationId
                  FROM dbo.ProjectStatus ");
        }
        
        public override void Down()
        {
            Sql("DROP VIEW dbo.StageStatusView");
        }
    }
}
