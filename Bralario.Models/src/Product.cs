/*
 * Minimal product record: id, name and whether it is a trial.
 */
namespace Bralario.Models
{
    public class Product
    {
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public bool IsTrial { get; set; }
    }
}
