/*
 * Serves a fixed in-memory list of five contact types with localised names, without reading the
 * database.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
namespace Bralario.Data.Concrete
{
    public class ContactTypeRepository : IContactTypeRepository
    {

        private List<ContactType> data;
        public ContactTypeRepository()
        {
            // The ids are fixed and not sequential, so look types up by id rather than by
            // position.
            data = new List<ContactType> {
				    new ContactType() { Id = 20, Name = L10n.Strings.Salary },
				    new ContactType() { Id = 11, Name = L10n.Strings.Wages },
				    new ContactType() { Id = 10, Name = L10n.Strings.PartTime },
				    new ContactType() { Id = 21, Name = L10n.Strings.Casual },
				    new ContactType() { Id = 12, Name = L10n.Strings.Contractor }
			    };
        }

        public List<ContactType> All()
        {
            // Each call returns the same list instance, so a caller's changes persist for this
            // instance.
            return data;
        }

        public ContactType GetById(int id)
        {
            // Null when no type has the id.
            return data.Where(r => r.Id == id).FirstOrDefault();
        }
    }
}
