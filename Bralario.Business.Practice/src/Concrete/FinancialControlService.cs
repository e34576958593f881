/*
 * Keeps a per-organisation history of financial-control records, adding new settings as new
 * records instead of editing old ones. Current and History split the results of GetAll: the first
 * record is the current one and the rest are history. Update and Rollback change which record is
 * current, then queue a transaction cost recalculation from the affected effective date before
 * saving.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class FinancialControlService : IFinancialControlService
    {
        private IDatabaseUnitOfWork db;

        public FinancialControlService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public FinancialControl Current(long organisationId)
        {
            return db.FinancialControls.GetAll(organisationId).FirstOrDefault();
        }

        public FinancialControl FindForDate(long organisationId, DateTime date)
        {
            return db.FinancialControls.FindForDate(organisationId, date);
        }

        public FinancialControl FindForDateCached(long organisationId, DateTime date)
        {
            // Caches the organisation's records sorted by Start under a per-organisation key. It
            // then returns the last record starting on or before the date, or null if none does.
            // For example, with Starts 10 and 20 and a date that converts to 15, the record with
            // Start 10 is returned.
            return ApplicationDataCache.InMemoryGetOrAdd($"FinancialControlService_OrganisationId{organisationId}", () =>
            {
                return db.FinancialControls.GetAll(organisationId).OrderBy(f => f.Start).ToList();
            }).Where(f => f.Start <= date.DateToInt()).LastOrDefault();
        }

        public List<FinancialControl> History(long organisationId)
        {
            return db.FinancialControls.GetAll(organisationId).Skip(1).ToList();
        }

        public FinancialControl Update(long organisationId, FinancialControl financialControls)
        {
            var current = Current(organisationId);

            // The new record must start strictly after the current one, so a record with an equal
            // Start is rejected as well.
            if (financialControls.Start <= current.Start)
                throw new ValidationException(string.Format(Strings.XYZMustBeAfterABC, Strings.EffectiveDate, current.EffectiveDate.Date.ToShortDateString()));

            var result = db.FinancialControls.Create(organisationId, financialControls);

            db.Transactions.QueueCostRecalculation(organisationId, result.EffectiveDate);

            db.SaveChanges();
            return result;
        }

        public FinancialControl Rollback(long organisationId)
        {
            // The current record whose Start is 19010101 is treated as the default and cannot be
            // rolled back.
            if (Current(organisationId).Start == 19010101)
                throw new System.ComponentModel.DataAnnotations.ValidationException(Strings.TheDefaultRecordCannotBeDeleted);

            var result = db.FinancialControls.Rollback(organisationId);

            db.Transactions.QueueCostRecalculation(organisationId, result.EffectiveDate);

            db.SaveChanges();
            return result;

        }

    }
}
