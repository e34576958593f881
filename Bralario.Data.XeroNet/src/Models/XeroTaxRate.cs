/*
 * Converts a tax rate from the Xero library into a local model. It carries the account types the
 * rate applies to, its rates, each tax component, and the validation status with error and warning
 * messages. Conversion runs one way only, from the library model.
 */
using System.Collections.Generic;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroTaxRate 
        : XeroCommon
    {
        /// <summary>
        /// TaxComponents starts empty, so the converter can append without a null check and callers
        /// see an empty list rather than null when the library sends none.
        /// </summary>
        public XeroTaxRate()
        {
            TaxComponents = new List<XeroTaxComponent>();
        }

        public static XeroTaxRate ConvertFromModel(I.TaxRate model)
        {
            var xtr = new XeroTaxRate
            {
                CanApplyToAssets = model.CanApplyToAssets,
                CanApplyToEquity = model.CanApplyToEquity,
                CanApplyToExpenses = model.CanApplyToExpenses,
                CanApplyToLiabilities = model.CanApplyToLiabilities,
                CanApplyToRevenue = model.CanApplyToRevenue,
                DisplayTaxRate = model.DisplayTaxRate,
                EffectiveRate = model.EffectiveRate,
                Name = model.Name,
                TaxType = model.TaxType
            };
            // Components are converted one by one in their original order; a null list leaves
            // TaxComponents empty.
            if (model.TaxComponents != null)
            {
                foreach (var c in model.TaxComponents)
                {
                    xtr.TaxComponents.Add(XeroTaxComponent.ConvertFromModel(c));
                }
            }
            // Cast by its underlying number, so the local validation enum must keep the library's
            // numbering. Only Message is kept from each error and warning.
            xtr.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            if(model.Errors != null)
            {
                foreach(var e in model.Errors)
                {
                    xtr.Errors.Add(new XeroValidationError {Message = e.Message});
                }
            }
            if(model.Warnings != null)
            {
                foreach(var w in model.Warnings)
                {
                    xtr.Warnings.Add(new XeroWarning {Message = w.Message});
                }
            }
            
            return xtr;
        }

        public bool? CanApplyToAssets { get; set; }
        public bool? CanApplyToEquity { get; set; }
        public bool? CanApplyToExpenses { get; set; }
        public bool? CanApplyToLiabilities { get; set; }
        public bool? CanApplyToRevenue { get; set; }
        public decimal DisplayTaxRate { get; set; }
        public decimal EffectiveRate { get; set; }
        public string Name { get; set; }
        public List<XeroTaxComponent> TaxComponents { get; set; }
        public string TaxType { get; set; }
    }
}
