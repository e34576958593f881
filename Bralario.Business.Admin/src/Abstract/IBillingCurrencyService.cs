/*
 * Contract for billing currencies: a filtered, paged listing, lookup by id, and an update that
 * returns a currency.
 */
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Admin.Abstract
{
    public interface IBillingCurrencyService
    {
        IPagingList<BillingCurrency> GetPaged(FilterCriteria criteria);

        BillingCurrency GetById(long id);

        BillingCurrency Update(BillingCurrency billingCurrency);
    }
}
