/*
 * Billing currency contract with an onboarding step, full and paged listing, lookup by id or of
 * the default, and update; GetById accepts a nullable id.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IBillingCurrencyRepository
    {
        void Onboard();

        List<BillingCurrency> GetAll();

        IPagingList<BillingCurrency> GetPaged(FilterCriteria criteria);

        BillingCurrency GetById(long? id);

        BillingCurrency GetDefault();

        BillingCurrency Update(BillingCurrency billingCurrency);
    }
}
