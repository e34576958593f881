/*
 * Moves numbering settings between the Numbering model and its JSON form. Each direction copies
 * the same nine fields one to one, so a round trip keeps them unchanged.
 */
using Bralario.Models;

namespace Bralario.Models.Api.v3
{
	public class NumberingJson
	{
		public long Id { get; set; }
		public string Prefix { get; set; }
		public string Format { get; set; }
		public string Preview { get; set; }
		public long StartFrom { get; set; }
		public bool IsActive { get; set; }
		public bool IsDefault { get; set; }
		public string NumberingType { get; set; }
		public string DisplayOption { get; set; }

		/// <summary>
		/// Builds the JSON form field for field, with no defaults or conversion. A null model
		/// throws a NullReferenceException.
		/// </summary>
		public static NumberingJson CopyToJson(Numbering model)
		{
			return new NumberingJson
			{
				Id = model.Id,
				Prefix = model.Prefix,
				Format = model.Format,
				Preview = model.Preview,
				StartFrom = model.StartFrom,
				IsActive = model.IsActive,
				IsDefault = model.IsDefault,
				NumberingType = model.NumberingType,
				DisplayOption = model.DisplayOption
			};
		}

		/// <summary>
		/// Throws if json is null; every field is copied straight back.
		/// </summary>
		public static Numbering CopyFromJson(NumberingJson json)
		{
			// Any Numbering member beyond these nine keeps its default value.
			return new Numbering
			{
				Id = json.Id,
				Prefix = json.Prefix,
				Format = json.Format,
				Preview = json.Preview,
				StartFrom = json.StartFrom,
				IsActive = json.IsActive,
				IsDefault = json.IsDefault,
				NumberingType = json.NumberingType,
				DisplayOption = json.DisplayOption
			};
		}
	}
}
