using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Tax rules belong to an organisation; tax lines are the rates within a rule.
    /// </summary>
    public interface ITaxService
    {
        IPagingList<TaxRule> GetPaged(long organisationId, FilterCriteria criteria);
        TaxRule GetbyId(long organisationId, long id);
        TaxRule Create(long organisationId, TaxRule taxRule);
        TaxRule Delete(long organisationId, long id);
        TaxRule Update(long organisationId, TaxRule taxRule);
        TaxLine CreateTaxLine(long organisationId, TaxLine taxLine);
        TaxLine UpdateTaxLine(long organisationId, TaxLine taxLine);
        void DeleteTaxLine(long organisationId, long id);
        IList<TaxRule> GetAll(long organisationId);
        /// <summary>
        /// FindAll sits alongside GetAll; the difference lies in the implementation.
        /// </summary>
        IList<TaxRule> FindAll(long organisationId);
        IList<Infrastructure.Models.ListItem> FindAllToListItems(long organisationId);
        /// <summary>
        /// Works forward from an ex-tax value using the rule in force at the given date.
        /// </summary>
        TaxCalculation CalculateFromValueExTax(long organisationId, long taxRuleID, DateTime date, decimal valueExTax);
        /// <summary>
        /// Works back from an inc-tax value; at 10% tax, 110 inc gives 100 ex and 10 tax.
        /// </summary>
        TaxCalculation CalculateFromValueIncTax(long organisationId, long taxRuleID, DateTime date, decimal valueIncTax);

        /// <summary>
        /// Creates a TaxRule that has rates of zero
        ///     %		0
        //      %ex     0
        //      %tax    0
        //      Recoverable	    %
        //      Nominal	100%x
        // 
        ///  It will only create the rule if Tax Exempt Code does not exist in the database
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        TaxRule CreateTaxExemptRule(long organisationId);
    }
}
