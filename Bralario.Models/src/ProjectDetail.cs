/*
 * Gathers what is shown about one project: its identifying and descriptive fields, the owning
 * organisation's name, address and logo, shared documents, and when it was last viewed. Most
 * members are plain settable values. Only the two elapsed-time properties and OrgLogoUrl are
 * computed on read. Display attributes take their labels from the Strings resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;

namespace Bralario.Models
{
    public class ProjectDetail
    {
        public ProjectDetail()
        {
            // Both addresses start as new instances so their nested fields can be read or bound
            // without a null check.
            Address = new Address();
            OrgAddress = new Address();
        }

        [Display(Name = "SiteAddress", ResourceType = typeof(Strings))]
        public Address Address { get; set; }

        [Display(Name = "ClientRefNumber", ResourceType = typeof(Strings))]
        public string ClientRefNumber { get; set; }

        public long CurrencyId { get; set; }

        public IList<SharedDocument> Documents { get; set; }

        public long Id { get; set; }

        public string ImgContainer { get; set; }

        public string ImgPath { get; set; }

        public bool IsActive { get; set; }
        public DateTime? LastViewed { get; set; }

        /// <summary>
        /// Whole days between the current UTC time and LastViewed. For example, a view 2 days 5
        /// hours ago gives 2. It returns 0 both when the project was never viewed and when it was
        /// viewed less than a day ago, and the subtraction treats LastViewed as UTC.
        /// </summary>
        public long LastViewedDays
        {
            get
            {
                if (!(LastViewed.HasValue))
                {
                    return 0;
                }
                return (DateTime.UtcNow - LastViewed.Value).Days;
            }
        }

		/// <summary>
		/// TimeSpan.Hours is only the hours part (0 to 23), not total hours, so a view 2 days 5
		/// hours ago gives 5; combine it with LastViewedDays for the full span.
		/// </summary>
		public long LastViewedHours	{ get {
			if (!(LastViewed.HasValue)) {
				return 0;
			}
			return (DateTime.UtcNow - LastViewed.Value).Hours;
		} }

        [Display(Name = "Manager", ResourceType = typeof(Strings))]
        public string ManagerName { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Strings))]
        public string Name { get; set; }

        [Display(Name = "ProjectNumber", ResourceType = typeof(Strings))]
        [Required]
        public string Number { get; set; }

        public long NumberingId { get; set; }

        public Address OrgAddress { get; set; }

        public long? OrgCountryId { get; set; }

        public bool OrgHasLogo { get; set; }

        public long OrgId { get; set; }

        public string OrgLogo { get; set; }

        /// <summary>
        /// Not stored; it is recomputed on each read from OrgHasLogo and OrgLogo.
        /// </summary>
        public string OrgLogoUrl { get { return ContactOrganisation.GetLogoUrl(OrgHasLogo, OrgLogo); } }

        public string OrgName { get; set; }

        public long OrgPartitionId { get; set; }

        public string OrgSlug { get; set; }

        [Display(Name = "ProjectType", ResourceType = typeof(Strings))]
        public long ProjectTypeId { get; set; }

        public string ProjectTypeName { get; set; }

        [Display(Name = "ReferenceName", ResourceType = typeof(Strings))]
        public string ReferenceName { get; set; }

        [Display(Name = "ScopeOfWork", ResourceType = typeof(Strings))]
        public string Scope { get; set; }

        [Display(Name = "Status", ResourceType = typeof(Strings))]
        [Required]
        public string Status { get; set; }

        public long StatusId { get; set; }

        public long StatusTypeId { get; set; }

        public long TotalDocuments { get; set; }
    }
}
