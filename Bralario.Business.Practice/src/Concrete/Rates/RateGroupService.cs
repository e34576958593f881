/*
 * Manages rate groups and their per-rate variations. Creating a group validates the description
 * and saves the group. It then walks all organisation rates in chunks of 10, giving each rate that
 * has a currently valid standard variation a group variation whose value is adjusted from that
 * standard value, and saves each chunk. The remaining methods read groups through the repository
 * or flip IsActive on a group or on one rate's variations for a group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Rates
{
    public class RateGroupService : IRateGroupService
    {
        private IDatabaseUnitOfWork unitOfWork;
        private ISecurityService security;

        public RateGroupService(
            IDatabaseUnitOfWork unitOfWork,
            ISecurityService security)
        {
            this.unitOfWork = unitOfWork;
            this.security = security;
        }

        public RateGroup CreateRateGroup(long organisationId, long dateNowInUserTimezone, RateGroupEntry rateGroupEntry)
        {
            // A null or empty description fails as required, and a description already used in the
            // organisation fails as existing.
            if (string.IsNullOrEmpty(rateGroupEntry.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Description));
            }

            if (!this.unitOfWork.RateGroups.IsNameUnique(organisationId, 0, rateGroupEntry.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Description));
            }

            RateGroup newRateGroup = this.unitOfWork.RateGroups.CreateRateGroup(organisationId, rateGroupEntry);
            // Saved first so the group exists before the variations below reference
            // newRateGroup.Id.
            this.unitOfWork.SaveChanges();

            // Each chunk of 10 rates is saved on its own. A failure partway leaves the group and
            // the earlier chunks already committed.
            this.unitOfWork.Rates.All(organisationId).ForEachChunk(10, rates =>
            {
                foreach (var rate in rates)
                {
                    // Every rate with a standard variation gets a group variation, active only
                    // when its id is in RateIds. Example: RateIds {2} with rates 1 and 2 both
                    // eligible gives rate 2 an active variation and rate 1 an inactive one.
                    bool isActive = rateGroupEntry.RateIds.Contains(rate.Id);

                    // Takes the first standard, undeleted variation whose inclusive Start..End
                    // range contains the given date. A rate without one gets no group variation.
                    var standardRate = rate.Variations.Where(rv => rv.IsStandard && !rv.IsDeleted && dateNowInUserTimezone >= rv.Start && dateNowInUserTimezone <= rv.End).FirstOrDefault();
                    if (standardRate != null)
                    {
                        // The value comes from the entry's adjustment method and percent applied
                        // to the standard value, the rate type and the active flag. Markup, cost
                        // and overhead cost are copied unchanged from the standard variation.
                        var calculatedRate = this.unitOfWork.RateGroups.GetAdjustedValue(rateGroupEntry.AdjustmentMethod, rateGroupEntry.InitialPercent, standardRate.Value, rate.TypeId, isActive ? true : false);
                        // Uses fixed Start and End bounds instead of the standard variation's
                        // range and sets all scoping ids to 0, so only RateGroupId ties it to the
                        // new group.
                        var rateVariation = new RateVariation
                        {
                            OrganisationId = organisationId,
                            Start = 19010101,
                            End = 99999999,
                            Value = calculatedRate,
                            Markup = standardRate.Markup,
                            Cost = standardRate.Cost,
                            OverheadCost = standardRate.OverheadCost,
                            ProjectId = 0,
                            ContactId = 0,
                            CostCenterId = 0,
                            DisciplineId = 0,
                            StageId = 0,
                            RateGroupId = newRateGroup.Id,
                            IsActive = isActive ? true : false,
                            IsDeleted = false
                        };

                        rate.Variations.Add(rateVariation);
                    }
                }
                this.unitOfWork.SaveChanges();
            });

            return newRateGroup;
        }

        public RateGroup GetByName(long organisationId, string name)
        {
            return this.unitOfWork.RateGroups.GetByName(organisationId, name);
        }

        public List<RateGroup> GetAll(long organisationId, bool includeInActive = false)
        {
            return this.unitOfWork.RateGroups.GetAllRateGroups(organisationId, includeInActive);
        }
        public RateGroup GetById(long organisationId, long id)
        {
            return this.unitOfWork.RateGroups.GetById(organisationId, id);
        }

        public List<long> GetActiveRateList(long organisationId, long rateGroupId, List<long> rateIds)
        {
            return this.unitOfWork.RateGroups.GetActiveRateList(organisationId, rateGroupId, rateIds);
        }

        public int GetInactiveRateCount(long organisationId, long rateGroupId, List<long> typeIds)
        {
            return this.unitOfWork.RateGroups.GetInactiveRateCount(organisationId, rateGroupId, typeIds);
        }

        /// <summary>
        /// Sets IsActive on every variation of the rate that belongs to rateGroupId, then saves.
        /// ToList never returns null, so a rate with no such variations just saves with no change.
        /// A missing rate throws NullReferenceException.
        /// </summary>
        public Rate UpdateIsActive(long organisationId, long rateId, long rateGroupId, bool isActive)
        {
            Rate rate = this.unitOfWork.Rates.GetById(organisationId, rateId);
            var rateVariationList = rate.Variations.Where(rv => rv.RateGroupId == rateGroupId).ToList();
            if (rateVariationList != null)
            {
                rateVariationList.ForEach(rv => rv.IsActive = isActive);
            }
            this.unitOfWork.SaveChanges();
            return rate;
        }

        /// <summary>
        /// A group that can't be found is not checked for and surfaces as a NullReferenceException
        /// when IsActive is set.
        /// </summary>
        public RateGroup UpdateRateGroupIsActive(long organisationId, long rateGroupId, bool isActive)
        {
            var rateGroup = this.unitOfWork.RateGroups.GetById(organisationId, rateGroupId);
            rateGroup.IsActive = isActive;
            this.unitOfWork.SaveChanges();
            return rateGroup;
        }
    }
}
