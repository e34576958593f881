/*
 * Declares reason-code storage for an organisation: onboarding, create, update, delete, full,
 * active-only and paged reads, and checks for unique code and description, use and emptiness.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IReasonCodeRepository
    {
        void Onboard(long organisationId);
        ReasonCode Create(ReasonCode reasonCode);
        ReasonCode Update(ReasonCode reasonCode);
        void Delete(long organisationId, long id);
        IList<ReasonCode> GetAll(long organisationId);
        IList<ReasonCode> GetAllActive(long organisationId);
        ReasonCode GetbyId(long organisationId, long id);
        IPagingList<ReasonCode> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Takes the reason code's id as well as the code, so the uniqueness check is made for one
        /// specific record; IsUniqueDescription follows the same pattern.
        /// </summary>
        bool IsUniqueCode(long organisationId,long id, string code);
        bool IsUniqueDescription(long organisationId, long id, string description);
        bool IsUsed(long organisationId, long id);
        /// <summary>
        /// Callers that pass arguments by name must use orgId here, not organisationId.
        /// </summary>
        bool IsReasonCodeEmpty(long orgId);
    }
}
