/*
 * Contract for PriceLine records, with no method taking an organisation ID. It covers create,
 * read, update, delete and copy, a paged PriceLineSummary list, a uniqueness check by product and
 * country, and per product-and-currency active-line lookup and setting.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IPriceLineRepository
	{

		IList<PriceLine> GetAllPriceLines();

		PriceLine Create(PriceLine item);

		void Delete(long id);

		PriceLine GetPriceLine(long id);

		void Update(PriceLine priceLine);

		PriceLine Copy(PriceLine item);

		bool IsUnique(long productId, long countryId);

		void AddDefaultPriceLines();

		IPagingList<PriceLineSummary> GetPagedPriceLines(PriceLineCriteria criteria);

		PriceLineSummary GetPriceLineSummary(long id);

		void SetLatestToActive(long productId, long CurrencyId);

		PriceLine GetActivePriceLine(long productId, long billingCurrencyId);

	}
}
