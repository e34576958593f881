/*
 * Holds a titled grid of per-date timesheet items as a list of lists. Each item carries an integer
 * date, a percent, hours and expenses figures, and display flags.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class MissingTimesheetCalendar
    {
        #region Constructor

        public MissingTimesheetCalendar()
        {
            // The outer list starts empty, so callers can add rows without a null check. The inner
            // lists are not created here.
            Data = new List<List<MissingTimesheetItem>>();
        }

        #endregion

        #region Properties

        public string Title { get; set; }
        public List<List<MissingTimesheetItem>> Data { get; set; }

        #endregion
    }

    public class MissingTimesheetItem
    {
        #region Properties

        public int Date { get; set; }
        public decimal Percent { get; set; }
        public bool Current { get; set; }
        public string TimeStamp { get; set; }
        public bool Show { get; set; }
        public bool MarkedComplete { get; set; }
        public decimal Expenses { get; set; }
        public decimal Hours { get; set; }

        #endregion
    }
}
