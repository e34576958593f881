using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Provides split and prorata calculations.
    /// </summary>
    public interface IProrateCalculatorProvider
    {
        /// <summary>
        /// Process currency calculations.
        /// </summary>
        /// <param name="lines">The lines to process.</param>
        /// <param name="totalValue">The total value to split against.</param>
        /// <param name="autoBalanceLine">Indicates whether the lines should be autobalnced.</param>
        /// <returns>List of prorate lines.</returns>
        List<ProrataLine> Process(List<ProrataLine> lines, decimal totalValue, bool autoBalanceLine = false);
    }
}
