using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for tax rules: onboarding by country, lookup, and tax amounts calculated as at a
    /// date.
    /// </summary>
    public interface ITaxRuleRepository
    {
        void Onboard(long organisationId, string country);
        IList<TaxRule> All(long organisationId);
        IList<TaxRule> GetAll(long organisationId);
        IPagingList<TaxRule> GetPagedSummary(long organisationId, Infrastructure.Concrete.FilterCriteria criteria);
        TaxRule GetById(long organisationId, long Id);
        TaxRule GetByIdCached(long organisationId, long Id);
        TaxRule GetDefault(long organisationId);
        TaxRule Create(long organisationId, TaxRule taxRule);
        TaxRule Update(TaxRule taxRule);
        void Delete(long organisationId, long id);
        /// <summary>
        /// Uniqueness is checked on code and description; the id lets a rule be checked against
        /// others.
        /// </summary>
        bool IsUnique(long organisationId, long id, string code, string description);
        bool IsUsed(long organisationId, long id);
        // Calculate the tax amount from a value ex tax
        TaxCalculation CalculateFromValueExTax(long organisationId, long taxRuleId, DateTime date, decimal valueExTax);
        // Calculate the tax amount from a value inc tax
        TaxCalculation CalculateFromValueIncTax(long organisationId, long taxRuleId, DateTime date, decimal valueIncTax);

        /// <summary>
        /// Cached counterpart of CalculateFromValueExTax with the same inputs.
        /// </summary>
        TaxCalculation CalculateFromValueExTaxCached(long organisationId, long taxRuleId, DateTime date, decimal valueExTax);
        // Calculate the tax amount from a value inc tax
        TaxCalculation CalculateFromValueIncTaxCached(long organisationId, long taxRuleId, DateTime date, decimal valueIncTax);
        /// <summary>
        /// For onboarding integrations
        /// </summary>
        void OnboardMigrationsFromUnitedKingdom(long organisationId);
    }
}
