namespace Bralario.Models
{
    /// <summary>
    /// The total value of a set of transactions on one stage.
    /// </summary>
    public class StageValueTotal
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public decimal ValueTotal { get; set; }
    }
}
