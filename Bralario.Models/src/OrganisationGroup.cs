/*
 * Groups organisations under a named, audited entity with a price-break sort value, and picks out
 * the members that are currently live.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
namespace Bralario.Models
{
    using Infrastructure.Concrete;
    using L10n;

    public class OrganisationGroup : NoOrganisationID
    {
        public long Id { get; set; }

        [StringLength(100, ErrorMessageResourceName = "XYZCannotBeLongerThanABCCharacters", ErrorMessageResourceType = typeof(Strings))]
        [MaxLength(100)]
        public string Name { get; set; }

        [MaxLength(100)]
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }

        [MaxLength(100)]
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        public virtual ICollection<Organisation> Organisations { get; set; }

        public long PriceBreakSort { get; set; }

        /// <summary>
        /// Builds a new list of organisations that are active and whose subscription is active and
        /// not expired. Each member's Subscription is read, so it must be loaded and not null. A
        /// null Organisations collection makes Where throw.
        /// </summary>
        public IList<Organisation> ActiveOrganisations()
        {
            return Organisations.Where(org => org.IsActive && org.Subscription.IsActive && !org.Subscription.Expired).ToList();
        }

    }
}
