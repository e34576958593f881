/*
 * Holds a payout id, its destination id as BankReference, and the payments that payout settled.
 */
using System.Collections.Generic;

namespace Bralario.Data.StripeGateway.Entities
{
    public class Payout
    {
        public Payout()
        {
            // Payments starts as an empty list, so GetPayouts can append to it directly.
            Payments = new List<Bralario.Data.StripeGateway.Entities.Payment>();
        }

        public string Id { get; set; }

        public string BankReference { get; set; }

        public List<Bralario.Data.StripeGateway.Entities.Payment> Payments { get; set; }

        public static Payout ConvertFromModel(Stripe.Payout model)
        {
            return new Payout()
            {
                Id = model.Id,
                BankReference = model.DestinationId,
            };
        }
    }
}
