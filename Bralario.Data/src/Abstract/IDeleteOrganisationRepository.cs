/*
 * Declares the organisation-deletion lookups and status update; both the candidate organisations
 * and the subscription payments are filtered by a day count passed as sinceDays.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IDeleteOrganisationRepository
    {
        IList<Bralario.Models.Organisation> GetOrganisationsForDeletion(int sinceDays);
        List<SubscriptionPayment> GetSubscriptionPaymentsSinceDaysForCheckDeletion(int sinceDays);
        Bralario.Models.Organisation GetById(long id);
        /// <summary>
        /// Sets the deleted flag and a free-text status together in one call.
        /// </summary>
        void UpdateDeletedStatus(long organisationId, bool isDeleted, string deletedStatus);
    }
}
