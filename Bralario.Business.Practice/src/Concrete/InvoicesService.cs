/*
 * Builds, loads, recalculates, saves and numbers project invoices through one shared database unit
 * of work. Draft creation and saving follow the same order: build or update the invoice, validate
 * it, call SaveChanges, then reload or print it. Loading a draft rebuilds its stage list in
 * memory. Stages saved on the invoice are refreshed from their live stage rows, every stage
 * returned for invoicing is appended, and each stage's transactions and WIP totals are set against
 * the invoice's From/To range. Numbering methods take a number from the numbering repository for a
 * date taken from the invoice, or from the current user's today.
 */
#region Imports namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Transaction = Bralario.Models.Transaction;

#endregion

namespace Bralario.Business.Practice.Concrete
{
    public partial class InvoicesService : BaseSecurityService, IInvoicesService
    {
        /// <summary>
        /// Shared by every method in this class. Each SaveChanges call commits all pending work
        /// tracked here, including edits made inside Update callbacks and by the numbering
        /// repository.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITableUnitOfWork _table;
        private IConfigurationService _configurationService;
        private readonly IProrataCalculatorService prorataCalculatorService;
        private IDocumentsService _documentsService;
        private IWordTemplateService _wordTemplateService;
        private IUserIdentityService _userIdentityService;
        private IFilesService _filesService;
        private IProrataForCreditService _prorataForCreditService;
        private readonly IPracticeBlobContext _blobsService;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        private readonly IAddressService _addressService;
        private readonly ICurrencyService _currencyService;
        private ITransactionChargeCalculator transactionChargeCalculator;

        /// <summary>
        /// Stores the injected services and passes the security service to BaseSecurityService; no
        /// work or validation happens here.
        /// </summary>
        public InvoicesService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork table,
            IConfigurationService configurationService, ISecurityService securityService,
            IProrataCalculatorService prorataCalculatorService, IDocumentsService documentsService,
            IWordTemplateService wordTemplateService, IUserIdentityService userIdentityService,
            IFilesService filesService, IProrataForCreditService prorataForCreditService, IPracticeBlobContext blobsService,
            ITableUnitOfWork tableUnitOfWork, 
            IAddressService addressService, 
            ITransactionChargeCalculator transactionChargeCalculator,
            ICurrencyService currencyService)
            : base(securityService)
        {
            _unitOfWork = unitOfWork;
            _table = table;
            _configurationService = configurationService;
            this.prorataCalculatorService = prorataCalculatorService;
            _documentsService = documentsService;
            _wordTemplateService = wordTemplateService;
            _userIdentityService = userIdentityService;
            _filesService = filesService;
            _prorataForCreditService = prorataForCreditService;
            _blobsService = blobsService;
            _tableUnitOfWork = tableUnitOfWork;
            _addressService = addressService;
            this.transactionChargeCalculator = transactionChargeCalculator;
            _currencyService = currencyService;
        }

