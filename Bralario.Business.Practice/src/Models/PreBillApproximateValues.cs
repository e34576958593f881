using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// The work in progress a pre-bill balance would take, oldest first: LowWIP is what fits
    /// within the balance, HighWIP adds the entry that overshoots it. Markup and markdown are
    /// possible until the walk shows otherwise.
    /// </summary>
    public class PreBillApproximateValues
    {
        public PreBillApproximateValues()
        {
            WipTransactionIds = new List<long>();
            CanMarkup = true;
            CanMarkdown = true;
        }

        public decimal LowWIP { get; set; }
        public decimal HighWIP { get; set; }
        public List<long> WipTransactionIds { get; set; }
        public bool IsEqual { get; set; }
        public bool CanMarkup { get; set; }
        public bool CanMarkdown { get; set; }
    }
}
