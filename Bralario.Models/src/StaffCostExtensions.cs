/*
 * Derives a StaffCost's annual and hourly figures from whichever one was entered, using rates from
 * a FinancialControl. Init seeds the rates and hours. Calculate then chooses a path by staff type
 * and CalculateBy, and calls a SetFrom method to fill package, base, super and cost per hour. From
 * the annual package it then works out hourly Cost, the overhead-loaded ActualCost and
 * TargetCharge. The SetFrom methods read and write the same fields, so each depends on the rates
 * and hours already being set. Most amounts are rounded to two places away from zero; Cost on the
 * package path keeps four.
 */
using System;

namespace Bralario.Models
{
	public static class StaffCostExtensions
	{
		/// <summary>
		/// Seeds a new record from the organisation's controls. Call it before Calculate, which
		/// relies on the hours, availability and super rate set here.
		/// </summary>
		public static void Init(this StaffCost staffCost, FinancialControl financialControls)
		{
			staffCost.Availability = financialControls.AvailabilityFactor;
			staffCost.SuperRate = financialControls.Super;
			staffCost.Utilisation = financialControls.UtilisationFactor;
			// Annual hours are weekly hours times 52, so 38 hours a week gives 1976.
			staffCost.AnnualHours = financialControls.HoursPerWeek * 52m;
			// By default the full overhead loading applies and the calculation starts from the
			// annual package.
			staffCost.OverheadAdjustment = 100m;
			staffCost.CalculateBy = 1;
		}

