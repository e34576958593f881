/*
 * Abstract base for a work-breakdown row that can be a phase, stage, milestone or task, told apart
 * by RecordTypeId alone. Mode and IsStage are both derived from that one field, so changing
 * RecordTypeId changes both.
 */
using Bralario.Models.Common.Interface;
using Bralario.L10n;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public abstract class BaseWbsItem : BasePracticeModelWithOrganisationId
    {
        
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long RelationId { get; set; }
        public long Sort { get; set; }
        public long ParentSort { get; set; }

        [Display(Name = nameof(Strings.Name), ResourceType = typeof(Strings))]
        [Required]
        public string Name { get; set; }
        public long RecordTypeId { get; set; }
        /// <summary>
        /// Maps RecordTypeId to a lowercase kind by comparing it with the RecordType values in
        /// turn. For example, an id equal to (long)RecordType.Milestone yields "milestone", and an
        /// id that matches none of the four yields null.
        /// </summary>
        public string Mode { 
            get  
            {
                if (RecordTypeId == (long)RecordType.Phase)
                {
                    return "phase";
                }
                else if (RecordTypeId == (long)RecordType.Activity)                
                {
                    // An Activity record is reported as "stage", not "activity", which keeps Mode
                    // consistent with IsStage below.
                    return "stage";
                }                
                else if (RecordTypeId == (long)RecordType.Milestone)
                {
                    return "milestone";
                }                
                else if (RecordTypeId == (long)RecordType.Task)
                {
                    return "task";
                }
                else
                {
                    return null;
                }
            } 
        }
        public string Color { get; set; }

        public bool IsStage => RecordTypeId == (long)RecordType.Activity;
        public bool IsActive { get; set; }
    }
}
