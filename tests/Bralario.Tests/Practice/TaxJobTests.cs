using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class TaxJobTests
    {
        /// <summary>
        /// Job: an organisation without tax rules gets the tax-free rule, whose one line is
        /// direct billing advice, so an amount is billed without tax; it is made once only.
        /// </summary>
        [Fact]
        public void CreateTaxExemptRule_BillsWithoutTaxAndIsMadeOnce()
        {
            var org = PracticeDb.NewOrganisation("Tax free", onboard: false).Id;
            var taxes = new PracticeKit().Resolve<ITaxService>();

            var rule = taxes.CreateTaxExemptRule(org);
            var tax = new PracticeKit().Resolve<ITaxService>().CalculateFromValueExTax(org, rule.Id, new DateTime(2024, 3, 1), 250.005m);

            Assert.Equal(new object[] { Strings.TaxCodeFree, 250.01m, 250.01m, 0m }, new object[] { tax.TaxRule, tax.ValueExTax, tax.ValueIncTax, tax.ValueTax });
            Assert.Throws<ValidationException>(() => new PracticeKit().Resolve<ITaxService>().CreateTaxExemptRule(org));
            Assert.Equal(1, PracticeDb.Read(db => db.TaxRules.Count(r => r.OrganisationId == org)));
        }

        /// <summary>
        /// A tax line needs a description and code; a band (Min..Max) may not start below zero
        /// or end below its start, a percentage line may not be negative, and a line may not end
        /// before the day it starts (times aside). Valid lines get the rule's next sequence.
        /// </summary>
        [Theory]
        [InlineData(TaxLine.MethodIds.MethodMinMaxBand, 100, 100, 0, 0, null)]
        [InlineData(TaxLine.MethodIds.MethodMinMaxBand, -1, 100, 0, 0, "Minimum")]
        [InlineData(TaxLine.MethodIds.MethodMinMaxBand, 100, 50, 0, 0, "Maximum")]
        [InlineData(TaxLine.MethodIds.MethodBillPercentage, 0, 0, -5, 0, "Rate")]
        [InlineData(TaxLine.MethodIds.MethodDirectBillingAdvice, -1, -9, -5, 0, null)]
        [InlineData(TaxLine.MethodIds.MethodBillPercentage, 0, 0, 10, -1, "To")]
        [InlineData(TaxLine.MethodIds.MethodBillPercentage, 0, 0, 10, 0, "Code")]
        public void CreateTaxLine_ChecksTheLine(long method, int min, int max, int rate, int toDays, string refusal)
        {
            var org = PracticeDb.NewOrganisation("Tax lines", onboard: false).Id;
            var rule = new TaxRule { OrganisationId = org, Code = "GST", Description = "GST", TaxLines = new[] { new TaxLine { OrganisationId = org, Code = "G1", Description = "GST", Sequence = 1, From = new DateTime(2000, 1, 1) } }.ToList() };
            PracticeDb.Add(rule);
            var from = new DateTime(2024, 7, 1, 15, 0, 0);
            var line = new TaxLine { TaxRuleId = rule.Id, Description = "Line", Code = refusal == "Code" ? null : "L1", Method = method, Min = min, Max = max, Rate = rate, From = from, To = from.Date.AddDays(toDays) };

            var create = (Func<TaxLine>)(() => new PracticeKit().Resolve<ITaxService>().CreateTaxLine(org, line));

            if (refusal == null)
            {
                var id = create().Id;
                Assert.Equal(2, PracticeDb.Read(db => db.TaxLines.Single(l => l.Id == id && l.TaxRuleId == rule.Id).Sequence));
                return;
            }
            var expected = refusal == "To" ? Strings.ToDateCannotBeBeforeFromDate : (string)typeof(Strings).GetProperty(refusal).GetValue(null);
            Assert.Contains(expected, Assert.Throws<ValidationException>(create).Message);
            Assert.Equal(1, PracticeDb.Read(db => db.TaxLines.Count(l => l.TaxRuleId == rule.Id)));
        }

        /// <summary>
        /// Job: a tax line is updated only within the caller's organisation; the id of another
        /// organisation's line is not found and that line stays as it is.
        /// </summary>
        [Fact]
        public void UpdateTaxLine_ChangesOnlyALineOfTheOrganisation()
        {
            var org = PracticeDb.NewOrganisation("Tax lines", onboard: false).Id;
            var other = PracticeDb.NewOrganisation("Other tax lines", onboard: false).Id;
            Func<long, TaxRule> rule = o => new TaxRule { OrganisationId = o, Code = "GST", Description = "GST", TaxLines = new[] { new TaxLine { OrganisationId = o, Code = "G1", Description = "GST", Sequence = 1, Rate = 10, IsActive = true, From = new DateTime(2000, 1, 1) } }.ToList() };
            var own = rule(org);
            var foreign = rule(other);
            PracticeDb.Add(own, foreign);
            Func<TaxRule, TaxLine> changed = r => new TaxLine { Id = r.TaxLines.Single().Id, TaxRuleId = r.Id, Code = "G2", Description = "GST", Rate = 15, IsActive = true, From = new DateTime(2000, 1, 1) };

            new PracticeKit().Resolve<ITaxService>().UpdateTaxLine(org, changed(own));
            Assert.Throws<KeyNotFoundException>(() => new PracticeKit().Resolve<ITaxService>().UpdateTaxLine(org, changed(foreign)));

            Assert.Equal(new[] { "G2", "G1" }, new[] { own, foreign }.Select(r => PracticeDb.Read(db => db.TaxLines.Single(l => l.TaxRuleId == r.Id).Code)));
        }

        /// <summary>
        /// Job: a role is deleted only within the caller's organisation; the id of another
        /// organisation's role leaves that role as it is.
        /// </summary>
        [Fact]
        public void DeleteRole_RemovesOnlyARoleOfTheOrganisation()
        {
            var org = PracticeDb.NewOrganisation("Roles", onboard: false).Id;
            var other = PracticeDb.NewOrganisation("Other roles", onboard: false).Id;
            var own = new Role { OrganisationId = org, Name = "Architect", IsContact = true, IsActive = true };
            var foreign = new Role { OrganisationId = other, Name = "Engineer", IsContact = true, IsActive = true };
            PracticeDb.Add(own, new Role { OrganisationId = org, Name = "Builder", IsContact = true, IsActive = true }, foreign);

            new PracticeKit().Resolve<IRoleService>().Delete(org, foreign.Id);
            new PracticeKit().Resolve<IRoleService>().Delete(org, own.Id);

            Assert.Equal(new[] { false, true }, PracticeDb.Read(db => new[] { own.Id, foreign.Id }.Select(id => db.Roles.Any(r => r.Id == id)).ToArray()));
        }
    }
}
