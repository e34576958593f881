/*
 * Folder id, name, optional security level and invoice-folder flag for search.
 */
namespace Bralario.Models
{
	public class FolderForSearch
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public long? SecurityLevelId { get; set; }
		public bool IsInvoiceFolder { get; set; }
	}
}
