/*
 * Declares per-organisation management of transmittal methods: onboarding, create, update, delete,
 * lookup, paging, a description uniqueness check and an in-use check.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface ITransmittalMethodRepository
	{
		void Onboard(long organisationId);
		TransmittalMethod Create(TransmittalMethod transmittalMethod);
		TransmittalMethod Update(TransmittalMethod transmittalMethod);
		void Delete(long organisationId, long id);
		TransmittalMethod GetbyId(long organisationId, long id);
		IPagingList<TransmittalMethod> GetPaged(long organisationId, FilterCriteria criteria);
		/// <summary>
		/// The id is passed along with the description, so the check can tell which record is being
		/// edited.
		/// </summary>
		bool IsUniqueDescription(long organisationId, long id, string description);
		bool IsUsed(long organisationId, long id);
	}
}
