/*
 * Entity Framework user entity that extends ASP.NET Identity's IdentityUser with profile details,
 * display preferences, dismissal flags, notification settings, audit fields and a salt that
 * AccessToken compares against token claims. Two unmapped properties derive a time zone and the
 * user's local time on each read without being stored. SynergyUserModel is a smaller shape holding
 * an id, a name, an admin flag and login models.
 */
namespace Bralario.Identity.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Microsoft.AspNet.Identity.EntityFramework;
    using Bralario.Identity.Concrete;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Models;

    public class SynergyUser : IdentityUser
    {
        #region Construction

        /// <summary>
        /// DefaultValue only describes a default and does not set the property, so the constructor
        /// sets both notification flags to true and creates Phones and Address so that they are not
        /// null on a new instance.
        /// </summary>
        public SynergyUser()
        {
            this.Phones = new Phones();
            this.Address = new Address();
            this.SendImmediateNotificationEmail = true;
            this.SendDailyNotificationEmail = true;
        }

        #endregion Construction

        #region Properties
        /// <summary>
        /// Assigned by the database on insert, so it reads zero until the entity is saved.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long ProfileId { get; set; }

        [MaxLength(200)]
        public string FirstName { get; set; }

        [MaxLength(200)]
        public string LastName { get; set; }

        [MaxLength(400)] public string Description { get; set; }

        public Phones Phones { get; set; }

        public Address Address { get; set; }

        [MaxLength(200)]
        public string TimeZoneId { get; set; }

        [MaxLength(200)]
        public string CultureId { get; set; }

        [MaxLength(200)]
        public string Website { get; set; }

        public bool Valid { get; set; }

        public int? ImageOption { get; set; }

        [MaxLength(100)]
        public string LastAccessSlug { get; set; }

        public DateTime? LastAccessDate { get; set; }

        public bool UseCent { get; set; }

        public bool UseFloatTime { get; set; }

        public int? PageSize { get; set; }

        [MaxLength(100)]
        public string DocumentViewName { get; set; }

        [MaxLength(100)]
        public string OrderByField { get; set; }

        public bool OrderByFieldAscending { get; set; }

        [MaxLength(100)]
        public string ImageGalleryViewName { get; set; }

        public string ImageGalleryOrderByField { get; set; }

        public bool ImageGalleryOrderByFieldAscending { get; set; }

        /// <summary>
        /// AccessToken copies this into issued tokens and rejects any token whose salt differs, so
        /// changing it invalidates earlier tokens; null counts as empty.
        /// </summary>
        [MaxLength(100)]
        public string Salt { get; set; }

        [MaxLength(100)]
        public string NoticeAnnouncementId { get; set; }

        [MaxLength(100)]
        public string NewStuffAnnouncementId { get; set; }

        [MaxLength(100)]
        public string AlertAnnouncementId { get; set; }

        public int? Notifications { get; set; }

        public bool WbsEditHeaderMessageDismissed { get; set; }

        public bool WbsVideoDismissed { get; set; }

        [MaxLength(100)]
        public string InvoiceDocumentViewName { get; set; }

        [MaxLength(100)]
        public string InvoiceDocumentOrderByField { get; set; }

        public bool InvoiceDocumentOrderByFieldAscending { get; set; }

        public bool PortalWelcomeMessageDismissed { get; set; }

        public long? TimerDailyStopTime { get; set; }

        public bool DocumentTemplateVideoDismissed { get; set; }

        public bool ReportVideoDismissed { get; set; }

        public bool ProfileTermsAccepted { get; set; }
        public DateTime? ProfileTermsAcceptedDate { get; set; }

        [DefaultValue(true)]
        public bool SendImmediateNotificationEmail { get; set; }
        [DefaultValue(true)]
        public bool SendDailyNotificationEmail { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Falls back to a fixed zone id when TimeZoneId is null or empty; a profile with no zone
        /// set yields AUS Eastern Standard Time.
        /// </summary>
        [NotMapped]
        public string GetTimezoneOrDefault
        {
            get
            {
                string timezoneDefault = "AUS Eastern Standard Time";
                if (!string.IsNullOrEmpty(TimeZoneId))
                {
                    timezoneDefault = TimeZoneId;
                }

                return timezoneDefault;
            }
        }

        /// <summary>
        /// Recomputed on every read from the current UTC time and GetTimezoneOrDefault, so a zone
        /// is always supplied even when none is stored.
        /// </summary>
        [NotMapped]
        public DateTime UserNow => DateTime.UtcNow.AsLocalTime(GetTimezoneOrDefault);

        #endregion Properties
    }

    public class SynergyUserModel
    {
        public string Id { get; set; }
        public string UserName { get; set; }

        public bool IsDefaultSystemAdmin { get; set; }

        public IEnumerable<SynergyLoginModel> Logins { get; set; }
    }
}
