/*
 * Takes a credit invoice and the transactions of its parent invoice and, only when both that list
 * and the credit's stages are non-empty, walks each credit stage. For each one it looks up the
 * parent invoice stage with the same StageId and gathers the parent transactions booked to that
 * stage.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Invoices
{
    public class ProrataForCreditService : IProrataForCreditService
    {
        private IProrataCalculatorService _prorataCalcSvc;
        private ITransactionRepository _transactionRepository;

        public ProrataForCreditService(IProrataCalculatorService prorataCalcSvc, ITransactionRepository transactionRepository)
        {
            _prorataCalcSvc = prorataCalcSvc;
            _transactionRepository = transactionRepository;
        }

        /// <summary>
        /// Returns with nothing changed when parentInvoiceTransactions is null or empty, or when
        /// the credit has no stages. Only after both guards pass are the stages walked.
        /// </summary>
        public void Process(Invoice credit, ref List<Transaction> parentInvoiceTransactions)
        {
            if (HasData<Transaction>(parentInvoiceTransactions) == false)
            {
                return;
            }
            if (HasData<InvoiceStage>(credit.InvoiceStages) == false)
            {
                return;
            }

            ProcessStages(credit, parentInvoiceTransactions);
        }

        /// <summary>
        /// Reads credit.ParentInvoice, so that must be set. A `return` inside the ForEach lambda
        /// only skips to the next stage. Example: credit stages {3,5} and parent stages {3}: stage
        /// 5 is skipped, and stage 3 filters the transactions with StageId 3.
        /// </summary>
        private void ProcessStages(Invoice credit, List<Transaction> parentInvoiceTransactions)
        {
            credit.InvoiceStages.ToList().ForEach(creditStage =>
            {
                var parentInvoiceStage = credit.ParentInvoice.InvoiceStages.Where(stage => stage.StageId == creditStage.StageId).FirstOrDefault() ?? null;
                if (parentInvoiceStage == null)
                {
                    return;
                }
                var parentInvoiceTxOfCreditInvoiceStage = parentInvoiceTransactions.Where(tx => tx.StageId == creditStage.StageId).ToList();

                if (HasData<Transaction>(parentInvoiceTxOfCreditInvoiceStage))
                {
                }
            });
        }

        /// <summary>
        /// Shared guard for transactions and stages: true only for a non-null collection holding at
        /// least one item.
        /// </summary>
        private bool HasData<T>(ICollection<T> list) where T : class
        {
            return (list != null && list.Count > 0);
        }
    }
}
