/*
 * Builds and recalculates staff cost records for an organisation. CreateDefault finds the
 * financial control in effect at a date and resolves a staff type, using a default chosen by the
 * security matrix when none is given. It takes a standard cost and target charge from the primary
 * rate's latest standard variation, seeds the field that suits the type and runs the initial
 * calculation. Calculate only reruns the calculation against the financial control for a date.
 * Both methods return the StaffCost uncalculated when no financial control matches.
 */
namespace Bralario.Business.Practice.Concrete
{
    using Data.Abstract;
    using Infrastructure;
    using Bralario.Models;
    using System;
    using System.Linq;
    using Abstract;

    /// <summary>
    /// SecurityMatrix is inherited through BaseSecurityService; CreateDefault reads it to pick
    /// which default staff type to fall back on.
    /// </summary>
    public class StaffCostService : BaseSecurityService, IStaffCostService
    {
        private readonly IDatabaseUnitOfWork _unitOfWork;

        public StaffCostService(IDatabaseUnitOfWork unitOfWork, ISecurityService securityService)
            : base(securityService)
        {
            _unitOfWork = unitOfWork;
        }

        public StaffCost CreateDefault(long organisationId, DateTime effectivedate, long primaryRateId, long staffTypeId)
        {
            var staffCost = new StaffCost();

            // Takes the first financial control whose Start, in the integer form DateToInt
            // produces, is on or before the effective date, so which one wins depends on the order
            // GetAll returns them in.
            var fc = _unitOfWork.FinancialControls.GetAll(organisationId).Where(f => f.Start <= effectivedate.DateToInt()).FirstOrDefault();

            // A staffTypeId of 0 means none was supplied. It starts at 7 and is replaced by the
            // default type's id, or by the professional default when the matrix does not allow
            // calculated staff costs. If that lookup returns null it stays 7.
            if (staffTypeId == 0)
            {
                staffTypeId = 7;
                if (SecurityMatrix(organisationId).StaffCalculatedCosts)
                {
                    var type = _unitOfWork.StaffTypes.GetDefault();
                    if (type != null)
                    {
                        staffTypeId = type.Id;
                    }
                }
                else
                {
                    var type = _unitOfWork.StaffTypes.GetProfessionalDefault();
                    if (type != null)
                    {
                        staffTypeId = type.Id;
                    }
                }
            }

            // calculate by
            if (staffTypeId == 7)
            {
                // Type 7 gets CalculateBy 1 and types above 3 get 3; any other id leaves
                // CalculateBy at whatever a new StaffCost holds.
                staffCost.CalculateBy = 1;
            }
            else if (staffTypeId > 3) // Standard Charge out rates calculated by Target Change
            {
                staffCost.CalculateBy = 3;
            }

            var primaryRate = _unitOfWork.Rates.GetById(organisationId, primaryRateId);
            var standardCost = 0m;
            var targetCharge = 0m;
            if (primaryRate != null)
            {
                // Of the primary rate's standard variations, the one with the latest End is used.
                // A missing rate or no standard variation leaves both the target charge and the
                // standard cost at 0.
                var standardVariation = primaryRate.Variations.Where(v => v.IsStandard).OrderByDescending(v => v.End).FirstOrDefault();
                if (standardVariation != null)
                {
                    targetCharge = standardVariation.Value;
                    standardCost = _unitOfWork.Rates.ComputeStandardCost(organisationId, primaryRate, standardVariation);
                }
            }

            if (fc != null)
            {
                // The type-specific values below are set after Init and before CalculateInitial,
                // so they are the inputs CalculateInitial works from.
                staffCost.Init(fc);

                // If the id does not resolve, StaffTypeId keeps the value a new StaffCost or Init
                // gave it, and the branches below test that value, not the chosen id.
                var staffType = _unitOfWork.StaffTypes.GetById((int)staffTypeId);
                if (staffType != null)
                {
                    staffCost.StaffTypeId = staffType.Id;
                    staffCost.StaffType = staffType;
                }

                // Type 7 stores the standard cost as SetCost and type 5 stores it as CostPerHour.
                // Every other type takes the target charge instead, so a standard variation with
                // Value 150 gives TargetCharge 150 for type 4.
                if (staffCost.StaffTypeId == 7) // CalculateBy.SetCost
                {
                    staffCost.SetCost = standardCost;
                }
                else if (staffCost.StaffTypeId == 5) // CostPerhour
                {
                    // The hourly cost goes with 100 availability and no overhead adjustment.
                    staffCost.CostPerHour = standardCost;
                    staffCost.Availability = new decimal(100);
                    staffCost.OverheadAdjustment = 0m;
                }
                else
                {
                    staffCost.TargetCharge = targetCharge;
                }
                // Without a financial control none of this runs, and the caller gets a new
                // StaffCost with at most CalculateBy set.
                staffCost.CalculateInitial(fc, 1);
            }

            return staffCost;
        }

        /// <summary>
        /// Mutates and returns the same StaffCost, using Calculate rather than the CalculateInitial
        /// that CreateDefault runs.
        /// </summary>
        public StaffCost Calculate(long organisationId, StaffCost staffCost, DateTime effectivedate)
        {
            var fc = _unitOfWork.FinancialControls.GetAll(organisationId).Where(f => f.Start <= effectivedate.DateToInt()).FirstOrDefault();

            if (fc != null)
            {
                staffCost.Calculate(fc, 1);
            }

            return staffCost;
        }
    }
}
