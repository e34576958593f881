    /*
     * Builds the approval staff payload from a contact, plus an image URL and a group that the
     * caller supplies.
     */
    namespace Bralario.Models.Api.v3
	{
		public class ApprovalStaffJson
		{
			public long Id { get; set; }
			
			public string Description { get; set; }

			public string Image { get; set; }

			public string Group { get; set; }
			
			/// <summary>
			/// Description takes the contact's Name.
			/// </summary>
			public static ApprovalStaffJson CopyToJson(Contact model, string imageUrl, string group)
			{
				return new ApprovalStaffJson
				{
					Id = model.Id,
					Description = model.Name,
					Image = imageUrl,
					Group = group
				};
			}
		}
	}
