/*
 * Declares storage for payment card audit entries: creating one and listing recent ones by
 * subscription.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IPaymentCardAuditsRepository
    {
        PaymentCardAudit Create(PaymentCardAudit paymentCardAudit);

        List<PaymentCardAudit> GetRecentBySubscriptionId(long subscriptionId);
    }
}
