/*
 * Exposes a rate group's id, description and active flag.
 */
namespace Bralario.Models.Api.v2
{
    public class RateGroupJson
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// One-way copy of those three fields from the RateGroup entity.
        /// </summary>
        public static RateGroupJson CopyToJson(RateGroup rateGroup)
        {
            return new RateGroupJson
            {
                Id = rateGroup.Id,
                Description = rateGroup.Description,
                IsActive = rateGroup.IsActive
            };
        }
    }
}
