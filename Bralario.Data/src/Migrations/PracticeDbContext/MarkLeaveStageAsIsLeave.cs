/*
 * Sets IsLeave on stages named Leave in the project numbered Internal, and in two named
 * environments also on three fixed stage IDs.
 */
using System.Configuration;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MarkLeaveStageAsIsLeave : DbMigration
    {
        public override void Up()
        {
            // A missing key yields null, which matches neither value below, so only the name-based
            // update runs.
            var environment = ConfigurationManager.AppSettings["SynergyEnvironment"];

            Sql(@"UPDATE Stages
                SET IsLeave = 1
                FROM Stages
                INNER JOIN Projects ON (Projects.Id = Stages.ProjectId)
                WHERE Projects.Number = 'Internal'
                AND Stages.Name = 'Leave'");

            // The comparison is case-sensitive, so a value such as Live skips the ID-based update.
            if (environment == "live" || environment == "preprod")
            {
                Sql(@"UPDATE Stages
                    SET IsLeave = 1
                    WHERE ID IN (417606, 14099, 411113)");
            }
            
        }
        
        public override void Down()
        {
        }
    }
}
