/*
 * Describes one query status: its id, description and whether approval is required.
 */
namespace Bralario.Models
{
    public class TransactionQueryStatus
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public bool IsApprovalRequired { get; set; }
    }
}
