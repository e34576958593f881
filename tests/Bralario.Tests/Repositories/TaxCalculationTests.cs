using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Repositories
{
    /// <summary>
    /// 006's TaxRuleRepository through DatabaseUnitOfWork over the practice database: the
    /// tax a rule of the organisation puts on an amount entered without tax, or takes out of an
    /// amount entered with it.
    /// </summary>
    public class TaxCalculationTests
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>
        /// Lines as "P10" (10 %), "S5" (5 % of the running total), "B5:0-1000" (5 when the net
        /// amount is within 0..1000), "D" (direct billing advice), "X10" (inactive), "O10" (not yet
        /// in force).
        /// </summary>
        private static TaxLine Line(string text, int sequence)
        {
            var rate = text.Length > 1 ? decimal.Parse(text.Substring(1).Split(':')[0]) : 0;
            var line = new TaxLine { Code = text, Description = text, Sequence = sequence, Rate = rate, IsActive = text[0] != 'X', From = text[0] == 'O' ? Day.AddDays(1) : Day.AddYears(-1), Method = TaxLine.MethodIds.MethodBillPercentage, PreSubTotal = text[0] == 'S' };
            if (text[0] == 'B')
            {
                var band = text.Split(':')[1].Split('-');
                line = new TaxLine { Code = text, Description = text, Sequence = sequence, Method = TaxLine.MethodIds.MethodMinMaxBand, Value = rate, Min = decimal.Parse(band[0]), Max = decimal.Parse(band[1]), IsActive = true, From = Day.AddYears(-1) };
            }
            else if (text[0] == 'D')
            {
                line.Method = TaxLine.MethodIds.MethodDirectBillingAdvice;
            }
            return line;
        }

        /// <summary>
        /// Job: the tax on an amount without tax (lines in sequence, a share of the running total,
        /// bands, rounded to the rule's unit) or taken out of one with tax; a direct billing line
        /// means no tax, inactive lines and those not yet in force count for nothing, and another
        /// organisation's rule gives nothing.
        /// </summary>
        [Theory]
        [InlineData(false, 100, "P10", 100, 10)]
        [InlineData(false, 100, "P10,S5", 100, 15.5)]
        [InlineData(false, 100, "P10,B5:0-1000", 100, 15)]
        [InlineData(false, 2000, "P10,B5:0-1000", 2000, 200)]
        [InlineData(false, 100, "P10,X5,O20", 100, 10)]
        [InlineData(false, 100, "P10,D", 100, 0)]
        [InlineData(false, 10.05, "P10", 10.05, 1.01)]
        [InlineData(true, 115, "P15", 100, 15)]
        [InlineData(true, 115.5, "P10,S5", 100, 15.5)]
        [InlineData(true, 110, "P10,D", 110, 0)]
        [InlineData(true, 110, "other", 0, 0)]
        public void Tax_IsCalculatedByTheRulesLines(bool incTax, double amount, string lines, double exTax, double tax)
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            var rule = new TaxRule { OrganisationId = lines == "other" ? PracticeDb.NewOrganisation(onboard: false).Id : organisationId, Code = "GST", Description = "Goods and services tax", TaxLines = new List<TaxLine>() };
            foreach (var text in lines.Split(',').Where(t => t != "other"))
            {
                var line = Line(text, rule.TaxLines.Count + 1);
                line.OrganisationId = rule.OrganisationId;
                rule.TaxLines.Add(line);
            }
            PracticeDb.Add(rule);

            var result = RepositoryKit.Work(w => incTax ? w.TaxRules.CalculateFromValueIncTax(organisationId, rule.Id, Day, (decimal)amount) : w.TaxRules.CalculateFromValueExTax(organisationId, rule.Id, Day, (decimal)amount));

            Assert.Equal((decimal)exTax, result.ValueExTax);
            Assert.Equal((decimal)tax, result.ValueTax);
            Assert.Equal(result.ValueExTax + result.ValueTax, result.ValueIncTax);
        }

        /// <summary>
        /// Job: tax taken out of an amount with tax runs the lines in sequence, as the tax put on
        /// does, when they are stored out of it ("S5" stored before "P10").
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TaxTakenOut_RunsTheLinesInSequence(bool cached)
        {
            var organisationId = PracticeDb.NewOrganisation(onboard: false).Id;
            var rule = new TaxRule { OrganisationId = organisationId, Code = "GST", Description = "Goods and services tax", TaxLines = new List<TaxLine> { Line("S5", 2), Line("P10", 1) } };
            rule.TaxLines.ToList().ForEach(l => l.OrganisationId = organisationId);
            PracticeDb.Add(rule);

            var result = RepositoryKit.Work(w => cached ? w.TaxRules.CalculateFromValueIncTaxCached(organisationId, rule.Id, Day, 115.5m) : w.TaxRules.CalculateFromValueIncTax(organisationId, rule.Id, Day, 115.5m));

            Assert.Equal(100m, result.ValueExTax);
            Assert.Equal(15.5m, result.ValueTax);
        }
    }
}
