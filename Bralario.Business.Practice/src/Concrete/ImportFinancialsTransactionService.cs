/*
 * Turns imported financial rows into expense transactions dated at the balance-forward date, one
 * per row whose project and stage are both found in the supplied lists. Each transaction takes its
 * rates from the import rate's variations, its tax rule from the stage and its amounts from the
 * row's ex-tax cost, and is then passed to the unit of work for creation. Saves happen in batches
 * during the loop and once more at the end, and the returned list holds every transaction built
 * across all batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Logging;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ImportFinancialsTransactionService : IImportFinancialsTransactionService
    {
        /// <summary>
        /// Number of created transactions held before a save: with 120 importable rows, saves
        /// happen after the 50th and 100th, and the final save after the loop writes the remaining
        /// 20.
        /// </summary>
        private const int CommitSize = 50;

        private IDatabaseUnitOfWork _dbUnitOfWork;

        public ImportFinancialsTransactionService(IDatabaseUnitOfWork dbUnitOfWork)
        {
            _dbUnitOfWork = dbUnitOfWork;
        }

        /// <summary>
        /// Rows whose ProjectId matches no project, or whose DatabaseId matches no stage Id, are
        /// skipped and produce no transaction. Each imported row must have CostsExTax set, because
        /// its Value is read directly.
        /// </summary>
        public List<Transaction> CreateOfficeExpenseTransaction(long organisationId, string note, Rate importRate, Overtime overtime,
                                                                FinancialControl financialControls, List<Project> projects,
                                                                List<Stage> stages, List<ImportFinancialsRow> rowsToImport, DateTime balanceForwardDate)
        {
            var createdTransactions = new List<Transaction>();
            int uncommittedRowCount = 0;

            // ReSharper disable once UnusedVariable
            var serverToday = _dbUnitOfWork.CurrentUser.UserNow.Date;

            rowsToImport.ForEach(
                eachRowToImport =>
                {
                    Project matchingProject = projects.Where(p => p.Id == eachRowToImport.ProjectId).FirstOrDefault();
                    if (matchingProject == null) return;

                    var matchingStage = stages.Where(stg => stg.Id == eachRowToImport.DatabaseId).FirstOrDefault();

                    if (matchingStage == null) return;
                    var expenseStage = matchingStage;

                    // The variation with RateGroupId 0 supplies the cost rate, and the one
                    // matching the project's DefaultRateGroupId supplies the rate and the invoice
                    // rate. Both are read by Id below, so the import rate must contain both.
                    var rateVariation = importRate.Variations.Where(rv => rv.RateGroupId == 0).FirstOrDefault();
                    var invoiceRateVariation = importRate.Variations.Where(rv => rv.RateGroupId == matchingProject.DefaultRateGroupId).FirstOrDefault();

                    var transaction = new Transaction
                    {
                        OrganisationId = organisationId,
                        TransactionTypeId = 400,  // Expense
                        Date = balanceForwardDate,
                        CostDate = balanceForwardDate,
                        RateDate = balanceForwardDate,
                        Note = note,
                        IsActive = true,
                        ProjectId = matchingProject.Id,
                        OfficeId = matchingProject.OfficeId,
                        StaffOfficeId = matchingProject.OfficeId,
                        OvertimeId = overtime.Id,
                        GroupId = Guid.NewGuid().ToString(),
                        StatusId = 20L,
                    };

                    // If writeOff ExpenseStage, move transaction to WrittenOff Status
                    if (expenseStage.FeeTypeId == 30L)
                    {
                        // A stage with FeeTypeId 30 moves the transaction from status 20 to 50 and
                        // applies write-off details.
                        transaction.StatusId = 50L;
                        _dbUnitOfWork.Transactions.SetTransactionWriteOffDetails(transaction, null);
                    }

                    // Must stay after the write-off branch, because StatusId may have changed
                    // there.
                    _dbUnitOfWork.Transactions.setTransactionStatusDescription(transaction);

                    transaction.TaxRuleId = expenseStage.TaxRuleId;
                    transaction.EnteredTaxRuleId = expenseStage.TaxRuleId;

                    transaction.RateId = importRate.Id;
                    transaction.RateVariationId = invoiceRateVariation.Id;

                    transaction.CostRateId = importRate.Id;
                    transaction.CostRateVariationId = rateVariation.Id;

                    transaction.InvoiceRateId = transaction.RateId;
                    transaction.InvoiceRateVariationId = transaction.RateVariationId;

                    transaction.Cost = eachRowToImport.CostsExTax.Value;
                    // CostIncTax copies the ex-tax cost, so no tax is added on import.
                    transaction.CostIncTax = transaction.Cost;
                    transaction.OverheadAdjustment = decimal.Zero;

                    // Amounts are stored per unit of 1. A row costing 250 gives Units 250, Value 1
                    // and ValueTotal 250, and ActualCost and StandardCost are 1 with totals of
                    // 250.
                    transaction.ActualCost = decimal.One;
                    transaction.ActualCostTotal = eachRowToImport.CostsExTax.Value;

                    transaction.TargetCharge = decimal.Zero;
                    transaction.TargetChargeTotal = decimal.Zero;
                    transaction.StandardCost = decimal.One;
                    transaction.StandardCostTotal = eachRowToImport.CostsExTax.Value;

                    transaction.RateValue = decimal.One;

                    transaction.Value = decimal.One;
                    transaction.ValueTotal = eachRowToImport.CostsExTax.Value;
                    transaction.Units = eachRowToImport.CostsExTax.Value;

                    transaction.OverheadFactor = financialControls.OverheadFactor;
                    transaction.TargetProfit = financialControls.TargetProfit;
                    transaction.StageId = matchingStage.Id;
                    transaction.Date = balanceForwardDate;
                    transaction.TaxRuleId = matchingStage.TaxRuleId;


                    // A written-off transaction takes its potential value from Value when its
                    // loaded Stage has FeeTypeId 30, and from the invoice values otherwise. Every
                    // other status uses Value and ValueTotal.
                    if (transaction.StatusId == 50L)
                    {
                        if (transaction.Stage != null && transaction.Stage.FeeTypeId == 30L)
                        {
                            transaction.PotentialValue = transaction.Value;
                            transaction.PotentialValueTotal = transaction.ValueTotal;
                        }
                        else
                        {
                            transaction.PotentialValue = transaction.InvoiceValue;
                            transaction.PotentialValueTotal = transaction.InvoiceValueTotal;
                        }

                    }
                    else
                    {
                        transaction.PotentialValue = transaction.Value;
                        transaction.PotentialValueTotal = transaction.ValueTotal;
                    }

                    // The transaction is added to the result before creation, so the returned list
                    // keeps objects from batches that were already saved and reset.
                    createdTransactions.Add(transaction);
                    _dbUnitOfWork.Transactions.CreateForImport(organisationId, transaction);

                    // Only created transactions are counted, so skipped rows do not bring a save
                    // forward.
                    if (++uncommittedRowCount >= CommitSize)
                    {
                        _dbUnitOfWork.SaveChanges();
                        _dbUnitOfWork.Reset();
                        uncommittedRowCount = 0;
                    }
                }
            );

            // Writes the last partial batch. When no row was importable this still runs, and the
            // method returns an empty list.
            _dbUnitOfWork.SaveChanges();
            _dbUnitOfWork.Reset();
            
            return createdTransactions;
        }
    }
}
