/*
 * Maps a standard task between the API shape and TimesheetTask, copying the id, organisation,
 * name, active flag and utilised flag.
 */
namespace Bralario.Models.Api.v3
{
	public class StandardTaskJson
	{
		public long Id { get; set; }

		public long OrganisationId { get; set; }

		public string Name { get; set; }

		public bool IsActive { get; set; }

		public bool IsUtilised { get; set; } 
		
		/// <summary>
		/// Reads the model without a null check, so a null model throws.
		/// </summary>
		public static StandardTaskJson ConvertToJson(TimesheetTask model)
		{
			return  new StandardTaskJson
			{
				Id = model.Id,
				OrganisationId = model.OrganisationId, 
				Name = model.Name, 
				IsActive = model.IsActive, 
				IsUtilised = model.IsUtilised
			};
		}

		/// <summary>
		/// Inverse of ConvertToJson; a round trip keeps all five fields.
		/// </summary>
		public static TimesheetTask ConvertFromJson(StandardTaskJson json)
		{
			return  new TimesheetTask
			{
				Id = json.Id,
				OrganisationId = json.OrganisationId,
				Name = json.Name,
				IsActive = json.IsActive,
				IsUtilised = json.IsUtilised
			};
		}
	}
}
