/*
 * Holds everything needed to send a transmittal: documents, recipients, delivery methods, reason,
 * subject and message.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class TransmittalJson
	{
		/// <summary>
		/// None of the lists are initialised, so each one stays null until it is set.
		/// </summary>
		public List<TransmittalDocumentJson> Documents { get; set; }
		public long TransmittalReasonId { get; set; }
		public string Subject { get; set; }
		public string Message { get; set; }
		public List<TransmittalProjectContactJson> ProjectContacts { get; set; }
		public List<TransmittalDeliveryMethodJson> DeliveryMethods { get; set; }
		/// <summary>
		/// OriginalTransmittalId defaults to zero when it is not given.
		/// </summary>
		public long OriginalTransmittalId { get; set; }
	}
}
