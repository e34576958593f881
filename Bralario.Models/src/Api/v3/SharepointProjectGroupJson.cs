/*
 * Turns a stored project group into a flat message of its workspace settings. The one static copy
 * method builds it field by field from the model, so a field added to either type has to be mapped
 * there by hand.
 */
using Bralario.Models;


namespace Bralario.Models.Api.v3
{
	/// <summary>
	/// Workspace settings for a project group: drive, site and group ids.
	/// </summary>
	public class SharepointProjectGroupJson
	{
		public long Id { get; set; }
		public long OrganisationId { get; set; }
		public string DriveName { get; set; }
		public string SiteName { get; set; }
		public string GroupDisplayName { get; set; }
		public string TeamName { get; set; }
		public bool IsActive { get; set; }
		public bool IsDefault { get; set; }
		public string Year { get; set; }
		/// <summary>
		/// OfficeId and SharepointConfigTypeId are nullable, and CopyFromModel passes a null in
		/// either one through unchanged.
		/// </summary>
		public long? OfficeId { get; set; }
		public string GroupId { get; set; }
		public string SiteId { get; set; }
		public string DriveId { get; set; }
		public int? SharepointConfigTypeId { get; set; }
		public bool IsUnifiedWorkspace { get; set; }
		public int? WorkspaceType { get; set; }

		/// <summary>
		/// Every field is copied; throws if model is null.
		/// </summary>
		public static SharepointProjectGroupJson CopyFromModel(SharepointProjectGroup model)
		{
			// The WorkspaceType ternary keeps a missing value as null and casts any other value to
			// int?, so the message always carries a plain number or nothing.
			return new SharepointProjectGroupJson()
			{
				Id = model.Id,
				OrganisationId = model.OrganisationId,
				DriveId = model.DriveId,
				DriveName = model.DriveName,
				SiteId = model.SiteId,
				SiteName = model.SiteName,
				GroupId = model.GroupId,
				GroupDisplayName = model.GroupDisplayName,
				TeamName = model.TeamName,
				IsActive = model.IsActive,
				IsDefault = model.IsDefault,
				Year = model.Year,
				OfficeId = model.OfficeId,
				SharepointConfigTypeId = model.SharepointConfigTypeId,
				IsUnifiedWorkspace = model.IsUnifiedWorkspace,
				WorkspaceType = (model.WorkspaceType == null) ? null : (int?)model.WorkspaceType,
			};
		}
	}
}
