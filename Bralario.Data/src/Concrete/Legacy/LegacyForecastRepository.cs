/*
 * Reads forecasts and tax settings from a per-account legacy SQL schema into model lists for
 * import. Each repository builds a SELECT against the schema named by the connection's slug,
 * escaped through QuoteSchema. It runs the query with the base class's getSQLAsDataSet and
 * converts the table one row at a time with the DataRow value helpers. The tax repositories read
 * whole tables with SELECT *, while forecasts are limited to positive amounts on stages included
 * in the import. Every FindAll works only from the connection it is given, holds no state between
 * calls and returns rows in dCounter order.
 */
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Admin.Legacy;
using System.Collections.Generic;
using System.Data;
using Bralario.Models.Legacy;
using Bralario.Data.Abstract.Legacy;
using Forecast = Bralario.Models.Legacy.Forecast;
using TaxRule = Bralario.Models.Legacy.TaxRule;

namespace Bralario.Data.Concrete.Legacy
{
    /// <summary>
    /// All five repositories below use this helper, so every schema name is escaped the same way
    /// before it is placed between [ and ].
    /// </summary>
    internal static class LegacySqlNames
    {
        /// <summary>
        /// Doubles any closing bracket so the slug cannot end the [schema] identifier early, e.g.
        /// "a]b" becomes "a]]b"; a null slug becomes an empty name.
        /// </summary>
        public static string QuoteSchema(string slug)
        {
            // Only ] has to be doubled, because inside a bracketed SQL Server identifier a [ is
            // taken literally.
            return (slug ?? "").Replace("]", "]]");
        }
    }

