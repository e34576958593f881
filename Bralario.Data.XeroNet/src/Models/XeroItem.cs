/*
 * Converts inventory items between the Xero library's Item and a local model. Reading from the
 * library carries over the item fields plus the validation status and the message text of each
 * error and warning. Writing back copies only the item fields, so validation data set locally
 * never reaches the library model.
 */
using System;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroItem
        : XeroCommon
    {
        public static XeroItem ConvertFromModel(I.Item model)
        {
            var xi = new XeroItem
            {
                Code = model.Code,
                Description = model.Description,
                Id = model.Id,
                InventoryAssetAccountCode = model.InventoryAssetAccountCode,
                IsPurchased = model.IsPurchased,
                IsSold = model.IsSold,
                IsTrackedAsInventory = model.IsTrackedAsInventory,
                Name = model.Name,
                PurchaseDescription = model.PurchaseDescription,
                QuantityOnHand = model.QuantityOnHand,
                TotalCostPool = model.TotalCostPool
            };
            // The status is cast by its underlying number, so XeroValidationStatus must keep the
            // same numbering as the library's enum.
            xi.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            // A null error or warning list is skipped and adds nothing; only Message is kept from
            // each entry.
            if (model.Errors != null)
            {
                foreach (var e in model.Errors)
                {
                    xi.Errors.Add(new XeroValidationError { Message = e.Message });
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xi.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }

            return xi;
        }

        /// <summary>
        /// Passing null throws at the first property read. Nullable flags such as IsPurchased stay
        /// null rather than becoming false.
        /// </summary>
        public static I.Item ConvertToModel(XeroItem entity)
        {
            var xi = new I.Item
            {
                Code = entity.Code,
                Description = entity.Description,
                Id = entity.Id,
                InventoryAssetAccountCode = entity.InventoryAssetAccountCode,
                IsPurchased = entity.IsPurchased,
                IsSold = entity.IsSold,
                IsTrackedAsInventory = entity.IsTrackedAsInventory,
                Name = entity.Name,
                PurchaseDescription = entity.PurchaseDescription,
                QuantityOnHand = entity.QuantityOnHand,
                TotalCostPool = entity.TotalCostPool
            };

            return xi;
        }

        #region properties

        public string Code { get; set; }
        public string Description { get; set; }
        public Guid Id { get; set; }
        public string InventoryAssetAccountCode { get; set; }
        public bool? IsPurchased { get; set; }
        public bool? IsSold { get; set; }
        /// <summary>
        /// Unlike IsPurchased and IsSold, this flag is non-nullable, so an unset value reads as
        /// false.
        /// </summary>
        public bool IsTrackedAsInventory { get; set; }
        public string Name { get; set; }
        public string PurchaseDescription { get; set; }
        public decimal? QuantityOnHand { get; set; }
        public decimal? TotalCostPool { get; set; }

        #endregion
    }
}
