/*
 * Declares one Process call that maps prorata lines and a total value to lines; autoBalanceLine
 * defaults to false.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProrataCalculatorService
	{
		List<ProrataLine> Process(List<ProrataLine> lines, decimal totalValue, bool autoBalanceLine = false);
	}
}
