/*
 * Plain data holder with the same five fields as AgedDebtor, declared in a different order.
 */
namespace Bralario.Models
{
    public class AgedWip
    {
        public int total { get; set; }
        public string color { get; set; }
        public string range { get; set; }
        public decimal invoiceValueTotal { get; set; }
        public int colorKey { get; set; }



    }
}
