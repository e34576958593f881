/*
 * Input checked before a report schedule is created: the report, its format text, contact and team
 * recipient ids, and the email body.
 */
using System.Collections.Generic;

namespace Bralario.Models.Reports
{
    public class ReportScheduleCreateValidationRequest
    {
        public List<long> RecipientContactIds { get; set; }
        public List<long> RecipientTeamIds { get; set; }
        public long ReportId { get; set; }
        public string ReportFormat { get; set; }
        public string EmailBodyMessage { get; set; }
    }
}
