/*
 * Presents an organisation and its subscription as an editable account row, and converts it back.
 * CopyFromOrganisation reads the product, expiry, owner and trial flag from the subscription.
 * CopyToOrganisation builds a new Organisation with a new Subscription that holds only the product
 * id, expiry and owner.
 */
namespace Bralario.Models.Api.v3.Account
{
    using System;

    public class AccountsJson
    {
        public long Id { get; set; }

        public long SubscriptionId { get; set; }

        public string OrganisationName { get; set; }

        public string UniqueCode { get; set; }

        public string ProductType { get; set; }

        public long ProductId { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string Owner { get; set; }

        /// <summary>
        /// Starts as false; neither converter changes it.
        /// </summary>
        public bool? ExpiryChanged { get; set; } = false;

        public bool? CanExtendTrial { get; set; }

        /// <summary>
        /// Computed on each read by comparing ExpiryDate with the local DateTime.Now; it is never
        /// null despite its nullable type.
        /// </summary>
        public bool? Expired => this.ExpiryDate < DateTime.Now;

        public bool? Trial { get; set; }

        public bool? Saving { get; set; }

        /// <summary>
        /// model.Subscription is dereferenced without a check, so it must be non-null.
        /// CanExtendTrial and Trial both take IsTrial.
        /// </summary>
        public static AccountsJson CopyFromOrganisation(Organisation model)
        {
            return new AccountsJson
            {
                Id = model.Id,
                SubscriptionId = model.SubscriptionId,
                OrganisationName = model.Name,
                UniqueCode = model.Slug,
                ProductType = model.Subscription.Product,
                ProductId = model.Subscription.ProductTypeId,
                ExpiryDate = model.Subscription.Expiry,
                Owner = model.Subscription.OwnerEmail,
                CanExtendTrial = model.Subscription.IsTrial,
                Trial = model.Subscription.IsTrial,
                Saving = false
            };
        }

        /// <summary>
        /// The product name, trial flag, ExpiryChanged and Saving are not carried over.
        /// </summary>
        public static Organisation CopyToOrganisation(AccountsJson accountsJson)
        {
            return new Organisation
            {
                Id = accountsJson.Id,
                SubscriptionId = accountsJson.SubscriptionId,
                Name = accountsJson.OrganisationName,
                Slug = accountsJson.UniqueCode,
                Subscription = new Subscription
                {
                    ProductTypeId = accountsJson.ProductId,
                    Expiry = accountsJson.ExpiryDate,
                    OwnerEmail = accountsJson.Owner,
                }
            };
        }
    }
}
