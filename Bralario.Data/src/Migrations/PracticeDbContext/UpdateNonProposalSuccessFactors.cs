/*
 * Replaces zero success factors with 1 on project statuses, then copies each status's factor onto
 * stages still at 0, leaving out rows with StatusTypeId 10 in both steps; Down is empty, so
 * nothing is undone.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateNonProposalSuccessFactors : DbMigration
    {
        public override void Up()
        {

            // Runs first so the MERGE below reads the raised values: a status at 0 with
            // StatusTypeId 3 becomes 1, and a matching stage at 0 then also gets 1.
            Sql("UPDATE ProjectStatus SET SuccessFactor = 1 WHERE SuccessFactor = 0 AND StatusTypeId != 10");

            // Stages are matched to a status by both organisation and status id; only the WHEN
            // MATCHED branch exists, so no rows are inserted or deleted.
            Sql(@"MERGE INTO dbo.Stages s
                    USING ProjectStatus ps 
                        ON s.StatusTypeId != 10 AND s.SuccessFactor = 0 AND s.OrganisationId = ps.OrganisationId AND s.StatusId = ps.Id   
                    WHEN MATCHED THEN
                    UPDATE 
                        SET s.SuccessFactor = ps.SuccessFactor;");

        }
        
        public override void Down()
        {
        }
    }
}
