/*
 * Defines entity models for registered client applications and their grants. Application holds
 * keys, menu links, approval state and audit fields, plus two collections linking it to slugs.
 * AuthorizedApplication ties an application to a slug and a username, while
 * PreAuthorizedApplication ties it to a slug alone. MaxLength, Index and NotMapped attributes from
 * the data annotation namespaces shape the stored columns. Each grant row points back to its
 * Application through ApplicationId and a navigation property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Application
    {
        /// <summary>
        /// New applications default their type to "APP", which fits the 20-character limit on
        /// ApplicationType.
        /// </summary>
        public Application()
        {
            ApplicationType = "APP";
        }

        public long Id { get; set; }
        [MaxLength(200)]
        public string PrivateKey { get; set; }

        [MaxLength(200)]
        public string ApplicationKey { get; set; }

        [MaxLength(100)]
        public string CompanyName { get; set; }

        [MaxLength(100)]
        public string OwnerEmail { get; set; }

        [MaxLength(20)]
        public string ApplicationType { get; set; }

        [MaxLength(100)]
        public string ApplicationName { get; set; }

        [MaxLength(500)]
        public string Description { get; set; }

        [MaxLength(200)]
        public string CallbackUrl { get; set; }

        public bool IsPublic { get; set; }

        public bool IsActive { get; set; }

        public bool AutoConfirm { get; set; }
        public bool RequireAllEmailsVerified { get; set; }

        #region Menu bar properties
        /// <summary>
        /// Each Is...Link flag pairs with the 200-character link text after it; the model itself
        /// does not require a link when its flag is true.
        /// </summary>
        public bool IsInvoiceLink { get; set; }

        [MaxLength(200)]
        public string InvoiceLink { get; set; }

        public bool IsContactLink { get; set; }

        [MaxLength(200)]
        public string ContactLink { get; set; }

        public bool IsStaffLink { get; set; }

        [MaxLength(200)]
        public string StaffLink { get; set; }

        public bool IsProjectLink { get; set; }

        [MaxLength(200)]
        public string ProjectLink { get; set; }

        public bool IsReportLink { get; set; }

        [MaxLength(200)]
        public string ReportLink { get; set; }

        public bool IsPortalLink { get; set; }

        [MaxLength(200)]
        public string PortalLink { get; set; }
        #endregion

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<AuthorizedApplication> AuthorizedApplications { get; set; }

        public virtual ICollection<PreAuthorizedApplication> PreAuthorizedApplications { get; set; }

        /// <summary>
        /// NotMapped, so this flag is never stored and has to be set in memory by whatever code
        /// loads the application.
        /// </summary>
        [NotMapped]
        public bool IsSlugPreAuthorized { get; set; }

        public bool IsApproved { get; set; }
        public bool IsPendingApproval { get; set; }

        public string ApprovedBy { get; set; }
        public DateTime? ApprovalDate { get; set; }

        public byte[] LogoImage { get; set; }

        public string WebsiteUrl { get; set; }

        public bool AllowFreeTrial { get; set; }
    }

    public class AuthorizedApplication
    {
        public long Id { get; set; }

        /// <summary>
        /// Slug and Username are the first and second columns of the composite
        /// IX_AuthorizedApplications_1 index.
        /// </summary>
        [MaxLength(100)]
        [Index("IX_AuthorizedApplications_1", 1)]
        public string Slug { get; set; }

        [MaxLength(100)]
        [Index("IX_AuthorizedApplications_1", 2)]
        public string Username { get; set; }

        public long ApplicationId { get; set; }

        public Application Application { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }

    public class PreAuthorizedApplication
    {
        public long Id { get; set; }

        public long ApplicationId { get; set; }

        public Application Application { get; set; }

        /// <summary>
        /// Unlike in AuthorizedApplication, Slug here carries no index attribute.
        /// </summary>
        [MaxLength(100)]        
        public string Slug { get; set; }

        public bool IsActive { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }
    }
}
