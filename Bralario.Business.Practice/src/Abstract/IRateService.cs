/*
 * Declares rate management: rates, their variations and usage, rate types and groups,
 * calculations, export and import, and the Find family that lists rates for a project stage on a
 * date. Most members take an organisation id first. GetRateTypeById and RequestRateRecalculation
 * take none, and GetEffectiveDateForNewVariation takes it second.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IRateService
	{
		/// <summary>
		/// A settable property, so the mode is held on the service instance across calls rather
		/// than passed to each.
		/// </summary>
		bool IsDataImportMode { get; set; }
		IList<RateSelection> FindBudgetRates(long organisationId, long projectId, long stageId, DateTime budgetDate);

		IList<RateVariation> GetAllRateVariations(long organisationId);

		IPagingList<RateSummary> GetPagedRateSummary(long organisationId, RatesSummaryCriteria criteria);

		IPagingList<Rate> GetPaged(long organisationId, RatesCriteria criteria);

		IPagingList<RateSummary> GetPagedProjectRates(long organisationId, RatesSummaryCriteria criteria);

		IList<Rate> All(long organisationId);

		/// <summary>
		/// groupId defaults to 0 in both summary lookups, so omitting it passes 0;
		/// GetProjectSummary also needs the project and stage.
		/// </summary>
		RateSummary GetSummary(long organisationId, long id, long groupId = 0);

		RateSummary GetProjectSummary(long organisationId, long id, long projectId, long stageId, long groupId = 0);

		Rate FindById(long organisationId, long id);

		Rate Update(long organisationId, Rate rate);

		Rate Create(long organisationId, RateEntry rateEntry);

		Rate Delete(long organisationId, long id);

		RateVariation AddVariation(long organisationId, RateVariationEntry rateVariationEntry);

		RateVariation RollbackVariation(long organisationId, long variationId);

		RateVariation EditVariation(long organisationId, RateVariation variation);

		RateVariationSummary GetVariationSummary(long organisationId, long id);

		RateVariationUsage GetVariationUsageById(long organisationId, long variationId);

		/// <summary>
		/// rateId is an int here while the other rate ids in this interface are long, so a long id
		/// must be cast to pass it.
		/// </summary>
		RateCalculation Calculate(long organisationId, long stageId, int rateId, DateTime date, decimal units, decimal value, decimal cost);

		RateUsage GetRateUsage(long organisationId, long rateId);
		RateType GetRateTypeById(long id);

		IList<RateType> GetRateTypes(long organisationId);
		/// <summary>
		/// The Find rate members share the organisation, project, stage and date parameters;
		/// FindRatesByTypeId adds the rate type as an extra id.
		/// </summary>
		IList<RateSelection> FindOfficeExpenseRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindBillRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindTimesheetRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindCashRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindTravelRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindExpenseRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindSupplierItemRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<RateSelection> FindRatesByTypeId(long organisationId, long projectId, long stageId, long rateTypeId, DateTime date);

		/// <summary>
		/// Unlike FindRatesByTypeId, this takes rateTypeId after the date and returns ListItem
		/// values, so the argument order differs between the two.
		/// </summary>
		IList<ListItem> FindRateItemsByTypeId(long organisationId, long projectId, long stageId, DateTime date, long rateTypeId);

		IList<RateSelection> FindAllRates(long organisationId, long projectId, long stageId, DateTime date);

		IList<Rate> FindStaffRates(long organisationId);

		IList<Rate> FindStaffRatesForForecast(long organisationId);

		/// <summary>
		/// staffOnly has no default, so every caller must choose it; taskDate takes the place of
		/// the date in the other Find members.
		/// </summary>
		IList<RateSelection> FindTaskRates(long organisationId, long projectId, long stageId, DateTime taskDate, bool staffOnly);

		IList<RateSummary> GetContactSupplierItemRate(long organisationId, long contactId, RatesSummaryCriteria criteria);

		IList<RateSummary> GetProjectSupplierItemRate(long organisationId, long projectId, RatesSummaryCriteria criteria);

		Rate CreateContactRateWithVariation(long organisationId, RateEntry rateEntry, long contactId);

		Rate CreateProjectRateWithVariation(long organisationId, RateEntry rateEntry, long projectId);

		long RateVariationCountForContact(long organisationId, long contactId);

		RateVariation GetRateVariation(long organisationId, long rateVariationId);

		/// <summary>
		/// contactId and projectId default to 0 in both export and import, so omitting them passes
		/// 0 for each; ImportRates takes a DataTable and returns one.
		/// </summary>
		List<RateExportEntry> GetRateExportItems(long organisationId,long contactId = 0,long projectId = 0);

		DataTable ImportRates(long organisationId, DataTable data, long contactId = 0, long projectId = 0);

		void RequestRateRecalculation(RateVariation rateVariation);

		StaffRate GetStaffDefault(long organisationId);

		/// <summary>
		/// organisationId comes second here, after rateId, so positional calls must not follow the
		/// order used by the other members.
		/// </summary>
		DateTime GetEffectiveDateForNewVariation(long rateId, long organisationId,long contactId, long projectId, long stageId, long rateGroupId);

		void UpdateWip(long organisationId, long rateVariationId);

        List<RateGroup> GetAllRateGroups(long organisationId);

	    /// <summary>
	    /// Takes a rate and a variation as objects and returns the cost as a decimal.
	    /// </summary>
	    decimal ComputeStandardCost(long organisationId, Rate rate, RateVariation variation);
	    Rate CreateSystemRate(long organisationId);
	    /// <summary>
	    /// Both checks return a bool and take an organisation with either a stage id or a project
	    /// id.
	    /// </summary>
	    bool CanCreateVariationForStage(long organisationId, long stageId);
	    bool CanCreateVariationForProject(long organisationId, long projectId);

	    /// <summary>
	    /// primaryRatesOnly has no default, so each caller must choose it.
	    /// </summary>
	    IList<Rate> GetActiveStaffRates(long organisationId,bool primaryRatesOnly);
	    void OnboardForecastContingencyRate(long organisationId);
	}
}
