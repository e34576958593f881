/*
 * Declares rate group operations per organisation: lookup by id or name, listing, creation,
 * switching a group or a rate within a group active or inactive, and counts or lists of active and
 * inactive rates. CreateRateGroup takes the current date in the user's timezone as a long, not a
 * DateTime.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IRateGroupService
	{
		int GetInactiveRateCount(long organisationId, long rateGroupId, List<long> typeIds);
		RateGroup UpdateRateGroupIsActive(long organisationId, long rateGroupId, bool isActive);
		RateGroup CreateRateGroup(long organisationId, long dateNowInUserTimezone, RateGroupEntry rateGroupEntry);
		RateGroup GetByName(long organisationId, string name);
		List<RateGroup> GetAll(long organisationId, bool includeInActive = false);
		RateGroup GetById(long organisationId, long id);
		List<long> GetActiveRateList(long organisationId, long rateGroupId, List<long> rateIds);
		Rate UpdateIsActive(long organisationId, long rateId, long rateGroupId, bool isActive);
	}
}
