/*
 * Legacy overtime entry with a name, decimal Rate and Cost, and an active flag. Its constructor
 * only chains to the base.
 */
namespace Bralario.Models.Admin.Legacy
{
    public class Overtime : BaseLegacyModel
    {
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public decimal Cost { get; set; }
        public bool IsActive { get; set; }

        public Overtime() : base() {}
    }
}
