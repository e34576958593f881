/*
 * Holds a staff entry's id, value, display text, name and address.
 */
namespace Bralario.Models
{
	public class StaffItem
	{
		public long Value { get; set; }

		public long Id { get; set; }
		public string Text { get; set; }
		public string Name { get; set; }

		public virtual Address Address { get; set; }
	}
}
