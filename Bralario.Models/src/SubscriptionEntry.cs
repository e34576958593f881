/*
 * Carries the inputs for a subscription entry (slug, name, owner and admin details, billing
 * currency, country, industry, timezone, product type, price line, staff and storage) together
 * with Result fields for a success flag, a soft error message and the account, owner and admin
 * contact relations.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
  public class SubscriptionEntry
  {
    /// <summary>
    /// IsPublic defaults to true, so an entry is public unless a caller clears it.
    /// </summary>
    public SubscriptionEntry()
    {
      IsPublic = true;
    }

    public string Slug { get; set; }
    public string Name { get; set; }
    public string OwnerEmail { get; set; }
    public string OwnerUserName { get; set; }
    public string OwnerFirstName { get; set; }
    public string OwnerLastName { get; set; }
    public long? OwnerProfileId { get; set; }
    public string AdminEmail { get; set; }
    public long? BillingCurrencyId { get; set; }
    public string Country { get; set; }
    public long? IndustryId { get; set; }
    public string TimezoneId { get; set; }
    public long? ProducttypeId { get; set; }
    public bool IsPublic { get; set; }
    public long? LegacyId { get; set; }
    public bool CanMigrate { get; set; }
    public IList<SecurityLevel> DefaultLevels { get; set; }
    public long? PriceLineId { get; set; }
    public long? Staff { get; set; }
    public long? StorageSpace { get; set; }
    public bool ResultSuccess { get; set; }
    public string ResultSoftErrorMessage { get; set; }
    public ContactRelation ResultAccountRelation { get; set; }
    public ContactRelation ResultOwnerRelation { get; set; }
    public ContactRelation ResultAdminRelation { get; set; }
  }
}
