/*
 * Gives one legacy employee's work pattern: a number of hours, seven day flags from Mon to Sun,
 * and an IsActive flag; Employee.Calendars can hold several such rows.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The working days and hours of a legacy employee.
    /// </summary>
    public class EmployeeCalendar : BaseLegacyModel
    {
        public long EmployeeId { get; set; }
        public decimal Hours { get; set; }
        public bool IsActive { get; set; }
        public bool Mon { get; set; }
        public bool Tue { get; set; }
        public bool Wed { get; set; }
        public bool Thu { get; set; }
        public bool Fri { get; set; }
        public bool Sat { get; set; }
        public bool Sun { get; set; }
    }
}
