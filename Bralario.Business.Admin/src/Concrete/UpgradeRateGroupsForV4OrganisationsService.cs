/*
 * For one organisation, gives each rate a variation for every rate group it lacks, copying the
 * rate's standard variation that is in effect today in the organisation's time zone. Unless
 * alwaysUpgrade is set, the run is skipped when the subscription is not migrated or is still
 * migrating, or when the organisation or subscription is inactive, or when the subscription has
 * expired. Rates are walked in chunks of ten for each rate group, and changes are saved once per
 * group.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using System.Linq;
using Bralario.Models;
using Bralario.Infrastructure;
using System;

namespace Bralario.Business.Admin.Concrete
{
    public class UpgradeRateGroupsForV4OrganisationsService : IUpgradeRateGroupsForV4OrganisationsService
    {
        IDatabaseUnitOfWork _unitOfWork;

        public UpgradeRateGroupsForV4OrganisationsService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
        }

        public void UpgradeRateGroupsFromVersion4(long organisationId, bool alwaysUpgrade = false)
        {
            var organisation = _unitOfWork.Organisations.GetById(organisationId);

            if (!alwaysUpgrade
                && ((!organisation.Subscription.IsMigrated || organisation.Subscription.IsMigrating)
                || (!organisation.IsActive || !organisation.Subscription.IsActive || organisation.Subscription.Expired)))
                return;

            var rateGroups = _unitOfWork.RateGroups.GetAllRateGroups(organisationId, true);
            // Today's local date in the same integer form as variation Start and End, so the range
            // check below compares like with like.
            var dateNowForTheOrganisation = DateTimeExtensions.DateToInt(DateTimeExtensions.AsLocalTime(DateTime.UtcNow, organisation.TimeZoneId).Date);

            foreach (var rateGroup in rateGroups)
            {
                // rates processing iterates through 10 rates at a time in order to handle large db updates

                _unitOfWork.Rates.All(organisationId).ForEachChunk(10, rates =>
                {
                    foreach (var rate in rates)
                    {
                        // A rate that already has any variation for this group, even a deleted
                        // one, is left alone, so running the upgrade again adds no duplicates.
                        if (!rate.Variations.Any(rv => rv.RateGroupId == rateGroup.Id))
                        {
                            // The source must be a standard, non-deleted variation whose Start and
                            // End include today on both ends. A rate without one gets no variation
                            // for this group.
                            var standardVariation = rate.Variations.Where(rv => rv.IsStandard 
                                                                && !rv.IsDeleted 
                                                                && dateNowForTheOrganisation >= rv.Start 
                                                                && dateNowForTheOrganisation <= rv.End).FirstOrDefault();
                            if (standardVariation != null)
                            {
                                // The copy has zero for its project, contact, cost centre,
                                // discipline and stage ids, uses the 19010101 to 99999999 bounds,
                                // and is created inactive.
                                var rateVariation = new RateVariation
                                {
                                    OrganisationId = organisationId,
                                    ProjectId = 0,
                                    ContactId = 0,
                                    CostCenterId = 0,
                                    DisciplineId = 0,
                                    StageId = 0,
                                    RateGroupId = rateGroup.Id,
                                    Start = 19010101,
                                    End = 99999999,
                                    Value = standardVariation.Value,
                                    Markup = standardVariation.Markup,
                                    Cost = standardVariation.Cost,
                                    OverheadCost = standardVariation.OverheadCost,
                                    IsActive = false,
                                    IsDeleted = false
                                };

                                rate.Variations.Add(rateVariation);
                            }
                        }
                    }
                });
                // One SaveChanges per rate group covers every chunk processed for that group.
                _unitOfWork.SaveChanges();
            }
        }
    }
}
