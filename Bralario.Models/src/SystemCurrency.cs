/*
 * Describes one country's currency by name, code and symbol, with length caps of 255 for the names
 * and 10 for code and symbol.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models {
    public class SystemCurrency : NoOrganisationID {
        public long Id { get; set; }

        [MaxLength(255)]
        public string Country { get; set; }

        [MaxLength(255)]
        public string Currency { get; set; }

        [MaxLength(10)]
        public string Code { get; set; }

        [MaxLength(10)]
        public string Symbol { get; set; }
    }
}
