/*
 * Carries the values entered when a new project is created, as a plain property bag with no
 * validation or behaviour of its own. Most lookups arrive as an id paired with a display string:
 * status, project type, work breakdown template, manager and contacts. The project number arrives
 * both as prefix, number and suffix and as a formatted string. Nothing in this class keeps any of
 * these pairs consistent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using Bralario.Infrastructure.Extensions;
using Bralario.L10n;

namespace Bralario.Models
{
	public class ProjectCreate
	{
        public ProjectCreate()
        {
        }
        public string Country { get; set; }
		public string Name { get; set; }
		public string ExternalName { get; set; }
		public string ClientReferenceNumber { get; set; }
        public string Scope { get; set; }
        public bool IsBillable { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public DateTime? ExpectedCloseDate { get; set; }
        public decimal Fee { get; set; }
        public bool DefaultExternalNameFromName { get; set; }
        public string Tags { get; set; }
        public string AvailableTags { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public long ProjectTypeId { get; set; }
        public string ProjectType { get; set; }
        public string ProjectTypeCode { get; set; }
        public bool HasWorkBreakdownTemplate { get; set; }
        public long WorkBreakdownTemplateId { get; set; }
        public string WorkBreakdownTemplate { get; set; }
        public bool HasCustomProjectNumber { get; set; }
        public bool HasStaffDefaultProjectNumber { get; set; }
        public long NumberingId { get; set; }
        public string NumberFormatted { get; set; }
        public string Prefix { get; set; }
        public long Number { get; set; }
        public string Suffix { get; set; }
        public long ManagerId { get; set; }
        public string Manager { get; set; }
        public long PrimaryContactId { get; set; }
        public string ProjectContact { get; set; }
        public long InvoiceContactId { get; set; }
        public string InvoiceContact { get; set; }
        public long CardOfContactId { get; set; }
        public string CardOfContact { get; set; }
        public Office Office { get; set; }

		public int ExchangeRateType { get; set; }

		/// <summary>
		/// DefaultValue is only metadata read by serializers and designers and does not assign the
		/// property, so a newly constructed instance holds 0 here until something sets it.
		/// </summary>
		[DefaultValue(1d)]
		public decimal ExchangeRate { get; set; }
	}
}
