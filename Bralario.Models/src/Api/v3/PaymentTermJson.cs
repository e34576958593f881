/*
 * Converts invoice terms to and from payment term JSON. The term type id is turned into a select
 * item whose name comes from WellKnownConstants.InvoiceTermTypeDescriptions.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3
{
	public class PaymentTermJson
	{
		public long Id { get; set; }
		public long OrganisationId { get; set; }
		public long Term { get; set; }
		public string Description { get; set; }
		public bool IsActive { get; set; }
		public bool IsDefault { get; set; }
		public SelectItemJson PaymentTermType { get; set; }


		/// <summary>
		/// Tolerates a null model. That gives Id 0, OrganisationId 0, Term 0, an empty Description
		/// and false flags.
		/// </summary>
		public static PaymentTermJson CopyToJson(InvoiceTerm model)
		{
			var json = new PaymentTermJson()
			{
				Id = model?.Id ?? 0,
				OrganisationId = (model != null) ? model.OrganisationId : 0,
				Term = model?.Term ?? 0,
				Description = model?.Description ?? string.Empty,
				IsActive = model?.IsActive ?? false,
				IsDefault = model?.IsDefault ?? false,
			};
			// A lifted comparison with null is false, so a null model or a type id of zero or less
			// leaves PaymentTermType null. For example, type id 2 gives Id 2, and the Name is the
			// table entry for 2.
			if (model?.InvoiceTermTypeId > 0)
			{
				json.PaymentTermType = new SelectItemJson
				{
					Id = model?.InvoiceTermTypeId ?? 1,
					Name = WellKnownConstants.InvoiceTermTypeDescriptions[(model?.InvoiceTermTypeId ?? 1)]
				};
			}

			return json;
		}

		/// <summary>
		/// Only Id and Description are null-guarded. The json and its PaymentTermType must both be
		/// non-null.
		/// </summary>
		public static InvoiceTerm CopyFromJson(PaymentTermJson json)
		{
			return new InvoiceTerm
			{
				Id = json?.Id ?? 0,
				OrganisationId = json.OrganisationId,
				Term = json.Term,
				Description = json?.Description ?? string.Empty,
				IsActive = json.IsActive,
				IsDefault = json.IsDefault,
				InvoiceTermTypeId = json.PaymentTermType.Id
			};
		}
	}
}
