/*
 * Builds Address queries from AddressListCriteria and shares one filtered, ordered query between
 * the full-list and paged methods, so both return the same rows in the same order. Create, Update
 * and Delete only change entities tracked by the context and none of them calls SaveChanges, so
 * the caller must save the context for the changes to reach the database.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class AddressRepository : EfRepository<IPracticeDbContext, Address>, IAddressRepository
    {
        IPracticeDbContext _db;
        public AddressRepository(IPracticeDbContext context)
            : base(context)
        {
            _db = context;
        }

        public IList<Address> GetAddresses(AddressListCriteria criteria)
        {
            return GetFilteredAddresses(criteria).ToList();
        }

        public IPagingList<Address> GetPagedAddresses(AddressListCriteria criteria)
        {
            IQueryable<Address> addresss = GetFilteredAddresses(criteria);
            return addresss.ToPagingList(criteria);
        }

        /// <summary>
        /// Replaces a null ContactIds with an empty list on the caller's own criteria object, so
        /// the later Any and Count checks can run. The query stays deferred until the caller
        /// enumerates or pages it.
        /// </summary>
        private IQueryable<Address> GetFilteredAddresses(AddressListCriteria criteria)
        {
            if (criteria.ContactIds == null)
            {
                criteria.ContactIds = new List<long>();
            }

            IQueryable<Address> results;

            if (criteria.ContactIds.Any())
            {
                // ContactAddresses is eagerly loaded only when a contact filter will need it.
                results = Context.Addresses.Include(y => y.ContactAddresses);
            }
            else
            {
                results = Context.Addresses;
            }

            if (criteria != null)
            {
                if (criteria.Search != null) // Search criteria
                {
                    // A row matches when the search text appears anywhere inside any address
                    // field, e.g. search "Main" matches Address1 "12 Main St".
                    results = results.Where(x =>
                        x.Address1.Contains(criteria.Search) ||
                        x.Address1.Contains(criteria.Search) ||
                        x.Address2.Contains(criteria.Search) ||
                        x.Town.Contains(criteria.Search) ||
                        x.State.Contains(criteria.Search) ||
                        x.ZipCode.Contains(criteria.Search) ||
                        x.Country.Contains(criteria.Search));
                }

                if (criteria.ContactIds.Count > 0)
                {
                    // Keeps addresses linked to at least one listed contact: with ContactIds [5,
                    // 7], an address linked only to contact 7 is kept.
                    results = results.Where(x => x.ContactAddresses.Any(y => criteria.ContactIds.Contains(y.ContactId)));
                }
            }

            // Apply default order by
            results = results.OrderByDescending(x => x.Address1);
            return results;
        }

        public Address GetAddressById(long organisationId, long id)
        {
            return Context.Addresses
                          .Where(x => x.Id == id)
                          .FirstOrDefault();
        }

        public Address Create(Address address)
        {
            // Copies only the editable fields into a fresh entity, so an Id or navigation data on
            // the input is not carried over; the returned object is the one added to the context.
            Address newAddress = new Address()
            {
                AddressTypeId = address.AddressTypeId,
                Address1 = address.Address1,
                Address2 = address.Address2,
                Town = address.Town,
                State = address.State,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Latitude = address.Latitude,
                Longitude = address.Longitude
            };


            Context.Addresses.Add(newAddress);

            return newAddress;
        }

        public void Update(Address address)
        {
            // SingleOrDefault throws if several rows share the Id; no row gives
            // KeyNotFoundException with the localized RecordNotFound text.
            var aInDb = Context.Addresses.SingleOrDefault(x => x.Id == address.Id);
            if (aInDb == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Assigns the same field set as Create, so a new editable field must be added to both.
            aInDb.AddressTypeId = address.AddressTypeId;
            aInDb.Address1 = address.Address1;
            aInDb.Address2 = address.Address2;
            aInDb.Town = address.Town;
            aInDb.State = address.State;
            aInDb.ZipCode = address.ZipCode;
            aInDb.Country = address.Country;
            aInDb.Latitude = address.Latitude;
            aInDb.Longitude = address.Longitude; 
        }

        public void Delete(long organisationId, long id)
        {
            Address address = Context.Addresses.Where(x => x.Id == id).FirstOrDefault();

            Context.Addresses.Remove(address);
        }
    }
}
