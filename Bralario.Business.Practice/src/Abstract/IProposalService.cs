/*
 * Declares proposal operations; Create and GetById take a project id, so proposals are addressed
 * per project rather than by an id of their own.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProposalService
	{
		Proposal Create(long organisationId, long projectId);
		Proposal Upsert(long organisationId, Proposal proposal);
		Proposal GetById(long organisationId, long projectId);
		IPagingList<Proposal> GetPaged(long organisationId, FilterCriteria criteria);

	}
}
