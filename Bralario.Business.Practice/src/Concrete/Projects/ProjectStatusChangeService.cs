/*
 * Returns a page of project status changes for an organisation. The criteria's date range is first
 * converted from local machine time to UTC, and the paging query is then handed to the unit of
 * work's repository.
 */
using Bralario.Business.Practice.Abstract.Projects;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models.Projects;

namespace Bralario.Business.Practice.Concrete.Projects
{
    public class ProjectStatusChangeService : IProjectStatusChangeService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public ProjectStatusChangeService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public IPagingList<ProjectStatusChange> GetPaged(long organisationId, StatusChangeCriteria criteria)
        {
            // Both ends are rewritten on the caller's criteria object, so passing the same object
            // twice converts the range twice.
            criteria.DateRange.From = criteria.DateRange.From.LocalMachineToUtcTime();
            criteria.DateRange.To = criteria.DateRange.To.LocalMachineToUtcTime();
            return _unitOfWork.ProjectStatusChange.GetPaged(organisationId, criteria);
        }
    }
}
