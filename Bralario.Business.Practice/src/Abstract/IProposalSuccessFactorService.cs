/*
 * Declares create, read, update and delete for proposal success factors, with full and paged
 * listing per organisation. Get and Delete take organisation and id, Create and Update take the
 * entity, and all four return a ProposalSuccessFactor.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProposalSuccessFactorService
    {
		IPagingList<ProposalSuccessFactor> GetPagedProposalSuccessFactors(long organisationId, FilterCriteria criteria);

		ProposalSuccessFactor Get(long organisationId, long id);

		ProposalSuccessFactor Update(ProposalSuccessFactor proposalSuccessFactor);

		ProposalSuccessFactor Create(ProposalSuccessFactor proposalSuccessFactor);

		IList<ProposalSuccessFactor> GetAll(long organisationId);

		ProposalSuccessFactor Delete(long organisationId, long id);
	}
}
