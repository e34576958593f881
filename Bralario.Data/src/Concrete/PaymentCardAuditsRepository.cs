/*
 * Writes and reads audit rows for payment cards attached to subscriptions through the shared
 * practice database context. Create copies four card fields into a new entity and only stages the
 * insert, so the caller must save the context. GetRecentBySubscriptionId reads back the latest
 * rows for one subscription.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class PaymentCardAuditsRepository : IPaymentCardAuditsRepository
    {
        private IPracticeDbContext _context;

        public PaymentCardAuditsRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Only SubscriptionId, CustomerId, CardLastFourDigits and CreditCardExpires are copied,
        /// and the new entity is returned rather than the argument passed in.
        /// </summary>
        public PaymentCardAudit Create(PaymentCardAudit paymentCardAudit)
        {
            var item = new PaymentCardAudit();

            item.SubscriptionId = paymentCardAudit.SubscriptionId;
            item.CustomerId = paymentCardAudit.CustomerId;
            item.CardLastFourDigits = paymentCardAudit.CardLastFourDigits;
            item.CreditCardExpires = paymentCardAudit.CreditCardExpires;

            _context.PaymentCardAudits.Add(item);
            return item;
        }

        /// <summary>
        /// Newest first by CreatedDate, capped at 10 rows; an unknown subscription gives an empty
        /// list, not null.
        /// </summary>
        public List<PaymentCardAudit> GetRecentBySubscriptionId(long subscriptionId)
        {
            return _context.PaymentCardAudits
                .Where(h => h.SubscriptionId == subscriptionId)
                .OrderByDescending(h => h.CreatedDate)
                .Take(10)
                .ToList();
        }
    }
}