    /// <summary>
    /// Reads forecasts from the legacy per-account schema for import.
    /// </summary>
    public class LegacyForecastRepository : BaseLegacyRepository, ILegacyForecastRepository
    {
        /// <summary>
        /// The LEFT JOIN followed by "s.dCounter IS NOT NULL" works like an inner join. A forecast
        /// whose dSubCounter has no ProjectDetails row is dropped, as is any forecast with a zero
        /// or negative amount.
        /// </summary>
        public List<Forecast> FindAll(AccountConnection connection)
        {
            List<Forecast> results = new List<Forecast>();
            // The connection supplies an extra prefix and join that limit rows to the projects
            // included in this import.
            string sql = $@"{connection.IncludedProjectDetailsWithOffice()}
                                 SELECT f.dCounter, f.dSubCounter, f.dForecast, f.dForecastDate, f.dEDate, f.dEUser, f.dUDate, f.dUUser 
                                 FROM [{LegacySqlNames.QuoteSchema(connection.Slug)}].Forecast AS f 
                                 LEFT JOIN [{LegacySqlNames.QuoteSchema(connection.Slug)}].ProjectDetails AS s ON s.dCounter = f.dSubCounter 
                                 {connection.JoinIncludedProjectDetails("f.dSubCounter")}
                                 WHERE f.dForecast > 0 AND s.dCounter IS NOT NULL 
                                 ORDER BY f.dCounter";
            // A null table yields an empty list rather than an error.
            DataTable data = getSQLAsDataSet(sql, connection.ConnectionString);
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    // A row that fails to convert is dropped without logging, so the result can be
                    // shorter than the table.
                    try
                    {
                        // A null dForecastDate becomes default(DateTime) before FirstDayOfMonth is
                        // applied, so such a row still gets a date instead of failing on the null.
                        Forecast ts = new Forecast()
                        {
                            Id = row.LongValue("dCounter"),
                            StageId = row.IntValue("dSubCounter"),
                            Amount = row.DecimalValue("dForecast"),
                            Date = row.DateValue("dForecastDate").GetValueOrDefault().FirstDayOfMonth(),
                            Created = row.DateValue("dEDate"),
                            CreatedBy = row.StringValue("dEUser"),
                            Updated = row.DateValue("dUDate"),
                            UpdatedBy = row.StringValue("dUUser"),
                        };
                        // The forecast is added only after every field has converted, so a row
                        // that throws partway through never leaves a half-filled object in the
                        // list.
                        results.Add(ts);
                    }
                    catch { }
                }
            }
            // An empty list, never null, comes back when the query returns no table or no matching
            // rows.
            return results;
        }
    }
    /// <summary>
    /// Reads tax rounding settings from the account's legacy schema, ordered by dCounter.
    /// </summary>
    public class LegacyTaxRoundingRepository : BaseLegacyRepository, ILegacyTaxRoundingRepository
    {
        /// <summary>
        /// A row that fails to convert is silently left out of the result.
        /// </summary>
        public List<TaxRounding> FindAll(AccountConnection connection)
        {
            List<TaxRounding> results = new List<TaxRounding>();
            // SELECT * brings back every column of the table, but only the columns named in the
            // initializer below are read.
            string sql = $"SELECT * FROM [{LegacySqlNames.QuoteSchema(connection.Slug)}].TaxRounding ORDER BY dCounter";
            DataTable data = getSQLAsDataSet(sql, connection.ConnectionString);
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    try
                    {
                        // Each row is converted inside its own try, so one bad row does not stop
                        // the rows after it.
                        TaxRounding ts = new TaxRounding()
                        {
                            Id = row.LongValue("dCounter"),
                            Code = row.StringValue("dCode"),
                            Description = row.StringValue("dDescription"),
                            RoundingUnit = row.DecimalValue("dRoundingUnit"),
                            RoundingPrecision = row.DecimalValue("dRoundingPrecision"),
                            RoundingBelow = row.BooleanValue("dRoundingBelow"),
                            RoundingAbove = row.BooleanValue("dRoundingAbove"),
                            Active = row.BooleanValue("dActive"),
                        };
                        results.Add(ts);
                    }
                    catch { }
                }
            }
            // The list keeps the dCounter order of the query, minus any rows that failed to
            // convert.
            return results;
        }
    }
    /// <summary>
    /// Follows the same read pattern as the other tax repositories: the whole table in dCounter
    /// order, with each row converted on its own.
    /// </summary>
    public class LegacyTaxRatesRepository : BaseLegacyRepository, ILegacyTaxRatesRepository
    {
        /// <summary>
        /// Reads tax rates from the account's legacy schema; rows that fail to convert are dropped.
        /// </summary>
        public List<TaxRate> FindAll(AccountConnection connection)
        {
            List<TaxRate> results = new List<TaxRate>();
            string sql = $"SELECT * FROM [{LegacySqlNames.QuoteSchema(connection.Slug)}].TaxRate ORDER BY dCounter";
            DataTable data = getSQLAsDataSet(sql, connection.ConnectionString);
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    try
                    {
                        // From and To are read as nullable dates, so a rate can have no start date
                        // or no end date. The list is not filtered by those dates or by Active.
                        TaxRate ts = new TaxRate()
                        {
                            Id = row.LongValue("dCounter"),
                            Code = row.StringValue("dCode"),
                            Description = row.StringValue("dDescription"),
                            Method = row.IntValue("dSequence"),
                            Rate = row.DecimalValue("dRate"),
                            Min = row.DecimalValue("dMin"),
                            Max = row.DecimalValue("dMax"),
                            Value = row.DecimalValue("dValue"),
                            From = row.DateValue("dFrom"),
                            To = row.DateValue("dTo"),
                            Active = row.BooleanValue("dActive"),
                        };
                        results.Add(ts);
                    }
                    catch { }
                }
            }
            // Inactive rates stay in the result, so callers must check Active themselves.
            return results;
        }
    }
    /// <summary>
    /// Reads the TaxRuleLines table the same way as the other tax readers: SELECT *, dCounter
    /// order, and per-row conversion inside a try.
    /// </summary>
    public class LegacyTaxRuleLinesRepository : BaseLegacyRepository, ILegacyTaxRuleLinesRepository
    {
        /// <summary>
        /// Reads the lines that link tax rules to tax rates, ordered by dCounter; rows that fail to
        /// convert are skipped.
        /// </summary>
        public List<TaxRuleLine> FindAll(AccountConnection connection)
        {
            List<TaxRuleLine> results = new List<TaxRuleLine>();
            string sql = $"SELECT * FROM [{LegacySqlNames.QuoteSchema(connection.Slug)}].TaxRuleLines ORDER BY dCounter";
            DataTable data = getSQLAsDataSet(sql, connection.ConnectionString);
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    try
                    {
                        // The list is ordered by dCounter, not by TaxRuleId or Sequence, so the
                        // lines of one rule may not be next to each other. They may also not
                        // follow their Sequence order.
                        TaxRuleLine ts = new TaxRuleLine()
                        {
                            Id = row.LongValue("dCounter"),
                            TaxRuleId = row.IntValue("dTaxRuleCounter"),
                            TaxRateId = row.IntValue("dTaxRateCounter"),
                            Sequence = row.IntValue("dSequence"),
                            PreSubTotal = row.BooleanValue("dPreSubTotal"),
                            Active = row.BooleanValue("dActive"),
                        };
                        results.Add(ts);
                    }
                    catch { }
                }
            }
            // An empty list comes back if the table is missing from the result or every row fails
            // to convert.
            return results;
        }
    }
    /// <summary>
    /// Returns every rule row, active or not, in dCounter order.
    /// </summary>
    public class LegacyTaxRulesRepository : BaseLegacyRepository, ILegacyTaxRulesRepository
    {
        /// <summary>
        /// Reads tax rules from the account's legacy schema; a null table or a failing row produces
        /// no entry.
        /// </summary>
        public List<TaxRule> FindAll(AccountConnection connection)
        {
            List<TaxRule> results = new List<TaxRule>();
            string sql = $"SELECT * FROM [{LegacySqlNames.QuoteSchema(connection.Slug)}].TaxRule ORDER BY dCounter";
            DataTable data = getSQLAsDataSet(sql, connection.ConnectionString);
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    try
                    {
                        // RoundingCounter is read as a long, the same type as the Id of the
                        // TaxRounding rows. The two location counters are read as int.
                        TaxRule ts = new TaxRule()
                        {
                            Id = row.LongValue("dCounter"),
                            Code = row.StringValue("dCode"),
                            Description = row.StringValue("dDescription"),
                            TaxLocationFromCounter = row.IntValue("dTaxLocationFromCounter"),
                            TaxLocationToCounter = row.IntValue("dTaxLocationToCounter"),
                            Active = row.BooleanValue("dActive"),
                            RoundingCounter = row.LongValue("dRoundingCounter"),
                        };
                        // Only rows whose every column converts are added, so a rule can be
                        // missing while its lines are still returned.
                        results.Add(ts);
                    }
                    catch { }
                }
            }
            return results;
        }
    }
}
