/*
 * Transfer object for one tax rule: id, code and description.
 */
namespace Bralario.Models
{
    public class ConnectTaxRuleDTO
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
