/*
 * Declares address lookups for an organisation: paged search by criteria, fetch by organisation
 * and address id, the address-type and contact-address-type lists, and multiline formatting.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Business.Practice.Abstract;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IAddressService
	{
		IPagingList<Address> GetPaged(AddressListCriteria criteria);
		Address GetbyId(long OrganisationId, long AddressId);
		List<AddressType> GetAllAddressTypes();
		List<ContactAddressType> GetAllContactAddressTypes();
		string FormatMultiline(long organisationId, Address address);
	}
}
