/*
 * Declares InvoiceStage storage scoped by organisationId. It includes bulk lookup by a list of
 * stage ids, callback-based creation, a date-ranged net total and an office update keyed by
 * project.
 */
using System.Collections.Generic;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface IInvoiceStagesRepository
    {
        IList<InvoiceStage> GetCollectionByStageIds(long organisationId, List<long> StageIds);
        InvoiceStage Create(long organisationId, long invoiceId, Action<InvoiceStage> onCreated);
        void Delete(long organisationId, long id);
        IList<InvoiceStage> GetAllForExport(long organisationId);
        /// <summary>
        /// fromDate and toDate bound the range, and the result is a decimal for one stageId.
        /// </summary>
        decimal GetNetInvoiceTotalByDate(long organisationId, long stageId, DateTime fromDate, DateTime toDate);
        void UpdateOfficeId(long organisationId, long projectId, long officeId);
    }
}
