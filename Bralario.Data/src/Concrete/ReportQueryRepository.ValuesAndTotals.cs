/*
 * Turns report cells into display text paired with a raw value, and builds one totals row per
 * report group. values reads one column from a DataRow and formats it according to the column's
 * Format, with FilterType saying how dates are stored. It then lets the organisation's table
 * configuration rewrite the display. valueFormat applies the same formats to an object that has
 * already been computed. totalGroup walks group.Rows and aggregates each column by position
 * according to its Totals mode, passes each result through valueFormat, and assigns the finished
 * row to group.Row. The rows' cells must therefore line up with the columns list before totalGroup
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class ReportQueryRepository : IReportQueryRepository
    {
        #region ***Private Functions***
       
        /// <summary>
        ///     Gets a value based on the format and filter type. We have to worry about users looking at things they are not
        ///     allowed to see if it is not a name.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="canAccess">If the user does not have access you return blank values if not a name</param>
        /// <returns></returns>
        private Tuple<string, object> values(DataRow row, IReportDesignValue column, bool canAccess)
        {
            // Both parts start empty: formattedValue is "" and rawValue is null. Any branch that
            // finds no stored value, or is denied access, leaves these defaults in place, so a
            // denied or missing date cell returns ("", null).
            var formattedValue = "";
            object rawValue = null;
            //value from report table
            if (column.Format == "TEXT") //text can be the person id
            {
                // Without access, both the display and the raw value become the empty string
                // rather than null. A blank TEXT cell therefore still has a non-null Value, and
                // totalGroup treats that as a present value.
                formattedValue = canAccess ? row.StringValue(column.GetUniqueColumn()) : "";
                rawValue = canAccess ? row.StringValue(column.GetUniqueColumn()) : "";
            }
            else if (column.Format == "DATEASINT") //dates are integers
            {
                // A DATEASINT format always reads the column as an integer, whatever FilterType
                // says. An integer of zero counts as "no date" and keeps the ("", null) defaults.
                var temp = row.IntValue(column.GetUniqueColumn());
                // Both the non-zero check and canAccess must hold before IntToDate is called, so a
                // zero integer never reaches the conversion.
                if ((temp != 0) & canAccess)
                {
                    formattedValue = temp.IntToDate().ToShortDateString();
                    // rawValue holds the converted date, not the integer. A later valueFormat call
                    // that unboxes a DateTime can only work on a value stored this way.
                    rawValue = temp.IntToDate();
                }
            }
            else if (column.Format == "DATE") //format for display
            {
                // FilterType, not Format, tells how the column is stored. DATEASINT means an
                // integer that IntToDate converts; anything else is read through DateValue as a
                // nullable date.
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToShortDateString();
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    // DateValue yields a nullable date. When HasValue is false the defaults stay,
                    // so a missing date displays as empty text with a null raw value.
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToShortDateString();
                        // Boxing a DateTime? that has a value produces a plain boxed DateTime.
                        // That is why valueFormat can later cast this raw value straight to
                        // DateTime.
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "DATE AND DAY") //format for display
            {
                // The short date is followed by the abbreviated day name from the "ddd" pattern,
                // both under the current culture. With an English culture, a Monday shows as its
                // short date, a space, then "Mon".
                if (column.FilterType == "DATEASINT") //is an integer a date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        // IntToDate runs once for each half of the text. Both calls receive the
                        // same integer, so the date and the day name agree.
                        formattedValue = temp.IntToDate().ToShortDateString() + " " + temp.IntToDate().ToString("ddd");
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToShortDateString() + " " + temp.Value.ToString("ddd");
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "DAY AND DATE") //format for display
            {
                // Same two storage paths as DATE AND DAY, with the day name placed before the
                // date.
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToString("ddd") + " " + temp.IntToDate().ToShortDateString();
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToString("ddd") + " " + temp.Value.ToShortDateString();
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "DAY OF WEEK") //format for display
            {
                // Only the abbreviated day name is displayed, but rawValue keeps the full date.
                // Two cells that both show "Mon" can therefore still hold different values.
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToString("ddd");
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToString("ddd");
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "YEAR MONTH") //format for display
            {
                // The "yyyy MMM" pattern gives the four-digit year, a space and the abbreviated
                // month name. Under an English culture, any day in March shows as its year
                // followed by "Mar".
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToString("yyyy MMM");
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToString("yyyy MMM");
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "YEAR") //format for display
            {
                // Only the four-digit year is shown; the raw value remains the complete date, so
                // totals built from Value still see day and month.
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToString("yyyy");
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToString("yyyy");
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "TIME") //time as param
            {
                // ToShortTimeString uses the current culture's short time pattern. The date part
                // is dropped from the display but kept in rawValue.
                if (column.FilterType == "DATEASINT") //is an integer a date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToShortTimeString();
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    if (temp.HasValue & canAccess)
                    {
                        formattedValue = temp.Value.ToShortTimeString();
                        rawValue = temp;
                    }
                }
            }
            else if (column.Format == "DATE AND TIME") //date as param
            {
                // Combines the short date and short time with a single space between them, using
                // the same integer or nullable storage rules as the other date formats.
                if (column.FilterType == "DATEASINT") //is an integer as date
                {
                    var temp = row.IntValue(column.GetUniqueColumn());
                    if ((temp != 0) & canAccess)
                    {
                        formattedValue = temp.IntToDate().ToShortDateString() + " " + temp.IntToDate().ToShortTimeString();
                        rawValue = temp.IntToDate();
                    }
                }
                else
                {
                    var temp = row.DateValue(column.GetUniqueColumn());
                    // This branch alone also rejects DateTime.MinValue. When temp has no value the
                    // lifted comparison is false, but HasValue already blocks that case, so only a
                    // real, non-minimum date with access is displayed.
                    if (temp.HasValue & canAccess && !(temp==DateTime.MinValue))
                    {
                        formattedValue = temp.Value.ToShortDateString() + " " + temp.Value.ToShortTimeString();
                        rawValue = temp;
                    }
                    else
                    {
                        // This explicit reset repeats the defaults and covers three cases alike:
                        // the minimum date, a missing date and denied access.
                        formattedValue = string.Empty;
                        rawValue = null;
                    }
                }
            }
            else if (column.Format == "BOOLEAN") //boolean as b/w
            {
                // Without access the display is blank, and the raw value is false rather than
                // null.
                if (!canAccess)
                {
                    formattedValue = "";
                    rawValue = false;
                }
                else
                {
                    // INVERSEBOOL reads the column as a boolean and negates it before
                    // upper-casing, so a stored true displays as "FALSE".
                    if (column.FilterType == "INVERSEBOOL") //is an int
                    {
                        formattedValue = (!row.BooleanValue(column.GetUniqueColumn())).ToString().ToUpper();
                        // rawValue is set to false on every boolean path, including this one. Only
                        // the display text carries the stored flag; the cell's Value does not.
                        rawValue = false;
                    }
                    else
                    {
                        // Upper-cases whatever StringValue returns, so the text "True" displays as
                        // "TRUE".
                        formattedValue = row.StringValue(column.GetUniqueColumn()).ToUpper();
                        rawValue = false;
                    }
                }
            }
            //sums
            else if (column.Format == "CURRENCY") //sum as £ currency 
            {
                // The "C" specifier takes the currency symbol and decimal places from the current
                // culture. Denied access still displays a formatted zero, so a currency cell is
                // never blank.
                if (!canAccess)
                {
                    formattedValue = 0.ToString("C");
                    rawValue = 0;
                }
                else
                {
                    // DecimalValue is read twice, once for the display and once for rawValue. Both
                    // reads hit the same cell, so the two parts agree.
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("C");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0") //sum as measure as 0
            {
                // Denied access shows a zero written in the same shape as the format. rawValue
                // becomes the int 0, not a decimal, and valueFormat cannot unbox an int as
                // decimal.
                if (!canAccess)
                {
                    formattedValue = "0";
                    rawValue = 0;
                }
                else
                {
                    // N0 rounds to a whole number and adds the culture's group separators. With an
                    // English culture, 1234.6 displays as "1,235", while rawValue keeps 1234.6.
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N0");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.0") //sum as measure as 0.0
            {
                if (!canAccess)
                {
                    formattedValue = "0.0";
                    rawValue = 0;
                }
                else
                {
                    // N1 keeps one decimal place, so 2.46 displays as "2.5".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N1");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.00") //sum as measure as 0.00
            {
                if (!canAccess)
                {
                    formattedValue = "0.00";
                    rawValue = 0;
                }
                else
                {
                    // N2 keeps two decimal places, so 3.14159 displays as "3.14".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N2");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.000") //sum as measure as 0.000
            {
                if (!canAccess)
                {
                    formattedValue = "0.000";
                    rawValue = 0;
                }
                else
                {
                    // N3 keeps three decimal places, so 0.12345 displays as "0.123".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N3");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.0000") //sum as measure as 0.0000
            {
                if (!canAccess)
                {
                    formattedValue = "0.0000";
                    rawValue = 0;
                }
                else
                {
                    // N4 keeps four decimal places, so 1.23456 displays as "1.2346".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N4");
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0%") //sum as measure as %
            {
                // The percent formats only append "%" to the number; they do not multiply by 100
                // the way the standard P specifier does. A stored 42.4 with "#0%" shows "42%", and
                // a stored 0.42 shows "0%".
                if (!canAccess)
                {
                    formattedValue = "0%";
                    rawValue = 0;
                }
                else
                {
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N0") + "%";
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.0%") //sum as measure as %
            {
                if (!canAccess)
                {
                    formattedValue = "0.0%";
                    rawValue = 0;
                }
                else
                {
                    // With "#0.0%", a stored 12.5 shows "12.5%", and a stored 0.125 shows "0.1%".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N1") + "%";
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.00%") //sum as measure as %
            {
                if (!canAccess)
                {
                    formattedValue = "0.00%";
                    rawValue = 0;
                }
                else
                {
                    // Two decimal places, then "%": a stored 7.456 shows "7.46%".
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N2") + "%";
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.000%") //sum as measure as %
            {
                if (!canAccess)
                {
                    formattedValue = "0.000%";
                    rawValue = 0;
                }
                else
                {
                    // Three decimal places, then "%". The separators come from the current
                    // culture, so the text changes between cultures while rawValue does not.
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N3") + "%";
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else if (column.Format == "#0.0000%") //sum as measure as %
            {
                if (!canAccess)
                {
                    formattedValue = "0.0000%";
                    rawValue = 0;
                }
                else
                {
                    // Four decimal places, then "%". As with the other percent forms, rawValue is
                    // the stored decimal without any scaling.
                    formattedValue = row.DecimalValue(column.GetUniqueColumn()).ToString("N4") + "%";
                    rawValue = row.DecimalValue(column.GetUniqueColumn());
                }
            }
            else //is it a name?
            {
                // Any Format not matched above lands here, including a null or empty Format.
                // Without access, both parts become empty strings.
                if (!canAccess)
                {
                    formattedValue = "";
                    rawValue = "";
                }
                else
                {
                    formattedValue = row.StringValue(column.GetUniqueColumn());
                    // rawValue is the untouched DataRow item, so it may be DBNull or any column
                    // type, while the display uses StringValue. totalGroup's DBNull checks skip
                    // such values.
                    rawValue = row[column.GetUniqueColumn()];
                }
            }

            //additional processing
            var tableDataRepo = _configuration.Find(_organisationId, column.Table);
            // A configured column matches when its table-qualified name equals column.Column:
            // Table "Orders" with a configured Name "Total" matches only the Column
            // "Orders.Total". When nothing matches, or Find returns null, no override happens. If
            // names repeat, the first match wins.
            var tableDataColumn = tableDataRepo?.Columns.Where(x=>column.Table+"."+x.Name == column.Column).FirstOrDefault();
            if (tableDataColumn != null)
            {
                // PrepareDisplay replaces only the display text; rawValue is returned as computed
                // above. The hook runs whether or not canAccess is true. It receives the possibly
                // blanked rawValue along with the whole row, the table configuration and the
                // column. Its result is turned into text with ToString, so a null result throws
                // here.
                if (tableDataColumn.PrepareDisplay != null) formattedValue = tableDataColumn.PrepareDisplay(rawValue, row, tableDataRepo, tableDataColumn).ToString();
            }

            // Item1 is the display string and Item2 the raw value. totalGroup reads these back
            // from each cell's Display and Value when it builds totals.
            return new Tuple<string, object>(formattedValue, rawValue);
        }

        /// <summary>
        /// Formats an already computed total, choosing the branch by Format alone; FilterType
        /// matters only for BOOLEAN. The value is cast to the type its format expects, so its
        /// runtime type must match: a boxed DateTime for date formats, a boxed bool for BOOLEAN, a
        /// boxed decimal for numeric and currency formats. A mismatch or any other exception is
        /// swallowed by the empty catch.
        /// </summary>
        private Tuple<string, object> valueFormat(object value, ReportDesignColumn column, bool canAccess)
        {
            // The display starts empty, so any branch that throws before assigning it returns a
            // blank display.
            var formattedValue = "";
            try
            {
                // A null value is routed here regardless of Format. With access, ToString on null
                // throws, the catch swallows it, and the result is ("", null). Without access,
                // both parts become empty strings.
                if (column.Format == "TEXT" || value == null)
                {
                    formattedValue = canAccess ? value.ToString() : ""; //strings don't need formatting and exit immediately
                    value = canAccess ? value.ToString() : "";
                }
                else if (column.Format == "DATE")
                {
                    // Unboxing to DateTime needs an actual boxed DateTime. A decimal or a string
                    // throws here, and the catch returns an empty display with the value
                    // unchanged. Without access, only the value is cleared, because the display is
                    // already empty.
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToShortDateString();
                    else
                        value = null;
                 }
                else if (column.Format == "DATEASINT")
                {
                    // Here DATEASINT expects a DateTime object rather than the stored integer,
                    // because the value arrives already converted. It is shown as a short date.
                    var dat = (DateTime)value;
                    if (canAccess)
                        formattedValue = dat.ToShortDateString();
                    else
                        value = null;
                 }
                else if (column.Format == "TIME")
                {
                    // A short time under the current culture. The date part of the value is not
                    // shown, but it is kept in Item2.
                    var dat = (DateTime)value;
                    if (canAccess)
                        formattedValue = dat.ToShortTimeString();
                    else
                        value = null;
                }
                else if (column.Format == "DATE AND TIME")
                {
                    // The same date-and-time text that values builds, so a totals cell matches the
                    // data cells above it.
                    var dat = (DateTime)value;
                    if (canAccess)
                        formattedValue = dat.ToShortDateString() + " " + dat.ToShortTimeString();
                    else
                        value = null;
                }
                else if (column.Format == "DATE AND DAY")
                {
                    // The short date, then the abbreviated day name, in the same order as values
                    // uses.
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToShortDateString() + " " + tmp.ToString("ddd");
                    else
                        value = null;
                }
                else if (column.Format == "DAY AND DATE")
                {
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToString("ddd") + " " + tmp.ToShortDateString();
                    else
                        value = null;
                }
                else if (column.Format == "DAY OF WEEK")
                {
                    // Only the abbreviated day name is shown. A MAX or MIN over this column
                    // therefore displays just a weekday, while Item2 keeps the full date.
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToString("ddd");
                    else
                        value = null;
                }
                else if (column.Format == "YEAR MONTH")
                {
                    // Four-digit year and abbreviated month name, following the current culture.
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToString("yyyy MMM");
                    else
                        value = null;
                }
                else if (column.Format == "YEAR")
                {
                    var tmp = (DateTime)value;
                    if (canAccess)
                        formattedValue = tmp.ToString("yyyy");
                    else
                        value = null;
                }
                else if (column.Format == "BOOLEAN")
                {
                    // Without access the display is blank and the value is replaced by false.
                    if (!canAccess)
                    {
                        formattedValue = "";
                        value = false;
                    }
                    else
                    {
                        // INVERSEBOOL negates the flag, so a true value shows as "FALSE". As in
                        // values, the value becomes false on both paths.
                        if (column.FilterType == "INVERSEBOOL")
                        {
                            formattedValue = (!(bool)value).ToString().ToUpper();
                            value = false;
                        }
                        else
                        {
                            formattedValue = ((bool)value).ToString().ToUpper();
                            value = false;
                        }
                    }
                }
                else if (column.Format == "CURRENCY")
                {
                    // Denied access displays a culture-formatted zero and replaces the value with
                    // the int 0.
                    if (!canAccess)
                    {
                        formattedValue = 0.ToString("C");
                        value = 0;
                    }
                    else
                    {
                        // The cast unboxes and so accepts only a boxed decimal. A boxed int, such
                        // as the 0 that values stores for a denied numeric cell and that FIRST or
                        // LAST may pass on, throws here; the catch then returns an empty display.
                        formattedValue = ((decimal)value).ToString("C");
                    }
                }
                else if (column.Format == "#0")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0";
                        value = 0;
                    }
                    else
                    {
                        // A total of 10.6 displays as "11", while Item2 keeps 10.6.
                        formattedValue = ((decimal)value).ToString("N0");
                    }
                }
                else if (column.Format == "#0.0")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.0";
                        value = 0;
                    }
                    else
                    {
                        // A total of 2.46 displays as "2.5".
                        formattedValue = ((decimal)value).ToString("N1");
                    }
                }
                else if (column.Format == "#0.00")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.00";
                        value = 0;
                    }
                    else
                    {
                        // An average such as 3.3333 displays as "3.33".
                        formattedValue = ((decimal)value).ToString("N2");
                    }
                }
                else if (column.Format == "#0.000")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.000";
                        value = 0;
                    }
                    else
                    {
                        // Three decimal places under the current culture's separators.
                        formattedValue = ((decimal)value).ToString("N3");
                    }
                }
                else if (column.Format == "#0.0000")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.0000";
                        value = 0;
                    }
                    else
                    {
                        // Four decimal places under the current culture's separators.
                        formattedValue = ((decimal)value).ToString("N4");
                    }
                }
                else if (column.Format == "#0%")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0%";
                        value = 0;
                    }
                    else
                    {
                        // As in values, "%" is appended without any scaling: an average of 33.333
                        // under "#0%" shows "33%".
                        formattedValue = ((decimal)value).ToString("N0") + "%";
                    }
                }
                else if (column.Format == "#0.0%")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.0%";
                        value = 0;
                    }
                    else
                    {
                        // An average of 33.333 under "#0.0%" shows "33.3%".
                        formattedValue = ((decimal)value).ToString("N1") + "%";
                    }
                }
                else if (column.Format == "#0.00%")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.00%";
                        value = 0;
                    }
                    else
                    {
                        formattedValue = ((decimal)value).ToString("N2") + "%";
                    }
                }
                else if (column.Format == "#0.000%")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.000%";
                        value = 0;
                    }
                    else
                    {
                        formattedValue = ((decimal)value).ToString("N3") + "%";
                    }
                }
                else if (column.Format == "#0.0000%")
                {
                    if (!canAccess)
                    {
                        formattedValue = "0.0000%";
                        value = 0;
                    }
                    else
                    {
                        formattedValue = ((decimal)value).ToString("N4") + "%";
                    }
                }
                else //is it a name?
                {
                    // Without access, both parts become empty strings, matching the name branch in
                    // values.
                    if (!canAccess)
                    {
                        formattedValue = "";
                        value = "";
                    }
                    else
                    {
                        // The value is left as passed, so Item2 keeps its original runtime type.
                        formattedValue = value.ToString();
                    }
                }
            }
            catch { }

            // After an exception this returns the display and value as they stood when it was
            // thrown. For example, a decimal 42 sent to a DATE column returns ("", 42).
            return new Tuple<string, object>(formattedValue, value);
        }

        /// <summary>
        /// Builds the totals row for one group: one ReportCell for each entry in columns, in the
        /// same order, each aggregated over group.Rows according to column.Totals. Cells are read
        /// by position, so every row must have at least as many cells as there are columns, in
        /// column order. The columnSecurity lookups sit outside the try blocks, so a key that is
        /// not in the dictionary throws KeyNotFoundException out of this method.
        /// </summary>
        public void totalGroup(ReportGroup group, List<ReportDesignColumn> columns, Dictionary<string, bool> columnSecurity)
        {
            // Cells are appended in the order the columns are visited, which keeps totals cell i
            // under cell i of each data row.
            var CurrentRepRow = new ReportRow();
            columns.ForEach(
                delegate (ReportDesignColumn column)
                {
                    // IndexOf returns the first entry equal to this column. If the same column
                    // object appears twice in the list, both entries aggregate the cells at the
                    // first position.
                    int cellIndex = columns.IndexOf(column);
                    // When no total is requested, a blank cell keeps the column's width and
                    // alignment, and HasTotals is left untouched.
                    if (
                        (string.IsNullOrEmpty(column.Totals)) ||
                        (column.Totals == "NONE")
                    )
                    {
                        // Alignment.ToLower() runs outside any try block. A null Alignment
                        // therefore throws out of totalGroup on this and every other branch.
                        CurrentRepRow.Cells.Add(new ReportCell { Display = "", Value = "", Width = column.Width, Alignment = column.Alignment.ToLower() });
                    }
                    else if (
                             (column.Totals == "CSV")
                            )
                    {
                        // final stays the empty string, so valueFormat receives "". The display is
                        // empty unless access is denied on a numeric or currency format, where the
                        // zero placeholder appears. HasTotals is still set, which can trigger the
                        // Totals label at the end.
                        string final = "";
                        bool isCanAccess = true;
                        if (!string.IsNullOrEmpty(column.Expression))
                        {
                            // The lazy pattern captures each bracketed name on its own. The
                            // expression "[A.x]*[B.y]" yields "A.x" and "B.y", not one match
                            // spanning "A.x]*[B.y".
                            String pattern = @"\[(.*?)\]";
                            foreach (Match match in Regex.Matches(column.Expression, pattern))
                            {
                                var variableName = match.Groups[1].Value;
                                // Every bracketed name must be a key in columnSecurity, and one
                                // denied name denies the whole total. The flag is never set back
                                // to true, so match order does not change the outcome.
                                if (!columnSecurity[variableName]) isCanAccess = false;
                            }
                        }
                        else
                        {
                            // Without an expression, the column's own name decides access.
                            isCanAccess = columnSecurity[column.Column];
                        }
                        var returnValue = valueFormat(final, column, isCanAccess);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                             (column.Totals == "CONCAT")
                            )
                    {
                        // CONCAT follows exactly the same steps as CSV: access comes from the
                        // expression names or the column name, and an empty final value is
                        // formatted.
                        string final = "";
                        bool isCanAccess = true;
                        if (!string.IsNullOrEmpty(column.Expression))
                        {
                            String pattern = @"\[(.*?)\]";
                            foreach (Match match in Regex.Matches(column.Expression, pattern))
                            {
                                var variableName = match.Groups[1].Value;
                                if (!columnSecurity[variableName]) isCanAccess = false;
                            }
                        }
                        else
                        {
                            isCanAccess = columnSecurity[column.Column];
                        }
                        var returnValue = valueFormat(final, column, isCanAccess);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                        (column.Totals == "SUM")
                        )
                    {
                        // value is a local captured by the delegate. Rows added before an
                        // exception therefore stay in the total that is formatted below.
                        decimal value = 0;
                        // One try wraps the whole loop. The first row that throws, from an
                        // unparsable Value or too few cells, ends the summing for all remaining
                        // rows.
                        try
                        {
                            group.Rows.ForEach(
                            delegate (ReportRow r)
                            {
                                string cellDisplay = r.Cells[cellIndex].Display;
                                object cellValue = r.Cells[cellIndex].Value;
                                // For date formats SUM counts rather than adds: each row whose
                                // Display parses as a date under the current culture adds 1. Three
                                // dated rows and one blank row give 3.
                                if (
                                (column.Format == "DATE") ||
                                (column.Format == "TIME") ||
                                (column.Format == "DATE AND DAY") ||
                                (column.Format == "DAY AND DATE") ||
                                (column.Format == "DAY OF WEEK") ||
                                (column.Format == "YEAR MONTH") ||
                                (column.Format == "YEAR") ||
                                (column.Format == "DATE AND TIME")
                                )
                                {
                                    DateTime cellDataValue;
                                    var isDate = DateTime.TryParse(cellDisplay, out cellDataValue);
                                    if (isDate)
                                    {
                                        value = value + 1;
                                    }
                                }
                                else
                                {
                                    // A non-null Value takes priority over Display, and its text
                                    // must parse as a decimal or decimal.Parse throws. An
                                    // empty-string Value, such as a denied TEXT cell, ends the
                                    // loop. Values 2.5 and 4 plus a row with a null Value and
                                    // Display "3" sum to 9.5.
                                    if (!(cellValue is DBNull) && (cellValue != null))
                                    {
                                        value = value + decimal.Parse(cellValue.ToString());
                                    }
                                    else if (!(cellDisplay is DBNull) && (cellDisplay != null) && (cellDisplay.Length > 0) && (cellDisplay != "&nbsp;") && (cellDisplay != "&nbsp"))
                                    {
                                        // Display is used only when Value is null or DBNull. Empty
                                        // text and the HTML non-breaking-space markers "&nbsp;"
                                        // and "&nbsp" are skipped. Non-numeric text is ignored
                                        // without throwing, because TryParse is used here.
                                        decimal dataValue;
                                        var isNumeric = decimal.TryParse(cellDisplay, out dataValue);
                                        if (isNumeric)
                                        {
                                            value = value + dataValue;
                                        }
                                    }
                                }
                            });

                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and swallowed inside this column's branch,
                            // so the remaining columns still get their totals.
                            TraceLogger.LogException(ex);
                        }
                        // SUM decides access the same way as CSV, through the Expression names or
                        // the column name, and only after the sum is computed.
                        bool isCanAccess = true;
                        if (!string.IsNullOrEmpty(column.Expression))
                        {
                            String pattern = @"\[(.*?)\]";
                            foreach (Match match in Regex.Matches(column.Expression, pattern))
                            {
                                var variableName = match.Groups[1].Value;
                                if (!columnSecurity[variableName]) isCanAccess = false;
                            }
                        }
                        else
                        {
                            isCanAccess = columnSecurity[column.Column];
                        }
                        // value is a decimal. Numeric formats display it, while a date Format
                        // fails the DateTime cast in valueFormat, leaving the display empty and
                        // the count only in Value.
                        var returnValue = valueFormat(value, column, isCanAccess);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                            (column.Totals == "FIRST")
                            )
                    {
                        // value defaults to "", so an empty group formats an empty string. That is
                        // blank under every format when access is granted.
                        object value = "";
                        try
                        {
                            // The first row's raw cell Value is used as it is, so its runtime type
                            // must match what valueFormat casts to for this Format.
                            var someRecord = group.Rows.FirstOrDefault();
                            if (someRecord != null)
                            {
                                string cellDisplay = someRecord.Cells[cellIndex].Display;
                                value = someRecord.Cells[cellIndex].Value;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceLogger.LogException(ex);
                        }

                        // FIRST, LAST, AVERAGE, COUNT, MAX and MIN look up only
                        // columnSecurity[column.Column] and ignore Expression. column.Column must
                        // therefore be a key even for expression columns.
                        var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                             (column.Totals == "LAST")
                            )
                    {
                        object value = "";
                        try
                        {
                            // Same as FIRST, but reads the final row; in a one-row group, FIRST
                            // and LAST return the same cell.
                            var someRecord = group.Rows.LastOrDefault();
                            if (someRecord != null)
                            {
                                string cellDisplay = someRecord.Cells[cellIndex].Display;
                                value = someRecord.Cells[cellIndex].Value;
                            }
                        }
                        catch (Exception ex)
                        {
                            TraceLogger.LogException(ex);
                        }

                        var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                        (column.Totals == "AVERAGE")
                        )
                    {
                        // value builds the same sum as SUM, and count tracks how many rows
                        // contributed to it.
                        decimal value = 0;
                        decimal count = 0;
                        try
                        {
                            group.Rows.ForEach(
                            delegate (ReportRow r)
                            {
                                string cellDisplay = r.Cells[cellIndex].Display;
                                object cellValue = r.Cells[cellIndex].Value;
                                // For date formats, value and count both rise by 1 for each parsed
                                // date. The quotient is then 1 whenever any date parses, and
                                // valueFormat's DateTime cast leaves the display empty.
                                if (
                                (column.Format == "DATE") ||
                                (column.Format == "TIME") ||
                                (column.Format == "DATE AND DAY") ||
                                (column.Format == "DAY AND DATE") ||
                                (column.Format == "DAY OF WEEK") ||
                                (column.Format == "YEAR MONTH") ||
                                (column.Format == "YEAR") ||
                                (column.Format == "DATE AND TIME")
                                )
                                {
                                    DateTime cellDataValue;
                                    var isDate = DateTime.TryParse(cellDisplay, out cellDataValue);
                                    if (isDate)
                                    {
                                        value = value + 1;
                                        count = count + 1;
                                    }
                                }
                                else
                                {
                                    // For example, Values 2 and 4 plus a row with a null Value and
                                    // a blank Display give value 6 and count 2, so the average is
                                    // 3.
                                    if (!(cellValue is DBNull) && (cellValue != null))
                                    {
                                        value = value + decimal.Parse(cellValue.ToString());
                                        count = count + 1;
                                    }
                                    else if (!(cellDisplay is DBNull) && (cellDisplay != null) && (cellDisplay.Length > 0) && (cellDisplay != "&nbsp;") && (cellDisplay != "&nbsp"))
                                    {
                                        decimal dataValue;

                                        var isNumeric = decimal.TryParse(cellDisplay, out dataValue);
                                        if (isNumeric)
                                        {
                                            value = value + dataValue;
                                            count = count + 1;
                                        }
                                    }
                                }
                            });
                            // Dividing only when count is positive leaves 0 for a group with no
                            // usable cells. If a row threw earlier, this line is skipped and the
                            // partial sum is formatted undivided.
                            if (count > 0) value = value / count;
                        }
                        catch (Exception ex)
                        {
                            TraceLogger.LogException(ex);
                        }

                        var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                        (column.Totals == "COUNT")
                        )
                    {
                        // count is a decimal, so it goes through valueFormat's numeric branches.
                        // Under TEXT or a name format it appears as plain text.
                        decimal count = 0;
                        try
                        {
                            group.Rows.ForEach(
                            delegate (ReportRow r)
                            {
                                string cellDisplay = r.Cells[cellIndex].Display;
                                object cellValue = r.Cells[cellIndex].Value;
                                // For date formats, only rows whose Display parses as a date under
                                // the current culture are counted.
                                if (
                                    (column.Format == "DATE") ||
                                    (column.Format == "TIME") ||
                                    (column.Format == "DATE AND DAY") ||
                                    (column.Format == "DAY AND DATE") ||
                                    (column.Format == "DAY OF WEEK") ||
                                    (column.Format == "YEAR MONTH") ||
                                    (column.Format == "YEAR") ||
                                    (column.Format == "DATE AND TIME")
                                    )
                                {
                                    DateTime cellDataValue;
                                    var isDate = DateTime.TryParse(cellDisplay, out cellDataValue);
                                    if (isDate)
                                    {
                                        count = count + 1;
                                    }
                                }
                                else
                                {
                                    if (!(cellValue is DBNull) && (cellValue != null))
                                    {
                                        // Any Value that is neither null nor DBNull counts once
                                        // without being parsed, including an empty string.
                                        count = count + 1;
                                    }
                                    else if (!(cellDisplay is DBNull) && (cellDisplay != null) && (cellDisplay.Length > 0) && (cellDisplay != "&nbsp;") && (cellDisplay != "&nbsp"))
                                    {
                                        decimal dataValue;
                                        var isNumeric = decimal.TryParse(cellDisplay, out dataValue);
                                        if (isNumeric)
                                        {
                                            // When only Display is available, the parsed number
                                            // itself is added rather than 1. A row with no Value
                                            // and Display "5" raises the count by 5.
                                            count = count + dataValue;
                                        }
                                    }
                                }

                            });
                        }
                        catch (Exception ex)
                        {
                            // A row with too few cells throws here; rows counted before it are
                            // kept and the exception is logged.
                            TraceLogger.LogException(ex);
                        }

                        var returnValue = valueFormat(count, column, columnSecurity[column.Column]);
                        CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        group.HasTotals = true;
                    }
                    else if (
                            (column.Totals == "MAX")
                            )
                    {
                        // Date formats are compared as dates. A Value that is neither null nor
                        // DBNull must unbox as a DateTime, or the cast throws and ends the loop.
                        // Otherwise, a Display that parses as a date is used.
                        if (
                            (column.Format == "DATE") ||
                            (column.Format == "TIME") ||
                            (column.Format == "DATE AND DAY") ||
                            (column.Format == "DAY AND DATE") ||
                            (column.Format == "DAY OF WEEK") ||
                            (column.Format == "YEAR MONTH") ||
                            (column.Format == "YEAR") ||
                            (column.Format == "DATE AND TIME")
                            )
                        {
                            // value stays null when no row qualifies. valueFormat's null path then
                            // yields ("", null).
                            DateTime? value = null;
                            try
                            {
                                // isFirstItemSet makes the first qualifying row the starting
                                // maximum, so the comparisons never unwrap the null value.
                                var isFirstItemSet = false;
                                group.Rows.ForEach(
                                delegate (ReportRow r)
                                {
                                    string cellDisplay = r.Cells[cellIndex].Display;
                                    object cellValue = r.Cells[cellIndex].Value;
                                    decimal valueOfNumber;
                                    DateTime cellDataValue;
                                    // Display is parsed for every row, but the parsed date is used
                                    // only when Value is null or DBNull.
                                    var isDate = DateTime.TryParse(cellDisplay, out cellDataValue);
                                    if ((!(cellValue is DBNull)) && (cellValue != null))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = (DateTime)cellValue;
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            if (((DateTime)cellValue) > ((DateTime)value))
                                            {
                                                value = (DateTime)cellValue;
                                            }
                                        }
                                    }
                                    else if (isDate)
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = cellDataValue;
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            if (cellDataValue > ((DateTime)value))
                                            {
                                                value = cellDataValue;
                                            }
                                        }
                                    }

                                });
                            }
                            catch (Exception ex)
                            {
                                TraceLogger.LogException(ex);
                            }

                            // A DateTime? that holds a value boxes as a DateTime here, which
                            // matches the cast in valueFormat's date branches.
                            var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                            CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        }
                        else
                        {
                            // Numbers come from Value when its text parses, otherwise from
                            // Display. Rows where neither parses are skipped without throwing.
                            decimal value = 0;
                            try
                            {
                                // Seeding from the first qualifying row makes negative groups
                                // work: -5 and -2 give -2, whereas the starting 0 alone would win.
                                // With no qualifying rows, value stays 0 and shows as a zero.
                                var isFirstItemSet = false;
                                group.Rows.ForEach(
                                delegate (ReportRow r)
                                {
                                    string cellDisplay = r.Cells[cellIndex].Display;
                                    object cellValue = r.Cells[cellIndex].Value;
                                    decimal valueOfNumber;
                                    if ((!(cellValue is DBNull)) && (cellValue != null) && Decimal.TryParse(cellValue.ToString(), out valueOfNumber))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = decimal.Parse(cellValue.ToString());
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            // A positive decimal.Compare result means the new
                                            // number is larger. Ties keep the earlier value, which
                                            // holds the same number.
                                            if (decimal.Compare(decimal.Parse(cellValue.ToString()), value) > 0)
                                            {
                                                value = decimal.Parse(cellValue.ToString());
                                            }
                                        }
                                    }
                                    else if (!(cellDisplay is DBNull) && (cellDisplay != null) && (cellDisplay.Length > 0) && (cellDisplay != "&nbsp;") && (cellDisplay != "&nbsp") && Decimal.TryParse(cellDisplay, out valueOfNumber))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = decimal.Parse(cellDisplay);
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            if (decimal.Compare(decimal.Parse(cellDisplay), value) > 0)
                                            {
                                                value = decimal.Parse(cellDisplay);
                                            }
                                        }
                                    }

                                });
                            }
                            catch (Exception ex)
                            {
                                TraceLogger.LogException(ex);
                            }

                            var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                            CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        }
                        // HasTotals is set after either the date path or the numeric path.
                        group.HasTotals = true;
                    }
                    else if (
                        (column.Totals == "MIN")
                        )
                    {
                        // MIN mirrors MAX with the comparisons reversed; on the date path it keeps
                        // the earliest date found.
                        if (
                            (column.Format == "DATE") ||
                            (column.Format == "TIME") ||
                            (column.Format == "DATE AND DAY") ||
                            (column.Format == "DAY AND DATE") ||
                            (column.Format == "DAY OF WEEK") ||
                            (column.Format == "YEAR MONTH") ||
                            (column.Format == "YEAR") ||
                            (column.Format == "DATE AND TIME")
                            )
                        {

                            // As in MAX, value stays null for a group without usable dates and
                            // formats as ("", null).
                            DateTime? value = null;
                            try
                            {
                                var isFirstItemSet = false;
                                group.Rows.ForEach(
                                delegate (ReportRow r)
                                {
                                    string cellDisplay = r.Cells[cellIndex].Display;
                                    object cellValue = r.Cells[cellIndex].Value;
                                    decimal valueOfNumber;
                                    DateTime cellDataValue;
                                    var isDate = DateTime.TryParse(cellDisplay, out cellDataValue);
                                    if ((!(cellValue is DBNull)) && (cellValue != null))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = (DateTime)cellValue;
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            // A smaller date replaces the current one, so rows
                                            // read in any order end on the earliest.
                                            if (((DateTime)cellValue) < ((DateTime)value))
                                            {
                                                value = (DateTime)cellValue;
                                            }
                                        }
                                    }
                                    else if (isDate)
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = cellDataValue;
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            if (cellDataValue < ((DateTime)value))
                                            {
                                                value = cellDataValue;
                                            }
                                        }
                                    }

                                });
                            }
                            catch (Exception ex)
                            {
                                TraceLogger.LogException(ex);
                            }

                            var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                            CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        }
                        else
                        {
                            // Values 7, 3 and 9 give 3. A row with a null Value and Display "1"
                            // beside Values 7 and 3 gives 1, because Display counts whenever Value
                            // is missing.
                            decimal value = 0;
                            try
                            {
                                var isFirstItemSet = false;
                                group.Rows.ForEach(
                                delegate (ReportRow r)
                                {
                                    string cellDisplay = r.Cells[cellIndex].Display;
                                    object cellValue = r.Cells[cellIndex].Value;
                                    decimal valueOfNumber;
                                    if ((!(cellValue is DBNull)) && (cellValue != null) && Decimal.TryParse(cellValue.ToString(), out valueOfNumber))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = decimal.Parse(cellValue.ToString());
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            // A negative decimal.Compare result means the new
                                            // number is smaller.
                                            if (decimal.Compare(decimal.Parse(cellValue.ToString()), value) < 0)
                                            {
                                                value = decimal.Parse(cellValue.ToString());
                                            }
                                        }
                                    }
                                    else if (!(cellDisplay is DBNull) && (cellDisplay != null) && (cellDisplay.Length > 0) && (cellDisplay != "&nbsp;") && (cellDisplay != "&nbsp") && Decimal.TryParse(cellDisplay, out valueOfNumber))
                                    {
                                        if (!isFirstItemSet)
                                        {
                                            value = decimal.Parse(cellDisplay);
                                            isFirstItemSet = true;
                                        }
                                        else
                                        {
                                            if (decimal.Compare(decimal.Parse(cellDisplay), value) < 0)
                                            {
                                                value = decimal.Parse(cellDisplay);
                                            }
                                        }
                                    }

                                });
                            }
                            catch (Exception ex)
                            {
                                TraceLogger.LogException(ex);
                            }

                            var returnValue = valueFormat(value, column, columnSecurity[column.Column]);
                            CurrentRepRow.Cells.Add(new ReportCell { Display = returnValue.Item1, Value = returnValue.Item2, Width = column.Width, Alignment = column.Alignment.ToLower() });
                        }
                        // HasTotals is set after either the date path or the numeric path.
                        group.HasTotals = true;
                    }
                    else //anything else don't add it
                    {
                        // An unrecognised Totals value gets a blank cell and, like NONE, does not
                        // set HasTotals.
                        CurrentRepRow.Cells.Add(new ReportCell { Display = "", Value = "", Width = column.Width, Alignment = column.Alignment.ToLower() });
                    }
                });

            // If any column produced a total and the first cell's display is empty, the
            // Strings.Totals text is written there and left-aligned. The first cell's Value keeps
            // whatever total it had. HasTotals is only ever set to true in this method, so a true
            // value left from before the call also triggers the label.
            if (group.HasTotals && string.IsNullOrEmpty(CurrentRepRow.Cells[0].Display))
            {
                CurrentRepRow.Cells[0].Display = Strings.Totals;
                CurrentRepRow.Cells[0].Alignment = "left";
            }

            //insert the row into the group
            group.Row = CurrentRepRow;
        }

        #endregion

    }
}
