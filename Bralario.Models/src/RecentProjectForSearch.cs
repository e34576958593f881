/*
 * Recent project id, organisation, name and number for search results.
 */
namespace Bralario.Models
{
	public class RecentProjectForSearch
	{
		public long Id { get; set; }
		public long OrganisationId { get; set; }
		public string Name { get; set; }
		public string Number { get; set; }
	}
}
