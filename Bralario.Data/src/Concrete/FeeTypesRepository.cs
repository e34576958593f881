/*
 * Serves fee types from a fixed in-memory list of five built in the constructor, each marked by
 * one flag, with lookups by id, by the non-billed flag and by the default flag.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class FeeTypesRepository : IFeeTypesRepository
    {
        private List<FeeType> data;

        public FeeTypesRepository()
        {
            // Names come from the localised Strings resources when the repository is constructed.
            data = new List<FeeType>
            {
                new FeeType {Id = 10L, Name = Strings.PercentOfContract, IsPercentOfContract = true}, 
                new FeeType {Id = 20L, Name = Strings.HourlyRates, IsTimeAndRates = true, IsDefault = true},
                new FeeType {Id = 30L, Name = Strings.NoBilling, IsNonBilled = true}, 
                new FeeType {Id = 40L, Name = Strings.CappedRates, IsCapped = true}, 
                new FeeType {Id = 50L, Name = Strings.FixedFee, IsFixedFee = true}, 
            };
        }

        public IList<FeeType> GetAll()
        {
            // The same list instance is returned each time, so changes a caller makes to it show
            // up in later calls.
            return data;
        }

        public FeeType GetNonBilledFeeType()
        {
            // Single needs exactly one non-billed entry; the list has one, id 30.
            return this.data.Single(x => x.IsNonBilled);
        }

        public FeeType GetById(long id)
        {
            // Null for an id not in the list.
            return this.data.Where(x => x.Id == id).FirstOrDefault();
        }

        public FeeType GetDefault()
        {
            // Only the hourly rates entry, id 20, has IsDefault.
            return this.data.Where(x => x.IsDefault).FirstOrDefault();
        }
    }
}
