/*
 * Copies an Office model's id, name and two flags into a new flat object with the same property
 * names.
 */
namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Office entry for the forecast office lists.
    /// </summary>
    public class ForecastOfficeJson
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Copies the values straight across with no checks, so a null model throws on the first
        /// property read.
        /// </summary>
        public static ForecastOfficeJson ConvertToJson(Office model)
        {
            return new ForecastOfficeJson
            {
                Id = model.Id,
                Name = model.Name,
                IsDefault = model.IsDefault,
                IsActive = model.IsActive
            };
        }
    }
}
