using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Rate Repository contract.
    /// </summary>
    public interface IRateRepository
    {
        /// <summary>
        /// Onboards rates for a given organisation
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="industryId">The id of the industry</param>
        void Onboard(long organisationId,long industryId);

        /// <summary>
        /// Onboards rates for a given organisation for migration purposes
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        void OnboardForMigration(long organisationId);

        /// <summary>
        /// Returns all rates for a given organisation
        /// </summary>
        /// <param name="organisationId">THe id of the organisation</param>
        /// <returns>IList of Rate</returns>
        IList<Rate> All(long organisationId);

        /// <summary>
        /// Find Rate Summary by organisation and project
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="criteria">Rate Summary Criteria</param>
        /// <returns>IPagingList of RateSummary</returns>
        IPagingList<RateSummary> GetPagedProjectRates(long organisationId, RatesSummaryCriteria criteria);

        /// <summary>
        /// Returns a list of Rate Summary Models.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="criteria">THe Summary criteria.</param>
        /// <returns>Paged List of Rate Summaries.</returns>
        IPagingList<RateSummary> GetPagedSummary(long organisationId, RatesSummaryCriteria criteria);

        /// <summary>
        /// Returns a list of rates
        /// </summary>
        /// <param name="organisationId">THe id of the organisation</param>
        /// <param name="criteria">The rate criteria, optional</param>
        /// <returns> An IPagingList with a list of rates</returns>
        IPagingList<Rate> GetPaged(long organisationId, RatesCriteria criteria);

        /// <summary>
        /// Find a Rate with its variations depending on the project
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="Id">The id of the Rate</param>
        /// <param name="projectRateVariationFilter">Filter for project rate variations</param>
        /// <param name="stageRateVariationFilter">Filter for stage rate variations</param>
        /// <param name="rateGroupId">The id of the rate group</param>
        /// <returns>RateSummary</returns>
        RateSummary GetSummaryById(long organisationId, long Id, Func<long, bool> projectRateVariationFilter, Func<long, bool> stageRateVariationFilter, long rateGroupId = 0);


        /// <summary>
        /// Finds a rate by Id
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="Id">The id of the Rate</param>
        /// <returns>Rate.</returns>
        Rate GetById(long organisationId, long Id);

        /// <summary>
        /// Returns the system rate LumpSum for a given organisation.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>Rate.</returns>
        Rate GetLumpSum(long organisationId);

        /// <summary>
        /// Returns the system rate Forecast Contingency for a given organisation.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>Rate.</returns>
        Rate GetForecastContingency(long organisationId);

        /// <summary>
        /// If the given rate is in cache then returns the cache else returns a project rate based on the organisation
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="Id">The id of the rate</param>
        /// <returns></returns>
       Rate GetByIdCached(long organisationId, long Id);

        /// <summary>
        /// Create a new rate entry
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="rateEntry">The rate entry to be created on the database</param>
        /// <returns></returns>
        Rate Create(long organisationId, RateEntry rateEntry);

        /// <summary>
        /// Calculation of the Standard cost
        /// </summary>
        decimal ComputeStandardCost(long organisationId, Rate rate, RateVariation variation);

        /// <summary>
        /// Finds all Rate Groups for a given organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        List<RateGroup> GetAllRateGroups(long organisationId);

        /// <summary>
        /// Update an exisiting Rate
        /// </summary>
        /// <param name="rate">The new rate to persist</param>
        /// <returns></returns>
        Rate Update(Rate rate);

        /// <summary>
        /// Gets the default Rate for a given organisation id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <returns>default Rate.</returns>
        Rate Default(long organisationId);

        /// <summary>
        /// Delete an existing Rate
        /// </summary>
        /// <param name="organisationId">THe id of the organisation</param>
        /// <param name="id">The id of the rate to delete</param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Determines if a record is unique for a given organisation.
        /// </summary>
        /// <param name="organisationId">the id of the organisation</param>
        /// <param name="id">The of the rate to check.</param>
        /// <param name="typeId">The type of rate to check</param>
        /// <param name="name">The name of the rate to check.</param>
        bool IsUnique(long organisationId, long id, long typeId, string name);

        /// <summary>
        /// Deterines if a rate is being used in project, proposal, purchase, bill etc anywhere.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the rate to check.</param>
        /// <returns>Bool result of check.</returns>
        bool IsUsed(long organisationId, long id);
        
        /// <summary>
        /// Get Rate usage details.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="rateId">The id of the rate to check.</param>
        /// <returns>RateUsage.</returns>
        RateUsage GetRateUsage(long organisationId, long rateId);

        /// <summary>
        /// Get last invoiced date for a given rate
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="rateId">The if of the rate</param>
        /// <param name="projectID">Project id. should be null for forecast projects or task estimate</param>
        /// <param name="contactID">Contact id. should be null for forecast projects or task estimate</param>
        /// <param name="staffID">Staff id. should be null for forecast projects or task estimate</param>
        /// <param name="subProjectID">Stage id. should be null for forecast projects or task estimate</param>
        /// <param name="rateGroupId">Rate group id. should be null for forecast projects or task estimate</param>
        /// <returns>Date Time</returns>
        DateTime GetRateLastInvoiceDate(long organisationId, long rateId, long projectID, long contactID, long staffID, long subProjectID, long rateGroupId);

        /// <summary>
        /// Gets the usage of a rate variation with the given id. Includes number of projects, transactions and budgets.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="variationId">The id of the rate variation.</param>
        /// <returns>RateVariationUsage.</returns>
        RateVariationUsage GetVariationUsageById(long organisationId, long variationId);

        /// <summary>
        /// Returns a list of rate export entries.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="contactId">The id of the customer contact, optional.</param>
        /// <param name="projectId">The id of the project contact, optional.</param>
        /// <returns>List of rates.</returns>
        List<RateExportEntry> GetRatesExportList(long organisationId, long contactId = 0 , long projectId = 0);

        
        /// <summary>
        /// Calculates Rate by the given data
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="stageId">The id of the stage</param>
        /// <param name="rateId">The id of the Rate</param>
        /// <param name="date">The relevant date</param>
        /// <param name="units">The units</param>
        /// <param name="value">The value</param>
        /// <param name="cost">The cost</param>
        /// <returns>RateCalculation</returns>
        RateCalculation Calculate(long organisationId, long stageId, long rateId, DateTime date, decimal units, decimal value, decimal cost);

        /// <summary>
        /// Calculates units and value by the given data
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">THe id of the project</param>
        /// <param name="stageId">The id of the stage</param>
        /// <param name="rateId">The id of the Rate</param>
        /// <param name="date">The relevant date</param>
        /// <param name="value">The value</param>
        /// <param name="units">The value</param>
        /// <returns>RateCalculation</returns>
        RateCalculation CalculateUnitsAndUnitValue(long organisationId, long projectId, long stageId, long rateId, DateTime date, decimal value, decimal units);
        /// <summary>
        ///Returns a list of {projectId, financialtransactionId} where the passed in rate variation has been used in 
        ///project budget
        ///NOTE: we cannot use the naminglike RateVariation/ProjectTransaction
        ///      because the financialtransaction class is formaly named  ProjectTransaction
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="rateVariationId"></param>
        /// <returns></returns>
        List<ParentIdChildId> FindProjectTransactionsForRateVariation(long organisationId, long rateVariationId);

        /// <summary>
        /// Returns a list of {projectId, financialtransactionId} where the passed in rate variation has been used
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="rateVariationId"></param>
        /// <returns></returns>
        List<ParentIdChildId> FindProjectBudgetForRateVariation(long organisationId, long rateVariationId);

        /// <summary>
        /// Checks if a particular rate is the primary rate
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="rateId"></param>
        /// <returns></returns>
        bool IsPrimaryForStaff(long organisationId, long rateId);

        /// <summary>
        /// Gets a rate by the rate name.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="rateName"></param>
        /// <returns></returns>
        Rate GetRateByName(long organisationId, string rateName, bool loadVariations = false);

        /// <summary>
        /// Create a new rate entry for migration purpose only.
        /// </summary>
        /// <param name="onCreated">Delegate to run against the Rate, before saving it for the first time.</param>
        /// <returns></returns>
        Rate Create(long organisationId, Action<Rate> onCreated);

        /// <summary>
        /// Create a system rate entry
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns></returns>
        Rate CreateSystemRate(long organisationId);

        /// <summary>
        /// Get all active rates that are not categorised as either LumpSum or Contingency.
        /// </summary>
        List<Rate> GetActiveStaffRates(long organisationId, bool primaryRatesOnly);
    }
}
