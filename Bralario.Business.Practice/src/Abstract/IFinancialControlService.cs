/*
 * Declares per-organisation financial control settings: the current record, lookup by date with a
 * cached variant, full history, update and rollback.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFinancialControlService
    {
        FinancialControl Current(long organisationId);

        FinancialControl FindForDate(long organisationId, DateTime date);

        List<FinancialControl> History(long organisationId);

        FinancialControl Update(long organisationId,  FinancialControl financialControls);

        FinancialControl Rollback(long organisationId);

        /// <summary>
        /// Has the same signature as FindForDate.
        /// </summary>
        FinancialControl FindForDateCached(long organisationId, DateTime date);
    }
}
