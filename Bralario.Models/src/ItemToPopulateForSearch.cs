/*
 * Identifies an object by organisation, id and entity-type string for search.
 */
namespace Bralario.Models
{
	public class ItemToPopulateForSearch
	{
		public long OrganisationId { get; set; }
		public long ObjectId { get; set; }
		public string EntityType { get; set; }
	}
}
