/*
 * Turns one report date filter into a parenthesized SQL condition, appends it to the filter text
 * built so far, and pushes the condition's values onto a shared parameter list. filterDate serves
 * columns that hold real date values. It leaves the calendar arithmetic to SQL Server's DateDiff
 * and DatePart, measured against a supplied today value. filterDateAsInt serves columns that store
 * dates as integers. It works out each period's bounds in C# through the date helper extensions
 * and compares the column with plain integer values. Both methods name placeholders by list
 * position, so @n refers to the n-th item in parameters, and each call must receive the list
 * exactly as earlier filters left it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Bralario.Data.Abstract;
using Bralario.Data.Office;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        /// <summary>
        /// Builds the condition for a date-typed column, using today as the reference day for every
        /// relative operation. It returns sqlFilter with one condition appended and adds zero to
        /// three values to parameters.
        /// </summary>
        string filterDate(ReportDesignFilter filter, List<object> parameters, DateTime today, string sqlFilter)
        {
            // Operation is matched as an exact string. Any value not listed below, including a
            // null one, falls through to the default day-equality test.
            switch (filter.Operation)
            {
                case "IS BEFORE":
                    // DateDiff(day, column, @p) counts day boundaries from the column's value to
                    // the parameter, so a positive result means the column falls on an earlier
                    // day. For example, a column on the 3rd against a parameter of the 5th gives 2
                    // and the row is kept; time of day plays no part.
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) > 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    // The placeholder number was taken from Count + 1 before this Add, so the
                    // value lands at exactly the position the SQL refers to. Adding values in a
                    // different order would bind them to the wrong placeholders.
                    parameters.Add(filter.DateAsInt1.IntToDate());
                    break;
                case "IS AFTER":
                    // A negative difference means the column's day is later than the parameter's
                    // day, so the comparison is strict.
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) < 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(filter.DateAsInt1.IntToDate());
                    break;
                case "IS BETWEEN":
                    // Both ends are inclusive. With dates of the 1st and the 10th, a column on the
                    // 1st gives 0 for the first test and 9 for the second, so the row passes.
                    sqlFilter += string.Format("(DateDiff(day,{0},@{1}) <= 0 AND DateDiff(day,{2},@{3}) >= 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(filter.DateAsInt1.IntToDate());
                    parameters.Add(filter.DateAsInt2.IntToDate());
                    break;
                case "TODAY":
                    // Today is sent as a parameter rather than written as GetDate(), so the caller
                    // decides which day counts as today.
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "TOMORROW":
                    // A difference of -1 from column to today means the column is one day after
                    // today.
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) = -1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "YESTERDAY":
                    // A difference of 1 means the column is the day before today.
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) = 1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "THIS WEEK":
                    // With week, month, quarter or year units, DateDiff counts period boundaries
                    // crossed, not elapsed days. So 0 means the same calendar period, -1 the next
                    // one and 1 the previous one. For example, a column on March 31 against today
                    // April 1 gives a month difference of 1 and matches LAST MONTH.
                    sqlFilter += string.Format("(DateDiff(wk,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "NEXT WEEK":
                    sqlFilter += string.Format("(DateDiff(wk,{0}, @{1}) = -1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "LAST WEEK":
                    sqlFilter += string.Format("(DateDiff(wk,{0}, @{1}) = 1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "LAST FORTNIGHT":
                    // Differences of 1 or 2 cover the two calendar weeks before the current one.
                    // The current week itself is excluded.
                    sqlFilter += string.Format("(DateDiff(wk,{0}, @{1}) IN (1,2))",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "THIS MONTH":
                    sqlFilter += string.Format("(DateDiff(m,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "NEXT MONTH":
                    sqlFilter += string.Format("(DateDiff(m,{0}, @{1}) = -1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "LAST MONTH":
                    sqlFilter += string.Format("(DateDiff(m,{0}, @{1}) = 1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "THIS QUARTER":
                    sqlFilter += string.Format("(DateDiff(quarter,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "NEXT QUARTER":
                    sqlFilter += string.Format("(DateDiff(quarter,{0}, @{1}) = -1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "LAST QUARTER":
                    sqlFilter += string.Format("(DateDiff(quarter,{0}, @{1}) = 1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "THIS YEAR":
                    sqlFilter += string.Format("(DateDiff(yy,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "NEXT YEAR":
                    sqlFilter += string.Format("(DateDiff(yy,{0}, @{1}) = -1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "LAST YEAR":
                    sqlFilter += string.Format("(DateDiff(yy,{0}, @{1}) = 1)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(today);
                    break;
                case "IN THE PREVIOUS # DAYS":
                    // The lower bound is measured against the server clock, GetDate(), while the
                    // upper bound uses the supplied today. With Number1 = 7 and both clocks on the
                    // 10th, rows from the 3rd through the 10th pass, which is eight days
                    // inclusive.
                    sqlFilter += string.Format("(DateDiff(day,{0},GetDate()) <= @{1} AND DateDiff(day,{2},@{3}) >= 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    // Number1 goes in first because the format gave it Count + 1 and gave today
                    // Count + 2.
                    parameters.Add(filter.Number1);
                    parameters.Add(today);
                    break;
                case "IS LESS THAN # DAYS AGO":
                    // The placeholder numbers are crossed in the format: the today slot gets Count
                    // + 2 and the number slot gets Count + 1, which matches the Add order below.
                    // The test reads as today minus column < N. Future dates give negative
                    // differences and also pass.
                    sqlFilter += string.Format("(DateDiff(day,{0},@{1}) < @{2})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2,
                        parameters.Count + 1);
                    parameters.Add(filter.Number1);
                    parameters.Add(today);
                    break;
                case "IS MORE THAN # DAYS AGO":
                    // This has the same crossed numbering as the case above and keeps rows whose
                    // day lies more than Number1 days before today. With N = 3 and today on the
                    // 10th, the 6th and earlier pass.
                    sqlFilter += string.Format("(DateDiff(day,{0},@{1}) > @{2})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2,
                        parameters.Count + 1);
                    parameters.Add(filter.Number1);
                    parameters.Add(today);
                    break;
                case "IS BETWEEN # DAYS AGO":
                    // Today is Count + 3, Number1 is Count + 1 and Number2 is Count + 2, so the
                    // test reads Number1 <= today minus column <= Number2. With 2 and 5 and today
                    // on the 10th, rows from the 5th through the 8th pass; if Number1 exceeds
                    // Number2, nothing matches.
                    sqlFilter += string.Format("(DateDiff(day,{0},@{1}) >= @{2} AND DateDiff(day,{3},@{4}) <= @{5})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 3,
                        parameters.Count + 1, aliasColumn(filter.Column, filter.Path),
                        parameters.Count + 3, parameters.Count + 2);
                    parameters.Add(filter.Number1);
                    parameters.Add(filter.Number2);
                    parameters.Add(today);
                    break;
                case "WEEK DAY":
                    // DatePart(weekday) numbers days according to the session's first-day-of-week
                    // setting, so Number1 must use the same numbering.
                    sqlFilter += string.Format("(DatePart(weekday,{0}) = @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(filter.Number1);
                    break;
                case "MONDAY TO FRIDAY":
                    // No parameter is added. The fixed range 2 to 6 picks Monday to Friday only
                    // when the session counts Sunday as day 1.
                    sqlFilter += "(DatePart(weekday," + aliasColumn(filter.Column, filter.Path) +
                                 ") BETWEEN 2 AND 6)";
                    break;
                case "IS EMPTY":
                    // ISNULL replaces a null column value with an empty string before the
                    // comparison.
                    sqlFilter += "(ISNULL(" + aliasColumn(filter.Column, filter.Path) + ", '') = '')";
                    break;
                case "IS NOT EMPTY":
                    sqlFilter += "(ISNULL(" + aliasColumn(filter.Column, filter.Path) + ", '') <> '')";
                    break;
                default:
                    // equal to
                    sqlFilter += string.Format("(DateDiff(day,{0}, @{1}) = 0)",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    // This is the equality case, and it is also reached by any unrecognised
                    // operation. It compares on the day alone, so a column value with a time still
                    // matches its date.
                    parameters.Add(filter.DateAsInt1.IntToDate());
                    break;
            }
            // The result is the incoming text plus one parenthesized condition. Any AND or OR
            // joining it to earlier conditions must already be in sqlFilter or be added by the
            // caller.
            return sqlFilter;
        }
        /// <summary>
        /// Builds the condition for a column that stores dates as integers. Every bound is computed
        /// here and turned into an integer with DateToInt, and the &lt;, &gt; and range tests only
        /// hold if that integer form sorts in the same order as the dates.
        /// </summary>
        string filterDateAsInt(ReportDesignFilter filter, List<object> parameters, int todayAsInt, string sqlFilter)
        {
            // fromDate and toDate both start as today. Only the period and day-count cases
            // overwrite them, and the other cases never read them.
            var fromDate = todayAsInt.IntToDate();
            var toDate = todayAsInt.IntToDate();

            switch (filter.Operation)
            {
                case "IS BEFORE":
                    // This is a plain integer comparison against DateAsInt1 as supplied, with no
                    // conversion. Both IS BEFORE and IS AFTER are strict.
                    sqlFilter += string.Format("({0} < @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(filter.DateAsInt1);
                    break;
                case "IS AFTER":
                    sqlFilter += string.Format("({0} > @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(filter.DateAsInt1);
                    break;
                case "IS BETWEEN":
                    // This range is inclusive at both ends, using the two integers from the filter
                    // unchanged.
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(filter.DateAsInt1);
                    parameters.Add(filter.DateAsInt2);
                    break;
                case "TODAY":
                    sqlFilter += string.Format("({0} = @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(todayAsInt);
                    break;
                case "TOMORROW":
                    sqlFilter += string.Format("({0} = @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    // The value goes through DateTime so that AddDays does the calendar step,
                    // including month and year rollover. The result is then converted back to the
                    // integer form.
                    parameters.Add(todayAsInt.IntToDate().AddDays(1).DateToInt());
                    break;
                case "YESTERDAY":
                    sqlFilter += string.Format("({0} = @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(todayAsInt.IntToDate().AddDays(-1).DateToInt());
                    break;
                case "THIS WEEK":
                    // Each period case finds the first day of the period and then derives the last
                    // day from that start. The pair is sent as an inclusive range, start first.
                    fromDate = todayAsInt.IntToDate().FirstDayOfWeek();
                    toDate = fromDate.LastDayOfWeek();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "NEXT WEEK":
                    // Adding 7 days moves into the following week before snapping to its first
                    // day.
                    fromDate = todayAsInt.IntToDate().AddDays(7).FirstDayOfWeek();
                    toDate = fromDate.LastDayOfWeek();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "LAST WEEK":
                    // Stepping back 7 days lands in the previous week, whichever day today is.
                    fromDate = todayAsInt.IntToDate().AddDays(-7).FirstDayOfWeek();
                    toDate = fromDate.LastDayOfWeek();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "LAST FORTNIGHT":
                    // toDate is fixed to the end of last week before fromDate moves back, and that
                    // order matters. The range therefore runs from the start of the week before
                    // last to the end of last week, which is two whole weeks excluding the current
                    // one.
                    fromDate = todayAsInt.IntToDate().AddDays(-7).FirstDayOfWeek();
                    toDate = fromDate.LastDayOfWeek();
                    fromDate = fromDate.AddDays(-7).FirstDayOfWeek();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "THIS MONTH":
                    fromDate = todayAsInt.IntToDate().FirstDayOfMonth();
                    toDate = fromDate.LastDayOfMonth();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "NEXT MONTH":
                    // AddMonths(1) can land on a shorter month's last day, but FirstDayOfMonth
                    // snaps it to day 1, so the period is unaffected.
                    fromDate = todayAsInt.IntToDate().AddMonths(1).FirstDayOfMonth();
                    toDate = fromDate.LastDayOfMonth();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "LAST MONTH":
                    fromDate = todayAsInt.IntToDate().AddMonths(-1).FirstDayOfMonth();
                    toDate = fromDate.LastDayOfMonth();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "THIS QUARTER":
                    fromDate = todayAsInt.IntToDate().FirstDayOfQuarter();
                    toDate = fromDate.LastDayOfQuarter();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "NEXT QUARTER":
                    // Adding 3 months always lands in the next quarter, and FirstDayOfQuarter then
                    // moves it to that quarter's first day.
                    fromDate = todayAsInt.IntToDate().AddMonths(3).FirstDayOfQuarter();
                    toDate = fromDate.LastDayOfQuarter();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "LAST QUARTER":
                    fromDate = todayAsInt.IntToDate().AddMonths(-3).FirstDayOfQuarter();
                    toDate = fromDate.LastDayOfQuarter();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "THIS YEAR":
                    fromDate = todayAsInt.IntToDate().FirstDayOfYear();
                    toDate = fromDate.LastDayOfYear();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "NEXT YEAR":
                    // The year is stepped before snapping, so the range is January through
                    // December of the adjacent year as FirstDayOfYear and LastDayOfYear define
                    // them.
                    fromDate = todayAsInt.IntToDate().AddYears(1).FirstDayOfYear();
                    toDate = fromDate.LastDayOfYear();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "LAST YEAR":
                    fromDate = todayAsInt.IntToDate().AddYears(-1).FirstDayOfYear();
                    toDate = fromDate.LastDayOfYear();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "IN THE PREVIOUS # DAYS":
                    // Number1 is cast to double because AddDays takes a double, and negating it
                    // steps backwards. With Number1 = 7 and today on the 10th, the range is the
                    // 3rd through the 10th inclusive.
                    fromDate = todayAsInt.IntToDate().AddDays(-1 * (double)filter.Number1);
                    toDate = todayAsInt.IntToDate();
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "IS LESS THAN # DAYS AGO":
                    fromDate = todayAsInt.IntToDate().AddDays(-1 * (double)filter.Number1);
                    // The lower bound is exclusive and there is no upper bound, so dates after
                    // today also pass.
                    sqlFilter += string.Format("({0} > @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(fromDate.DateToInt());
                    break;
                case "IS MORE THAN # DAYS AGO":
                    fromDate = todayAsInt.IntToDate().AddDays(-1 * (double)filter.Number1);
                    // The bound is strict, so a date exactly Number1 days ago is excluded.
                    sqlFilter += string.Format("({0} < @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(fromDate.DateToInt());
                    break;
                case "IS BETWEEN # DAYS AGO":
                    // Number2 gives the earlier bound and Number1 the later one. With 2 and 5 and
                    // today on the 10th, the range is the 5th through the 8th; if Number1 exceeds
                    // Number2, the range is empty.
                    fromDate = todayAsInt.IntToDate().AddDays(-1 * (double)filter.Number2);
                    toDate = todayAsInt.IntToDate().AddDays(-1 * (double)filter.Number1);
                    sqlFilter += string.Format("({0} >= @{1} AND {2} <= @{3})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1,
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 2);
                    parameters.Add(fromDate.DateToInt());
                    parameters.Add(toDate.DateToInt());
                    break;
                case "IS EMPTY":
                    // A null value and a stored 0 both count as empty.
                    sqlFilter += "(ISNULL(" + aliasColumn(filter.Column, filter.Path) + ", 0) = 0)";
                    break;
                case "IS NOT EMPTY":
                    sqlFilter += "(ISNULL(" + aliasColumn(filter.Column, filter.Path) + ", 0) <> 0)";
                    break;
                default:
                    // equal to
                    sqlFilter += string.Format("({0} = @{1})",
                        aliasColumn(filter.Column, filter.Path), parameters.Count + 1);
                    parameters.Add(filter.DateAsInt1);
                    break;
            }
            return sqlFilter;
        }
    }
}
