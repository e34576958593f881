using System;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    /// <summary>
    /// Contains extension methods to the Contact class
    /// </summary>
    public static class ContactExtensions
    {
        /// <summary>
        /// Trims only the four email fields and skips nulls, so a null address stays null rather
        /// than becoming an empty string.
        /// </summary>
        public static void Clean(this Contact contact)
        {
            if (contact.Email != null)
                contact.Email = contact.Email.Trim();
            if (contact.Email2 != null)
                contact.Email2 = contact.Email2.Trim();
            if (contact.Email3 != null)
                contact.Email3 = contact.Email3.Trim();
            if (contact.Email4 != null)
                contact.Email4 = contact.Email4.Trim();
        }

        /// <summary>
        /// rate availability as a fraction
        /// </summary>
        public static decimal CalculateAvailability(this Contact contact, StaffCost currentStaffCost)
        {
            // Stays 0 when there is no staff cost record, so callers get zero availability rather
            // than an exception.
            decimal availability = 0;
            if (currentStaffCost != null)
            {
                // Staff type 7 takes availability from the organisation's financial control in
                // force, not from the staff cost record.
                if(currentStaffCost.StaffTypeId == 7)
                {
                    FinancialControl financialControl = CurrentFinancialControl(currentStaffCost);
                    // Percentage to fraction, e.g. an AvailabilityFactor of 80 gives 0.8. The
                    // result is decimal, so no integer truncation occurs.
                    if (financialControl != null)
                        availability = financialControl.AvailabilityFactor / 100;
                }
                else
                {
                    availability = currentStaffCost.Availability / 100;
                }
            }
            return availability;
        }

        /// <summary>
        /// Picks the financial control with the latest Start on or before the contact's current
        /// date, using the same yyyymmdd integer form as the Start column.
        /// </summary>
        private static FinancialControl CurrentFinancialControl(StaffCost currentStaffCost)
        {
            DateTime currentDate = currentStaffCost.Contact.UserCurrentDate;
            int dateAsInt = currentDate.DateToInt();
            Organisation org = currentStaffCost.Contact.Organisation;
            // FirstOrDefault returns null when no control has started yet, and
            // CalculateAvailability then leaves availability at 0.
            return org.FinancialControls.AsQueryable()
                .Where(f => f.OrganisationId == org.Id
                    && f.Start <= dateAsInt)
                .OrderByDescending(f => f.Start)
                .FirstOrDefault();
        }

        /// <summary>
        /// rate number of hours per day that a person can work
        /// </summary>
        public static decimal HoursPerDay(this Contact contact, FinancialControl financialControl)
        {
            // Availability comes from GetCostParams for UserToday, so a staff cost record can
            // scale the hours.
            ContactCostParams costParams = contact.GetCostParams(contact.UserToday, financialControl);


            // first find the working week for particular date
            ContactCalendar workingWeek = contact.ContactCalendars == null ? null : contact.ContactCalendars
                .Where(c => contact.UserToday.IsBetween(c.Start, c.End)).FirstOrDefault();

            if (workingWeek != null)
            {
                // Weekly hours are spread over five days whatever days they fall on, e.g. 40 hours
                // at availability 0.8 gives 8 × 0.8 = 6.4 hours.
                return ((workingWeek.HoursPerWeek / 5.0m) * costParams.Availability);
            }
            else
            {
                // no working hours defined for this date
                return (0);
            }
        }

        /// <summary>
        /// Unlike the overload without a date, this one applies no availability factor, and
        /// financialControl is not read.
        /// </summary>
        public static decimal HoursPerDay(this Contact contact, int date, FinancialControl financialControl)
        {
            // first find the working week for particular date
            ContactCalendar workingWeek = contact.ContactCalendars == null ? null : contact.ContactCalendars
                .Where(c => date.IsBetween(c.Start, c.End)).FirstOrDefault();
            // When several calendars cover the date, the first in collection order wins.
            if (workingWeek != null)
            {
                return (workingWeek.HoursPerWeek / 5.0m);
            }
            else
            {
                // no working hours defined for this date
                return (0);
            }

        }

        public static decimal ActualCostPerDay(this Contact contact, FinancialControl financialControl)
        {
            ContactCostParams costParams = contact.GetCostParams(contact.UserToday, financialControl);

            // Hours per day (already scaled by availability) times SetCost. SetCost is 0 when the
            // contact has no staff cost records, so the cost is 0 too.
            return (HoursPerDay(contact, financialControl) * costParams.SetCost);
        }

        public static decimal ActualCostPerDayWithUtilisation(this Contact contact, FinancialControl orgFinancialControls)
        {
            decimal actualCostPerDay = ActualCostPerDay(contact, orgFinancialControls);
            // GetCostParams is evaluated again here with the same date and control, so the
            // utilisation matches the availability used above.
            ContactCostParams costParams = contact.GetCostParams(contact.UserToday, orgFinancialControls);

            // Example: 6.4 hours × SetCost 50 = 320, then × utilisation 0.75 = 240.
            return (actualCostPerDay * costParams.Utilisation);
        }

        public static decimal StandardCostPerDayWithUtilisation(this Contact contact, FinancialControl financialControls)
        {
            ContactCostParams costParams = contact.GetCostParams(contact.UserToday, financialControls);

            // TargetProfit is a percentage, e.g. 25 becomes 0.25.
            decimal targetProfit = financialControls.TargetProfit / 100;

            //  NB  First need to work out the total Cost by dividing the Hourly Rate by (1 plus targetProfit)
            decimal standardTotalHourlyCost = ((HoursPerDay(contact, financialControls) * contact.PrimaryRateValue) / (1 + targetProfit));

            // Then multiply by utilisation (the targetProfit must also be incorporated)
            return (standardTotalHourlyCost * costParams.Utilisation);
        }

        public static decimal ChargableHoursPerDay(this Contact contact, FinancialControl financialControl)
        {
            // UserToday is passed as the yyyymmdd integer date.
            return ChargableHoursAtDate(contact, contact.UserToday, financialControl);
        }

        public static decimal ChargableHoursAtDate(this Contact contact, int date, FinancialControl financialControl)
        {
            ContactCostParams costParams = contact.GetCostParams(date, financialControl);

            // Hours here are not scaled by availability, only by utilisation, e.g. 40/5 = 8 × 0.75
            // = 6.
            return HoursPerDay(contact, date, financialControl) * costParams.Utilisation;
        }

        public static ContactExtensions.ContactCostParams GetCostParams(this Contact contact, int intDate, FinancialControl financialControl)
        {
            // this function need to work as follows:
            // 1) by the current staffcost record (where staffcost.start =< today <= staffcost.end) get the required values from the record;
            // 2) if there is no current staffcost record (eg current date is outside the start/finish dates of all records) then go back
            //    to the user's current/latest staff cost record;
            // 3) if there are no staff costs records revert to Organisation's Financial Controls
            
            if (contact.StaffCosts != null && contact.StaffCosts.Count() > 0)
            {
                // get (intDate = StaffCost.Start) current record or if none found the latest User record

                StaffCost staffCost = contact.StaffCosts?.Where(x => intDate.IsBetween(x.Start, x.End)).FirstOrDefault();

                // The fallback takes the first record in collection order, so which record counts
                // as latest depends on how StaffCosts is ordered when loaded.
                staffCost = staffCost ?? contact.StaffCosts.FirstOrDefault();

                decimal utilisation = 0;
                decimal availability = 0;

                decimal setCost = staffCost.SetCost;

                // Staff type 7 uses the organisation factors while still keeping the record's
                // SetCost.
                if (staffCost.StaffTypeId == 7)
                {
                    availability = financialControl.AvailabilityFactor / 100;
                    utilisation = financialControl.UtilisationFactor / 100;
                }
                else
                {
                    availability = staffCost.Availability / 100;
                    utilisation = staffCost.Utilisation / 100;
                }

                if (staffCost != null)
                {
                    return new ContactExtensions.ContactCostParams(contact.Id, utilisation, availability, setCost);
                }
            }

            // With no staff cost records, the organisation factors apply with a SetCost of 0, and
            // financialControl must be non-null.
            return new ContactExtensions.ContactCostParams(contact.Id, financialControl.UtilisationFactor/100,
                financialControl.AvailabilityFactor/100,0);
        }

        /// <summary>
        /// Immutable result holding utilisation and availability as fractions (0–1 for percentages
        /// up to 100) and the hourly set cost.
        /// </summary>
        public class ContactCostParams
        {
            public long ContctId { get; private set; }
            public decimal Utilisation { get; private set; }
            public decimal Availability { get; private set; }
            public decimal SetCost { get; private set; }
            public ContactCostParams(long contactId, decimal utilisation, decimal availability, decimal setCost)
            {
                this.ContctId = contactId;
                this.Utilisation = utilisation;
                this.Availability = availability;
                this.SetCost = setCost;
            }
        }
    }
}
