/*
 * Exposes a public holiday calendar's id, organisation and name.
 */
namespace Bralario.Models.Api.v2
{
    public class PublicHolidayCalendarJson
    {
        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Builds the JSON from the entity's three matching fields; there is no reverse conversion
        /// here.
        /// </summary>
        public static PublicHolidayCalendarJson ToJson(PublicHolidayCalendar calendar)
        {
            return new PublicHolidayCalendarJson
            {
                Id = calendar.Id,
                OrganisationId = calendar.OrganisationId,
                Name = calendar.Name
            };
        }
    }
}
