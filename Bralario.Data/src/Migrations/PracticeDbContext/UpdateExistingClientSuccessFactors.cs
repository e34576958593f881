/*
 * Backfills success factors for status type 10. Named project statuses still at 0 get fixed
 * values, then stages still at 0 copy the factor of their matching project status. Down is empty,
 * so rolling back keeps the updated values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateExistingClientSuccessFactors : DbMigration
    {
        public override void Up()
        {
			// Only rows still at 0 change, so factors already set are kept; Proposal and Submitted
			// both become 0.3.
			Sql("UPDATE ProjectStatus SET SuccessFactor = 0.3 WHERE SuccessFactor = 0 AND StatusTypeId = 10 AND Name = 'Proposal'");
            Sql("UPDATE ProjectStatus SET SuccessFactor = 0.1 WHERE SuccessFactor = 0 AND StatusTypeId = 10 AND Name = 'EOI'");
			Sql("UPDATE ProjectStatus SET SuccessFactor = 0.05 WHERE SuccessFactor = 0 AND StatusTypeId = 10 AND Name = 'Prospect'");
			Sql("UPDATE ProjectStatus SET SuccessFactor = 0.3 WHERE SuccessFactor = 0 AND StatusTypeId = 10 AND Name = 'Submitted'");
			
			// Runs after the updates so stages pick up the new values; a stage matches a status
			// with the same organisation and Id.
			Sql(@"
                    MERGE INTO dbo.Stages s
                       USING ProjectStatus ps 
                          ON s.StatusTypeId = 10 AND s.SuccessFactor = 0 AND s.OrganisationId = ps.OrganisationId AND s.StatusId = ps.Id   
                    WHEN MATCHED THEN
                       UPDATE 
                          SET s.SuccessFactor = ps.SuccessFactor;
            ");
        }
        
        public override void Down()
        {
        }
    }
}
