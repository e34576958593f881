/*
 * Holds one budget's figures for an organisation along with the legacy update date; Total is a
 * double while BudgetUnits and Rate are decimal, so mixing them needs a cast.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models.Models.Legacy
{
    public class LegacyBudgetReport
    {
        public string Id { get; set; }
        public long BudgetId { get; set; }
        public long OrganisationId { get; set; }

        public DateTime LegacyUpdatedDate { get; set; }

        public double Total { get; set; }
        public decimal BudgetUnits { get; set; }
        public decimal Rate { get; set; }
    }
}
