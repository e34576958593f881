/*
 * Describes an approval's required flag, numeric status, type name and parent record id.
 */
namespace Bralario.Models.Api.v3.Approvals
{
    public class ApprovalJson
    {
        public long Id { get; set; }

        public bool Required { get; set; }

        public long Status { get; set; }

        public string Type { get; set; }

        public long ParentId { get; set; }
    }
}
