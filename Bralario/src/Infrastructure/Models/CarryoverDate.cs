/*
 * A carryover setting: an option enum, a name, and a day and month that are not range-checked
 * here.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Infrastructure.Models
{
    public class CarryoverDate
    {
        public WellKnownConstants.CarryoverDateOptions CarryoverDateOption { get; set; }

        public string Name { get; set; }

        public int CarryoverDay { get; set; }

        public int CarryoverMonth { get; set; }

    }
}
