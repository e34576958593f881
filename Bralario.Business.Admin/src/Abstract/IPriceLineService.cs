using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;


namespace Bralario.Business.Admin.Abstract
{
    /// <summary>
    /// IPriceLineService Interface 
    /// </summary>
    public interface IPriceLineService
    {
        /// <summary>
        /// Retrive all price lines
        /// </summary>
        IList<PriceLine> GetAllPriceLines();
        /// <summary>
        /// Create a price line
        /// </summary>
        /// <param name="priceLine"> PriceLine value</param>
        PriceLine Create(PriceLine priceLine);
        /// <summary>
        /// Delete a price line
        /// </summary>
        /// <param name="id"> PriceLine value</param>
        void Delete(long id);
        /// <summary>
        /// Get a price line
        /// </summary>
        /// <param name="id"> PriceLine value</param>
        PriceLine GetPriceLine(long id);
        /// <summary>
        /// Update a price line 
        /// </summary>
        /// <param name="priceLine"> PriceLine value</param>
        void Update(PriceLine priceLine);
        /// <summary>
        /// Copy a price line according to a given price line
        /// </summary>
        /// <param name="priceLine">The given price line copied from, can't be null</param>
        PriceLine Copy(PriceLine priceLine);
        /// <summary>
        /// Get a paginated list of price line summaries
        /// </summary>
        /// <param name="criteria">Price lines filter</param>
        IPagingList<PriceLineSummary> GetPagedPriceLines(PriceLineCriteria criteria);
        /// <summary>
        /// Get a price line summary according to a price line id 
        /// </summary>
        /// <param name="id">The given price line id</param>
        PriceLineSummary GetPriceLineSummary(long id);
    }
}
