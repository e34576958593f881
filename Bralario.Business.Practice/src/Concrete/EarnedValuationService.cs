/*
 * Forwards earned-value requests to the project repository of the unit of work. Each method passes
 * its arguments on unchanged and returns the repository's result directly. No filtering,
 * validation or caching is added at this layer.
 */
using System;
using System.Data.Entity;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class EarnedValuationService : IEarnedValuationService
    {
        /// <summary>
        /// Set once by the constructor and read by every method.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public EarnedValuationService(IDatabaseUnitOfWork unitOfWork)
        {
            this._unitOfWork = unitOfWork;
        }

        /// <summary>
        /// The paged list is built entirely by the repository from the criteria, the organisation
        /// and the given current date.
        /// </summary>
        public IPagingList<ProjectEarnedValuation> GetProjectEVM(EarnedValuationCriteria criteria,
            long organisationId, DateTime currentDate)
        {
            return _unitOfWork.Projects.GetProjectEVM(criteria, organisationId, currentDate);
        }

        public WBDEarnedValuation GetWorkbreakdownEVM(long organisationId, long projectId, DateTime currentDate)
        {
            return _unitOfWork.Projects.GetWorkbreakdownEVM(organisationId, projectId, currentDate);
        }

        /// <summary>
        /// The three ids and the date are passed on in the same order to the repository's
        /// updated-EVM query.
        /// </summary>
        public ProjectEarnedValuation GetUpadtedProjectEVM(long organisationId, long stageId, long projectId,
            DateTime currentDate)
        {
            return _unitOfWork.Projects.GetUpdatedProjectEVM(organisationId, stageId, projectId, currentDate);
        }
    }
}
