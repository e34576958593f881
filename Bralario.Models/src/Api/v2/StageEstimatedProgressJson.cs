/*
 * Pairs a stage id with its estimated progress percentage.
 */
namespace Bralario.Models.Api.v2
{
    public class StageEstimatedProgressJson
    {
        public long StageId { get; set; }
        public decimal EstimatedProgressPercentage { get; set; }
    }
}
