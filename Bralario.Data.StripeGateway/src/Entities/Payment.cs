/*
 * Maps Stripe charges and balance transactions to one payment shape, with amounts in the smallest
 * currency unit. AmountInCents and Currency are the charge's own, the Converted pair is the
 * balance transaction's, and fees are split into tax and the rest. The charge mapping needs the
 * balance transaction expanded, and the transaction mapping needs its source expanded, or the
 * related fields keep their defaults.
 */
using Stripe;

namespace Bralario.Data.StripeGateway.Entities
{
    public class Payment
    {
        public string Id { get; set; }

        public long AmountInCents { get; set; }

        public string Currency { get; set; }

        public long ConvertedAmountInCents { get; set; }

        public string ConvertedCurrency { get; set; }

        public long FeeAmountInCents { get; set; }

        public long FeeTaxInCents { get; set; }

        public string PaymentIntentId { get; set; }

        static public Payment ConvertFromModel(Charge model)
        {
            var p = new Payment()
            {
                Id = model.Id,
                AmountInCents = model.Amount,
                Currency = model.Currency,
                FeeAmountInCents = 0,
                FeeTaxInCents = 0
            };

            if (model.BalanceTransaction != null)
            {
                p.ConvertedAmountInCents = model.BalanceTransaction.Amount;
                p.ConvertedCurrency = model.BalanceTransaction.Currency;

                if (model.BalanceTransaction.FeeDetails != null)
                {
                    // Tax fees and other fees are each summed; e.g. fees 30 and 20 give 50.
                    foreach (var f in model.BalanceTransaction.FeeDetails)
                    {
                        // ToUpper matches the type in any letter case, so "tax" counts as tax, and
                        // every other fee type goes to FeeAmountInCents.
                        if (f.Type.ToUpper() == "TAX")
                            p.FeeTaxInCents += f.Amount;
                        else
                            p.FeeAmountInCents += f.Amount;
                    }
                }
            }
            else
            {
                // Without an expanded balance transaction the converted pair copies the charge, so
                // 1000 usd stays 1000 usd and both fees stay 0.
                p.ConvertedAmountInCents = model.Amount;
                p.ConvertedCurrency = model.Currency;
            }

            return p;
        }

        static public Payment ConvertFromModel(BalanceTransaction model)
        {
            // Id is the source charge id, not the transaction id, so it matches the Id that
            // GetChargeById produces for the same charge.
            var p = new Payment()
            {
                Id = model.SourceId,
                ConvertedAmountInCents = model.Amount,
                ConvertedCurrency = model.Currency,
                FeeAmountInCents = 0,
                FeeTaxInCents = 0,
                AmountInCents = 0,
                Currency = "",
            };

            if (model.Source != null)
            {
                // Only a charge source carries a payment intent id.
                var converted = model.Source as Charge;

                if (converted != null)
                    p.PaymentIntentId = converted.PaymentIntentId;
            }

            if (model.FeeDetails != null)
            {
                foreach (var f in model.FeeDetails)
                {
                    if (f.Type.ToUpper() == "TAX")
                        p.FeeTaxInCents += f.Amount;
                    else
                        p.FeeAmountInCents += f.Amount;
                }
            }

            // For a source that is missing or not a charge, AmountInCents stays 0 and Currency
            // stays empty.
            if (model.Source != null && model.Source.Object == "charge")
            {
                var charge = (Charge)model.Source;

                if (charge != null)
                {
                    p.AmountInCents = charge.Amount;
                    p.Currency = charge.Currency;
                }
            }

            return p;
        }
    }
}
