/*
 * Project summary for search; NumberAndName joins number and name with " - ", e.g. "12 - Fitout".
 */
namespace Bralario.Models
{
	public class ProjectForSearch
	{
		public long Id { get; set; }
		public string Number { get; set; }
		public string Name { get; set; }
		public string NumberAndName { get { return this.Number + " - " + this.Name; } }
		public string OfficeName { get; set; }
	}
}
