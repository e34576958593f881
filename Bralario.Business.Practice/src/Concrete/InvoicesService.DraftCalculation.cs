/*
 * Builds a new draft invoice for a project and recalculates draft totals, and also holds the
 * checks run on a draft after it is updated. CreateDraftInvoice checks the project's status,
 * contacts, project manager and default payment term, then hands a callback to the unit of work's
 * invoice Create. That callback fills in the header, adds one InvoiceStage per invoicing stage and
 * locks each ready-to-invoice transaction onto the draft. It then calls updateInvoiceTotalFromWip
 * before updateInvoiceTotalsWithPreBillingAndTaxCalculutions, because the second step caps and
 * taxes the stage totals the first step produces. validateDraftPostUpdate checks a saved draft: a
 * unique invoice number, a non-negative total including tax, and an allowed fee type on every
 * selected stage.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Common.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using Bralario.Infrastructure;
using System.IO;
using Newtonsoft.Json;
using Bralario.Data.Excel;
using Bralario.Data.Concrete;

namespace Bralario.Business.Practice.Concrete
{
    public partial class InvoicesService : BaseSecurityService, IInvoicesService
    {
        /// <summary>
        /// Every check that can throw runs before Create is called, so a rejected project never
        /// reaches invoice creation. Contact, manager, payment term, numbering and currencies are
        /// all resolved first and then captured by the Create callback.
        /// </summary>
        private Invoice CreateDraftInvoice(long organisationId, long projectId)
        {
            // The project is loaded within the organisation scope, and its ProjectContacts,
            // Currency and Office are read later without further queries.
            Project project = _unitOfWork.Projects.GetById(organisationId, projectId);

            // Only allow for invoicing when the project is in a valid invoicing project status.
            if (project.StatusTypeId != (long)ProjectStatusType.OngoingWork && project.StatusTypeId != (long)ProjectStatusType.CompleteWorkIssuedForInvoicing)
            {
                throw new ValidationException(string.Format(Strings.AProjectWithStatusXYZDoesNotAllowInvoicing, project.StatusDisplay));
            }

            // Only active project contacts count for choosing the invoice contact and the project
            // manager, while the attention lookup further down reads all ProjectContacts.
            List<ProjectContact> projectContacts = project.ProjectContacts.Where(p => p.IsActive).ToList();
            // The project's existing invoices feed two choices: the contact used on the latest
            // finalised invoice, and the fallback address from the most recently created invoice.
            List<Invoice> projectInvoices = _unitOfWork.Invoices.GetByProjectIdWithoutTracking(organisationId, projectId).ToList();

            ProjectContact invoiceContact = null;

            //  Try to find the project contact that the invoice should be addressed to
            //      - If the project contact has and invoice and bill too then use that contact
            //      - If exists, use the invoice address from the previous invoice (where the previous invoice is the latest K20796)
            //      - If it is a new project, use the project contact with the invoice contact checkbox ticked.
            //      - If a primary contact exists, the use that
            //      - If not use any contact.
            var invoiceContactsAll = projectContacts.Where(p => p.IsInvoice && !p.Contact.IsStaff).OrderBy(p => p.Contact.Name).ToList();
            // Invoice contacts are non-staff contacts flagged IsInvoice and sorted by name, so the
            // fallback to the first entry is alphabetical.
            if (invoiceContactsAll.Count > 0)
            {
                // Finalised invoices of type "I" are walked newest first by Date, but the loop
                // breaks after its first pass, so only the single latest one is matched against
                // the invoice contacts.
                foreach (var previousInvoice in projectInvoices.Where(i => i.IsFinalised && i.InvoiceType == "I").OrderByDescending(i => i.Date))
                {
                    if (invoiceContact == null)
                    {
                        // This gives null when the latest invoice's contact is no longer an active
                        // invoice contact, and the alphabetical fallback below then applies.
                        invoiceContact = invoiceContactsAll.Where(i => i.ContactId == previousInvoice.ContactId).FirstOrDefault();
                        break;
                    }
                }

                if (invoiceContact == null)
                {
                    invoiceContact = invoiceContactsAll[0];
                }
            }
            else if (invoiceContactsAll.Count == 0)
            {
                // Reached only when no invoice contact exists; the first active non-staff primary
                // contact is used, and it may still be null.
                invoiceContact = projectContacts.Where(p => p.IsPrimary && !p.Contact.IsStaff).FirstOrDefault();
            }

            if (invoiceContact == null)
            {
                // This is the last fallback, used whatever branch ran above: any active non-staff
                // contact in list order.
                invoiceContact = projectContacts.Where(p => !p.Contact.IsStaff).FirstOrDefault();
            }

            if (invoiceContact == null)
            {
                throw new ValidationException(Strings.AProjectMustHaveAtLeastOneContactBeforeAnInvoiceCanBeRaised);
            }

            // The project manager must be an active staff contact flagged IsManager; it later
            // becomes the stage manager for stages that lack one.
            ProjectContact projectManager = projectContacts.Where(p => p.IsManager && p.Contact.IsStaff).FirstOrDefault();
            if (projectManager == null)
            {
                throw new ValidationException(Strings.AProjectMustHaveAProjectManagerBeforeAnInvoiceCanBeRaised);
            }


            // The organisation's default payment term sets the due date, so the invoice cannot be
            // raised without one.
            InvoiceTerm invoiceTerms = _unitOfWork.InvoiceTerms.GetDefault(organisationId);
            if (invoiceTerms == null)
            {
                throw new ValidationException(Strings.ADefaultPaymentTermMustBeConfiguredBeforeAnInvoiceCanBeRaised);
            }

            // The numbering rule is resolved here, but the callback only stores its Id as
            // NumberingId.
            Numbering invoiceNumberRule = GetNumberingForInvoice(project);

            Currency baseCurrency = _currencyService.GetDefault(organisationId);
            Currency projectCurrency = project.Currency;

            // Create runs this callback to populate the new invoice, and the method returns what
            // Create returns.
            return _unitOfWork.Invoices.Create(organisationId, invoice =>
            {
                invoice.ProjectId = projectId;
                invoice.OfficeId = project.OfficeId;
                invoice.CurrencyId = project.CurrencyId;
                // A project-specific exchange rate is copied only when the project currency
                // differs from the organisation's base currency and the project's rate type is
                // AtSpecificDate; every other case uses 1.0.
                if (baseCurrency.Code != projectCurrency.Code && project.ExchangeRateType == (long)WellKnownConstants.ExchangeRateType.AtSpecificDate)
                {
                    invoice.ExchangeRate = project.ExchangeRate;
                }
                else
                {
                    invoice.ExchangeRate = 1.0M;
                }

                //for invoices created on the last day of a month do not use tomorrow's date
                invoice.Date = _unitOfWork.CurrentUser.UserNow.Date;
                // DueDate starts equal to Date and is pushed out by the payment term just below.
                invoice.DueDate = invoice.Date;
                // From and To first span the invoice month, but both are replaced later by the
                // range of transaction dates.
                invoice.From = invoice.Date.FirstDayOfMonth();
                invoice.To = invoice.Date.LastDayOfMonth();  

                if (invoiceTerms != null)
                {
                    invoice.InvoiceTerm = invoiceTerms;
                    invoice.InvoiceTermId = invoiceTerms.Id;
                    // For example, a Term of 30 gives a due date 30 days after the invoice date.
                    invoice.DueDate = invoice.Date.AddDays(invoiceTerms.Term);
                }

                if (invoiceNumberRule != null)
                {
                    invoice.NumberingId = invoiceNumberRule.Id;
                }

                //Set invoicing contact
                if (invoiceContact != null)
                {
                    invoice.Contact = invoiceContact.Contact;

                    // Only the contact's first ContactAddress is considered, and it is used only
                    // when HasAddress is true.
                    var addressContact = invoiceContact.Contact.ContactAddress.FirstOrDefault();

                    if (addressContact != null && addressContact.Address.HasAddress)
                    {
                        invoice.Address = addressContact.Address;
                    }
                    else
                    {
                        // First try and use the address from the last invoice
                        var lastPreviousInvoice = projectInvoices.OrderByDescending(i => i.CreatedDate).FirstOrDefault();
                        // Without a usable contact address, the address of the project's most
                        // recently created invoice is reused, whatever its contact was.
                        if (lastPreviousInvoice != null && lastPreviousInvoice.Address != null)
                        {
                            invoice.Address = lastPreviousInvoice.Address;
                        }
                        else
                        {
                            // Lastly use a blank address
                            invoice.Address = new Address();
                        }
                    }
                }

                //Set attention - # 6402
                if (invoice.Contact != null)
                {
                    // The attention person comes from a care-of project contact row for the same
                    // contact, and only when exactly one such row exists; zero or several matches
                    // fall through to the default below.
                    var findAttentionProjectContacts = project.ProjectContacts.Where(c => c.ContactId == invoice.Contact.Id && c.IsCareOf).ToList();
                    if (findAttentionProjectContacts.Count == 1)
                    {
                        invoice.Attention = findAttentionProjectContacts[0].PersonnelContact;
                    }
                }

                if (invoiceContact != null && invoice.Attention == null)
                {
                    // By default the attention goes to the chosen row's PersonnelContact, falling
                    // back to the contact itself.
                    invoice.Attention = invoiceContact.PersonnelContact ?? invoiceContact.Contact;
                }

                // Both bounds start at the invoice date and only widen as transactions are locked,
                // so the final range always includes the invoice date.
                DateTime minDate = invoice.Date.Date;
                DateTime maxDate = invoice.Date.Date;

                // These transactions serve two purposes: they are grouped per stage to select what
                // goes on the draft, and the full list is passed to the total recalculation at the
                // end.
                var projectTransactions = _unitOfWork.Transactions.GetAvailableTransactionsForInvoicing(invoice.OrganisationId, invoice.ProjectId, invoice.Id, null, null, null).ToList();

                // Transactions are indexed by stage Id for the per-stage totals and by transaction
                // Id so that the update call below gets the loaded instance.
                var dictStageIDTransactions = new Dictionary<long, List<Transaction>>();
                var dictTransactionIds = new Dictionary<long, Transaction>();
                foreach (Transaction t in projectTransactions)
                {
                    AddTransactionToStageDict(dictStageIDTransactions, t);
                    AddTransactionToDict(dictTransactionIds, t);
                }

                _unitOfWork.Stages.GetForInvoicing(organisationId, projectId).ToList().ForEach(s =>
                {
                    // Every stage starts selected with PreviouslyInvoiced taken from the stage's
                    // net invoiced total; percentage stages may be deselected just below.
                    var invoiceStage = new InvoiceStage()
                    {
                        OrganisationId = organisationId,
                        IsSelected = true,
                        OfficeId = s.OfficeId,
                        StageId = s.Id,
                        Name = s.Name,
                        AgreedFee = s.AgreedFee,
                        TaxRuleId = s.TaxRuleId,
                        StatusId = s.StatusId,
                        FeeTypeId = s.FeeTypeId,
                        DisciplineId = s.DisciplineId,
                        CostCentreId = s.CostCentreId,
                        Residual = s.Residual,
                        Cap = s.CapValue,
                        PreviouslyInvoiced = s.NetInvoiceTotalExTax,
                        AutoInvoicedPercent = true,
                        Sort = s.Sort,
                        Stage = s
                    };

                    var stageTransactions = GetByStageID(dictStageIDTransactions, invoiceStage.StageId);
                    // TotalWip sums ValueTotal across all of the stage's available transactions,
                    // whatever their status.
                    invoiceStage.TotalWip = stageTransactions.Sum(t => t.ValueTotal);

                    // A percentage-fee stage stays selected only if it has non-zero WIP; other fee
                    // types remain selected.
                    if (invoiceStage.FeeTypeId == (long)FeeType.Percentage)
                        invoiceStage.IsSelected = (invoiceStage.TotalWip != 0);

                    invoiceStage.Manager = project.ProjectContacts
                        .Where(p => p.IsStageManager && p.StageId == s.Id)
                        .Select(p => p.Contact).FirstOrDefault();
                    // When no stage manager contact exists, a new stage-manager project contact
                    // with portal access is created for the project manager, so the stage always
                    // ends up with a manager.
                    if (invoiceStage.Manager == null)
                    {
                        _unitOfWork.ProjectContacts.Create(s.OrganisationId, s.ProjectId, c =>
                        {
                            c.IsStageManager = true;
                            c.HasPortalAccess = true;
                            c.Stage = s;
                            c.StageId = s.Id;
                            c.Contact = projectManager.Contact;
                            c.ContactId = projectManager.ContactId;
                            c.PersonnelContact = projectManager.Contact;
                            c.PersonnelContactId = projectManager.ContactId;
                        });
                        invoiceStage.Manager = projectManager.Contact;
                        invoiceStage.ManagerId = projectManager.Contact.Id;
                    }

                    invoice.InvoiceStages.Add(invoiceStage);

                    //Set transactions
                    if (invoiceStage.IsSelected)
                    {
                        foreach (Transaction transaction in stageTransactions)
                        {
                            // Only transactions with ReadyToInvoice status are attached; others on
                            // the stage still count towards TotalWip but are not put on the draft.
                            if (transaction.StatusId == (long)TransactionStatusType.ReadyToInvoice)
                            {
                                if (invoiceStage.Transactions == null)
                                {
                                    invoiceStage.Transactions = new List<Transaction>();
                                }

                                Transaction t = GetByTransactionId(dictTransactionIds, transaction.Id);
                                // The update callback copies the transaction's values into its
                                // draft invoice fields, links the transaction to this invoice and
                                // stage, and locks it.
                                Transaction transactionInvoice = _unitOfWork.Transactions.Update(organisationId, transaction.Id, true, trans =>
                                {
                                    transaction.Invoice = invoice;
                                    transaction.InvoiceStage = invoiceStage;

                                    transaction.DraftInvoiceDate = invoice.Date;
                                    transaction.DraftInvoiceNumber = invoice.InvoiceNumber;
                                    transaction.DraftInvoiceLocked = false;
                                    // When the rate's TypeId is 2, draft units are fixed at 1;
                                    // otherwise they are the transaction's own units.
                                    transaction.DraftInvoiceUnits = (transaction.Rate.TypeId == 2) ? 1 : transaction.Units;
                                    transaction.DraftInvoiceValue = transaction.Value;
                                    transaction.DraftInvoiceValueTotal = transaction.ValueTotal;
                                    transaction.DraftInvoiceTotalExTax = transaction.ValueTotal;

                                    // The invoice rate recalculates units and unit value from the
                                    // draft total; when it returns null, the units and rate value
                                    // set above stay as they are.
                                    var calculation = _unitOfWork.Rates.CalculateUnitsAndUnitValue(invoice.OrganisationId, transaction.ProjectId, transaction.StageId, transaction.InvoiceRateId, transaction.Date, transaction.DraftInvoiceTotalExTax, transaction.DraftInvoiceUnits);

                                    if(calculation != null)
                                    {
                                        transaction.InvoiceRateVariationId = calculation.Rate.RateVariationId;
                                        transaction.DraftInvoiceUnits = calculation.Units;
                                        transaction.DraftInvoiceRateValue = calculation.UnitValue;
                                    }

                                    // This widens the date range: with transactions dated 40 and 5
                                    // days before the invoice date, From ends 40 days earlier and
                                    // To stays at the invoice date.
                                    if (transaction.Date.Date > maxDate)
                                    {
                                        maxDate = transaction.Date.Date;
                                    }

                                    if (transaction.Date.Date < minDate)
                                    {
                                        minDate = transaction.Date.Date;
                                    }

                                    // Locking the transaction takes it out of ReadyToInvoice
                                    // status, and the original draft values are kept so that later
                                    // edits can be compared against them.
                                    transaction.StatusId = (long)TransactionStatusType.LockedOnDraftInvoice; // lock transaction
                                    transaction.DraftInvoiceOriginalValue = transaction.DraftInvoiceValue;
                                    transaction.DraftInvoiceOriginalValueTotal = transaction.DraftInvoiceValueTotal;
                                }, false, false, t);

                                //add the Selected property manually - avoid another DB call
                                transactionInvoice.Selected = true;
                                // The transaction is flagged as selected and in range here,
                                // because the totals below sum only Selected transactions.
                                transactionInvoice.InRange = true;
                                invoiceStage.Transactions.Add(transactionInvoice);
                            }
                        }
                    }

                    // For agreed and budget stages, PrebillingOption is 2 when any transaction was
                    // attached and 1 otherwise.
                    if (s.FeeTypeId == (long)FeeType.Agreed || s.FeeTypeId == (long)FeeType.Budget)
                    {
                        invoiceStage.PrebillingOption = (invoiceStage.Transactions != null && invoiceStage.Transactions.Count > 0) ? 2 : 1;
                    }
                });

                invoice.From = minDate;
                invoice.To = maxDate;

                //recalculate InvoiceStage totals and invoice
                updateInvoiceTotalFromWip(invoice);
                // WIP totals must come first, because the prebilling and tax step caps and taxes
                // the TotalExTax they produce.
                updateInvoiceTotalsWithPreBillingAndTaxCalculutions(invoice, projectTransactions, false);
            });
        }

        /// <summary>
        /// Numbering is chosen in this order: the project numbering's DefaultInvoiceNumber, then
        /// the office's InvoiceNumbering, then the organisation's default "Invoice" rule.
        /// </summary>
        private Numbering GetNumberingForInvoice(Project project)
        {
            // Project numbering is always first choice
            Numbering numberingInvoice = _unitOfWork.Numberings.GetById(project.OrganisationId, project.NumberingId);

            if (numberingInvoice != null && numberingInvoice.DefaultInvoiceNumber != null)
            {
                return numberingInvoice.DefaultInvoiceNumber;
            }

            // then office
            if (project.Office != null)
            {
                // Whenever an office exists, its InvoiceNumbering is returned even if it is null,
                // and the organisation default is then not consulted.
                return project.Office.InvoiceNumbering;
            }

            return _unitOfWork.Numberings.GetDefaultRule(project.OrganisationId, "Invoice");
        }

        #region Draft Invoice Calculation
        /// <summary>
        /// Sets each selected stage's TotalExTax from its selected transactions; stages with no
        /// transaction list keep their existing totals.
        /// </summary>
        private void updateInvoiceTotalFromWip(Invoice invoice)
        {
            invoice.InvoiceStages.Where(s => s.IsSelected).ToList().ForEach(invoiceStage =>
            {
                if (invoiceStage.Transactions == null)
                    return;

                var selectedTransactions = invoiceStage.Transactions.Where(t => t.Selected).ToList();

                if (invoiceStage.FeeTypeId == (long)FeeType.Percentage)
                {
                    invoiceStage.TotalExTax = selectedTransactions.Sum(t => t.ValueTotal);
                }
                else if (invoiceStage.FeeTypeId == (long)FeeType.NonChargeable)
                {
                    invoiceStage.TotalExTax = selectedTransactions.Sum(t => t.ValueTotal);
                    // For example, selected transactions of 1200 with a Residual of 1000 give a
                    // TotalExTax of 1000. Only percentage stages skip this cap.
                    if (invoiceStage.TotalExTax > invoiceStage.Residual)
                    {
                        invoiceStage.TotalExTax = invoiceStage.Residual;
                    }
                }
                else
                {
                    invoiceStage.TotalExTax = selectedTransactions.Sum(t => t.ValueTotal);
                    if (invoiceStage.TotalExTax > invoiceStage.Residual)
                    {
                        invoiceStage.TotalExTax = invoiceStage.Residual;
                    }
                }
                // The percent invoiced is recalculated from the capped total.
                invoiceStage.CalculatePercentInvoiced();
            });
        }


        /// <summary>
        /// When throwValidationExceptions is true, a stage that exceeds its limit raises an error;
        /// otherwise its TotalExTax is trimmed down. Tax, amount fields and the invoice-level
        /// calculation follow in that order.
        /// </summary>
        private void updateInvoiceTotalsWithPreBillingAndTaxCalculutions(Invoice invoice, List<Transaction> projectTransactions, bool throwValidationExceptions)
        {
            invoice.InvoiceStages.Where(s => s.IsSelected).ToList().ForEach(invoiceStage =>
            {
                // PreviouslyInvoiced is refreshed from the stored stage, and that stage's fee or
                // cap takes precedence over the copy held on the invoice stage.
                var stage = _unitOfWork.Stages.GetById(invoice.OrganisationId, invoiceStage.StageId);
                if (stage != null)
                {
                    invoiceStage.PreviouslyInvoiced = stage.NetInvoiceTotalExTax;
                }

                if (invoiceStage.FeeTypeId == (long)FeeType.Agreed || invoiceStage.FeeTypeId == (long)FeeType.Budget)
                {
                    var agreedFee = stage != null ? stage.AgreedFee : invoiceStage.AgreedFee;
                    // For example, with an agreed fee of 5000, 4500 previously invoiced and 800 on
                    // this draft, the sum of 5300 exceeds the fee beyond the 0.008 tolerance. In
                    // non-throwing mode TotalExTax becomes the invoice stage's AgreedFee minus
                    // 4500, which is 500 when both fees match.
                    if ((invoiceStage.TotalExTax + invoiceStage.PreviouslyInvoiced).GreaterThanTolerance(agreedFee, 0.008M))
                    {
                        if (throwValidationExceptions)
                            throw new ValidationException(string.Format("Total ex tax for stage '{0}' is greater then the remaining residual", invoiceStage.Name));
                        else
                            invoiceStage.TotalExTax = invoiceStage.AgreedFee - invoiceStage.PreviouslyInvoiced;
                    }
                }

                if (invoiceStage.FeeTypeId == (long)FeeType.NonChargeable)
                {
                    var cap = stage != null ? stage.CapValue : invoiceStage.Cap;
                    // Non-chargeable stages are limited by the cap in the same way, and in
                    // non-throwing mode the invoice stage's Cap less PreviouslyInvoiced becomes
                    // the total.
                    if ((invoiceStage.TotalExTax + invoiceStage.PreviouslyInvoiced).GreaterThanTolerance(cap, 0.008M))
                    {
                        if (throwValidationExceptions)
                            throw new ValidationException(string.Format("Total ex tax for stage '{0}' is greater then the remaining cap", invoiceStage.Name));
                        else
                            invoiceStage.TotalExTax = invoiceStage.Cap - invoiceStage.PreviouslyInvoiced;
                    }
                }

                if (invoiceStage.FeeTypeId == (long)FeeType.Agreed || invoiceStage.FeeTypeId == (long)FeeType.Budget)
                {
                    if (invoiceStage.PrebillingOption == null)
                    {
                        // A missing option is filled in here: 2 when any project transaction for
                        // the stage is InRange, otherwise 1.
                        invoiceStage.PrebillingOption = projectTransactions.Any(t => t.StageId == invoiceStage.StageId && t.InRange) ? 2 : 1;
                    }
                }

                //calculate tax
                TaxCalculation taxCalculation = _unitOfWork.TaxRules.CalculateFromValueExTax(invoiceStage.OrganisationId, invoiceStage.TaxRuleId, invoice.Date, invoiceStage.TotalExTax);
                // The tax rule in force on the invoice date splits the capped total, and the
                // ex-tax value is taken back from that result.
                invoiceStage.TotalTax = taxCalculation.ValueTax;
                invoiceStage.TotalExTax = taxCalculation.ValueExTax;
                // AmountAdjustment is added only to the inclusive total; for example 1000 ex tax,
                // 200 tax and an adjustment of 0 give 1200.
                invoiceStage.TotalIncTax = taxCalculation.ValueExTax + taxCalculation.ValueTax + invoiceStage.AmountAdjustment;

                //Copying totals to amount fields for 5.9.7 : this is correcting an issue
                //where a new invoice is calculated from estimate transcations and the amount fields are not updated
                invoiceStage.AmountExTax = invoiceStage.TotalExTax;
                // The Amount fields mirror the Totals so that a freshly calculated draft carries
                // both.
                invoiceStage.AmountIncTax = invoiceStage.TotalIncTax;
                invoiceStage.AmountTax = invoiceStage.TotalTax;


                //recalculate percent invoiced for current stage
                invoiceStage.CalculatePercentInvoiced();
            });

            if (invoice != null)
            {
                // The invoice-level calculator gets every stage, selected or not, plus all project
                // transactions, so it works from the full project picture.
                var calculator = new InvoiceCalculator();
                var calculatorData = new InvoiceCalculatorData();

                calculatorData.Invoice = invoice;
                invoice.InvoiceStages.ToList().ForEach(s => calculatorData.InvoiceStages.Add(s));
                projectTransactions.ForEach(t => calculatorData.Transactions.Add(t));

                calculator.Calculate(calculatorData);
            }
        }

        //Reset transaction rate to default Invoice Rate
        private void resetTransactionDetails(Transaction transation)
        {
            // The invoice rate, rate variation, rate value and units are reset to the
            // transaction's own recorded values.
            transation.InvoiceRateId = transation.RateId;
            transation.InvoiceRate = transation.Rate;
            transation.InvoiceRateVariationId = transation.RateVariationId;
            transation.InvoiceRateVariation = transation.RateVariation;
            transation.DraftInvoiceRateValue = transation.RateValue;
            transation.DraftInvoiceUnits = transation.Units;

            //reset calculated total
            transation.DraftInvoiceTotalExTax = 0;

            // The draft total is zeroed first so that the revenue markup is recalculated from the
            // reset rate values.
            transactionChargeCalculator.CalculateRevenueMarkup(transation);
        }

        #endregion

        /// <summary>
        /// The number check runs first, then the draft must not have a negative total including
        /// tax, then every selected stage must have one of the four allowed fee types.
        /// </summary>
        private void validateDraftPostUpdate(Invoice draft)
        {
            //check for unique invoice number
            ValidateInvoiceNumber(draft);

            if (draft.TotalIncTax < 0)
                throw new ValidationException(Strings.XYZIsNotValid.FormatString(Strings.TotalIncTax));

            //check for active fee types
            foreach (var s in draft.InvoiceStages.Where(i => i.IsSelected).ToList())
            {
                switch (s.FeeTypeId)
                {
                    case (long)FeeType.Budget:
                    case (long)FeeType.Percentage:
                    case (long)FeeType.NonChargeable:
                    case (long)FeeType.Agreed:
                        break;
                    default:
                        throw new ValidationException(Strings.XYZOnABCIsNotValid.FormatString(new { ABC1 = Strings.FeeType, ABC2 = Strings.Stage }));
                }
            }
        }

        /// <summary>
        /// Check uniquness when InvoiceNumber is changed
        /// </summary>
        private void ValidateInvoiceNumber(Invoice draft)
        {
            //only check if we are saving and we have a number and its not the "DRAFT" invoice and we already have a number
            if (draft.Number != 0 && !string.IsNullOrEmpty(draft.InvoiceNumber) && draft.InvoiceNumber != "DRAFT")
            {
                //it 0 then we are in creation mode and its already been checked when they generated new Number
                if (!_unitOfWork.Invoices.IsUniqueInvoiceNumber(draft.OrganisationId, draft.Id, draft.InvoiceNumber))
                {
                    // The error names a credit number for type "C" and an invoice number for any
                    // other type.
                    string invoiceDisplay = draft.InvoiceType == "C" ? Strings.CreditNumber : Strings.InvoiceNumber;

                    throw new ValidationException(Strings.XYZMustBeUnique.FormatString(invoiceDisplay));
                }
            }
        }
    }
}
