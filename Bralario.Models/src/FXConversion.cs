/*
 * Records a dated Rate between a From and a To code, under the NoOrganisationID base.
 */
using System;

namespace Bralario.Models
{
    public class FXConversion: NoOrganisationID
    {
		public long Id { get; set; }
		public string From { get; set; }
		public string To { get; set; }
		public DateTime Date { get; set; }
		public decimal Rate { get; set; }
	}
}
