/*
 * Flattens an Organisation and its Subscription into one JSON object. It exposes identity,
 * version, status, subscription state and time zone.
 */
using Bralario.Models;

namespace Bralario.Models.Api.v3
{
	public class OrganisationMicroserviceVersionJson
	{
		public long Id { get; set; }
		public string Name { get; set; }
	
		public string Slug { get; set; }
		public int Version { get; set; }
		public int MicroserviceVersion { get; set; }
		public bool IsDeleted { get; set; }
		public bool IsActive { get; set; }
		public bool IsSubscriptionActive { get; set; }
		public bool SubscriptionExpired { get; set; }
		public long ProductTypeId { get; set; }
		public string TimezoneId { get; set; }
		/// <summary>
		/// The model's Subscription must be non-null, because three fields are read from it
		/// directly. For example, an active subscription gives IsSubscriptionActive true and copies
		/// its ProductTypeId.
		/// </summary>
		public static OrganisationMicroserviceVersionJson ConvertToJson(Organisation model)
		{
			return new OrganisationMicroserviceVersionJson
			{
				Id = model.Id,
				Name = model.Name,
				Slug = model.Slug,
				Version = model.Version,
				MicroserviceVersion = model.MicroserviceVersion,
				IsDeleted = model.IsDeleted,
				IsActive = model.IsActive,
				IsSubscriptionActive = model.Subscription.IsActive,
				SubscriptionExpired = model.Subscription.Expired,
				ProductTypeId = model.Subscription.ProductTypeId,
				TimezoneId = model.TimeZoneId,
			};
		}
	}
}
