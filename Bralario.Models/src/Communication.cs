/*
 * Entity Framework record of a project communication, scoped by organisation and project. It can
 * own recipients, conversations and child communications. Three constructors cover a bare
 * instance, one bound to an organisation and project, and a draft derived from an existing
 * communication. Each constructor starts the three collections empty, so callers can add to them
 * without null checks. Two unmapped computed properties format recipient names and the inbound or
 * outbound direction for display, while attributes fix column lengths and composite index
 * positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models
{
    public class Communication : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Leaves OrganisationId, ProjectId and IsActive at their defaults (0, 0 and false) and
        /// Status null.
        /// </summary>
        public Communication()
        {
            ChildCommunications = new List<Communication>();
            Conversations = new HashSet<CommunicationConversation>();
            Recipients = new HashSet<CommunicationRecipient>();
        }

        /// <summary>
        /// Unlike the copy constructor, this leaves IsActive false and Status null.
        /// </summary>
        public Communication(long organisationId, long projectId)
        {
            OrganisationId = organisationId;
            ProjectId = projectId;
            ChildCommunications = new List<Communication>();
            Conversations = new HashSet<CommunicationConversation>();
            Recipients = new HashSet<CommunicationRecipient>();
        }


        /// <summary>
        /// Builds a draft from parentEntity. It links back through ParentCommunicationId, reverses
        /// IsInbound, forces Status to Draft and IsActive to true, and copies content, dates,
        /// category and ordering. Id, Number, NumberingId, Tags, the response dates and the audit
        /// fields are not copied and keep their defaults. parentEntity.Id is copied as is, so a
        /// parent not yet saved gives ParentCommunicationId 0. parentEntity and its Recipients
        /// collection must be non-null, because both are dereferenced.
        /// </summary>
        public Communication(Communication parentEntity)
        {
            OrganisationId = parentEntity.OrganisationId;
            ProjectId = parentEntity.ProjectId;
            ParentCommunicationId = parentEntity.Id;
            IsActive = true;
            IssuedDate = parentEntity.IssuedDate;
            ResponseRequiredByDate = parentEntity.ResponseRequiredByDate;
            CommunicationCategoryId = parentEntity.CommunicationCategoryId;
            CommunicationOrder = parentEntity.CommunicationOrder;
            ContractId = parentEntity.ContractId;
            FileCount = parentEntity.FileCount;
            FromContactId = parentEntity.FromContactId;
            IsInbound = !parentEntity.IsInbound;
            Subject = parentEntity.Subject;
            Text = parentEntity.Text;
            Response = parentEntity.Response;
            ReferenceNumber = parentEntity.ReferenceNumber;
            StageId = parentEntity.StageId;
            Status = "Draft";

            ChildCommunications = new List<Communication>();
            Conversations = new HashSet<CommunicationConversation>();
            Recipients = new HashSet<CommunicationRecipient>();

            // Copies recipients by ContactId only, into new CommunicationRecipient objects rather
            // than the parent's instances. ToList snapshots the parent's collection before the
            // loop adds to this one.
            if (parentEntity.Recipients.Count > 0)
            {
                parentEntity.Recipients.ToList().ForEach(rec =>
                {
                    Recipients.Add(new CommunicationRecipient { ContactId = rec.ContactId });
                });
            }
        }

        /// <summary>
        /// Identity key; it is also the third column of the non-unique composite index Index1,
        /// after OrganisationId and ProjectId.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity), Index("Index1", IsUnique = false, Order = 3)]
        public long Id { get; set; }

        #region Database Fields
        [Index("Index1", IsUnique = false, Order = 1)]
        public override long OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }

        [Index("Index1", IsUnique = false, Order = 2)]
        public long ProjectId { get; set; }
        public virtual Project Project { get; set; }

        public long? StageId { get; set; }
        public long CommunicationCategoryId { get; set; }
        public long FromContactId { get; set; }
        /// <summary>
        /// Null for a top-level communication. The copy constructor sets it to the parent's Id, and
        /// it is mapped to ParentCommunication below.
        /// </summary>
        public long? ParentCommunicationId { get; set; }
        public long NumberingId { get; set; }

        public long? ContractId { get; set; }

        /// <summary>
        /// The copy constructor inverts this, so a parent and a child created from it point in
        /// opposite directions.
        /// </summary>
        public bool IsInbound { get; set; }

        /// <summary>
        /// Limited to 20 characters; the copy constructor writes Draft here.
        /// </summary>
        [MaxLength(20)]
        public string Status { get; set; }

        [MaxLength(100)]
        public string ReferenceNumber { get; set; }

        [MaxLength(500)]
        public string Subject { get; set; }

        public string Text { get; set; }

        public string Response { get; set; }

        public DateTime IssuedDate { get; set; }

        public DateTime? ResponseRequiredByDate { get; set; }

        public DateTime? InitialResponseDate { get; set; }

        public DateTime? LatestResponseDate { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public int CommunicationOrder { get; set; }

        #endregion

        [ForeignKey("StageId")]
        public virtual Stage Stage { get; set; }

        [ForeignKey("FromContactId")]
        public virtual Contact FromContact { get; set; }

        [ForeignKey("ParentCommunicationId")]
        public virtual Communication ParentCommunication { get; set; }

        [ForeignKey("CommunicationCategoryId")]
        public virtual CommunicationCategory CommunicationCategory { get; set; }

        public virtual ICollection<CommunicationRecipient> Recipients { get; set; }

        public virtual ICollection<CommunicationConversation> Conversations { get; set; }

        public virtual ICollection<Communication> ChildCommunications { get; set; }


        /// <summary>
        /// Not stored. Joins each recipient's Contact.Name with commas and no spaces: names Alpha
        /// and Beta give "Alpha,Beta". Returns null, not an empty string, when Recipients is null
        /// or empty. Every recipient's Contact must be loaded or reachable by lazy loading, because
        /// it is dereferenced.
        /// </summary>
        [NotMapped]
        public virtual string RecipientsDisplay
        {
            get
            {
                if (this.Recipients != null && this.Recipients.Count > 0)
                {
                    IEnumerable<string> contacts;

                    contacts = this.Recipients.Select(a => a.Contact.Name);
                    return string.Join(",", contacts);
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Not stored; picks the localized Inbound or Outbound string from Strings according to
        /// IsInbound.
        /// </summary>
        [NotMapped]
        public virtual string Direction
        {
            get
            {
                return IsInbound ? Strings.Inbound : Strings.Outbound;
            }
        }

        /// <summary>
        /// StringLength drives validation with a localized message, while MaxLength sizes the
        /// column; both cap the value at 50 characters. The value is indexed at position 3 of
        /// IX_Communication_1.
        /// </summary>
        [StringLength(50, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(50), Index("IX_Communication_1", IsUnique = false, Order = 3)]
        public string Number { get; set; }

        /// <summary>
        /// Copied from the parent by the copy constructor; nothing here recomputes it from files.
        /// </summary>
        public int FileCount { get; set; }

        public string Tags { get; set; }

    }
}
