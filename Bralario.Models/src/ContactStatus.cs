using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ContactStatus : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// New statuses allow every action, count their contacts as active, and are not the
        /// default.
        /// </summary>
        public ContactStatus()
        {
            this.IsActive = true;
            this.AllowNewBills = true;
            this.AllowNewProjects = true;
            this.AllowNewTimesheets = true;
            this.AllowNewInvoices = true;
            this.ContactIsActive = true;
            this.IsDefault = false;
        }

        /// <summary>
        /// Id follows OrganisationId in the index for per-organisation lookups.
        /// </summary>
        [Key]
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.Identity)]
        [Index("IX_ContactStatus_1", Order = 2)]
        public long Id { get; set; }

        /// <summary>
        /// organisation id
        /// </summary>
        [Index("IX_ContactStatus_1", Order = 1)]
        public override long OrganisationId { get; set; }
        /// <summary>
        /// related organisation
        /// </summary>
        public virtual Organisation Organisation { get; set; }

        [Display(Name = "Name", ResourceType = typeof(L10n.Strings))]
        [MaxLength(100)]
        public string Name { get; set; }

        /// <summary>
        /// Each Allow flag gates creation of that kind of record for contacts in this status.
        /// </summary>
        public bool AllowNewProjects { get; set; }
        public bool AllowNewTimesheets { get; set; }
        public bool AllowNewInvoices { get; set; }
        public bool AllowNewBills { get; set; }
        
        /// <summary>
        /// NOTE DO NOT AMEND - denotes status for which contact is considered to be active
        /// </summary>
        public bool ContactIsActive { get; set; }
        
        /// <summary>
        /// IsDefault marks the status given to new contacts. Nothing here keeps it to one per
        /// organisation.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// IsActive refers to the status itself, not to the contact, unlike ContactIsActive.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// user name of creator
        /// </summary>
        [MaxLength(100)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// date of creation
        /// </summary>
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// user name of updater
        /// </summary>
        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        /// <summary>
        /// date of update
        /// </summary>
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// related Contacts
        /// </summary>
        public virtual ICollection<Contact> Contacts { get; set; }
    }
}
