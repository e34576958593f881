/*
 * Declares paging, fetching, creating, updating and deleting transmittal methods.
 */
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;


namespace Bralario.Business.Practice.Abstract
{
    public interface ITransmittalMethodService
    {
        IPagingList<TransmittalMethod> GetPagedTransmittalMethods(long organisationId, FilterCriteria criteria);
        TransmittalMethod Get(long organisationId, long id);
        /// <summary>
        /// Update and Create take no separate organisation id, unlike Get and Delete.
        /// </summary>
        TransmittalMethod Update(TransmittalMethod transmittalMethod);
        TransmittalMethod Create(TransmittalMethod transmittalMethod);
        TransmittalMethod Delete(long organisationId, long id);
    }
}
