/*
 * Creates, saves and finalises credits, write-offs and reversals against invoices, and passes a
 * set of invoice queries through to the unit of work. CreditInvoice sends credit and write-off
 * requests to creditNote and reversal requests to writeOffReversal. SaveInvoiceCreditDraft and
 * FinaliseInvoiceCredit edit and then close an existing credit invoice. FinaliseCreditReversal
 * builds a type "R" invoice that undoes an earlier credit or write-off. The write paths that reach
 * SaveChanges add a project audit entry, and each of them except writeOffReversal also runs a
 * silent print of the affected invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Invoices;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public partial class InvoicesService : BaseSecurityService, Abstract.IInvoicesService
    {
        /// <summary>
        /// Builds a reversal invoice that undoes a credit or write-off. credit.ParentInvoiceId
        /// names the original invoice and credit.ParentInvoiceCreditId names the credit invoice
        /// being reversed. Both must exist or the method throws. On return, credit carries the new
        /// reversal's Id and DocumentId.
        /// </summary>
        public InvoiceCredit FinaliseCreditReversal(long organisationId, InvoiceCredit credit)
        {
            var auditer = new ObjectAuditer();
            var originalInvoice = GetById(organisationId, credit.ParentInvoiceId);
            var invoiceCredit = GetById(organisationId, credit.ParentInvoiceCreditId);

            if (originalInvoice == null || invoiceCredit == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            // A number is assigned only when the credit has none yet, so a credit that already has
            // a full number keeps it. The assigned parts are copied back onto
            // credit.CreditDetails, and the reversal invoice below reads them from there.
            if (string.IsNullOrEmpty(credit.CreditDetails.FullNumber))
            {
                var assignedNumber = AssignCreditNumber(organisationId, credit.Id, credit.CreditDetails.NumberingId, credit.CreditDetails.Number);

                credit.CreditDetails.FullNumber = assignedNumber.FullNumber;
                credit.CreditDetails.Prefix = assignedNumber.Prefix;
                credit.CreditDetails.Number = assignedNumber.Number;
                credit.CreditDetails.NumberFormatted = assignedNumber.NumberFormatted;
            }

            // The reversal is created with a fixed status of CANCELLED and with its Amount fields
            // and OwingIncTax set to zero. Only its Total fields carry the credit totals sent in
            // by the caller.
            var reversalInvoice = _unitOfWork.Invoices.Create(organisationId, created =>
            {
                created.ParentInvoiceId = originalInvoice.Id;
                created.InvoiceType = "R";
                created.Status = "CANCELLED";

                created.ABN = originalInvoice.ABN;
                created.Address = originalInvoice.Address != null ? new Address
                {
                    Address1 = originalInvoice.Address.Address1,
                    Address2 = originalInvoice.Address.Address2,
                    AddressTypeId = originalInvoice.Address.AddressTypeId,
                    Country = originalInvoice.Address.Country,
                    Latitude = originalInvoice.Address.Latitude,
                    Longitude = originalInvoice.Address.Longitude,
                    State = originalInvoice.Address.State,
                    Town = originalInvoice.Address.Town,
                    ZipCode = originalInvoice.Address.ZipCode
                } : null;
                created.AttentionId = originalInvoice.AttentionId;
                created.ContactId = originalInvoice.ContactId;
                created.CurrencyId = originalInvoice.CurrencyId;
                // A missing credit date falls back to the current time for both Date and DueDate.
                created.Date = credit.CreditDetails.CreditDate ?? DateTime.Now;
                created.DueDate = credit.CreditDetails.CreditDate ?? DateTime.Now;
                created.ExchangeRate = originalInvoice.ExchangeRate;
                created.From = originalInvoice.From;
                created.To = originalInvoice.To;
                created.InvoiceNumber = credit.CreditDetails.FullNumber;
                created.InvoiceTermId = originalInvoice.InvoiceTermId;
                created.Number = credit.CreditDetails.Number;
                created.NumberingId = credit.CreditDetails.NumberingId;
                created.PaymentDays = 0;
                created.Prefix = credit.CreditDetails.Prefix;
                created.ProjectId = originalInvoice.ProjectId;
                created.OfficeId = originalInvoice.OfficeId;
                created.AmountExTax = 0;
                created.AmountIncTax = 0;
                created.AmountTax = 0;
                created.TotalExTax = credit.Totals.TotalExTax;
                created.TotalTax = credit.Totals.TotalTax;
                created.TotalIncTax = credit.Totals.TotalIncTax;
                created.OwingIncTax = 0;
                // An empty reason keeps the original invoice's text.
                created.Text = string.IsNullOrEmpty(credit.CreditDetails.Reason) ? originalInvoice.Text : credit.CreditDetails.Reason;
                // The credit invoice's type selects the reverse label: "C" gives CREDIT and "W"
                // gives WRITE-OFF. Any other type leaves ReverseType unset.
                switch (invoiceCredit.InvoiceType)
                {
                    case "C":
                        created.ReverseType = "CREDIT";
                        break;
                    case "W":
                        created.ReverseType = "WRITE-OFF";
                        break;
                }

                // One reversal stage is built for each stage on the credit invoice. The caller's
                // credit.Stages must contain an entry with the same Id, and that entry's
                // OriginalStageId must match a stage on the original invoice. FirstOrDefault
                // returns null when there is no match, and the property reads below then throw a
                // NullReferenceException.
                invoiceCredit.InvoiceStages.ToList().ForEach(s =>
                {
                    var updatedStage = credit.Stages.Where(stage => stage.Id == s.Id).FirstOrDefault();
                    var invoiceStage = originalInvoice.InvoiceStages.Where(stage => stage.Id == updatedStage.OriginalStageId).FirstOrDefault();

                    // Credit amounts are negated. For example, a stage CreditExTax of 100 becomes
                    // AmountExTax and CreditsExTax of -100. The stage totals are copied unchanged
                    // from the matching original invoice stage.
                    created.InvoiceStages.Add(new InvoiceStage
                    {
                        AgreedFee = s.AgreedFee,
                        CostCentreId = s.CostCentreId,
                        DisciplineId = s.DisciplineId,
                        FeeTypeId = s.FeeTypeId,
                        ManagerId = s.ManagerId,
                        Name = s.Name,
                        Phase = s.Phase,
                        OrganisationId = s.OrganisationId,
                        AutoInvoicedPercent = false,
                        Budget = 0m,
                        BudgetRemaining = 0m,
                        Cap = 0m,
                        PhaseDescription = s.PhaseDescription,
                        Sort = s.Sort,
                        StageId = s.StageId,
                        OfficeId = s.OfficeId,
                        StatusId = s.StatusId,
                        TaxRuleId = s.TaxRuleId,
                        Residual = s.Residual,
                        PreviouslyInvoiced = s.NetInvoiceTotalExTax,
                        AmountExTax = -1 * updatedStage.CreditExTax,
                        AmountTax = -1 * updatedStage.CreditTax,
                        AmountIncTax = -1 * updatedStage.CreditIncTax,
                        CreditsExTax = -1 * updatedStage.CreditExTax,
                        CreditsTax = -1 * updatedStage.CreditTax,
                        CreditsIncTax = -1 * updatedStage.CreditIncTax,
                        CreditsPercent = updatedStage.CreditsPercent,
                        TotalExTax = invoiceStage.AmountExTax,
                        TotalIncTax = invoiceStage.AmountIncTax,
                        TotalTax = invoiceStage.AmountTax
                    });
                });
            });

            // The format arguments follow the wording. Placeholder {0} is given the
            // reversal's number and {1} the credit's.
            auditer.AddText(string.Format("Reversal {0} created for credit note '{1}'. Original invoice '{2}'", reversalInvoice.InvoiceNumber, invoiceCredit.InvoiceNumber, originalInvoice.InvoiceNumber));

            // Adds the audit text to the original invoice's project, recorded under the current
            // user's name and full name.
            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _table.ProjectAudits.Add(
                    organisationId,
                    originalInvoice.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }
            // Links the reversal to the credit it undoes. This is set after Create returns and
            // before SaveChanges.
            reversalInvoice.ReversedCreditId = invoiceCredit.Id;

            // Write-offs skip the pro-rata step. Any other credit type loads the original
            // invoice's transactions and passes them, together with the reversal, to the pro-rata
            // service.
            if(invoiceCredit.InvoiceType != "W")
            {
                var transactions = _unitOfWork.Transactions.GetInvoiceTransactions(originalInvoice.OrganisationId, originalInvoice.Id).ToList();
                _prorataForCreditService.Process(reversalInvoice, ref transactions);
            }
			
            _unitOfWork.SaveChanges();

            PrintInvoiceSilent(organisationId, reversalInvoice, false);

            // These values are read after SaveChanges and the silent print have run, so the caller
            // receives the reversal's identifiers rather than those of the credit it sent in.
            credit.Id = reversalInvoice.Id;
            credit.DocumentId = reversalInvoice.DocumentId;
            // Reads Project through the original invoice, so the loaded invoice must have its
            // Project available.
            credit.ShowPhases = originalInvoice.Project.EnablePhases;

            return credit;
        }

        /// <summary>
        /// Closes an existing credit invoice. The credit invoice, identified by credit.Id, is set
        /// to CREDITED with nothing owing. The original invoice's transactions then go through the
        /// pro-rata service. The credit argument is returned as received.
        /// </summary>
        public InvoiceCredit FinaliseInvoiceCredit(long organisationId, InvoiceCredit credit)
        {
            var auditer = new ObjectAuditer();
            var invoice = _unitOfWork.Invoices.Update(organisationId, credit.Id, i => 
            {
                i.Status = "CREDITED";
                i.OwingIncTax = 0;
            });
            // The original invoice is not null-checked here. If it is missing, reading its
            // OrganisationId on the next line throws.
            var originalInvoice = GetById(organisationId, credit.ParentInvoiceId);
            var transactions = _unitOfWork.Transactions.GetInvoiceTransactions(originalInvoice.OrganisationId, originalInvoice.Id).ToList();
            _prorataForCreditService.Process(invoice, ref transactions);

            auditer.AddText(string.Format("Invoice credit '{0}' finalised", invoice.InvoiceNumber));

            // The audit entry is filed against the credit invoice's project, and SaveChanges then
            // commits the status change, the pro-rata work and the audit together.
            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _table.ProjectAudits.Add(
                    organisationId,
                    invoice.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }

            _unitOfWork.SaveChanges();

            PrintInvoiceSilent(organisationId, invoice, false);

            return credit;
        }

        /// <summary>
        /// Saves a draft credit to existing invoice.
        /// </summary>
        private InvoiceCredit SaveInvoiceCreditDraft(long organisationId, InvoiceCredit credit)
        {
            // Updates a draft credit invoice, identified by credit.Id, from the caller's values.
            // The original invoice must exist or the method throws.
            var originalInvoice = GetById(organisationId, credit.ParentInvoiceId);
            if (originalInvoice == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            // A credit dated before the original invoice is returned with a validation error and
            // nothing is saved. When CreditDate is null the lifted comparison is false, so the
            // check passes and the date defaults to now further down.
            if(credit.CreditDetails.CreditDate < originalInvoice.Date)
            {
                credit.ValidationErrors.Add(Strings.CreditDateCannotBeEarlierThanInvoiceDateError);
                return credit;
            }

            var auditer = new ObjectAuditer();
            var reversalInvoice = _unitOfWork.Invoices.Update(organisationId, credit.Id, i =>
            {
                var oldInvoiceNumber = i.InvoiceNumber;
                var oldInvoiceDate = i.Date;
                // The date is set before numbering because GetInvoiceNumber receives it as an
                // argument.
                i.Date = !credit.CreditDetails.CreditDate.HasValue ? DateTime.Now : credit.CreditDetails.CreditDate.Value;

                // The number is requested again on every save, so a changed numbering or number
                // can give the draft a new full number.
                var assignedNumber = _unitOfWork.Numberings.GetInvoiceNumber(organisationId, credit.CreditDetails.NumberingId, credit.CreditDetails.Number, i.Date);

                i.InvoiceNumber = assignedNumber.FullNumber;
                i.Prefix = assignedNumber.Prefix;
                i.NumberingId = assignedNumber.Numbering.Id;
                i.Number = assignedNumber.Number;
                i.Text = string.IsNullOrEmpty(credit.CreditDetails.Reason) ? i.Text : credit.CreditDetails.Reason;
                // Each save raises the revision number by one.
                i.RevisionNumber = i.RevisionNumber + 1;

                if (oldInvoiceNumber != i.InvoiceNumber)
                    auditer.AddText(string.Format("Invoice '{0}' number changed to '{1}'", oldInvoiceNumber, i.InvoiceNumber));

                // Only the calendar day is compared, so a change in time of day alone writes no
                // audit line. Both dates are written in day, short month name and four-digit year
                // form.
                if (oldInvoiceDate.Date != i.Date.Date)
                    auditer.AddText(string.Format("Invoice '{0}' date changed from '{1}' to '{2}'", oldInvoiceNumber, oldInvoiceDate.ToString("d MMM yyyy"), i.Date.ToString("d MMM yyyy")));

                i.TotalExTax = credit.Totals.TotalExTax;
                i.TotalTax = credit.Totals.TotalTax;
                i.TotalIncTax = credit.Totals.TotalIncTax;
                i.OwingIncTax = 0;
                // Unlike the reversal, which negates them, draft stage credit amounts are stored
                // as given. Every stage on the draft needs a matching Id in credit.Stages, or
                // updatedStage is null and the assignments throw.
                i.InvoiceStages.ToList().ForEach(s =>
                {
                    var updatedStage = credit.Stages.Where(stage => stage.Id == s.Id).FirstOrDefault();
                    s.AmountExTax = updatedStage.CreditExTax;
                    s.AmountTax = updatedStage.CreditTax;
                    s.AmountIncTax = updatedStage.CreditIncTax;
                    s.CreditsExTax = updatedStage.CreditExTax;
                    s.CreditsTax = updatedStage.CreditTax;
                    s.CreditsIncTax = updatedStage.CreditIncTax;
                    s.CreditsPercent = updatedStage.CreditsPercent;
                });
            });

            // Runs after the update closure and before SaveChanges, so it sees the new totals and
            // stage amounts before they are committed.
            EnsureCreditDoesNotExceedOwing(reversalInvoice);
            auditer.AddText(string.Format("Invoice credit '{0}' updated", reversalInvoice.InvoiceNumber));

            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _table.ProjectAudits.Add(
                    organisationId,
                    reversalInvoice.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }

            _unitOfWork.SaveChanges();

            PrintInvoiceSilent(organisationId, reversalInvoice, false);

            return credit;
        }

        /// <summary>
        /// Passes straight through to the invoice repository's draft-credit lookup.
        /// </summary>
        public Invoice GetDraftCredit(long organisationId, long invoiceId)
        {
            return _unitOfWork.Invoices.GetDraftCredit(organisationId, invoiceId);
        }

        /// <summary>
        /// Sends a credit request to its handler by type: "C" (credit) and "W" (write-off) go to
        /// creditNote and "R" goes to writeOffReversal. Any other type throws. The parent invoice
        /// must exist first.
        /// </summary>
        public Invoice CreditInvoice(long organisationId, CreditInvoice credit)
        {
            var invoice = GetById(organisationId, credit.ParentInvoiceId);

            if (invoice == null)
                throw new Exception(Strings.RecordNotFound);

            if(credit.InvoiceType == "C" || credit.InvoiceType == "W")
            {
                return creditNote(invoice, credit);
            }

            if(credit.InvoiceType == "R")
            {
                return writeOffReversal(invoice, credit);
            }

            throw new Exception("Credit type is not supported");            
        }

        /// <summary>
        /// Undoes write-offs by deleting every credit attached to the top-level invoice and
        /// returning that invoice to OWING. When the given invoice is itself a credit, which means
        /// it has a ParentInvoiceId, its parent's credits are deleted instead and the parent
        /// becomes the invoice that is updated, audited and returned.
        /// </summary>
        private Invoice writeOffReversal(Invoice invoice, CreditInvoice cancelDetails)
        {
            var writeOffNumbers = new List<string>();
            if (invoice.ParentInvoiceId == null)
            {
                // Ids and numbers are copied into separate lists first, so the Credits collection
                // is not enumerated while deletions are being made. The numbers are kept for the
                // audit text.
                var credits = new List<long>();
                foreach (var c in invoice.Credits)
                {
                    credits.Add(c.Id);
                    writeOffNumbers.Add(c.InvoiceNumber);
                }
                foreach (long creditId in credits)
                {
                    _unitOfWork.Invoices.Delete(invoice.OrganisationId, creditId);
                }
                invoice.Credits = null;
            }
            else
            {
                var originalInvoice = _unitOfWork.Invoices.GetById(invoice.OrganisationId, invoice.ParentInvoiceId.Value);
                var credits = new List<long>();
                foreach (var c in originalInvoice.Credits)
                {
                    credits.Add(c.Id);
                    writeOffNumbers.Add(c.InvoiceNumber);
                }
                foreach (long creditId in credits)
                {
                    _unitOfWork.Invoices.Delete(originalInvoice.OrganisationId, creditId);
                }
                originalInvoice.Credits = null;
                invoice = originalInvoice;
            }
            
            // After either branch, invoice refers to the top-level invoice, so this status change
            // always lands on the parent rather than on a credit.
            _unitOfWork.Invoices.Update(invoice.OrganisationId, invoice.Id, update => 
            {
                update.Status = "OWING";
            });
            _unitOfWork.SaveChanges();

            var auditer = new ObjectAuditer();
            // The audit is built and added after SaveChanges.
            auditer.AddText(string.Format("Reversal created '{0}' for write off '{1}'. Original invoice {2}", cancelDetails.InvoiceNumber, string.Join(", ", writeOffNumbers), invoice.Number));

            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _table.ProjectAudits.Add(invoice.OrganisationId,
                    invoice.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }

            return invoice;
        }

        /// <summary>
        /// Creates a credit ("C") or write-off ("W") invoice that mirrors the given invoice with
        /// negated amounts, then updates the original invoice's status. It returns the new credit
        /// invoice.
        /// </summary>
        private Invoice creditNote(Invoice invoice, CreditInvoice cancelDetails)
        {
            // As in FinaliseCreditReversal, a number is assigned only when the request has none.
            // The assigned parts are copied onto cancelDetails for the create below.
            if (string.IsNullOrEmpty(cancelDetails.InvoiceNumber))
            {
                var assignedNumber = AssignCreditNumber(invoice.OrganisationId, cancelDetails.Id, cancelDetails.NumberingId, cancelDetails.Number);

                cancelDetails.InvoiceNumber = assignedNumber.FullNumber;
                cancelDetails.Prefix = assignedNumber.Prefix;
                cancelDetails.Number = assignedNumber.Number;
                cancelDetails.NumberFormatted = assignedNumber.NumberFormatted;
            }

            // Full credits first clear the invoice's failed transactions: invoiced markup
            // transactions are deleted and every other failed transaction is returned to WIP.
            // Write-offs leave transactions untouched.
            if (cancelDetails.InvoiceType == "C")
            {
                var invTransactions = _unitOfWork.Transactions.GetInvoiceTransactions(invoice.OrganisationId, invoice.Id).ToList();
                var invFailTransactions = invTransactions.Where(t => t.StatusId == (long)WellKnownConstants.TransactionStatus.Failed).ToList();
                invFailTransactions.ForEach(t =>
                {
                    if (cancelDetails.InvoiceType == "C")
                    {
                        //if markup on wip, remove it
                        if (t.TransactionTypeId == (long)WellKnownConstants.TransactionType.InvoicedMarkupTransaction)
                        {
                            _unitOfWork.Transactions.Delete(t.OrganisationId, t.Id);
                        }
                        else
                        {
                            _unitOfWork.Transactions.ReturnToWipFromInvoice(invoice.OrganisationId, t);
                        }
                    }
                });
            }

            var creditInvoice = _unitOfWork.Invoices.Create(invoice.OrganisationId, created =>
            {
                created.ParentInvoiceId = invoice.Id;
                created.ABN = invoice.ABN;
                created.Address = invoice.Address != null ? new Address
                {
                    Address1 = invoice.Address.Address1,
                    Address2 = invoice.Address.Address2,
                    AddressTypeId = invoice.Address.AddressTypeId,
                    Country = invoice.Address.Country,
                    Latitude = invoice.Address.Latitude,
                    Longitude = invoice.Address.Longitude,
                    State = invoice.Address.State,
                    Town = invoice.Address.Town,
                    ZipCode = invoice.Address.ZipCode
                } : null;
                // Header amounts are negated. For example, an AmountIncTax of 1100 becomes -1100
                // on the credit.
                created.AmountAdjustment = -1 * invoice.AmountAdjustment;
                created.AmountExTax = -1 * invoice.AmountExTax;
                created.AmountIncTax = -1 * invoice.AmountIncTax;
                created.AmountTax = -1 * invoice.AmountTax;
                created.AttentionId = invoice.AttentionId;
                created.CurrencyId = invoice.CurrencyId;
                created.ContactId = invoice.ContactId;
                created.Date = cancelDetails.Date;
                created.DueDate = cancelDetails.Date;
                created.ExchangeRate = invoice.ExchangeRate;
                created.From = invoice.From;
                created.To = invoice.To;
                created.InvoiceNumber = cancelDetails.InvoiceNumber;
                created.InvoiceTermId = invoice.InvoiceTermId;
                created.Number = cancelDetails.Number;
                created.NumberingId = cancelDetails.NumberingId;
                created.PaymentDays = 0;
                created.Prefix = cancelDetails.Prefix;
                created.ProjectId = invoice.ProjectId;
                created.OfficeId = invoice.OfficeId;

                // For a credit, all three totals are negated and the new invoice has type "D" and
                // status CANCELLED.
                if(cancelDetails.InvoiceType == "C")
                {
                    created.Status = "CANCELLED";
                    created.TotalExTax = -1 * invoice.TotalExTax;
                    created.TotalIncTax = -1 * invoice.TotalIncTax;
                    created.TotalTax = -1 * invoice.TotalTax;
                    created.InvoiceType = "D";
                } 
                // For a write-off, only the unpaid part is recorded, and only as TotalIncTax. For
                // example, a total of 1100 with 300 paid gives 800. The ex-tax and tax totals are
                // not set here.
                if(cancelDetails.InvoiceType == "W")
                {
                    created.TotalIncTax = invoice.TotalIncTax - invoice.PaymentsIncTax;
                    created.InvoiceType = "W";
                    created.Status = "WRITTENOFF";
                }                

                created.Text = string.IsNullOrEmpty(cancelDetails.Comment) ? invoice.Text : cancelDetails.Comment;
                // Every stage of the original invoice is copied with its amounts, adjustments and
                // totals negated. Budget and cap values are reset to zero and
                // AmountTransactionBalance is set to zero.
                invoice.InvoiceStages.ToList().ForEach(s =>
                {
                    created.InvoiceStages.Add(new InvoiceStage
                    {
                        AdjustmentAmount = s.AdjustmentAmount * -1,
                        AdjustmentPercent = s.AdjustmentPercent * -1,
                        AgreedFee = s.AgreedFee,
                        AmountAdjustment = s.AmountAdjustment * -1,
                        AmountExTax = s.AmountExTax * -1,
                        AmountIncTax = s.AmountIncTax * -1,
                        AmountInvoicedPercent = s.AmountInvoicedPercent,
                        AmountTax = s.AmountTax * -1,
                        AmountTransactionBalance = 0,
                        CostCentreId = s.CostCentreId,
                        DisciplineId = s.DisciplineId,
                        FeeTypeId = s.FeeTypeId,
                        ManagerId = s.ManagerId,
                        Name = s.Name,
                        Phase = s.Phase,
                        OrganisationId = s.OrganisationId,
                        AutoInvoicedPercent = false,
                        Budget = 0m,
                        BudgetRemaining = 0m,
                        Cap = 0m,
                        PhaseDescription = s.PhaseDescription,
                        Sort = s.Sort,
                        StageId = s.StageId,
                        OfficeId = s.OfficeId,
                        StatusId = s.StatusId,
                        TaxRuleId = s.TaxRuleId,
                        TotalExTax = s.TotalExTax * -1,
                        TotalIncTax = s.TotalIncTax * -1,
                        TotalTax = s.TotalTax * -1,
                        Residual = s.Residual,
                        PreviouslyInvoiced = s.NetInvoiceTotalExTax
                    });
                });
            });

            // The original invoice's new status depends on the type. A credit sets it to
            // CANCELLED. A write-off sets it to PAID when some payment exists (PaymentsIncTax
            // above zero), and to WRITTENOFF otherwise.
            _unitOfWork.Invoices.Update(invoice.OrganisationId, invoice.Id, update =>
            {
                if(cancelDetails.InvoiceType == "C")
                {
                    update.Status = "CANCELLED";
                }
                if(cancelDetails.InvoiceType == "W")
                {
                    if(invoice.PaymentsIncTax > 0)
                    {
                        update.Status = "PAID";
                    }
                    else
                    {
                        update.Status = "WRITTENOFF";
                    }
                }
            });
            _unitOfWork.SaveChanges();

            var auditer = new ObjectAuditer();
            // The audit text uses each invoice's Number rather than its full InvoiceNumber.
            if(cancelDetails.InvoiceType == "C")
            {
                auditer.AddText(string.Format("Invoice '{0}' was cancelled with credit '{1}'", invoice.Number, creditInvoice.Number));
            }
            if (cancelDetails.InvoiceType == "W")
            {
                auditer.AddText(string.Format("Invoice '{0}' was written off with credit '{1}'", invoice.Number, creditInvoice.Number));
            }
            

            if (!string.IsNullOrEmpty(auditer.ToString()))
            {
                _table.ProjectAudits.Add(invoice.OrganisationId,
                    invoice.ProjectId,
                    _unitOfWork.CurrentUser.UserName,
                    _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                    auditer.ToString());
            }

            return creditInvoice;
        }

        /// <summary>
        /// Passes through to the repository for all invoices of the organisation.
        /// </summary>
        public IList<Invoice> GetInvoicesByOrganisationId(long organisationId)
        {
            return _unitOfWork.Invoices.GetInvoicesByOrganisationId(organisationId);
        }

        /// <summary>
        /// Returns the repository's invoice count for the organisation.
        /// </summary>
        public int GetInvoiceCountByOrganisationId(long organisationId)
        {
            return _unitOfWork.Invoices.GetInvoiceCount(organisationId);
        }

        /// <summary>
        /// Passes through to the repository. A null projectId is passed on unchanged.
        /// </summary>
        public IList<Invoice> GetInvoices(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return _unitOfWork.Invoices.GetInvoices(organisationId, projectId, fromDate, toDate);
        }

        /// <summary>
        /// Passes the same filters to the repository's revenue query.
        /// </summary>
        public IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDates(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return _unitOfWork.Invoices.GetInvoicesBetweenDates(organisationId, projectId, fromDate, toDate);
        }

        /// <summary>
        /// Passes through to the repository's monthly grouped revenue query for the whole
        /// organisation.
        /// </summary>
        public IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDatesGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate)
        {
            return _unitOfWork.Invoices.GetInvoicesBetweenDatesGroupedByMonth(organisationId, fromDate, toDate);
        }

        /// <summary>
        /// As the previous method, but also filtered by project manager through managerId.
        /// </summary>
        public IList<InvoiceEntryRevenueLast12Months> GetInvoicesByProjectManagerBetweenDatesGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate)
        {
            return _unitOfWork.Invoices.GetInvoicesByProjectManagerBetweenDatesGroupedByMonth(organisationId, managerId, fromDate, toDate);
        }
    }
}
