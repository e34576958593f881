/*
 * Serves a fixed in-memory list of three address types with localized names, built in the
 * constructor; nothing is read from a database.
 */
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class AddressTypeRepository : IAddressTypeRepository
    {
        List<AddressType> _data;

        public AddressTypeRepository()
        {
            _data = new List<AddressType>()
            {
                new AddressType() {Id=10, Name=Strings.HomeAddress},
                new AddressType() {Id=20, Name=Strings.WorkAddress},
                new AddressType() {Id=30, Name=Strings.PostalAddress}
            };
        }

        public List<AddressType> GetAll()
        {
            // Returns a copy, so callers can change it without altering the stored list.
            return _data.ToList();
        }

        public AddressType GetById(long id)
        {
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        public AddressType GetDefault()
        {
            // The default is the Home entry with Id 10; GetById returns null for an unknown Id.
            return _data.Where(d => d.Id == 10).FirstOrDefault();
        }
    }
}
