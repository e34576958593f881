/*
 * Holds the options for exporting a project's planning view. It covers format, paper size, layout,
 * the components and view settings to include, the job-queue entry, the file name, the staff
 * member, the stage option and the culture.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Projects
{
    public class ProjectPlanningExportCriteria
    {
        public long ProjectId { get; set; }
        public string FileFormat { get; set; }
        public string PaperSize { get; set; }
        public string Layout { get; set; }
        public List<string> IncludeComponents { get; set; }
        public List<string> ViewSettings { get; set; }
        public long UserJobQueueId { get; set; }
        public string FileName { get; set; }
        public long StaffId { get; set; }
        public string SelectedStageOption { get; set; }
        public string CultureId { get; set; }
    }
}
