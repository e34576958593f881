/*
 * Recipient side of the transmittal summary. One row extends the shared base with role, contact,
 * organisation name, status and delivery methods. JSON-facing classes describe a recipient with
 * its delivery cells, latest delivery and last update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class TransmittalSummaryRecipients : TransmittalSummaryBase
    {
        public string Role { get; set; }
        public long ContactId { get; set; }
        public ProjectContact ProjectContact { get; set; }
        public string OrganisationName { get; set; }
        public long TransmittalStatusId { get; set; }
        public ICollection<TransmittalDeliveryMethod> DeliveryMethods { get; set; }
    }

    public class TransmittalSummaryRecipientsJson
    {
        public string roleName { get; set; }
        public string contactName { get; set; }
        public List<TransmittalSummaryDeliveryMethod> deliveryMethod { get; set; }
        /// <summary>
        /// Held apart from the deliveryMethod list; this class does not choose it.
        /// </summary>
        public TransmittalSummaryDeliveryMethod latestDelivery { get; set; }
        public LastUpdatedDetail lastUpdate { get; set; }
    }

    public class LastUpdatedDetail
    {
        public long transmittalId { get; set; }
        public DateTime date { get; set; }
    }

    /// <summary>
    /// One display cell per delivery, holding text, colour and tooltip, tied to a transmittal and
    /// its status id.
    /// </summary>
    public class TransmittalSummaryDeliveryMethod
    {
        public long transmittalId { get; set; }
        public string cellText { get; set; }
        public string color { get; set; }
        public long transmittalStatusId { get; set; }
        public string toolTipText { get; set; }
    }
}
