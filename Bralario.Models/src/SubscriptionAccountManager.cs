/*
 * Links a subscription to a staff member as account manager until an expiry date, with create and
 * update stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class SubscriptionAccountManager : NoOrganisationID
    {
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        /// <summary>
        /// StaffId is nullable, so a row can exist with no staff member assigned.
        /// </summary>
        public long? StaffId { get; set; }
        public DateTime ExpiryDate { get; set; }


        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
