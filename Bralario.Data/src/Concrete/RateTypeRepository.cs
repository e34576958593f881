using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository class for all static Rate Type
    /// </summary>
    public class RateTypeRepository : IRateTypeRepository
    {
        /// <summary>
        /// The static data storage
        /// </summary>
        private List<RateType> _data;

        public RateTypeRepository()
        {
            // Ids are fixed keys referenced from stored data and are not contiguous. Changing or
            // reusing one would remap existing records. Names are read from Strings once, when
            // this object is built, so they use the culture current at that time.
            _data = new List<RateType>
            {
                new RateType { Id = 1, Name=Strings.Staff, IsChargeOnly=true, UnitDisplay=Strings.hour },
                new RateType { Id = 2, Name=Strings.Inspection, IsChargeOnly=true, ChargeTotalByAmount = true, UnitDisplay=Strings.hour },
                new RateType { Id = 6, Name=Strings.CashExpense, IsMarkup = true, UnitDisplay=Strings.item },
                new RateType { Id = 7, Name=Strings.TravelExpense, UnitDisplay=Strings.item },
                new RateType { Id = 20, Name=Strings.Supplier, IsMarkup = true, UnitDisplay=Strings.Markup},
                new RateType { Id = 21, Name=Strings.SupplierItem, UnitDisplay=Strings.item },
                new RateType { Id = 30, Name=Strings.SubContractor, IsMarkup = true, UnitDisplay=Strings.Markup },
                new RateType { Id = 40, Name=Strings.OfficeExpense, UnitDisplay=Strings.item},
                new RateType { Id = 50, Name=Strings.LumpSum, IsChargeOnly=true, UnitDisplay=Strings.LumpSum},
                new RateType { Id = 51, Name=Strings.ForecastContingency, IsChargeOnly=true, UnitDisplay=Strings.ForecastContingency}
            };
        }

        /// <summary>
        /// Gets all model objects.
        /// </summary>
        /// <returns>All model objects</returns>
        public List<RateType> GetAll()
        {
            // A copy of the list is returned, so callers cannot add or remove entries in the
            // shared data. The RateType objects themselves are shared, though.
            return _data.ToList();
        }

        /// <summary>
        /// Gets the specific model object by it's identity.
        /// </summary>
        /// <param name="id">The IId of the object.</param>
        /// <returns>A model object.</returns>
        public RateType GetById(long id)
        {
            // as it's a static data...
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Id 1 is the staff hourly rate. If it were removed from the list, this would return null.
        /// </summary>
        public RateType GetDefault()
        {
            // as it's a static data...
            return _data.Where(d => d.Id == 1).FirstOrDefault();
        }
    }
}
