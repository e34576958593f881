/*
 * Holds an Id and a SplitId with a list of stage resourcing summaries. The constructor starts the
 * list empty, so callers can add to it at once.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class AllocateTeambuilderJson
    {
        public AllocateTeambuilderJson()
        {
            StageResourcingSummaries = new List<StageResourcingSummaryJson>();
        }

        public long Id { get; set; }

        public long SplitId { get; set; }

        public List<StageResourcingSummaryJson> StageResourcingSummaries { get; set; }
    }
}
