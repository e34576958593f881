/*
 * Plain data holder pairing a range label and colour with a count and invoice total.
 */
namespace Bralario.Models
{
    public class AgedDebtor
    {
        public string color { get; set; }
        public string range { get; set; }
        public int total { get; set; }
        public decimal invoiceValueTotal { get; set; }
        public int colorKey { get; set; }
    }
}
