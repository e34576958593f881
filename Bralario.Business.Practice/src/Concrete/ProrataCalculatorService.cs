/*
 * Passes prorata calculations straight to an injected IProrateCalculatorProvider; the service
 * holds no state beyond that provider and does no calculating itself.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Common;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using WKC = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    public class ProrataCalculatorService : IProrataCalculatorService
    {
        private IProrateCalculatorProvider prorateCalculatorProvider;
 
        public ProrataCalculatorService(IProrateCalculatorProvider prorateCalculatorProvider)
        {
            this.prorateCalculatorProvider = prorateCalculatorProvider;
        }

        /// <summary>
        /// Returns the provider's result for the lines, total and autoBalanceLine flag, which
        /// defaults to false.
        /// </summary>
        public List<ProrataLine> Process( List<ProrataLine> lines, decimal totalValue, bool autoBalanceLine = false)
        { 
			return prorateCalculatorProvider.Process( lines,  totalValue,  autoBalanceLine);
        }
    }
}
