/*
 * Holds one communication for a project, with direction, dates, type, status, grouping and file
 * count, plus validation and display attributes for forms.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Bralario.Models;

namespace Bralario.Business.Practice.Models
{
    public class Communication
    {
        public string Id { get; set; }

        public bool IsInbound { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// DateTime is not nullable here, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        [Display( Name="Response Required By" )]
        public DateTime ResponseRequiredByDate { get; set; }

        public string Type { get; set; }
        
        /// <summary>
        /// Title and Body are the only properties marked Required.
        /// </summary>
        [Required]
        public string Title { get; set; }

        [ Required ]
        public string Body { get; set; }

        public string Status { get; set; }
        
        [Display( Name = "Show in Project Area" )]
        public bool ShowInProjectPortal { get; set; }

        public long ProjectId { get; set; }

        public string CommunicationGroupId { get; set; }
        
        public int FileCount { get; set; }
        
    }
}
