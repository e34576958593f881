/*
 * Pairs one period label with its decimal value.
 */
namespace Bralario.Models
{
    public class ContactHistoricalDatapoint
    {
        public string Period { get; set; }
        public decimal Value { get; set; }
    }
}
