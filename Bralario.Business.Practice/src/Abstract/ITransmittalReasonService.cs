/*
 * Declares paging, fetching, creating, updating and deleting transmittal reasons.
 */
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransmittalReasonService
    {
        IPagingList<TransmittalReason> GetTransmittalReasons(long organisationId, FilterCriteria criteria);
        TransmittalReason Get(long organisationId, long id);
        /// <summary>
        /// Update and Create take no separate organisation id, unlike Get and Delete.
        /// </summary>
        TransmittalReason Update(TransmittalReason transmittalReason);
        TransmittalReason Create(TransmittalReason transmittalReason);
        TransmittalReason Delete(long organisationId, long id);
    }
}
