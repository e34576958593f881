/*
 * Holds one transmittal delivery method as an id and a value.
 */
using Bralario.Models;

namespace Bralario.Models.Api.v3
{
	public class TransmittalDeliveryMethodJson
	{
		public long Id { get; set; }
		public string Value { get; set; }
	}
}
