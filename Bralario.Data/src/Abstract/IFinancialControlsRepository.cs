/*
 * Declares per-organisation FinancialControl records that are tied to dates. Onboard takes a
 * country. Records can be listed in full or by page, the current one fetched, and one found for a
 * given date. Create adds a record and Rollback reverts. UpdateTransactionsFromDate works on
 * transactions from a given date forward.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Abstract
{
    public interface IFinancialControlsRepository
    {
        void Onboard(long organisationId, string country);
        IPagingList<FinancialControl> GetAllPages(long organisationId, FilterCriteria criteria);
        IList<FinancialControl> GetAll(long organisationId);
        FinancialControl Current(long organisationId);
        FinancialControl GetByDate(long organisationId, DateTime date);
        /// <summary>
        /// GetByDateCached has the same signature as GetByDate and may serve the result from a
        /// cache. FindForDate is a third date lookup with the same signature.
        /// </summary>
        FinancialControl GetByDateCached(long organisationId, DateTime date);
        FinancialControl Create(long organisationId, FinancialControl financialControl);
        FinancialControl Rollback(long organisationId);
        void UpdateTransactionsFromDate(long organisationId, DateTime date);
        FinancialControl FindForDate(long organisationId, DateTime date);
    }
}
