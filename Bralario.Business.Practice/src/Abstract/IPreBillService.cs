/*
 * Declares how work in progress is listed for, assigned to and estimated against pre-bills.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Work in progress set against pre-bills.
    /// </summary>
    public interface IPreBillService
    {
        IPagingList<BalanceTransactionDTO> GetPagedBalanceTransactionsForPreBilling(long organisationId, PreBillCriteria criteria);
        /// <summary>
        /// The assign option and markup option are plain ints. The date range is optional, explicit
        /// transaction ids are passed as well, and the method returns nothing.
        /// </summary>
        void AutoAssignWipToPreBill(long organisationId, long invoiceId, long invoiceStageId, int assignWipOption, DateTime? wipStartDate, DateTime? wipEndDate, int markupOption, List<long> wipTransactionIds);
        /// <summary>
        /// The estimate is made for one stage against a given decimal pre-bill balance.
        /// </summary>
        PreBillApproximateValues GetApproximateWipValues(long organisationId, long stageId, decimal preBillBalance);
    }
}
