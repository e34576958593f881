/*
 * Converts invoice line items between the Xero library's LineItem and a local model that adds its
 * own fields for tax rules, cost centres, projects and a new item. Reading from the library copies
 * amounts, codes, validation status, error and warning messages, and tracking. Writing back copies
 * only amounts, codes and tracking. Neither converter touches TaxTypeDescription or the fields
 * under the synergy region, so those keep whatever the caller sets.
 */
using System;
using System.Collections.Generic;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroLineItem 
        : XeroCommon
    {
        /// <summary>
        /// Starting all three collections non-null lets ConvertFromModel add to them without
        /// checks. It also means ConvertToModel normally sends a tracking list, which is empty when
        /// nothing was chosen.
        /// </summary>
        public XeroLineItem()
        {
            Errors = new List<XeroValidationError>();
            Warnings = new List<XeroWarning>();
            Tracking = new XeroItemTracking();
        }

        /// <summary>
        /// A null model throws at the first property read. Nullable amounts such as DiscountRate
        /// stay null rather than becoming zero.
        /// </summary>
        public static XeroLineItem ConvertFromModel(I.LineItem model)
        {
            var xli = new XeroLineItem
            {
                AccountCode = model.AccountCode,
                Description= model.Description,
                DiscountRate = model.DiscountRate,
                ItemCode = model.ItemCode,
                LineAmount = model.LineAmount,
                LineItemId = model.LineItemId,
                Quantity = model.Quantity,
                TaxAmount = model.TaxAmount,
                TaxType = model.TaxType,
                UnitAmount = model.UnitAmount
            };
            // Cast by its underlying number, so XeroValidationStatus must match the numbering of
            // the library's enum.
            xli.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            if (model.Errors != null)
            {
                foreach (var e in model.Errors)
                {
                    xli.Errors.Add(new XeroValidationError { Message = e.Message });
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xli.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }

            // Each library tracking entry becomes one XeroItemTrackingCategory, in the same order;
            // two entries in give two entries out, with the same ids, names and options.
            if(model.Tracking != null)
            {
                foreach (var t in model.Tracking)
                {
                    xli.Tracking.Add(new XeroItemTrackingCategory
                    {
                        Id = t.Id,
                        Name = t.Name,
                        Option = t.Option
                    });
                }
            }

            return xli;
        }

        public static I.LineItem ConvertToModel(XeroLineItem entity)
        {
            var xli = new I.LineItem
            {
                AccountCode = entity.AccountCode,
                Description = entity.Description,
                DiscountRate = entity.DiscountRate,
                ItemCode = entity.ItemCode,
                LineAmount = entity.LineAmount,
                LineItemId = entity.LineItemId,
                Quantity = entity.Quantity,
                TaxAmount = entity.TaxAmount,
                TaxType = entity.TaxType,
                UnitAmount = entity.UnitAmount
            };

            // Only a null Tracking leaves the library's Tracking unset; a non-null but empty list
            // still produces an empty ItemTracking.
            if(entity.Tracking != null)
            {
                xli.Tracking = new I.ItemTracking();
                foreach (var t in entity.Tracking)
                {
                    xli.Tracking.Add(new I.ItemTrackingCategory
                    {
                        Id = t.Id,
                        Name = t.Name,
                        Option = t.Option
                    });
                }
            }
            return xli;
        }

        #region properties

        public string AccountCode { get; set; }
        public string Description { get; set; }
        public decimal? DiscountRate { get; set; }
        public string ItemCode { get; set; }
        public decimal? LineAmount { get; set; }
        public Guid LineItemId { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? TaxAmount { get; set; }
        public string TaxType { get; set; }
        public string TaxTypeDescription { get; set; }
        public XeroItemTracking Tracking { get; set; }
        public decimal? UnitAmount { get; set; }

        #endregion

        #region synergy properties

        public long? DisciplineId { get; set; }
        public long? CostCentreId { get; set; }
        public long? ExpenseTypeId { get; set; }
        public long? TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public string TaxRuleCode { get; set; }
        public XeroItem NewItem { get; set; }
        public bool DescriptionOnly { get; set; }
        public long? ProjectId { get; set; }
        public string StageName { get; set; }
        #endregion
    }
}
