/*
 * Holds one project contact on a transmittal as an id and a name.
 */
namespace Bralario.Models.Api.v3
{
	public class TransmittalProjectContactJson
	{
		public long Id { get; set; }


		public string Name { get; set; }
	}
}
