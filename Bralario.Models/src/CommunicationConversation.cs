/*
 * Records one exchange within a communication: a sender contact and a responder contact, the
 * exchange text, attached documents, and whether this exchange is the final response.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class CommunicationConversation: TBDAddOrganisationID
    {

        #region Database Fields

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        public long CommunicationId { get; set; }

        public long SenderId { get; set; }
        public long ResponderId { get; set; }

        #endregion

        /// <summary>
        /// Sender and Responder both point at Contact, so the ForeignKey attributes tie each
        /// navigation to its own Id column.
        /// </summary>
        [ForeignKey("SenderId")]
        public virtual Contact Sender { get; set; }

        [ForeignKey("ResponderId")]
        public virtual Contact Responder { get; set; }

        [ForeignKey("CommunicationId")]
        public virtual Communication Communication { get; set; }

        public string ConversationText { get; set; }

        /// <summary>
        /// Not initialised here, so it stays null until it is set or loaded.
        /// </summary>
        public virtual List<CommunicationDocument> ConversationDocuments { get; set; }

        public bool IsFinalResponse { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

    }
}
