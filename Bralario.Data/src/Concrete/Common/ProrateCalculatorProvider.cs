using System;
using System.Linq;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete.Common
{
    /// <summary>
    /// Spreads a total across lines in proportion to each line's Value. Locked lines keep their
    /// Value, balance lines are left out of the ratios, and the leftover cents go to one line.
    /// </summary>
    public class ProrateCalculatorProvider : IProrateCalculatorProvider
    {
        public List<ProrataLine> Process(List<ProrataLine> lines, decimal totalValue, bool autoBalanceLine = false)
        {
            // Deferred query over the lines that are neither balance nor locked, ordered by Id.
            // Every Count and foreach re-runs it against the current list.
            var result = lines
                .Where(l => !l.IsBalanceLine && !l.IsLocked)
                .OrderBy(x => x.Id)
                .AsEnumerable();
            // The ratio denominator includes locked lines but not balance lines, so locked values
            // still dilute each open line's share.
            decimal lineTotal = lines
                .Where(l => !l.IsBalanceLine)
                .Sum(l => l.Value);
            decimal lockedTotal = lines.Where(l => l.IsLocked).Sum(l => l.Value);
            lines.Where(l => l.IsLocked).ToList().ForEach(l =>
            {
                l.Result = l.Value;
            });

            decimal remainingValueForProrata = totalValue;
            decimal totalValueWithoutLocked = totalValue;

            if(lockedTotal != decimal.Zero)
            {
                totalValueWithoutLocked -= lockedTotal;
                remainingValueForProrata -= lockedTotal;
            }

            // When the line values already equal the amount to spread, each non-balance line takes
            // its own Value. Example: lines 40 and 60 with a total of 100.
            if (lineTotal == totalValue && result.Count() > 0)
            {
                lines.Where(l => !l.IsBalanceLine).ToList().ForEach(t =>
                {
                    t.Result = t.Value;
                });
            }
            else
            {
                // Determine the line with the highest value to use at the end to draw down cents 
                var drawDownLine = result.OrderByDescending(t => t.Value).FirstOrDefault();
                foreach (var defaultCategory in result)
                {
                    decimal clientValue = defaultCategory.Value;
                    // A zero denominator, a zero line or nothing left to spread gives a zero
                    // result and avoids dividing by zero.
                    if ((lineTotal == decimal.Zero) || (clientValue == decimal.Zero) || (totalValueWithoutLocked == decimal.Zero))
                    {
                        defaultCategory.Result = decimal.Zero;
                        continue;
                    }
                    // Get the ratio of category value to line total value. Need to round to 6dp since the max decimal places can be 6dp in the 
                    // ratio number. Example (5200 / 85000)
                    decimal ratio = Math.Round(clientValue / lineTotal, 6); // round to 6dp
                    // A line holding the whole share takes everything that is left. Later lines
                    // then see zero remaining and get zero.
                    if (ratio >= decimal.One) // if >= 100%
                    {
                        defaultCategory.Result = totalValueWithoutLocked;
                        totalValueWithoutLocked = decimal.Zero;
                        continue;
                    }
                    if (ratio <= decimal.Zero) // if <= 0 percentage
                    {
                        defaultCategory.Result = decimal.Zero;
                        continue;
                    }
                    // Each share is taken from the fixed amount to spread, not from the running
                    // remainder. Example: a ratio of 0.061176 on 1000.00 gives 61.18.
                    decimal resultValue = Math.Round((ratio * remainingValueForProrata), 2);
                    // Rounding up can ask for more than is left, so the share is capped at the
                    // remainder.
                    if (resultValue > totalValueWithoutLocked)
                    {
                        resultValue = Math.Round(totalValueWithoutLocked, 2);
                    }

                    //This is to auto allocate the small cents value (eg. 0.01)
                    if (GetCents(resultValue) <= 0.01M)
                    {
                        // Cents of 0.01 or less are dropped to whole dollars, and the dropped cent
                        // stays in the remainder for the draw-down step. Example: 25.01 becomes
                        // 25.
                        resultValue = GetDollarValueWithoutCents(resultValue);
                    }
                    defaultCategory.Result = Math.Round(resultValue, 2);
                    totalValueWithoutLocked -= resultValue;
                }
                // Now add the remaining value to the line with the highest value (other than locked lines, as they are already reduced from total value). 
                // This will ensure all values always add up to 100%
                if (drawDownLine != null && totalValueWithoutLocked > decimal.Zero)
                {
                    decimal roundedDrawDownValue = Math.Round(totalValueWithoutLocked, 2);

                    // A remainder of one or two cents first goes to any line that it lifts to a
                    // whole dollar. Example: 0.02 goes to a line at 12.98.
                    if (totalValueWithoutLocked <= 0.02M)
                    {
                        // Is there any line whose cents are short of a whole dollar by the small cent value ?
                        var eligibleDrawDown = result.Where(eachLine =>
                        {
                            decimal dollarCentsLeft = eachLine.Result - Math.Truncate(eachLine.Result);
                            decimal compareResult = 1.00M - dollarCentsLeft;
                            return decimal.Compare(roundedDrawDownValue, compareResult) == 0;
                        }).FirstOrDefault();
                        if (eligibleDrawDown != null)
                        {
                            eligibleDrawDown.Result += roundedDrawDownValue;
                        }
                        else
                        {
                            drawDownLine.Result += roundedDrawDownValue;
                        }
                    }
                    else
                    {
                        drawDownLine.Result += roundedDrawDownValue;
                    }
                }
                else if (drawDownLine == null && totalValueWithoutLocked > decimal.Zero && autoBalanceLine)
                {
                    // If there is no drawdown line and the total of the non-locked lines is different to the total
                    // we are going to adjust the balance line if autoBalanceLine is true
                    var balanceLine = lines.Where(b => b.IsBalanceLine).FirstOrDefault();

                    if(balanceLine == null) // If there is no balance line, create it.
                    {
                        // The new balance line is added to the caller's list, so the list the
                        // caller passed in grows.
                        balanceLine = new ProrataLine(0, "Balance Line", 0.0M) { IsBalanceLine = true };
                        lines.Add(balanceLine);
                    }

                    balanceLine.Result = Math.Round(totalValueWithoutLocked, 2);
                }
            }

            return lines;
        }

        /// <summary>
        /// Returns the fractional part. It is negative for negative values, which still passes the
        /// &lt;= 0.01 test.
        /// </summary>
        private decimal GetCents(decimal dollarValue)
        {
            return dollarValue - Math.Truncate(dollarValue);
        }

        private decimal GetDollarValueWithoutCents(decimal dollarValue)
        {
            return Math.Truncate(dollarValue);
        }
    }
}
