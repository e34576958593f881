/*
 * Translates leave policies between the domain LeavePolicy and a JSON shape whose option fields
 * are plain ints. ConvertToJson casts each enum option to its int value. ConvertFromJson parses
 * the ints back into WellKnownConstants enums and then keeps dependent fields only when their
 * controlling option allows it: the accrual month only for a yearly frequency, and the carryover
 * amount, date option, day and month only when carryover is on.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Leave
{
    public class LeavePolicyJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }

        public long LeaveTaskId { get; set; }
        public int AccrualStartOffset { get; set; }
        public decimal AccrualAmount { get; set; }
        public int AccrualFrequencyOption { get; set; }
        public int AccrualDayOption { get; set; }
        public int AccrualMonthOption { get; set; }

        public int CarryoverOption { get; set; }
        public int CarryoverAmount { get; set; }
        public int CarryoverDay { get; set; }
        public int CarryoverMonth { get; set; }

        public int FirstAccrualOption { get; set; }
        public int CarryoverDateOption { get; set; }

        /// <summary>
        /// Lists for option pickers. Neither converter fills or reads them, so they stay null
        /// unless the caller sets them.
        /// </summary>
        public List<LeaveTask> LeaveTasks { get; set; }
        public List<Infrastructure.Models.ListItem> AccrualFrequencyOptions { get; set; }
        public List<Infrastructure.Models.ListItem> AccrualDayOptions { get; set; }
        public List<Infrastructure.Models.ListItem> AccrualMonthOptions { get; set; }
        public List<Infrastructure.Models.ListItem> CarryoverOptions { get; set; }
        public List<Infrastructure.Models.ListItem> FirstAccrualOptions { get; set; }
        public List<Infrastructure.Models.ListItem> CarryoverDateOptions { get; set; }
        public List<Infrastructure.Models.ListItem> CarryoverDayOptions { get; set; }
        public List<Infrastructure.Models.ListItem> CarryoverMonthOptions { get; set; }

        public bool IsActive { get; set; }
        public bool IsHideLeaveBalance { get; set; }

        public static LeavePolicyJson ConvertToJson(LeavePolicy model)
        {
            // A null CarryoverAmount on the model becomes 0 here, so the JSON shows no amount the
            // same as zero.
            return new LeavePolicyJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Name = model.Name,
                LeaveTaskId = model.LeaveTaskId,
                AccrualStartOffset = model.AccrualStartOffset,
                AccrualAmount = model.AccrualAmount,
                AccrualFrequencyOption = (int)model.AccrualFrequencyOption,
                AccrualDayOption = (int)model.AccrualDayOption,
                AccrualMonthOption = (int)model.AccrualMonthOption,
                CarryoverOption = (int)model.CarryoverOption,
                CarryoverAmount = model.CarryoverAmount ?? 0,
                CarryoverDateOption = (int)model.CarryoverDateOption,
                CarryoverDay = model.CarryoverDay,
                CarryoverMonth = model.CarryoverMonth,
                FirstAccrualOption = (int)model.FirstAccrualOption,
                IsActive = model.IsActive,
                IsHideLeaveBalance = model.IsHideLeaveBalance
            };
        }

        /// <summary>
        /// What comes back can differ from the JSON, because fields whose controlling option is off
        /// are reset. Example: a frequency other than Yearly with AccrualMonthOption 6 gives
        /// January, and a carryover option other than Yes with CarryoverAmount 5 gives 0.
        /// </summary>
        public static LeavePolicy ConvertFromJson(LeavePolicyJson leavePolicyJson)
        {
            // Each int goes through ToString and Enum.TryParse. A numeric string parses even when
            // no enum member has that value, so a number such as 99 comes through as an undefined
            // enum value rather than a failed parse.
            bool frequencyParsed = System.Enum.TryParse(leavePolicyJson.AccrualFrequencyOption.ToString(), out WellKnownConstants.LeaveAccrualFrequencyOptions frequency);
            bool dayParsed = System.Enum.TryParse(leavePolicyJson.AccrualDayOption.ToString(), out WellKnownConstants.LeaveAccrualDayOptions day);
            bool monthParsed = System.Enum.TryParse(leavePolicyJson.AccrualMonthOption.ToString(), out WellKnownConstants.LeaveAccrualMonthOptions month);
            bool carryoverParsed = System.Enum.TryParse(leavePolicyJson.CarryoverOption.ToString(), out WellKnownConstants.LeaveCarryoverOptions carryover);
            bool firstAccrualParsed = System.Enum.TryParse(leavePolicyJson.FirstAccrualOption.ToString(), out WellKnownConstants.LeaveFirstAccrualOptions firstAccrual);
            bool carryoverDateParsed = System.Enum.TryParse(leavePolicyJson.CarryoverDateOption.ToString(), out WellKnownConstants.CarryoverDateOptions carryoverDate);
            // The carryover day and month reuse the accrual day and month enums and are cast back
            // to int below, so the numbers pass through unchanged.
            bool carryoverDayParsed = System.Enum.TryParse(leavePolicyJson.CarryoverDay.ToString(), out WellKnownConstants.LeaveAccrualDayOptions carryoverDay);
            bool carryoverMonthParsed = System.Enum.TryParse(leavePolicyJson.CarryoverMonth.ToString(), out WellKnownConstants.LeaveAccrualMonthOptions carryoverMonth);

            // Starts with fallback values for the dependent fields: January for the accrual month
            // and 0 for the carryover amount, day and month. CarryoverDateOption is not set here,
            // so it keeps LeavePolicy's own default unless carryover is on.
            var result = new LeavePolicy
            {
                Id = leavePolicyJson.Id,
                OrganisationId = leavePolicyJson.OrganisationId,
                Name = leavePolicyJson.Name,
                LeaveTaskId = leavePolicyJson.LeaveTaskId,
                AccrualStartOffset = leavePolicyJson.AccrualStartOffset,
                AccrualAmount = leavePolicyJson.AccrualAmount,
                AccrualFrequencyOption = frequency,
                AccrualDayOption = day,
                AccrualMonthOption = WellKnownConstants.LeaveAccrualMonthOptions.January,
                CarryoverOption = carryover,
                FirstAccrualOption = firstAccrual,
                CarryoverAmount = 0,
                CarryoverDay = 0,
                CarryoverMonth = 0,
                IsActive = leavePolicyJson.IsActive,
                IsHideLeaveBalance = leavePolicyJson.IsHideLeaveBalance
            };

            // Only a Yearly frequency keeps the parsed month.
            if (result.AccrualFrequencyOption == WellKnownConstants.LeaveAccrualFrequencyOptions.Yearly)
            {
                result.AccrualMonthOption = month;
            }

            // The day and month also need the OnTheDate date option; otherwise they stay 0.
            if (result.CarryoverOption == WellKnownConstants.LeaveCarryoverOptions.Yes)
            {
                result.CarryoverAmount = leavePolicyJson.CarryoverAmount;
                result.CarryoverDateOption = carryoverDate;

                if (result.CarryoverDateOption == WellKnownConstants.CarryoverDateOptions.OnTheDate)
                {
                    result.CarryoverDay = (int)carryoverDay;
                    result.CarryoverMonth = (int)carryoverMonth;
                }
            }

            return result;
        }
    }
    public class LeavePolicyCategory
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
