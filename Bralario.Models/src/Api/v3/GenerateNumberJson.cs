/*
 * Holds a generated number, both as a raw value and as formatted text.
 */
namespace Bralario.Models.Api.v3
{
	public class GenerateNumberJson
	{
		public long NumberingId { get; set; }
		public string Prefix { get; set; }
		public long Number { get; set; }
		public string NumberFormatted { get; set; }
		public string FullNumber { get; set; }
	}
}
