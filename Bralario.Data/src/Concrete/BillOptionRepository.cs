using System.Collections.Generic;
using System.Linq;

using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Bill Option Repository
    /// </summary>
    public class BillOptionRepository : IBillOptionRepository
    {
        private List<BillOption> _data;

        /// <summary>
        /// Constructor
        /// </summary>
        public BillOptionRepository()
        {
            // This is a fixed in-memory list. Names come from the localised strings when the
            // repository is constructed.
            _data = new List<BillOption>
                    {
                        new BillOption { Id = 1, Name = Strings.Invoice },
                        new BillOption { Id = 2, Name =  Strings.Link },
                        new BillOption { Id = 3, Name = Strings.Cost }
                    };
        }

        /// <summary>
        /// Get all
        /// </summary>
        /// <returns>List of <see cref="BillOption"/></returns>
        public List<BillOption> GetAll()
        {
            // Returns a new list, so callers can change the list without affecting this one; the
            // BillOption objects themselves are shared.
            return _data.ToList();
        }

        /// <summary>
        /// Get specific BillOption by Id
        /// </summary>
        /// <param name="id">The BillOption Id</param>
        /// <returns>BillOption <see cref="BillOption"/></returns>
        public BillOption GetById(long id)
        {
            // Returns null for an unknown Id.
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Get the default BillOption
        /// </summary>
        /// <returns>The default BillOption <see cref="BillOption"/></returns>
        public BillOption GetDefault()
        {
            // The default is the entry with Id 1, which is Invoice.
            return _data.Where(d => d.Id == 1).FirstOrDefault();
        }
    }
}