        /// <summary>
        /// Projects the invoice's status code and display text into an InvoiceStatus. An invoice id
        /// not found for the organisation raises a ValidationException instead of returning null.
        /// </summary>
        public InvoiceStatus GetInvoiceStatus(long organisationId, long invoiceId)
        {
            var record = _unitOfWork.Invoices.GetById(organisationId, invoiceId);
            if (record == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            return new InvoiceStatus()
            {
                Id = record.Id,
                Code = record.Status,
                Description = record.StatusDisplay
            };
        }


        /// <summary>
        ///     Creates a draft invoice for the given project including stages and WIP
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">The project id</param>
        /// <returns>An invoice with all of the necessary data for creating an invoice</returns>
        public Invoice CreateDraft(long organisationId, long projectId)
        {
            // The tag puts organisation and project ids into every timing checkpoint, so
            // measurements from concurrent drafts can be told apart.
            var tag = $"Create-Draft-{organisationId}-{projectId}";
            var measure = new MeasureDuration($"{tag}-Start-", true);
            var draft = CreateDraftInvoice(organisationId, projectId);

            measure.Progress($"{tag}-After-Create-Draft");

            if (draft.Transactions != null)
            {
                // Set some initial values
                foreach (var transaction in draft.Transactions)
                {
                    // The generated total is kept as the original total. Units are then the total
                    // divided by the per-unit original value, and the unit value is recomputed
                    // from those rounded units. Example: total 100, original 30 gives units 3.33
                    // and value 100/3.33 = 30.03. A zero original value gives zero units, which in
                    // turn gives a zero value, so neither division runs on zero.
                    transaction.DraftInvoiceOriginalValueTotal = transaction.DraftInvoiceValueTotal;
                    transaction.DraftInvoiceUnits = transaction.DraftInvoiceOriginalValue == 0
                        ? 0
                        : Math.Round(transaction.DraftInvoiceValueTotal/transaction.DraftInvoiceOriginalValue, 2,
                            MidpointRounding.AwayFromZero);
                    transaction.DraftInvoiceValue = transaction.DraftInvoiceUnits == 0
                        ? 0
                        : Math.Round(transaction.DraftInvoiceValueTotal/transaction.DraftInvoiceUnits, 2,
                            MidpointRounding.AwayFromZero);
                }
            }
            // The flag is raised only around this save and lowered right after it, so later saves
            // on the same unit of work run without it.
            _unitOfWork.AsyncProjectFinancialCalculationsWithInvoicing = true;
            _unitOfWork.SaveChanges();

            measure.Progress($"{tag}-After-Save-Changes");
            _unitOfWork.AsyncProjectFinancialCalculationsWithInvoicing = false;
            // Posts an API task naming the PrintInvoice endpoint with the new draft's id. It comes
            // after SaveChanges, because the id is only known once the draft is stored.
            _unitOfWork.PostApiTaskImmediate(organisationId, $"invoices/PrintInvoice?invoiceId={draft.Id}", null);

            measure.Progress($"{tag}-Post-API");
            measure.Stop();
            // Returns a fresh load with details rather than the in-memory draft, so stages,
            // transactions and WIP totals are the ones built by loadDraftInvoiceDetails.
            return RecalculateDraftbasedOnWipDates(organisationId, draft.Id);
        }

        public Invoice CreateInvoiceForImport(long organisationId, long projectId, long numberingRuleId, string prefix,
            string tag, Dictionary<long, List<long>> stageAndTransactionIdMapForInvoice,
            Dictionary<long, decimal> stageIdAndInvoiceValueMap, DateTime balanceForwardDate)
        {
            // The import tag is stored in the invoice's Text and committed with the single
            // SaveChanges below.
            var invoice = CreateFinalisedInvoiceForImport(organisationId, projectId, numberingRuleId, prefix,
                stageAndTransactionIdMapForInvoice, stageIdAndInvoiceValueMap, balanceForwardDate);
            invoice.Text = tag;
            _unitOfWork.SaveChanges();
            return invoice;
        }

        public Invoice Create(long organisationId, long projectId, Invoice draft)
        {
            // A new invoice is built from the project, and the caller's draft is only a source of
            // edits. The input is validated before copying and the merged invoice after it, so
            // both checks run before anything is saved.
            var invoice = CreateDraftInvoice(organisationId, projectId);
            validateDraftInvoice(draft);
            updateDraftInvoice(draft, invoice);
            validateDraftPostUpdate(invoice);
            _unitOfWork.SaveChanges();
            return RecalculateDraftbasedOnWipDates(organisationId, invoice.Id);
        }

        public Invoice GetDraftById(long organisationId, long invoiceId, bool loadDetails)
        {
            // Throws ValidationException for an unknown id. With loadDetails false, the stored
            // invoice is returned without stages being refreshed or transactions being attached.
            var draft = _unitOfWork.Invoices.GetById(organisationId, invoiceId);
            if (draft == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            if (loadDetails)
            {
                loadDraftInvoiceDetails(organisationId, draft);
            }
            return draft;
        }

        #region Support Methods

        /// <summary>
        /// Groups transactions by StageId, creating the list on first use. Transactions keep the
        /// order in which they are added.
        /// </summary>
        private void AddTransactionToStageDict(
            Dictionary<long, List<Transaction>> dictStageIDTransactions,
            Transaction transaction)
        {
            if (!dictStageIDTransactions.ContainsKey(transaction.StageId))
            {
                dictStageIDTransactions[transaction.StageId] = new List<Transaction>();
            }
            dictStageIDTransactions[transaction.StageId].Add(transaction);
        }

        /// <summary>
        /// On a duplicate transaction id the first transaction added is kept and later ones are
        /// ignored.
        /// </summary>
        private void AddTransactionToDict(Dictionary<long, Transaction> dictTransactionId,
            Transaction transaction)
        {
            if (!dictTransactionId.ContainsKey(transaction.Id))
            {
                dictTransactionId[transaction.Id] = transaction;
            }
        }

        /// <summary>
        /// For a known stage this returns the dictionary's own list, so every caller shares it. An
        /// unknown stage gets a new empty list, never null.
        /// </summary>
        private List<Transaction> GetByStageID(
            Dictionary<long, List<Transaction>> dictStageIDTransactions, long stageId)
        {
            if (dictStageIDTransactions.ContainsKey(stageId) == true)
            {
                return dictStageIDTransactions[stageId];
            }
            return new List<Transaction>();
        }

        /// <summary>
        /// Returns null instead of throwing when the id is absent.
        /// </summary>
        private Transaction GetByTransactionId(Dictionary<long, Transaction> dictTransactionIds, long transactionId)
        {
            if (dictTransactionIds.ContainsKey(transactionId))
            {
                return dictTransactionIds[transactionId];
            }
            return null;
        }

        private void loadDraftInvoiceDetails(long organisationId, Invoice invoice)
        {
            // Tax rules are read once here and matched in memory per stage later, instead of being
            // queried for each stage.
            var taxRules = _unitOfWork.TaxRules.All(organisationId);

            // All three date filters are null, so every transaction available to this invoice is
            // loaded. Range checks happen later in memory against invoice.From and invoice.To.
            var transactions = _unitOfWork.Transactions
                .GetAvailableTransactionsForInvoicing(invoice.OrganisationId, invoice.ProjectId, invoice.Id, null, null, null)

                .ToList();

            var dictStageIDTransactions = new Dictionary<long, List<Transaction>>();
            foreach (var transaction in transactions)
            {
                AddTransactionToStageDict(dictStageIDTransactions, transaction);
                transaction.Selected = false;
                // Only the statuses marked Invoiced and Saved change Selected, and every other
                // status stays unselected. For Saved rows the draft fields are reset from the
                // stored values. Units become 1 when the rate's TypeId is 2 and the stored Units
                // otherwise.
                if (transaction.StatusId == 55) // Invoiced
                    transaction.Selected = true;
                if (transaction.StatusId == 20) // Saved
                {
                    transaction.Selected = false;
                    transaction.DraftInvoiceUnits = transaction.Rate.TypeId == 2 ? 1 : transaction.Units;
                    transaction.DraftInvoiceValue = transaction.Value;
                    transaction.DraftInvoiceValueTotal = transaction.ValueTotal;
                    transaction.DraftInvoiceTotalExTax = transaction.ValueTotal;
                }
            }

            invoice.InvoiceStages.ToList()
                .ForEach(invoiceStage =>
                {
                    // Stages already saved on the invoice are always selected. Their WIP counts
                    // only transactions marked Invoiced that carry this invoice stage's id.
                    invoiceStage.IsSelected = true;
                    // the invoice Stages in the database may have been deleted or any other data may have been updated from the time of saving of draft invoice
                    // hence we need to make sure that we get the data from the actual stage in the database.
                    if (invoiceStage.Stage != null)
                    {
                        invoiceStage.Name = invoiceStage.Stage.Name;
                        invoiceStage.AgreedFee = invoiceStage.Stage.AgreedFee;
                        invoiceStage.StatusId = invoiceStage.Stage.StatusId;
                        invoiceStage.FeeTypeId = invoiceStage.Stage.FeeTypeId;
                        invoiceStage.DisciplineId = invoiceStage.Stage.DisciplineId;
                        invoiceStage.CostCentreId = invoiceStage.Stage.CostCentreId;
                        invoiceStage.BudgetRemaining = invoiceStage.Stage.BudgetRemaining;
                        invoiceStage.PercentBudgetRemaining = invoiceStage.Stage.PercentBudgetRemaining;
                        invoiceStage.Cap = invoiceStage.Stage.CapValue;
                        invoiceStage.Residual = invoiceStage.Stage.Residual;
                        invoiceStage.Sort = invoiceStage.Stage.Sort;
                        invoiceStage.EstimatedProgress = invoiceStage.Stage.EstimatedProgress;
                        invoiceStage.UpdatedDate = invoiceStage.Stage.UpdatedDate;
                        invoiceStage.PreviouslyInvoiced = invoiceStage.Stage.NetInvoiceTotalExTax;
                        // Both percentages are recalculated after the live values are copied, so
                        // they use the current previously-invoiced amount and agreed fee.
                        invoiceStage.CalculatePreviousPercentInvoiced();
                        invoiceStage.CalculatePercentInvoiced();
                    }
                        
                    invoiceStage.TotalWip = GetByStageID(dictStageIDTransactions, invoiceStage.StageId)
                        .Where(t => t.InvoiceStageId == invoiceStage.Id && t.StatusId == 55).Sum(t => t.ValueTotal);
                    // all the WIP which was invoiced and has the id of invoice stage
                });
            // Each stage the repository returns for invoicing is appended as a new InvoiceStage.
            // AutoInvoicedPercent is set, and the fields are copied straight from the stage.
            _unitOfWork.Stages.GetForInvoicing(organisationId, invoice.ProjectId)
                .ToList()
                .ForEach(s =>
                {
                    var stage = new InvoiceStage
                    {
                        StageId = s.Id,
                        OfficeId = s.OfficeId,
                        Stage = s,
                        Name = s.Name,
                        AgreedFee = s.AgreedFee,
                        TaxRuleId = s.TaxRuleId,
                        StatusId = s.StatusId,
                        FeeTypeId = s.FeeTypeId,
                        DisciplineId = s.DisciplineId,
                        CostCentreId = s.CostCentreId,
                        BudgetRemaining = s.BudgetRemaining,
                        PercentBudgetRemaining = s.PercentBudgetRemaining,
                        Cap = s.CapValue,
                        Residual = s.Residual,
                        PreviouslyInvoiced = s.NetInvoiceTotalExTax,
                        AutoInvoicedPercent = true,
                        Sort = s.Sort,
                        EstimatedProgress = s.EstimatedProgress
                    };
                    // The manager is the first project contact flagged as stage manager for this
                    // stage. ManagerId falls back to 0 when there is none.
                    stage.Manager =
                        invoice.Project.ProjectContacts.Where(p => p.IsStageManager && p.StageId == s.Id)
                            .Select(p => p.Contact)
                            .FirstOrDefault();
                    stage.ManagerId = stage.Manager != null ? stage.Manager.Id : 0;
                    var stageWip = GetByStageID(dictStageIDTransactions, stage.StageId);
                    // all wip for the given stage ID
                    stage.TotalWip = stageWip.Sum(t => t.ValueTotal);
                    stage.CalculatePreviousPercentInvoiced();
                    stage.CalculatePercentInvoiced();
                    invoice.InvoiceStages.Add(stage);
                });

            invoice.InvoiceStages.ToList()
                .ForEach(s =>
                {
                    // This pass overwrites the TotalWip values set above. WIP now sums only
                    // transactions whose Date falls within invoice.From and invoice.To.
                    s.Transactions = GetByStageID(dictStageIDTransactions, s.StageId);
                    s.Transactions.ForEach(t => t.InRange = t.Date.IsBetween(invoice.From, invoice.To));
                    s.TotalWip = s.Transactions.Where(t => t.InRange).Sum(t => t.ValueTotal);
                    // For LumpSum and Margin stages, in-range WIP keeps any stored prebilling
                    // option or defaults to CreateNew. With no in-range WIP the option is forced
                    // to PreviousPrebillingOnly, whatever was stored.
                    if ((s.FeeTypeId == (int) WellKnownConstants.StageFeeType.LumpSum || s.FeeTypeId == (int) WellKnownConstants.StageFeeType.Margin))
                    {
                        // means super stage
                        if (GetByStageID(dictStageIDTransactions, s.StageId).Any(t => t.InRange))
                        {
                            s.PrebillingOption = s.PrebillingOption ?? (int) InvoiceStagePreBillingOption.CreateNew;
                        }
                        else
                        {
                            s.PrebillingOption = (int) InvoiceStagePreBillingOption.PreviousPrebillingOnly;
                        }
                    }
                });

            invoice.InvoiceStages.ToList()
                .ForEach(s =>
                {
                    // A missing tax rule leaves TaxRule null. The fee type is fetched for each
                    // stage, and an unknown one gives an empty name.
                    s.TaxRule = taxRules.Where(t => t.Id == s.TaxRuleId).FirstOrDefault();

                    var feeType = _unitOfWork.FeeTypes.GetById(s.FeeTypeId);
                    s.FeeType = feeType != null ? feeType.Name : "";
                });

            // Replaces the collection with a list sorted by Sort, so callers see stages in display
            // order.
            invoice.InvoiceStages = invoice.InvoiceStages.OrderBy(s => s.Sort).ToList();
        }



        #endregion

        public Invoice SaveDraft(Invoice draft, bool suppressPrinting = false)
        {
            // Same checkpoint tagging as CreateDraft, keyed by organisation and invoice id.
            var tag = $"Save-Draft-{draft.OrganisationId}-{draft.Id}";
            var measure = new MeasureDuration($"{tag}-Start", true);

            validateDraftInvoice(draft);
            measure.Progress($"{tag}-After-Validate");

            // Update loads the stored invoice and applies the caller's draft to it through the
            // callback. The tracked invoice it returns, not the caller's object, is what gets
            // validated, saved and printed.
            var invoice = _unitOfWork.Invoices.Update(draft.OrganisationId, draft.Id, invoice => updateDraftInvoice(draft, invoice));
            measure.Progress($"{tag}-After-Update-Draft");

            validateDraftPostUpdate(invoice);
            measure.Progress($"{tag}-After-Post-validateDraftPostUpdate");

            _unitOfWork.SaveChanges();
            measure.Progress($"{tag}-After-SaveChanges");

            // Printing runs only after SaveChanges returns. With suppressPrinting set, the method
            // only saves.
            if (!suppressPrinting)
            {
                PrintInvoiceSilent(draft.OrganisationId, invoice, false);
                measure.Progress($"{tag}-After-Print-Invoice");
            }
            return invoice;
        }

        public Invoice RecalculateDraftbasedOnWipDates(long organisationId, long invoiceId)
        {
            return GetDraftById(organisationId, invoiceId, true);
        }

        public Invoice RecalculateDraftbasedOnDates(Invoice invoice, DateTime @from, DateTime to)
        {
            // A reversed range returns the invoice untouched. Only the date parts of both bounds
            // are stored on the invoice.
            if (@from.Date > to.Date)
            {
                return invoice;
            }

            invoice.From = @from.Date;
            invoice.To = to.Date;

            invoice.InvoiceStages.ToList().ForEach(s =>
            {
                s.Transactions.ForEach(t =>
                {
                    // Selection follows the range exactly. Transactions inside it become Invoiced
                    // and the rest Saved. These changes stay in memory, because this method never
                    // calls SaveChanges.
                    t.Selected = t.Date.IsBetween(@from, to);
                    t.InRange = t.Date.IsBetween(@from, to);
                    if (t.Selected)
                    {
                        t.StatusId = (int) WellKnownConstants.TransactionStatus.Invoiced;
                    }
                    else
                    {
                        t.StatusId = (int) WellKnownConstants.TransactionStatus.Saved;
                    }
                });
                s.TotalWip = s.Transactions.Where(tx => tx.Selected).Sum(t => t.ValueTotal);
                // Unlike loadDraftInvoiceDetails, this always resets the prebilling option from
                // the new range and ignores any stored choice.
                if (s.FeeTypeId == (int) WellKnownConstants.StageFeeType.Margin || s.FeeTypeId == (int) WellKnownConstants.StageFeeType.LumpSum)
                {
                    s.PrebillingOption = s.Transactions.Any(t => t.InRange)
                        ? (int) InvoiceStagePreBillingOption.CreateNew
                        : (int) InvoiceStagePreBillingOption.PreviousPrebillingOnly;
                }
            });
            // The totals are rebuilt from the selected WIP first. Then the transactions filtered
            // by the new range are loaded and passed to the prebilling and tax calculation.
            updateInvoiceTotalFromWip(invoice);


            var allSelectedTransactions = _unitOfWork.Transactions
                .GetAvailableTransactionsForInvoicing(invoice.OrganisationId, invoice.ProjectId, invoice.Id, from, to, null)
                .ToList();

            updateInvoiceTotalsWithPreBillingAndTaxCalculutions(invoice, allSelectedTransactions, false);

            return invoice;
        }

        public Invoice AssignDraftInvoiceNumber(long organisationId, long invoiceId, long number)
        {
            // This initial value is always replaced inside the callback by the draft's own Date,
            // so the number follows the invoice date.
            var dateToUseForNumbering = _unitOfWork.CurrentUser.UserNow.Date;
            // API tasks are suppressed across the update and the save, then turned back on. This
            // update path also skips recalculation, so only the number fields change.
            _unitOfWork.SuppressAPITasks = true;
            var invoice = _unitOfWork.Invoices.UpdateInvoiceWithoutRecalculation(organisationId, invoiceId,
                draft =>
                {
                    dateToUseForNumbering = draft.Date.Date;
                    var numberingResult = _unitOfWork.Numberings.GetInvoiceNumber(organisationId,
                        draft.NumberingId, number, dateToUseForNumbering);
                    // Copies the full number, prefix, numbering id and raw number onto the draft,
                    // so all four stay consistent with one numbering result.
                    draft.InvoiceNumber = numberingResult.FullNumber;
                    draft.Prefix = numberingResult.Prefix;
                    draft.NumberingId = numberingResult.Numbering.Id;
                    draft.Number = numberingResult.Number;
                });

            _unitOfWork.SaveChanges();
            _unitOfWork.SuppressAPITasks = false;

            return invoice;
        }

        public NumberingResult AssignInvoiceNumber(long organisationId, long invoiceId, long numberingId, long number)
        {
            // The number is based on the invoice's creation date when a non-zero id matches a
            // stored invoice. Otherwise the current user's date is used.
            var dateToUseForNumbering = _unitOfWork.CurrentUser.UserNow.Date;
            if (invoiceId != 0)
            {
                var invoice = _unitOfWork.Invoices.GetById(organisationId, invoiceId);
                if (invoice != null)
                {
                    dateToUseForNumbering = invoice.CreatedDate.Date;
                }
            }
            // The result is returned without being written onto the invoice. SaveChanges commits
            // whatever the numbering call changed.
            var numberingResult = _unitOfWork.Numberings.GetInvoiceNumber(organisationId, numberingId, number, dateToUseForNumbering);

            _unitOfWork.SaveChanges();
            return numberingResult;
        }

        public NumberingResult AssignCreditNumber(long organisationId, long invoiceId, long numberingId, long number)
        {
            // Same date rule as AssignInvoiceNumber. An id of 0 or an unknown invoice falls back
            // to the current user's date.
            var dateToUseForNumbering = _unitOfWork.CurrentUser.UserNow.Date;
            if (invoiceId != 0)
            {
                var invoice = _unitOfWork.Invoices.GetById(organisationId, invoiceId);
                if (invoice != null)
                {
                    dateToUseForNumbering = invoice.CreatedDate.Date;
                }
            }
            // The number comes from the credit-numbering call, and SaveChanges commits any
            // numbering changes before the result is returned.
            var numberingResult = _unitOfWork.Numberings.GetCreditNumber(organisationId, numberingId, number, dateToUseForNumbering);

            _unitOfWork.SaveChanges();
            return numberingResult;
        }
    }
}
