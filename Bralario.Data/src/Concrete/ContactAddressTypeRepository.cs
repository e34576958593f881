/*
 * Serves a fixed in-memory list of four contact address types with localized names, created in the
 * constructor; GetById returns null for an Id not in the list.
 */
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ContactAddressTypeRepository : IContactAddressTypeRepository
    {
        List<ContactAddressType> _data;

        public ContactAddressTypeRepository()
        {
            _data = new List<ContactAddressType>()
            {
                new ContactAddressType() {Id=10, Name=Strings.HomeAddress},
                new ContactAddressType() {Id=20, Name=Strings.WorkAddress},
                new ContactAddressType() {Id=30, Name=Strings.PostalAddress},
                new ContactAddressType() {Id=40, Name=Strings.OtherAddress},
            };
        }

        public List<ContactAddressType> GetAll()
        {
            // Returns a copy of the list, so callers can modify it freely.
            return _data.ToList();
        }

        public ContactAddressType GetById(long id)
        {
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        public ContactAddressType GetDefault()
        {
            // Unlike the address-type list, the default here is the Work entry with Id 20.
            return _data.Where(d => d.Id == 20).FirstOrDefault();
        }
    }
}
