/*
 * Contract for reading, paging, creating, updating and deleting Address records; single-record
 * lookups and deletes take an organisation id alongside the record id.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IAddressRepository
    {
        IList<Address> GetAddresses(AddressListCriteria criteria);

        IPagingList<Address> GetPagedAddresses(AddressListCriteria criteria);

        Address GetAddressById(long organisationId, long id);

        Address Create(Address address);

        void Update(Address address);

        void Delete(long organisationId, long id);
    }
}
