/*
 * Declares the creation of transmittal delivery methods per organisation and the reading of them,
 * either per transmittal or as defaults.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface ITransmittalDeliveryMethodRepository
	{
		TransmittalDeliveryMethod Create(long organisationId, TransmittalDeliveryMethod deliveryMethod);
		IReadOnlyCollection<TransmittalDeliveryMethod> Get(long organisationId, long transmittalId);
		/// <summary>
		/// Takes no organisation or transmittal id, unlike Get.
		/// </summary>
		IReadOnlyCollection<TransmittalDeliveryMethod> GetDefaults();
	}
}