		/// <summary>
		/// Fills every derived figure. Staff types other than 5 and 7 start from the input that
		/// CalculateBy selects. Type 5 always starts from cost per hour, and type 7 starts from
		/// SetCost. overtimeFactor scales Cost only on the first two paths.
		/// </summary>
		public static void Calculate(this StaffCost staffCost, FinancialControl financialControls, decimal overtimeFactor = 1m)
		{
			// if not running, cost per month based on package
			if (staffCost.StaffTypeId != 7L && staffCost.StaffTypeId != 5L)
			{
				if (staffCost.CalculateBy == 1)
				{
					staffCost.SetFromPackage();
				}
				else if (staffCost.CalculateBy == 2)
				{
					staffCost.SetFromAnnualBase();
				}
				else if (staffCost.CalculateBy == 4)
				{
					// SetFromTargetCharge reads TargetProfit and OverheadRate, so both must be set
					// before the call.
					staffCost.TargetProfit = financialControls.TargetProfit;
					staffCost.OverheadRate = financialControls.OverheadFactor;
					staffCost.SetFromTargetCharge();
				}
				else
				{
					staffCost.SetFromCostPerHour();
				}

				// APAR
				decimal apar = staffCost.Availability / 100m * staffCost.AnnualHours;
				if (apar > 0m && staffCost.AnnualPackage > 0m)
				{
					// Cost always comes from the package, whatever the input was. A package of
					// 100000 over 1600 hours gives 62.5; with no available hours or no package,
					// Cost is 0.
					staffCost.Cost = Math.Round(staffCost.AnnualPackage / apar, 4, MidpointRounding.AwayFromZero);

					// Apply overtime factor
					if (overtimeFactor != 1m)
						staffCost.Cost = staffCost.Cost * overtimeFactor;
				}
				else
				{
					staffCost.Cost = 0m;
				}

				staffCost.OverheadRate = financialControls.OverheadFactor;
				// Adds the overhead loading, scaled by OverheadAdjustment. Cost 62.5 at rate 1.8
				// gives 112.5 with adjustment 100, and 87.5 with adjustment 50.
				staffCost.ActualCost = Math.Round((staffCost.Cost * staffCost.OverheadRate - staffCost.Cost) * staffCost.OverheadAdjustment / 100m + staffCost.Cost, 2, MidpointRounding.AwayFromZero);

				// On this path SetCost mirrors ActualCost; the type 7 path reads it as its input.
				staffCost.SetCost = staffCost.ActualCost;
			}
			// Cost per hour entered
			else if (staffCost.StaffTypeId == 5L)
			{
				// Ignores CalculateBy: the package always comes from cost per hour, and Cost and
				// ActualCost then follow as on the first path.
				staffCost.SetFromCostPerHour();

				// APAR
				decimal apar = staffCost.Availability / 100m * staffCost.AnnualHours;
				if (apar > 0m && staffCost.AnnualPackage > 0m)
				{
					staffCost.Cost = Math.Round(staffCost.AnnualPackage / apar, 4, MidpointRounding.AwayFromZero);

					// Apply overtime factor
					if (overtimeFactor != 1m)
						staffCost.Cost = staffCost.Cost * overtimeFactor;
				}
				else
				{
					staffCost.Cost = 0m;
				}

				staffCost.OverheadRate = financialControls.OverheadFactor;
				staffCost.ActualCost = Math.Round((staffCost.Cost * staffCost.OverheadRate - staffCost.Cost) * staffCost.OverheadAdjustment / 100m + staffCost.Cost, 2, MidpointRounding.AwayFromZero);

				staffCost.SetCost = staffCost.ActualCost;
			}
			else
			{
				// Works backwards from the entered SetCost, forcing package-based calculation and
				// full overhead loading.
				staffCost.CalculateBy = 1;
				staffCost.ActualCost = staffCost.SetCost;
				staffCost.OverheadAdjustment = 100m;
				staffCost.OverheadRate = financialControls.OverheadFactor;

				// Removes the loading: SetCost 90 at rate 1.8 gives Cost 50, which at 1600
				// available hours makes a package of 80000. A zero rate gives 0.
				decimal cost = staffCost.OverheadRate == 0m ? 0m : staffCost.ActualCost / staffCost.OverheadRate;
				staffCost.Cost = Math.Round(cost, 2, MidpointRounding.AwayFromZero);
				decimal apar = staffCost.Availability / 100m * staffCost.AnnualHours;
				staffCost.AnnualPackage = Math.Round(staffCost.Cost * apar, 2, MidpointRounding.AwayFromZero);

				staffCost.SetFromPackage();
			}

			// Marks ActualCost up by the target profit percentage, so 112.5 at 20 gives 135.
			staffCost.TargetProfit = financialControls.TargetProfit;
			staffCost.TargetCharge = Math.Round(staffCost.ActualCost * (1m + staffCost.TargetProfit / 100m), 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Recovers Cost from an existing ActualCost, the inverse of the Calculate loading: 70 at
		/// rate 1.8 and adjustment 50 gives 70 / 1.4 = 50. When the adjustment or that loading is
		/// zero, Cost equals ActualCost.
		/// </summary>
		public static void CalculateFromActualCostForImportedTransactions(this StaffCost staffCost, FinancialControl financialControls, decimal overtimeFactor)
		{
			staffCost.OverheadRate = financialControls.OverheadFactor;
			decimal overheads = staffCost.OverheadAdjustment == 0m ? 0m : 1m + (staffCost.OverheadRate - 1m) * (staffCost.OverheadAdjustment / 100m);
			decimal _cost = overheads == 0m ? staffCost.ActualCost : staffCost.ActualCost / overheads;

			staffCost.Cost = Math.Round(_cost, 2, MidpointRounding.AwayFromZero);
			staffCost.TargetProfit = financialControls.TargetProfit;
			staffCost.TargetCharge = Math.Round(staffCost.ActualCost * (1m + staffCost.TargetProfit / 100m), 2, MidpointRounding.AwayFromZero);
		}

		public static void CalculateInitial(this StaffCost staffCost, FinancialControl financialControls, decimal overtimeFactor)
		{
			// For types other than 5 and 7, CalculateBy is switched to 4 only for this call, so
			// the figures are worked back from the current TargetCharge. The original value is
			// restored afterwards, which also undoes the type 7 reset to 1.
			var calculateBy = staffCost.CalculateBy;
            if (staffCost.StaffTypeId != 7L && staffCost.StaffTypeId != 5L)
            {
                staffCost.CalculateBy = 4;
            }
            staffCost.Calculate(financialControls, overtimeFactor);
            staffCost.CalculateBy = calculateBy;
		}

		public static void SetFromTargetCharge(this StaffCost staffCost)
		{
			// Reverses the profit markup and then the overhead loading. Charge 135 at profit 20
			// gives ActualCost 112.5, and at rate 1.8 with adjustment 100 that gives Cost 62.5.
			// The package is then Cost times available hours.
			decimal targetProfitRate = 1m + (staffCost.TargetProfit / 100m);

			staffCost.ActualCost = Math.Round(staffCost.TargetCharge / targetProfitRate, 2, MidpointRounding.AwayFromZero);
			decimal cost = (staffCost.ActualCost / (1m + (staffCost.OverheadRate - 1m) * (staffCost.OverheadAdjustment / 100m)));
			staffCost.Cost = Math.Round(cost, 2, MidpointRounding.AwayFromZero);

			decimal apar = staffCost.Availability / 100m * staffCost.AnnualHours;
			decimal annualPackage = staffCost.Cost * apar;
			staffCost.AnnualPackage = Math.Round(annualPackage, 2, MidpointRounding.AwayFromZero);
			staffCost.SetFromPackage();
		}

		public static void SetFromPackage(this StaffCost staffCost)
		{
			// Splits the package into base and super. With extras 0 and super 10, a package of
			// 110000 gives base 100000 and super 10000. A non-positive rate is clamped to 0, and
			// the base is then package minus extras.
			if (staffCost.SuperRate <= 0m)
			{
				staffCost.SuperRate = 0m; // no negative percents pls
				staffCost.SuperTotal = 0m;
				staffCost.AnnualBase = Math.Round(staffCost.AnnualPackage - staffCost.AnnualExtras, 2, MidpointRounding.AwayFromZero);
			}
			else
			{
				staffCost.AnnualBase = Math.Round((staffCost.AnnualPackage - staffCost.AnnualExtras) / ((staffCost.SuperRate / 100m) + 1m), 2, MidpointRounding.AwayFromZero);
				if (staffCost.AnnualBase > 0m)
				{
					staffCost.SuperTotal = Math.Round(staffCost.SuperRate / 100m * staffCost.AnnualBase, 2, MidpointRounding.AwayFromZero);
				}
				else
				{
					staffCost.SuperTotal = 0m;
				}
			}

			// if annual hours is not set then we cannot update cost per hour
			if (staffCost.AnnualHours <= 0m)
			{
				// Negative hours are clamped to 0 here as well.
				staffCost.AnnualHours = 0m;
				staffCost.CostPerHour = 0m;
			}
			else
			{
				// Base 100000 over 2000 hours gives 50 an hour; super and extras are left out.
				staffCost.CostPerHour = Math.Round(staffCost.AnnualBase / staffCost.AnnualHours, 2, MidpointRounding.AwayFromZero);
			}
		}

		/// <summary>
		/// The inverse of SetFromPackage: the package is base plus extras plus super. Base 100000
		/// at super 10 with extras 5000 gives 115000.
		/// </summary>
		public static void SetFromAnnualBase(this StaffCost staffCost)
		{
			if (staffCost.SuperRate <= 0m)
			{
				staffCost.SuperRate = 0m; // no negative percents pls
				staffCost.SuperTotal = 0m;
			}
			else
			{
				if (staffCost.AnnualBase > 0m)
				{
					staffCost.SuperTotal = Math.Round(staffCost.SuperRate / 100m * staffCost.AnnualBase, 2, MidpointRounding.AwayFromZero);
				}
				else
				{
					// A non-positive base is clamped to 0 only when the super rate is positive;
					// otherwise it is kept as entered.
					staffCost.AnnualBase = 0m;
					staffCost.SuperTotal = 0m;
				}
			}

			staffCost.AnnualPackage = Math.Round(staffCost.AnnualBase + staffCost.AnnualExtras + staffCost.SuperTotal, 2, MidpointRounding.AwayFromZero);

			// if annual hours is not set then we cannot update cost per hour
			if (staffCost.AnnualHours <= 0m)
			{
				staffCost.AnnualHours = 0m;
				staffCost.CostPerHour = 0m;
			}
			else
			{
				staffCost.CostPerHour = Math.Round(staffCost.AnnualBase / staffCost.AnnualHours, 2, MidpointRounding.AwayFromZero);
			}
		}

		/// <summary>
		/// Annualises the hourly cost and builds the package from it. Unlike the other SetFrom
		/// methods, it leaves CostPerHour as entered.
		/// </summary>
		public static void SetFromCostPerHour(this StaffCost staffCost)
		{
			// Cost per hour 50 over 2000 hours gives a base of 100000.
			staffCost.AnnualBase = Math.Round(staffCost.CostPerHour * staffCost.AnnualHours, 2, MidpointRounding.AwayFromZero);

			if (staffCost.SuperRate <= 0m)
			{
				staffCost.SuperRate = 0m; // no negative percents pls
				staffCost.SuperTotal = 0m;
			}
			else
			{
                // For staff type 5 with a positive super rate, the package is the base alone;
                // extras are left out and SuperTotal keeps its prior value.
                if (staffCost.StaffTypeId == 5L)
                {
                    staffCost.AnnualPackage = Math.Round(staffCost.AnnualBase, 2, MidpointRounding.AwayFromZero);
                    return;
                }

                if (staffCost.AnnualBase > 0m)
				{
					staffCost.SuperTotal = Math.Round(staffCost.SuperRate / 100m * staffCost.AnnualBase, 2, MidpointRounding.AwayFromZero);
				}
				else
				{
					staffCost.SuperTotal = 0m;
				}
			}

			staffCost.AnnualPackage = Math.Round(staffCost.AnnualBase + staffCost.AnnualExtras + staffCost.SuperTotal, 2, MidpointRounding.AwayFromZero);
		}
	}
}
