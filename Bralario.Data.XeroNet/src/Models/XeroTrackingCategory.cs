/*
 * Converts a tracking category from the Xero library, including its options through
 * XeroTrackingCategoryOption. The status is cast to XeroTrackingCategoryStatus by its underlying
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroTrackingCategory
    {
        /// <summary>
        /// model.Options must not be null, because Select on a null source throws
        /// ArgumentNullException; an empty list gives an empty Options.
        /// </summary>
        public static XeroTrackingCategory ConvertFromModel(I.TrackingCategory model)
        {
            return new XeroTrackingCategory
            {
                Id = model.Id,
                Name = model.Name,
                Option = model.Option,
                Status = (XeroTrackingCategoryStatus)model.Status,
                Options = model.Options.Select(o => XeroTrackingCategoryOption.ConvertFromModel(o)).ToList()
            };
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
        public List<XeroTrackingCategoryOption> Options { get; set; }
        public XeroTrackingCategoryStatus Status { get; set; }
    }
}
