/*
 * Carries a request to move a project to a new status, with reason code, comment, a write-off date
 * kept as text and the affected stage ids.
 */
using Bralario.Infrastructure;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    public class ProjectStatusChangeValues
    {
        public long ProjectId { get; set; }

        public long NewStatusId { get; set; }

        public long ReasonCodeId { get; set; }

        public string ReasonComment { get; set; }

        public string WriteOffDateString { get; set; }

        public List<long> StageIds { get; set; }        
    }
}
