/*
 * Plain data holder with two string phone fields and no behavior.
 */
namespace Bralario.Models
{
    public class PhonesDTO
    {
        public string Phone { get; set; }
        public string Mobile { get; set; }
    }
}
