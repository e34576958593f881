/*
 * Holds a staff id, a name and any error text for one row.
 */
namespace Bralario.Models
{
	public class StaffRow
	{
		public long Id { get; set; }

		public string Name { get; set; }
		public string StaffId { get; set; }

		public string Error { get; set; }
	}
}
