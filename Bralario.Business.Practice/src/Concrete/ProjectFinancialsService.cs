/*
 * Builds the financial report model for one project. It loads the project through the projects
 * service, takes the ProjectPhases value from the inherited SecurityMatrix for the organisation,
 * and loads the project's phases from the unit of work. Each stage then gets its fee type name and
 * a display number, and the numbering depends on the project's EnablePhases flag.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class ProjectFinancialsService : BaseSecurityService, IProjectFinancialsService
    {
        private IDatabaseUnitOfWork _db;
        private IProjectsService _projectsService;

        public ProjectFinancialsService(IDatabaseUnitOfWork db, ISecurityService securityService, IProjectsService projectsService) : base(securityService)
        {
            _db = db;
            _projectsService = projectsService;
        }

        public ProjectFinancials GetFinancialsReportData(long organisationId, long projectId)
        {
            var project = _projectsService.GetById(organisationId, projectId, false, false, false);

            var projectFinancials = new ProjectFinancials
            {
                ProjectId = project.Id,
                Project = project.Name,
                EnablePhases = project.EnablePhases,
                ProjectPhases = SecurityMatrix(organisationId).ProjectPhases,
                Phases = _db.Phases.AllforProject(organisationId, projectId).ToList()
            };

            // Flattens the stages of every phase so that each stage's fee type is looked up
            // separately, with one lookup per stage.
            projectFinancials.Phases
                .SelectMany(c => c.Stages)
                .ToList().ForEach(stage =>
            {
                var feeType = _db.FeeTypes.GetById(stage.FeeTypeId);
                // If no fee type is found, the stage's FeeType is left unchanged.
                if (feeType != null)
                    stage.FeeType = feeType.Name;
            });

            projectFinancials.Phases.ForEach(phase =>
            {
                // The phase number is set first because stage numbers are built from it.
                phase.Number = phase.Position.ToString();
                phase.Stages.ToList().ForEach(stage =>
                {
                    // For example, phase position 2 and stage position 3 give "2.3" when phases
                    // are enabled and just "3" otherwise.
                    if (project.EnablePhases)
                        stage.Number = phase.Number + "." + stage.Position.ToString();
                    else
                        stage.Number = stage.Position.ToString();
                });
            });
            return projectFinancials;
        }
    }
}
