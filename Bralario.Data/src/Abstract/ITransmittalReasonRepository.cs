/*
 * Declares per-organisation management of transmittal reasons: onboarding, create, update, delete,
 * lookup, paging, a description uniqueness check and an in-use check.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface ITransmittalReasonRepository
	{
		void Onboard(long organisationId);
		TransmittalReason Create(TransmittalReason transmittalReason);
		TransmittalReason Update(TransmittalReason transmittalReason);
		void Delete(long organisationId, long id);
		TransmittalReason GetbyId(long organisationId, long id);
		IPagingList<TransmittalReason> GetPaged(long organisationId, FilterCriteria criteria);
		/// <summary>
		/// The id is passed along with the description, so the check can tell which record is being
		/// edited.
		/// </summary>
		bool IsUniqueDescription(long organisationId, long id, string description);
		bool IsUsed(long organisationId, long id);
	}
}
