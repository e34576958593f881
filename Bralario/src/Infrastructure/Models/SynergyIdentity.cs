/*
 * Holds a user's profile, regional and list preferences, and login details, and derives names, a
 * date format and local dates from them. Names fall back from full name to first name to user
 * name. Local dates go through the AsLocalTime extension with TimezoneId, and WorkerRoleUser
 * builds a fixed preset identity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Security;
using Bralario.L10n;

namespace Bralario.Infrastructure.Models
{
    public class SynergyIdentity : ILocalDateTimeConverter
    {
        #region Constructors

        /// <summary>
        /// Phones and Address start as empty objects, not null, so their members can be set
        /// directly; ImageOption starts at 0 although it is nullable.
        /// </summary>
        public SynergyIdentity()
        {
            Phones = new Phones();
            Address = new Address();
            ImageOption = 0;
        }

        /// <summary>
        /// Returns a new instance on each call with ProfileId 0, culture en-US and a fixed time
        /// zone, so DateFormat gives MM/dd/yyyy. UserId and LoginProvider are left null.
        /// </summary>
        public static SynergyIdentity WorkerRoleUser()
        {
            return new SynergyIdentity
            {
                CultureId = "en-US",
                Email = "developer@company.example",
                FirstName = "App",
                LastName = "Developer",
                ProfileId = 0,
                TimezoneId = "AUS Eastern Standard Time",
                UserName = "appdeveloper"
            };
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Capped at 50 characters; drives DisplayName and FullName.
        /// </summary>
        [Display(Name = "First name")]
        [StringLength(50, ErrorMessage = "The {0} must be at least {2} characters long.")]
        public string FirstName { get; set; }

        [StringLength(50, ErrorMessage = "The {0} must be at least {2} characters long.")]
        [Display(Name = "Last name")]
        public string LastName { get; set; }

        [Display(Name = "Description")]
        public string Description { get; set; }

        public Phones Phones { get; set; }

        public Address Address { get; set; }

        public long ProfileId { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// DataType.Url is only a display and editor hint; it adds no format check.
        /// </summary>
        [Display(Name = "Website", ResourceType = typeof(Strings))]
        [DataType(DataType.Url)]
        public string Website { get; set; }

        /// <summary>
        /// Used by UserCurrentDate and ToLocalTime, so changing it shifts every derived local date.
        /// </summary>
        [Display(Name = "Timezone")]
        public string TimezoneId { get; set; }

        /// <summary>
        /// AKA User Display Language, but keeping code field name for backwards compatbility
        /// </summary>
        [Display(Name = "DisplayLanguage", ResourceType = typeof(Strings))]
        // en-AU, en-NZ, en-GB, en-US
        public string CultureId { get; set; }

        public int? ImageOption { get; set; }

        /// <summary>
        /// For displaying in grids (first name is empty for clients with no staff member)
        /// </summary>
        public string DisplayName
        {
            get
            {
                // A whitespace-only FirstName counts as missing, and UserName is returned instead,
                // which may itself be null.
                if (String.IsNullOrWhiteSpace(FirstName))
                {
                    return UserName;
                }
                else
                {
                    return FirstName;
                }
            }
        }

        public string FullName
        {
            get
            {
                // Joins the names with one space only when both are non-blank, and otherwise
                // defers to DisplayName. FirstName "A" with LastName "B" gives "A B"; "A" with a
                // blank LastName gives "A".
                if (string.IsNullOrWhiteSpace(FirstName) == false && string.IsNullOrWhiteSpace(LastName) == false)
                {
                    return FirstName + " " + LastName;
                }
                else
                {
                    return DisplayName;
                }
            }
        }

        public DateTime UserCurrentDate
        {
            get
            {
                // Converts the current UTC time into the user's zone before taking the date, so
                // near midnight the result can differ by a day from the UTC date.
                return DateTime.UtcNow.AsLocalTime(TimezoneId).Date;
            }
        }

        public int UserToday
        {
            get
            {
                // The integer form of the user's date via DateToInt; the extra .Date changes
                // nothing because UserCurrentDate is already at midnight.
                return UserCurrentDate.Date.DateToInt();
            }
        }

        #endregion Properties

        #region Logic

        public DateTime ToLocalTime(DateTime dateTime)
        {
            // The same zone conversion as UserCurrentDate, applied to any given time.
            return dateTime.AsLocalTime(TimezoneId);
        }

        #endregion Logic

        #region Azure Logic

        public bool IsMSFTADLogin()
        {
            // True only when LoginProvider is non-empty and, lower-cased with the current culture,
            // contains AD_LOGIN_PROVIDER. A null LoginProvider returns false before ToLower is
            // reached.
            return !string.IsNullOrEmpty(LoginProvider) && LoginProvider.ToLower().Contains(WellKnownConstants.AD_LOGIN_PROVIDER);
        }

        #endregion Azure Logic

        public string LastAccessSlug { get; set; }
        public DateTime? LastAccessDate { get; set; }

        public bool UseCent { get; set; }

        public bool UseFloatTime { get; set; }

        /// <summary>
        /// Only en-US gets the month-first MM/dd/yyyy. en-AU, en-NZ, en-GB, any other value and
        /// null all get dd/MM/yyyy, and matching is case-sensitive, so "en-us" is day-first.
        /// </summary>
        public string DateFormat
        {
            get
            {
                if (CultureId == "en-AU")
                {
                    return "dd/MM/yyyy";
                }
                else if (CultureId == "en-NZ")
                {
                    return "dd/MM/yyyy";
                }
                else if (CultureId == "en-US")
                {
                    return "MM/dd/yyyy";
                }
                else if (CultureId == "en-GB")
                {
                    return "dd/MM/yyyy";
                }
                return "dd/MM/yyyy";
            }
        }

        public int? PageSize { get; set; }
        public string DocumentViewName { get; set; }
        public string OrderByField { get; set; }
        public bool OrderByFieldAscending { get; set; }

        public string ImageGalleryViewName { get; set; }
        public string ImageGalleryOrderByField { get; set; }
        public bool ImageGalleryOrderByFieldAscending { get; set; }
        public string Salt { get; set; }

        //Azure AAD Login fields
        public string LoginProvider { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue until set.
        /// </summary>
        public DateTime CookieCreationTime { get; set; }
        public DateTime? MustResignAgreementByDate { get; set; }

        public DateTime? LastTimeMessageShown { get; set; }

        public bool XeroReferral { get; set; }
        public string XeroReferral_XeroUserId { get; set; }

        public bool Valid { get; set; }
    }
}
