/*
 * Carries one legacy employee record in memory: personal and contact details, a start date and an
 * optional end date, and the lists of costs, rates, calendars, overtime entries and office links
 * that belong to it. The class is plain data with no mapping attributes. The constructor fills
 * every list with an empty one, so items can be added to a new Employee right away.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy employee (staff member or user) with its costs, rates, calendars, overtime rates
    /// and offices.
    /// </summary>
    public class Employee : BaseLegacyModel
    {
        /// <summary>
        /// Each list starts empty rather than null, so code that adds to them needs no null check;
        /// the public setters can still replace a list with null later.
        /// </summary>
        public Employee()
        {
            Costs = new List<EmployeeCost>();
            Rates = new List<Rate>();
            Calendars = new List<EmployeeCalendar>();
            Overtimes = new List<Admin.Legacy.Overtime>();
            Offices = new List<Admin.Legacy.OfficeLink>();
        }

        public string Salutation { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public DateTime Start { get; set; }
        public long AccessLevel { get; set; }
        /// <summary>
        /// End is nullable while Start is not, so an unset Start reads DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime? End { get; set; }
        public string CardID { get; set; }
        public string Position { get; set; }
        public long PrimaryRateId { get; set; }
        public long ReportsToId { get; set; }
        public bool Inspections { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Tel { get; set; }
        public string Extension { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string PrivateTel { get; set; }
        public string PrivateMobile { get; set; }
        public string PrivateFax { get; set; }
        public string PrivateEmail { get; set; }
        public string OperatorId { get; set; }
        public List<EmployeeCost> Costs { get; set; }
        public List<Rate> Rates { get; set; }
        public List<EmployeeCalendar> Calendars { get; set; }
        public List<Admin.Legacy.Overtime> Overtimes { get; set; }
        public List<Admin.Legacy.OfficeLink> Offices { get; set; }
    }
}
