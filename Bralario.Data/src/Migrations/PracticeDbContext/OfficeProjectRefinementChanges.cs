/*
 * Fills in missing cost centre and discipline links on stages of projects numbered '<Office>',
 * then renames those projects to 'Internal'.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class OfficeProjectRefinementChanges : DbMigration
    {
        public override void Up()
        {
            // This gives a NULL CostCentreId the default cost centre of the stage's organisation;
            // if that organisation has no default, the join drops the stage and the value stays
            // NULL.
            Sql(@"UPDATE Stages 
                SET CostCentreId = cs.Id
                FROM Stages s
                JOIN CostCentres cs ON cs.OrganisationId = s.OrganisationId AND cs.IsDefault = 1
                WHERE s.ProjectId IN (SELECT Id FROM Projects WHERE Number = '<Office>' AND s.CostCentreId IS NULL)");

            Sql(@"UPDATE Stages 
                SET DisciplineId = d.Id
                FROM Stages s
                JOIN Disciplines d ON d.OrganisationId = s.OrganisationId AND d.IsDefault = 1
                WHERE s.ProjectId IN (SELECT Id FROM Projects WHERE Number = '<Office>' AND s.DisciplineId IS NULL)");

            // This rename has to run last, because both updates above find their stages by Number
            // = '<Office>'.
            Sql("UPDATE [dbo].[Projects] SET Number = 'Internal', Name = 'Internal', ReferenceName = 'Internal' WHERE Number = '<Office>'");
        }
        
        /// <summary>
        /// Down is empty, so rolling back keeps both the filled links and the new names.
        /// </summary>
        public override void Down()
        {
        }
    }
}
