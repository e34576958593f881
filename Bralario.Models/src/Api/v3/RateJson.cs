/*
 * Adds an id and a name to the inherited forecast members.
 */
namespace Bralario.Models.Api.v3
{
	public class RateJson : BaseForecastJson
	{
		public long Id { get; set; }
		public string Name { get; set; }
	}
}
