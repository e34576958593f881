/*
 * Builds a flat project contact row from a project contact and the contact it links to. The
 * manager, stage manager, primary, invoice and care-of flags come from the project contact. The
 * name, contact type, staff flag and all four email addresses come from the linked contact.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3
{
	/// <summary>
	/// Project contact flattened with details from its contact.
	/// </summary>
	public class StaffProjectContactJson
	{
		public long Id { get; set; }
		public long OrganisationId { get; set; }
		public long ContactId { get; set; }
		public long ContactRoleId { get; set; }
		public string Name { get; set; }
		public bool IsActive { get; set; }
		public long ContactTypeId { get; set; }
		public bool IsStaff { get; set; }
		public bool IsManager { get; set; }
		public bool IsStageManager { get; set; }
		public bool IsPrimary { get; set; }
		public bool IsInvoice { get; set; }
		public bool IsCareOf { get; set; }
		/// <summary>
		/// Email through Email4 are copied from the contact as they stand, with no merging or
		/// checks.
		/// </summary>
		public string Email { get; set; }
		public string Email2 { get; set; }
		public string Email3 { get; set; }
		public string Email4 { get; set; }

		/// <summary>
		/// Needs model.Contact loaded, otherwise this throws. ContactRoleId is not copied and stays
		/// 0.
		/// </summary>
		public static StaffProjectContactJson CopyToJson(ProjectContact model)
		{
			// Id and OrganisationId belong to the project contact; the linked contact's id goes
			// into ContactId.
			return new StaffProjectContactJson()
			{
				Id = model.Id,
				OrganisationId = model.OrganisationId,
				ContactId = model.ContactId,
				Name = model.Contact.Name,
				IsActive = model.IsActive,
				ContactTypeId = model.Contact.ContactTypeId,
				IsStaff = model.Contact.IsStaff,
				IsManager = model.IsManager,
				IsStageManager = model.IsStageManager,
				IsPrimary = model.IsPrimary,
				IsInvoice = model.IsInvoice,
				IsCareOf = model.IsCareOf,
				Email = model.Contact.Email,
				Email2 = model.Contact.Email2,
				Email3 = model.Contact.Email3,
				Email4 = model.Contact.Email4,
			};
		}
	}
}
