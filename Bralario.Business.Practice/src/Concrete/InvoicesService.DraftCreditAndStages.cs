/*
 * Builds draft credits from invoices and syncs an invoice's stages and their time or cost
 * transactions with the user's selections. CreateDraftCredit copies an invoice into a new credit
 * and adds total lines for its child invoices and payments. It picks a credit numbering rule and,
 * when a foreign currency applies, adds converted totals using GetInvoiceCurrency and
 * CalculateForeignCurrencyTotals. setInvoiceStages works through each stage's selection state to
 * create, delete or update stage rows. For every stage it then attaches selected transactions to
 * the invoice or fully detaches the rest. All persistence goes through the shared _unitOfWork, and
 * nothing here calls SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Common.Models;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Utilities;
using Bralario.L10n;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Models.Invoices;
using Bralario.Models.Reports;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Business.Practice.Concrete
{
    public partial class InvoicesService : BaseSecurityService, IInvoicesService
    {
        /// <summary>
        /// Returns an unsaved credit. Its Id is 0 and ParentInvoiceId points at the source invoice,
        /// so the caller must persist it.
        /// </summary>
        public InvoiceCredit CreateDraftCredit(long organisationId, long invoiceId)
        {
            var invoice = this.GetById(organisationId, invoiceId);
            Invoice parentInvoice = null;

            if(invoice.ParentInvoiceId != null)
            {
                parentInvoice = this.GetById(organisationId, invoice.ParentInvoiceId.Value);
            }

            // Only one draft credit may exist per invoice, and a second request throws before
            // anything is built.
            if(GetDraftCredit(organisationId, invoice.Id) != null)
            {
                throw new Exception(Strings.ErrorDraftCreditAlreadyExists);
            }

            // The parent invoice, if any, is passed along so the credit can draw on it; it stays
            // null for top-level invoices.
            var credit = InvoiceCredit.CreditFromInvoice(invoice, parentInvoice);
            credit.ShowPhases = credit.ShowPhases;
            //include the reversal details
            GetChildInvoices(organisationId, invoice.Id).ForEach(child => {
                credit.Totals.Lines.Add(new InvoiceTotals.InvoiceTotalLine
                {
                    Id = child.Id,
                    InvoiceType = child.InvoiceType,
                    InvoiceNumber = child.InvoiceNumber,
                    Date = child.Date,
                    TotalIncTax = child.TotalIncTax
                });
            });

            // Payments are added after the child invoices and are tagged "P". They carry no
            // invoice number, only their date and amount including tax.
            invoice.Payments.ToList().ForEach(payment =>
            {
                credit.Totals.Lines.Add(new InvoiceTotals.InvoiceTotalLine
                {
                    Id = payment.Id,
                    InvoiceType = "P",
                    Date = payment.Date,
                    TotalIncTax = payment.AmountIncTax
                });
            });
            // Clearing Id makes the credit a new record rather than an update of the invoice it
            // was copied from.
            credit.Id = 0;
            credit.ParentInvoiceId = invoice.Id;
            // The credit date defaults to the invoice's date, not today.
            credit.CreditDetails.CreditDate = invoice.Date;
            var officeId = invoice.OfficeId;
            Numbering rule = new Numbering();
            if (officeId == null || officeId == 0) //if the supplied office is null or zero ignore it and fallback to the default organisation numbering
            {
                rule = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Credit");
            }
            else
            {
                rule = _unitOfWork.Numberings.GetOfficeNumberingRule(organisationId, officeId.Value, "Credit");
            }
            // With no matching "Credit" rule at office or organisation level the credit cannot be
            // numbered, so creation stops here.
            if (rule == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }
            credit.CreditDetails.NumberingId = rule.Id;

            // The multiline address is rebuilt only when the invoice and both levels of the
            // credit's address exist, which avoids a null dereference on invoices without an
            // address.
            if (invoice.Address != null && credit.InvoiceDetails != null && credit.InvoiceDetails.Address != null)
            {
                credit.InvoiceDetails.Address.Multiline = _addressService.FormatMultiline(organisationId, invoice.Address);
            }

            var currency = GetInvoiceCurrency(invoice);
            // Foreign totals are computed before any lines are added to them. The loop below then
            // converts each base-currency total line one by one at the same exchange rate, keeping
            // line order.
            if (currency.IsForeignCurrencyInUse)
            {
                credit.InvoiceCurrency = currency;
                credit.ForeignCurrencyTotals = CalculateForeignCurrencyTotals(currency, credit.Totals);
                credit.Totals.Lines.ForEach(x =>
                {
                    credit.ForeignCurrencyTotals.Lines.Add(new InvoiceTotals.InvoiceTotalLine
                    {
                        Date = x.Date,
                        Id = x.Id,
                        InvoiceNumber = x.InvoiceNumber,
                        InvoiceType = x.InvoiceType,
                        IsFinalised = x.IsFinalised,
                        PaymentNumber = x.PaymentNumber,
                        ReverseType = x.ReverseType,
                        TotalIncTax = ForeignCurrencyConverter.BaseToForeign(x.TotalIncTax, currency.ExchangeRate)
                    });
                });
            }

            return credit;
        }
        /// <summary>
        /// The base currency comes from the organisation's default and the foreign side from the
        /// invoice's own currency and rate. IsForeignCurrencyInUse stays false unless the base code
        /// differs from the project's currency code. For example, with base AUD and project USD the
        /// flag is true.
        /// </summary>
        public InvoiceCurrency GetInvoiceCurrency(Invoice invoice)
        {
            var invoiceCurrency = new InvoiceCurrency();

            var baseCurrency = _currencyService.GetDefault(invoice.OrganisationId);
            // Requires the invoice's Project and Currency to be loaded, since both are read
            // without null checks.
            var projectCurrency = invoice.Project.Currency;

            invoiceCurrency.BaseCurrency = baseCurrency.Description;
            invoiceCurrency.BaseCurrencyCode = baseCurrency.Code;
            invoiceCurrency.BaseCurrencySymbol = baseCurrency.Symbol;
            invoiceCurrency.ForeignCurrency = invoice.Currency.Description;
            invoiceCurrency.ForeignCurrencyCode = invoice.Currency.Code;
            invoiceCurrency.ForeignCurrencySymbol = invoice.Currency.Symbol;
            invoiceCurrency.ExchangeRate = invoice.ExchangeRate;

            if (baseCurrency.Code != projectCurrency.Code)
            {
                invoiceCurrency.IsForeignCurrencyInUse = true;
            }
            return invoiceCurrency;
        }
        /// <summary>
        /// Converts each summary total with the invoice's exchange rate into a new InvoiceTotals.
        /// Total lines are not copied, so callers append converted lines themselves, as
        /// CreateDraftCredit does.
        /// </summary>
        public InvoiceTotals CalculateForeignCurrencyTotals(InvoiceCurrency invoiceCurrency, InvoiceTotals totals)
    {
        return new InvoiceTotals
        {
            CreditTax = ForeignCurrencyConverter.BaseToForeign(totals.CreditTax, invoiceCurrency.ExchangeRate),
            CreditTotal = ForeignCurrencyConverter.BaseToForeign(totals.CreditTotal, invoiceCurrency.ExchangeRate),
            CreditTotalIncTax = ForeignCurrencyConverter.BaseToForeign(totals.CreditTotalIncTax, invoiceCurrency.ExchangeRate),
            InvoiceTotalIncTax = ForeignCurrencyConverter.BaseToForeign(totals.InvoiceTotalIncTax, invoiceCurrency.ExchangeRate),
            OwingTotalIncTax = ForeignCurrencyConverter.BaseToForeign(totals.OwingTotalIncTax, invoiceCurrency.ExchangeRate),
            TotalExTax = ForeignCurrencyConverter.BaseToForeign(totals.TotalExTax, invoiceCurrency.ExchangeRate),
            TotalIncTax = ForeignCurrencyConverter.BaseToForeign(totals.TotalIncTax, invoiceCurrency.ExchangeRate),
            TotalTax = ForeignCurrencyConverter.BaseToForeign(totals.TotalTax, invoiceCurrency.ExchangeRate),
        };
    }
        /// <summary>
        /// The dictionary supplies already-loaded transactions by id, so each update can reuse
        /// them. The prefix labels the two progress marks recorded for each stage.
        /// </summary>
        private void setInvoiceStages(Invoice invoice, Dictionary<long, Transaction> dictTransactionIds, MeasureDuration measureDuration, string prefixMsg)
        {
            // The loop runs over a snapshot because its branches add to and remove from
            // invoice.InvoiceStages. Changing the collection while enumerating it directly would
            // throw.
            invoice.InvoiceStages.ToList().ForEach(s =>
            {
                // A selected stage with Id 0 has never been saved, so a fresh InvoiceStage row is
                // built from its values.
                if (s.IsSelected && s.Id == 0)
                {
                    #region stage manager

                    // A ManagerId of 0 means no manager was picked. The first active project
                    // manager is then also recorded as this stage's manager contact, and their
                    // ContactId becomes the stage's manager.
                    if (s.ManagerId == 0)
                    {
                        var projectManager = invoice.Project.ProjectContacts.Where(p => p.IsManager && p.IsActive).FirstOrDefault();
                        if (projectManager != null)
                        {
                            // The callback fills in the new ProjectContact, copying the project
                            // manager's contact, personnel contact and role while marking it as
                            // the stage manager for this StageId.
                            _unitOfWork.ProjectContacts.Create(projectManager.OrganisationId, projectManager.ProjectId, (ProjectContact createdManager) => {
                                createdManager.IsStageManager = true;
                                createdManager.StageId = s.StageId;
                                createdManager.ContactId = projectManager.ContactId;
                                createdManager.PersonnelContactId = projectManager.PersonnelContactId;
                                createdManager.ContactRoleId = projectManager.ContactRoleId;
                                createdManager.IsActive = true;
                            });
                            s.ManagerId = projectManager.ContactId;
                        }
                    }

                    // PreviouslyInvoiced is taken from the submitted stage's NetInvoiceTotalExTax,
                    // so the new row records what was billed before this invoice.
                    var stage = new InvoiceStage
                    {
                        OrganisationId = invoice.OrganisationId,
                        IsSelected = true,
                        StageId = s.StageId,
                        OfficeId = s.OfficeId,
                        Name = s.Name,
                        AgreedFee = s.AgreedFee,
                        TaxRuleId = s.TaxRuleId,
                        StatusId = s.StatusId,
                        ManagerId = s.ManagerId,
                        TotalExTax = s.TotalExTax,
                        Percent = s.Percent,
                        InvoicedPercent = s.InvoicedPercent,
                        AutoInvoicedPercent = s.AutoInvoicedPercent,
                        FeeTypeId = s.FeeTypeId,
                        DisciplineId = s.DisciplineId,
                        CostCentreId = s.CostCentreId,
                        Sort = s.Sort,
                        Phase = s.Phase,
                        PhaseDescription = s.PhaseDescription,
                        Cap = s.Cap,
                        Residual = s.Residual,
                        PreviouslyInvoiced = s.NetInvoiceTotalExTax,
                        PrebillingOption = s.PrebillingOption,
                    };
                    invoice.InvoiceStages.Add(stage);

                    #endregion
                }
                else if (!s.IsSelected && s.Id != 0)
                {
                    #region delete stage

                    // A saved stage that was unselected is removed from the invoice and deleted
                    // from storage.
                    var delete = invoice.InvoiceStages.Where(i => i.Id == s.Id).FirstOrDefault();
                    if (delete != null)
                    {
                        invoice.InvoiceStages.Remove(delete);
                        _unitOfWork.InvoiceStages.Delete(delete.OrganisationId, delete.Id);
                    }
                    // Unselecting its transactions makes the transaction pass below detach and
                    // reset them.
                    if (s.Transactions != null)
                    {
                        s.Transactions.ToList().ForEach(t =>
                        {
                            t.Selected = false;
                        });
                    }

                    #endregion
                }
                else if (s.IsSelected)
                {
                    #region update stage

                    // For a saved, still-selected stage, only the editable billing fields are
                    // copied. Identity, fee and manager fields are left as stored.
                    var update = invoice.InvoiceStages.Where(i => i.Id == s.Id).FirstOrDefault();
                    if (update != null)
                    {
                        update.IsSelected = true;
                        update.TaxRuleId = s.TaxRuleId;
                        update.AmountAdjustment = s.AmountAdjustment;
                        update.TotalExTax = s.TotalExTax;
                        update.PrebillingOption = s.PrebillingOption;
                        update.InvoicedPercent = s.InvoicedPercent;
                        update.AutoInvoicedPercent = s.AutoInvoicedPercent;
                        update.Sort = s.Sort;
                        update.Phase = s.Phase;
                        update.PhaseDescription = s.PhaseDescription;
                    }

                    #endregion
                }
                #region standard transactions, Selected or Unselected.

                measureDuration.Progress(prefixMsg + "-After-Invoice-Stage-Update");

                // This runs for every stage, including unselected ones that were never saved.
                // s.Transactions is null-checked here, as in the delete branch.
                s.Transactions?.ToList().ForEach(t =>
                {
                    // Looks up the preloaded copy of the transaction, if any, and passes it to
                    // Update as its last argument.
                    var existingTransaction = GetByTransactionId(dictTransactionIds, t.Id);
                    _unitOfWork.Transactions.Update(invoice.OrganisationId, t.Id, true, (Transaction transaction) =>
                    {
                        // A transaction is attached only when it is selected and was found. Any
                        // other case takes the reset branch.
                        if (t.Selected && transaction != null)
                        {
                            transaction.Invoice = invoice;
                            // The stage is matched by StageId, not Id, so a transaction can link
                            // to a stage row created earlier in this call.
                            transaction.InvoiceStage = invoice.InvoiceStages.Where(i => i.StageId == s.StageId).FirstOrDefault();
                            transaction.InvoiceRateId = t.InvoiceRateId;
                            transaction.Note = t.Note;
                            transaction.DraftInvoiceValueTotal = t.DraftInvoiceTotalExTax;
                            transaction.DraftInvoiceTotalExTax = t.DraftInvoiceTotalExTax;
                            transaction.DraftInvoiceDate = invoice.Date;
                            transaction.DraftInvoiceNumber = invoice.InvoiceNumber;
                            transaction.DraftInvoiceLocked = t.DraftInvoiceLocked;

                            #region rate variation calculation

                            // Units and unit value are worked out from the project, stage, chosen
                            // rate and transaction date, using the draft total and units. When no
                            // result comes back, the existing draft value is kept.
                            var units = _unitOfWork.Rates.CalculateUnitsAndUnitValue(invoice.OrganisationId, transaction.ProjectId, transaction.StageId,
                                transaction.InvoiceRateId, transaction.Date, t.DraftInvoiceTotalExTax, t.DraftInvoiceUnits);
                            if (units != null)
                            {
                                transaction.InvoiceRateVariationId = units.Rate.RateVariationId;
                                transaction.DraftInvoiceUnits = units.Units;
                                transaction.DraftInvoiceRateValue = units.UnitValue;
                                transaction.DraftInvoiceValue = units.UnitValue;
                            }
                            // The original value and total are snapshots of the draft figures just
                            // set, taken after the rate calculation.
                            transaction.DraftInvoiceOriginalValue = transaction.DraftInvoiceValue;
                            transaction.DraftInvoiceOriginalValueTotal = transaction.DraftInvoiceValueTotal;

                            #endregion

                            // Selected transactions take status 55 and unselected ones status 20.
                            // These are the only two statuses this method sets.
                            transaction.StatusId = 55;
                        }
                        else
                        {
                            // Both the navigation properties and their foreign keys are cleared,
                            // so the transaction no longer links to the invoice or stage either
                            // way.
                            transaction.Invoice = null;
                            transaction.InvoiceId = null;
                            transaction.InvoiceStage = null;
                            transaction.InvoiceStageId = null;
                            transaction.StatusId = 20;
                            #region full reset for unselected transactions

                            transaction.InvoiceDate = null;
                            transaction.DraftInvoiceValue = 0;
                            transaction.DraftInvoiceValueTotal = 0;
                            transaction.DraftInvoiceOriginalValue = 0;
                            transaction.DraftInvoiceOriginalValueTotal = 0;
                            transaction.InvoiceValue = 0;
                            transaction.InvoiceValueTotal = 0;
                            transaction.InvoiceOriginalValue = 0;
                            transaction.InvoiceOriginalValueTotal = 0;
                            transaction.RevenueExTax = 0;
                            transaction.RevenueMarkupExTax = 0;
                            transaction.RevenueTotalExTax = 0;
                            transaction.InvoiceMarkup = 0;
                            transaction.NetInvoiceExTax = 0;
                            transaction.NetInvoiceTotalExTax = 0;
                            // After the value fields are zeroed, the remaining per-transaction
                            // details are cleared too, leaving the transaction as if never
                            // invoiced.
                            resetTransactionDetails(transaction);

                            #endregion
                        }
                    }, false, false, existingTransaction);
                });
                #endregion

                // Recorded once per stage, after all of that stage's transactions have been
                // updated.
                measureDuration.Progress(prefixMsg + "-After-Tx-Update");
            });
        }
    }
}
