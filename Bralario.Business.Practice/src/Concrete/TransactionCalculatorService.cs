/*
 * Works out cost and charge figures for a transaction from its rate variation and mirrors them
 * into its invoice fields. Update loads the rate, calculateTotal picks one of three pricing modes
 * from the rate type and sets Cost, Charge, their totals and Markup, then the invoice copy runs
 * unless the status is invoiced or written off. The transaction is changed in place and nothing is
 * saved here.
 */
using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class TransactionCalculatorService : ITransactionCalculatorService
    {
        private IDatabaseUnitOfWork db;
        private ITaxService taxService;

        public TransactionCalculatorService(IDatabaseUnitOfWork db, ITaxService taxService)
        {
            this.db = db;
            this.taxService = taxService;
        }

        public void Update(long organisationId, Transaction transaction)
        {
            var rate = db.RateVariations.GetById(organisationId, transaction.RateVariationId, false);
            // Totals are set first because the invoice copy reads them.
            calculateTotal(rate, transaction);
            if (transaction.RateVariationId != transaction.CostRateVariationId)
            {
                db.RateVariations.GetById(organisationId, transaction.CostRateVariationId, false);
            }

            copyChargeValueToInvoiceValue(transaction);
        }

        private void copyChargeValueToInvoiceValue(Transaction transaction)
        {
            // Invoiced or written-off transactions keep their invoice figures even though the
            // charge fields were just recalculated.
            if (!WellKnownData.IsInvoicedOrWrittenOffStatus(transaction.StatusId))
            {
                transaction.InvoiceUnits = transaction.Units;
                transaction.InvoiceCharge = transaction.Charge;
                transaction.InvoiceMarkup = transaction.Markup;
                transaction.InvoiceTotalExTax = transaction.ChargeTotal + transaction.CostTotal;
                transaction.InvoiceRateVariationId = transaction.RateVariationId;
            }
        }

        private void calculateTotal(RateVariation rate, Transaction transaction)
        {
            var rateType = db.RateTypes.GetById(rate.Rate.TypeId);

            // Markup mode treats Value as tax-inclusive: with 100 ex tax, 4 units and markup 120,
            // Cost is 25, Charge 30 and ChargeTotal 120; zero units throws on the decimal
            // division.
            if (rateType.IsMarkup)
            {
                var taxCalc = taxService.CalculateFromValueIncTax(transaction.OrganisationId, transaction.TaxRuleId, DateTime.UtcNow, transaction.Value);
                transaction.CostTotal = taxCalc.ValueExTax;
                transaction.Cost = transaction.CostTotal / transaction.Units;
                transaction.Charge = transaction.Cost * rate.Markup * .01m;
                transaction.ChargeTotal = transaction.Charge * transaction.Units;
                transaction.Markup = rate.Markup;

                return;
            }

            // Flat mode: cost still scales with units but ChargeTotal is the rate value once, so 3
            // units at 50 still charge 50.
            if (rateType.ChargeTotalByAmount)
            {
                transaction.Cost = rate.Cost;
                transaction.Charge = rate.Value;
                transaction.CostTotal = transaction.Units * rate.Cost;
                transaction.ChargeTotal = 1m * rate.Value;
                transaction.Markup = 0;

                return;
            }

            transaction.Cost = rate.Cost;
            transaction.Charge = rate.Value;
            transaction.CostTotal = transaction.Units * rate.Cost;
            transaction.ChargeTotal = transaction.Units * rate.Value;
            transaction.Markup = 0;
        }
    }

}
