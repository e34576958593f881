/*
 * Converts one option of a tracking category from the Xero library, keeping its id and name. Its
 * status is cast by underlying number to the same XeroTrackingCategoryStatus used for categories.
 */
using System;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroTrackingCategoryOption
    {
        public static XeroTrackingCategoryOption ConvertFromModel(I.Option model)
        {
            return new XeroTrackingCategoryOption
            {
                Id = model.Id,
                Name = model.Name,
                Status = (XeroTrackingCategoryStatus)model.Status
            };
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public XeroTrackingCategoryStatus Status { get; set; }
    }
}
