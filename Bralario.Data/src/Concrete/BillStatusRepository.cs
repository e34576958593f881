using System.Collections.Generic;
using System.Linq;

using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// BIll Status Repository
    /// </summary>
    public class BillStatusRepository : IBillStatusRepository
    {
        private List<BillStatus> _data;

        /// <summary>
        /// Constructor
        /// </summary>
        public BillStatusRepository()
        {
            // GetAll returns this order, not Id order.
            _data = new List<BillStatus>
                    {
                        new BillStatus { Id = 2, Name = Strings.Open },
                        new BillStatus { Id = 5, Name = Strings.Disbursed },
                        new BillStatus { Id = 3, Name = Strings.Paid },
                        new BillStatus { Id = 4, Name = Strings.Cancelled }
                    };
        }

        /// <summary>
        /// Get all
        /// </summary>
        /// <returns>List of <see cref="BillStatus"/></returns>
        public List<BillStatus> GetAll()
        {
            // Returns a new list; the BillStatus objects themselves are shared.
            return _data.ToList();
        }

        /// <summary>
        /// Get specific BillStatus by Id
        /// </summary>
        /// <param name="id">The BillStatus Id</param>
        /// <returns>BillStatus <see cref="BillStatus"/></returns>
        public BillStatus GetById(long id)
        {
            // Returns null for an unknown Id.
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Get the default BillStatus
        /// </summary>
        /// <returns>The default BillStatus <see cref="BillStatus"/></returns>
        public BillStatus GetDefault()
        {
            // The first entry, Open, is the default.
            return _data.FirstOrDefault();
        }
    }
}
