/*
 * Holds a line item's tracking selections as a list of categories, each with its id, name and
 * chosen option.
 */
using System.Collections.Generic;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroItemTracking : List<XeroItemTrackingCategory>
    {

    }

    public class XeroItemTrackingCategory
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
    }

}
