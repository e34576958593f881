using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Financial report data of a project.
    /// </summary>
    public interface IProjectFinancialsService
    {
        ProjectFinancials GetFinancialsReportData(long organisationId, long projectId);
    }
}
