/*
 * Copies each ProjectStatus row's StatusTypeId onto the Stages rows in the same organisation that
 * point at it; Down is empty, so rolling back keeps the copied values.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class UpdateStatusTypeId : DbMigration
    {
        public override void Up()
        {
            // The inequality test limits the update to rows whose value actually differs.
            Sql
            (
                @"
                UPDATE
	                Stages 
                SET 
	                Stages.StatusTypeId = ProjectStatus.StatusTypeId
                FROM
	                ProjectStatus
                WHERE
	                Stages.OrganisationId = ProjectStatus.OrganisationId AND
	                Stages.StatusId = ProjectStatus.Id AND
	                Stages.StatusTypeId <> ProjectStatus.StatusTypeId
            "
            );
        }
        
        public override void Down()
        {
        }
    }
}
