/*
 * Plain holder pairing an organisation id with a parent id.
 */
namespace Bralario.Models
{
	public class AddressParentForSearch
	{
		public long OrganisationId { get; set; }
		public long ParentId { get; set; }
	}
}
