using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// RateType repository contract.
    /// </summary>
    public interface IRateTypeRepository
    {
        /// <summary>
        /// Returns every rate type. No organisation id is taken, so the list is the same for all
        /// organisations.
        /// </summary>
        List<RateType> GetAll();
        
        /// <summary>
        ///  Returns a single rate type based on given id
        /// </summary>
        /// <param name="id">The id of the rate type.</param>
        /// <returns>RateType.</returns>
        RateType GetById(long id);

        /// <summary>
        /// Returns the default Rate type (Staff).
        /// </summary>
        /// <returns>RateType.</returns>
        RateType GetDefault();
    }
}
