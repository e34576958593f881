/*
 * A staff member built on PersonnelBase, adding login, organisation, reporting line, contact type,
 * rates, security level, business address, cost and tag fields. Two display properties are
 * derived: ContactTypeName maps ContactTypeId to a localized label, and FullName chooses the best
 * available name through a fixed fallback order. ReportsToName reads its value from the ReportTo
 * navigation. The constructor makes BusinessAddress non-null and Tags an empty string.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using static Bralario.Infrastructure.WellKnownConstants;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class Staff : PersonnelBase
    {
        /// <summary>
        /// The backing field for ContactTypeName. It persists between reads, so its value carries
        /// over when a later id does not match.
        /// </summary>
        string _contactTypeName;
        public Staff()
        {
            // This gives callers a non-null address to fill without a null check.
            BusinessAddress = new Address();
            Tags = "";
        }
        public string Name { get; set; }
        public string UserName { get; set; }
        public long OrganisationId { get; set; }
        public string ProfileFirstName { get; set; }
        public string ProfileLastName { get; set; }

        public bool IsAdmin { get; set; }
        public bool IsOwner { get; set; }

        [Display(Name = "ReportsTo", ResourceType = typeof(Bralario.L10n.Strings))]
        public long? ReportsToId { get; set; }

        public long ContactTypeId { get; set; }       //See ContactTypeEnum for actual model

        /// <summary>
        /// Casts ContactTypeId to ContactTypeEnum and picks the localized label for Employee,
        /// Contractor or Volunteer. Any other id leaves the field unchanged, so the read returns
        /// whatever was last stored. That is null on a fresh instance, or the earlier label if, for
        /// example, the id was Employee at one read and later set to an unlisted value.
        /// </summary>
        public string ContactTypeName
        {
            get
            {
                ContactTypeEnum contactTypeId = (ContactTypeEnum)this.ContactTypeId;
                switch (contactTypeId)
                {
                    case ContactTypeEnum.Employee:
                        _contactTypeName = L10n.Strings.Employee;
                        break;
                    case ContactTypeEnum.Contractor:
                        _contactTypeName = L10n.Strings.Contractor;
                        break;
                    case ContactTypeEnum.Volunteer:
                        _contactTypeName = L10n.Strings.Volunteer;
                        break;
                    default:
                        break;
                }

                return _contactTypeName;
            }
        }

        public string RatesString { get; set; }
        public string DefaultRateName { get; set; }
        /// <summary>
        /// A virtual list of rate ids with no initializer, so it is null until assigned;
        /// PrimaryRateId is a separate value.
        /// </summary>
        public virtual System.Collections.Generic.IList<long> RateIds { get; set; }
        public long PrimaryRateId { get; set; }


        [Display(Name = "SecurityAccessLevel", ResourceType = typeof(Bralario.L10n.Strings))]
        public long SecurityLevelId { get; set; }

        public string SecurityLevelName { get; set; }
        public long BaseAccessLevel { get; set; }

        public virtual Address BusinessAddress { get; set; }
        public bool UseBusinessAddress { get; set; }

        /// <summary>
        /// Returns an empty string when no ReportTo is loaded, otherwise that staff member's
        /// FullName. It does not look at ReportsToId.
        /// </summary>
        public string ReportsToName
        {
            get { return ReportTo == null ? string.Empty : ReportTo.FullName; }
        }
        /// <summary>
        /// Validation accepts any value from 0 up, inclusive.
        /// </summary>
        [Required]
        [Display(Name = "CostPerHour", ResourceType = typeof(Bralario.L10n.Strings))]
        [Range(0, Double.MaxValue, ErrorMessage = "Must be greater that 0.")]
        public double CostPerHour { get; set; }

        [Display(Name = "RemunerationType", ResourceType = typeof(Bralario.L10n.Strings))]
        public long RemunerationTypeId { get; set; }

        [Display(Name = "Tags")]
        public string Tags { get; set; }

        public virtual Staff ReportTo { get; set; }

        public bool IsPrimaryForOrganisationGroup { get; set; }

        /// <summary>
        /// The fallback order is: first and last name, then profile first and last name, then
        /// UserName, then Email. Each pair joins its two parts with one space, so a FirstName with
        /// a null LastName gives the first name followed by a trailing space.
        /// </summary>
        public override string FullName
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(FirstName) || !String.IsNullOrWhiteSpace(LastName))
                {
                    return FirstName + " " + LastName;
                }


                // This check uses IsNullOrEmpty, not IsNullOrWhiteSpace, so profile names made
                // only of spaces still win here.
                if (!String.IsNullOrEmpty(ProfileFirstName) || !String.IsNullOrEmpty(ProfileLastName))
                {
                    return ProfileFirstName + " " + ProfileLastName;
                }

                // A UserName equal to the literal "||NOPROFILE" is skipped, and the result falls
                // through to Email.
                if (!String.IsNullOrWhiteSpace(UserName) && UserName != "||NOPROFILE")
                {
                    return UserName;
                }

                return Email;
            }
        }
    }
}
