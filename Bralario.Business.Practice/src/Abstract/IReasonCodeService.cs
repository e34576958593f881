/*
 * Declares reason code operations per organisation: paged, full and active-only listing, lookup by
 * id, a default code, create, update, delete and an emptiness check. Delete returns a ReasonCode,
 * and IsReasonCodeEmpty names its organisation parameter orgId.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Abstract
{
	public interface IReasonCodeService
	{
		IPagingList<ReasonCode> GetPagedReasonCodes(long organisationId, FilterCriteria criteria);
		IList<ReasonCode> GetAll(long organisationId);

		IList<ReasonCode> GetAllActive(long organisationId);

		ReasonCode Get(long organisationId, long id);

		ReasonCode GetDefault(long organisationId);

		ReasonCode Update(ReasonCode reasonCode);

		ReasonCode Create(ReasonCode reasonCode);

		ReasonCode Delete(long organisationId, long id);

		bool IsReasonCodeEmpty(long orgId);
    }
}
