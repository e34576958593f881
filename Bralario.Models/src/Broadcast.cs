/*
 * Form model for a message with a target, an optional link, a template id and a status id;
 * Template and Status are read-only text derived from those ids.
 */
using Bralario.Infrastructure.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class Broadcast
    {
        [Display(Name = "Target")]
        public Int64 TargetId { get; set; }
        [Required()]
        public String Message { get; set; }
        [DataType(DataType.Url)]
        public String Link { get; set; }
        [Display(Name = "Type")]
        public Int64 TemplateId { get; set; }
        /// <summary>
        /// Casts the id to TimelineTemplate; an id without a named member prints as its number.
        /// </summary>
        public String Template { get { return ((TimelineTemplate)TemplateId).ToString(); } }
        [Display(Name = "Status")]
        public Int64 StatusId { get; set; }
        public String Status { get { return NotificationStatus.Text(StatusId); } }
    }
}
