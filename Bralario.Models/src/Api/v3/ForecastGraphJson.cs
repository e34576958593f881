/*
 * One forecast graph point keyed by a month label, holding revenue, practice cost and internal,
 * expenses and external revenue figures. The debugger shows the month and the revenue.
 */
using System.Diagnostics;

namespace Bralario.Models.Api.v3
{
	[DebuggerDisplay("{Month}, Revenue: {Revenue}")]
	public class ForecastGraphJson
	{
		public string Month { get; set; }

		public decimal Revenue { get; set; }

		public decimal PracticeCost { get; set; }

		public decimal InternalRevenue { get; set; }

		public decimal ExpensesRevenue { get; set; }

		public decimal ExternalRevenue { get; set; }
	}
}
