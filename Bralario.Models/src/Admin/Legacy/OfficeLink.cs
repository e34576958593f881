/*
 * Legacy link between an office and a parent record, with a numeric LinkType and an IsPrimary
 * flag.
 */
namespace Bralario.Models.Admin.Legacy
{
    public class OfficeLink : BaseLegacyModel
    {
        public long LinkType { get; set; }
        public long OfficeId { get; set; }
        public long ParentId { get; set; }
        public bool IsPrimary { get; set; }
    }
}
