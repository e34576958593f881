/*
 * Carries the inputs for exporting a report: staff, job queue entry, result set, file type, name
 * and two override flags.
 */
namespace Bralario.Models
{
    public class ReportExportCriteria
    {
        public long StaffId { get; set; }
        public long UserJobQueueId { get; set; }
        public bool ForceActualCosts { get; set; }
        public bool ForceNoMerge { get; set; }
        public string ResultSet { get; set; }
        public string ExportFileType { get; set; }
        public string ReportName { get; set; }
    }
}
