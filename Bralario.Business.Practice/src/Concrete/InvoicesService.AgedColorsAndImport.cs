/*
 * Maps the age of a project's oldest status-20 transaction, or of the oldest owing invoice, onto
 * one of five colours held in the organisation's configuration, and builds a finalised invoice
 * from a map of stages to transaction ids. The instance colour methods load the configuration and
 * records through the unit of work and take today from the current user's clock; the static
 * calculators do the banding and can also be called directly with preloaded lists or with an
 * aggregated count and date. Each calculator counts whole days from the oldest date to today and
 * picks the first band whose upper limit is greater than that count. The invoice builder reads the
 * project's contacts, stages and transactions, then creates the invoice inside one callback that
 * adds a stage per mapped stage, moves each status-20 transaction onto it and recalculates the
 * totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Common;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public partial class InvoicesService : BaseSecurityService, IInvoicesService
    {
        /// <summary>
        /// Returns the WIP colour band for a project, or an empty string when the project has no
        /// transactions with StatusId 20; the banding here repeats CalculateAgedWIPColor rather
        /// than calling it.
        /// </summary>
        public string GetAgedWIPColor(long organisationId, long projectId)
        {
            var configuration = _configurationService.GetByOrganisationId(organisationId);
            // Only transactions whose StatusId is 20 are aged, so transactions in any other status
            // never affect the colour.
            var wips =
                _unitOfWork.Transactions.GetAllByProjectId(organisationId, projectId)
                    .Where(x => x.StatusId == 20)
                    .ToList();

            if (wips == null || wips.Count == 0)
                return "";

            // Only the earliest transaction date matters, so one old item colours the whole
            // project regardless of how many newer ones exist.
            var oldestDate = wips.Min(s => s.Date);
            // Today is taken without its time part, but the oldest date keeps its time, so
            // TotalDays can be fractional; Convert.ToInt32 rounds it to the nearest whole number,
            // with ties going to the even one (9.5 becomes 10, 8.5 becomes 8).
            var days = Convert.ToInt32((_unitOfWork.CurrentUser.UserNow.Date -
                                       oldestDate).TotalDays);
            var agedWIPColor = "";
            // Limits are exclusive upper bounds checked in ascending order: with AgedWipTo1 = 30
            // and AgedWipTo2 = 60, 29 days gives the first colour and exactly 30 days gives the
            // second; a future date gives negative days and falls in the first band.
            if (days < configuration.AgedWipTo1)
                agedWIPColor = configuration.AgedWipColorTo1;
            else
            if (days < configuration.AgedWipTo2)
                agedWIPColor = configuration.AgedWipColorTo2;
            else
            if (days < configuration.AgedWipTo3)
                agedWIPColor = configuration.AgedWipColorTo3;
            else
            if (days < configuration.AgedWipTo4)
                agedWIPColor = configuration.AgedWipColorTo4;
            else
                agedWIPColor = configuration.AgedWipColorGreaterThan;
            return agedWIPColor;
        }

        /// <summary>
        /// Ages the owing invoices selected by organisation and, where given, project and contact,
        /// using today's date from the current user's clock.
        /// </summary>
        public string GetAgedDebtorColor(long organisationId, long? projectId, long? contactId)
        {
            var configuration = _configurationService.GetByOrganisationId(organisationId);
            var invoices = _unitOfWork.Invoices.GetOwing(organisationId, projectId, contactId);

            if (invoices.Count == 0 || invoices == null)
                return "";

            var today = _unitOfWork.CurrentUser.UserNow.Date;
            // The banding is delegated to the static list overload so screens that already hold
            // the invoices get the same result.
            return CalculateAgedDebtorColor(configuration, invoices, today);
        }

        /// <summary>
        /// An empty string means no colour, returned for a missing configuration or no invoices, so
        /// callers can treat "" as nothing to show.
        /// </summary>
        public static string CalculateAgedDebtorColor(Configuration configuration, IList<Invoice> invoices, DateTime today)
        {
            if (configuration == null)
                return "";

            if (invoices == null || invoices.Count == 0)
                return "";

            // AgedDebtorDueDate switches the age from the earliest invoice date to the earliest
            // due date; for an invoice dated the 1st with 30-day terms, aging by due date makes it
            // 30 days younger.
            var oldestDate = configuration.AgedDebtorDueDate ? invoices.Min(x => x.DueDate) : invoices.Min(x => x.Date);
            var days = Convert.ToInt32((today - oldestDate).TotalDays);
            var agedDebtorColor = "";
            // Same exclusive ascending limits as the WIP banding: with AgedDebtorTo1 = 30, an age
            // of 30 days already moves to the second colour, and anything at or past AgedDebtorTo4
            // gets the greater-than colour.
            if (days < configuration.AgedDebtorTo1)
                agedDebtorColor = configuration.AgedDebtorColor1;
            else
            if (days < configuration.AgedDebtorTo2)
                agedDebtorColor = configuration.AgedDebtorColor2;
            else
            if (days < configuration.AgedDebtorTo3)
                agedDebtorColor = configuration.AgedDebtorColor3;
            else
            if (days < configuration.AgedDebtorTo4)
                agedDebtorColor = configuration.AgedDebtorColor4;
            else
                agedDebtorColor = configuration.AgedDebtorColorGreaterThan;
            return agedDebtorColor;
        }


        /// <summary>
        /// WHere we have a count and date, rather than a list of invoices
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="count"></param>
        /// <param name="ageDate"></param>
        /// <param name="ageDueDate"></param>
        /// <param name="today"></param>
        /// <returns></returns>
        public static string CalculateAgedDebtorColor(Configuration configuration, int count, DateTime? ageDate, DateTime? ageDueDate, DateTime today)
        {
            // A missing configuration yields no colour rather than an exception.
            if (configuration == null)
                return "";

            // A zero count means there is nothing owing, so no colour is given even if dates were
            // supplied.
            if (count == 0)
                return "";

            // A missing date falls back to DateTime.UtcNow, which includes the time and is in UTC,
            // so the age comes out near zero or slightly negative and lands in the first band
            // whenever AgedDebtorTo1 is above that value.
            var oldestDate = configuration.AgedDebtorDueDate ? ageDueDate.GetValueOrDefault(DateTime.UtcNow) : ageDate.GetValueOrDefault(DateTime.UtcNow);
            // Convert.ToInt32 rounds the fractional day count to the nearest whole number, with
            // ties going to the even one, before the band comparisons.
            var days = Convert.ToInt32((today - oldestDate).TotalDays);
            var agedDebtorColor = "";
            if (days < configuration.AgedDebtorTo1)
                agedDebtorColor = configuration.AgedDebtorColor1;
            else
            if (days < configuration.AgedDebtorTo2)
                agedDebtorColor = configuration.AgedDebtorColor2;
            else
            if (days < configuration.AgedDebtorTo3)
                agedDebtorColor = configuration.AgedDebtorColor3;
            else
            if (days < configuration.AgedDebtorTo4)
                agedDebtorColor = configuration.AgedDebtorColor4;
            else
                agedDebtorColor = configuration.AgedDebtorColorGreaterThan;
            return agedDebtorColor;
        }

        /// <summary>
        /// Ages WIP from a precomputed total and earliest date instead of loading transactions,
        /// using the same band limits as GetAgedWIPColor.
        /// </summary>
        public static string CalculateAgedWIPColor(Configuration configuration, decimal value, DateTime? minDate, DateTime today)
        {
            if (configuration == null)
                return "";

            // No colour is given only when the value is zero and no date is supplied; a non-zero
            // value without a date still gets a colour.
            if (value == 0 && !minDate.HasValue)
                return "";

            // A missing minDate defaults to today, giving 0 days and so the first band whenever
            // AgedWipTo1 is positive; a minDate ten days back gives 10.
            var days = Convert.ToInt32((today - minDate.GetValueOrDefault(today)).TotalDays);
            var agedWIPColor = "";
            if (days < configuration.AgedWipTo1)
                agedWIPColor = configuration.AgedWipColorTo1;
            else
            if (days < configuration.AgedWipTo2)
                agedWIPColor = configuration.AgedWipColorTo2;
            else
            if (days < configuration.AgedWipTo3)
                agedWIPColor = configuration.AgedWipColorTo3;
            else
            if (days < configuration.AgedWipTo4)
                agedWIPColor = configuration.AgedWipColorTo4;
            else
                agedWIPColor = configuration.AgedWipColorGreaterThan;
            return agedWIPColor;
        }


        /// <summary>
        /// The count comes straight from the invoice repository for the contact, with no
        /// organisation filter at this level.
        /// </summary>
        public long GetContactTotalInvoices(long contactId)
        {
            return _unitOfWork.Invoices.GetContactTotalInvoices(contactId);
        }

        public long GetProjectTotalInvoices(long projectId)
        {
            return _unitOfWork.Invoices.GetProjectTotalInvoices(projectId);
        }

        /// <summary>
        /// Delegates to the repository's unpaid-invoice total for the project.
        /// </summary>
        public decimal GetProjectInvoiceOwingAmount(long projectId)
        {
            return _unitOfWork.Invoices.GetProjectTotalUnpaidInvoicesAmount(projectId);
        }

        /// <summary>
        /// Statuses are sorted by Id so lists built from them keep a stable order.
        /// </summary>
        public List<InvoiceStatus> GetInvoiceStatuses()
        {
            return _unitOfWork.InvoiceStatuses.GetAll().OrderBy(a => a.Id).ToList();
        }


        /// <summary>
        /// Builds and returns an invoice marked OWING for the mapped stages, throwing
        /// ValidationException when the project has no active non-staff invoice contact or no
        /// active staff manager; both checks run before anything is created.
        /// </summary>
        private Invoice CreateFinalisedInvoiceForImport(long organisationId,
        long projectId,
        long numberingRuleId,
        string prefix,
        Dictionary<long, List<long>> stageAndTransactionIdMapForInvoice,
        Dictionary<long, decimal> stageIdAndInvoiceValueMap,
        DateTime balanceForwardDate) //The date of the document date for the supplied opening aged analysis
        {
            var project = _unitOfWork.Projects.GetById(organisationId, projectId);

            // The billed contact is the first active, non-staff invoice contact by name, so with
            // several candidates the alphabetically first one is used.
            var invoiceContact = project.ProjectContacts.Where(
                p => p.IsInvoice && p.Contact.IsStaff == false && p.IsActive).OrderBy(p => p.Contact.Name).FirstOrDefault();

            if (invoiceContact == null)
            {
                throw new ValidationException(Strings.AProjectMustHaveAtLeastOneContactBeforeAnInvoiceCanBeRaised);
            }
            // The first address of that contact is used; with none, AddressId is later set to
            // null.
            var addressContact = invoiceContact.Contact.ContactAddress.FirstOrDefault();

            var projectManager = project.ProjectContacts.Where(
                p => p.IsManager && p.Contact.IsStaff && p.IsActive).FirstOrDefault();

            if (projectManager == null)
            {
                throw new ValidationException(Strings.AProjectMustHaveAProjectManagerBeforeAnInvoiceCanBeRaised);
            }

            // Default terms are optional; without them the due date stays equal to the invoice
            // date.
            var invoiceTerms = _unitOfWork.InvoiceTerms.GetDefault(organisationId);

            // Only the map's keys decide which stages appear on the invoice, and they are ordered
            // by Sort so the invoice stages follow the project's stage order.
            var stageIdsRequiredToGetTransaction = stageAndTransactionIdMapForInvoice.Keys.ToList();
            var stages = _unitOfWork.Stages.GetCollection(organisationId, stageIdsRequiredToGetTransaction).ToList();
            stages = stages.OrderBy(eachStage => eachStage.Sort).ToList();

            // All transaction ids in the map are flattened into one list and loaded in a single
            // call, then split back by StageId inside the stage loop.
            var transactionIdsRequiredToGetTransaction =  stageAndTransactionIdMapForInvoice.Keys.SelectMany(eachKey => stageAndTransactionIdMapForInvoice[eachKey]).
                        ToList();

            var transactions = _unitOfWork.Transactions.GetMultipleById(organisationId, transactionIdsRequiredToGetTransaction).ToList();
            // Everything that fills the invoice runs inside the Create callback, so stages,
            // transactions and totals are set on the new invoice before Create returns it.
            var finalisedInvoice = _unitOfWork.Invoices.Create(organisationId, invoice => {
                //Set the invoice To and From dates to this month
                invoice.ProjectId = projectId;
                invoice.OfficeId = project.OfficeId;
                invoice.CurrencyId = project.CurrencyId;
                invoice.ExchangeRate = 1;
                invoice.Date = balanceForwardDate;
                // Due date starts equal to the invoice date and is pushed out by the term days
                // below; with 30-day terms and an invoice dated the 5th, it falls due on the 5th
                // of the following month.
                invoice.DueDate = invoice.Date;
                // From and To are provisional month bounds and are replaced by the transaction
                // date range once the stages are processed.
                invoice.From = invoice.Date.FirstDayOfMonth();
                invoice.To = invoice.Date.LastDayOfMonth();

                if (invoiceTerms != null)
                {
                    invoice.InvoiceTerm = invoiceTerms;
                    invoice.InvoiceTermId = invoiceTerms.Id;
                    invoice.DueDate = invoice.Date.AddDays(invoiceTerms.Term);
                }

                // The number is drawn using the current user's date, not balanceForwardDate; if no
                // number comes back, the numbering fields stay unset.
                var invoiceNumber = _unitOfWork.Numberings.GetInvoiceNumber(organisationId, numberingRuleId, 0, this._unitOfWork.CurrentUser.UserNow.Date);
                if (invoiceNumber != null)
                {
                    invoice.NumberingId = numberingRuleId;
                    invoice.Prefix = prefix;
                    invoice.Number = invoiceNumber.Number;
                    invoice.InvoiceNumber = invoiceNumber.FullNumber;
                }

                invoice.ContactId = invoiceContact.ContactId;
                invoice.AttentionId = invoiceContact.ContactId;
                invoice.AddressId = addressContact?.AddressId;


                // The date range starts at the invoice date, so the final From/To always includes
                // it even when every transaction lies on one side of it.
                DateTime minDate = invoice.Date.Date;
                DateTime maxDate = invoice.Date.Date;

                stages.ForEach(delegate (Stage eachStage)
                {
                    // PreviouslyInvoiced is derived as AgreedFee minus Residual; a stage with a
                    // fee of 10000 and 4000 left gets 6000.
                    var existingInvoiceStage = new InvoiceStage()
                    {
                        OrganisationId = organisationId,
                        IsSelected = true,
                        StageId = eachStage.Id,
                        OfficeId = eachStage.OfficeId,
                        Name = eachStage.Name,
                        AgreedFee = eachStage.AgreedFee,
                        TaxRuleId = eachStage.TaxRuleId,
                        StatusId = eachStage.StatusId,
                        FeeTypeId = eachStage.FeeTypeId,
                        DisciplineId = eachStage.DisciplineId,
                        CostCentreId = eachStage.CostCentreId,
                        Residual = eachStage.Residual,
                        Cap = eachStage.CapValue,
                        PreviouslyInvoiced = eachStage.AgreedFee - eachStage.Residual,
                        AutoInvoicedPercent = true,
                        Stage = eachStage,
                        Sort = eachStage.Sort
                    };


                    invoice.InvoiceStages.Add(existingInvoiceStage);
                    var eachStageTransactions = transactions.Where(t => t.StageId == existingInvoiceStage.StageId).ToList();
                    // TotalWip sums every loaded transaction for the stage, whatever its status,
                    // whereas only status-20 transactions are moved onto the invoice below.
                    existingInvoiceStage.TotalWip = eachStageTransactions.Sum(t => t.ValueTotal);


                    // When the stage has no stage manager, the project manager is added as one
                    // with portal access and only ManagerId is set here, so Manager stays null on
                    // this invoice stage.
                    existingInvoiceStage.Manager = project.ProjectContacts.Where(p => p.IsStageManager == true && p.StageId == eachStage.Id).Select(p => p.Contact).FirstOrDefault();
                    if (existingInvoiceStage.Manager == null)
                    {
                        _unitOfWork.ProjectContacts.Create(eachStage.OrganisationId, eachStage.ProjectId, projectContact =>
                        {
                            projectContact.IsStageManager = true;
                            projectContact.HasPortalAccess = true;
                            projectContact.StageId = eachStage.Id;
                            projectContact.Contact = projectManager.Contact;
                            projectContact.ContactId = projectManager.ContactId;
                            projectContact.PersonnelContact = projectManager.Contact;
                            projectContact.PersonnelContactId = projectManager.ContactId;
                        }
                        );
                        existingInvoiceStage.ManagerId = projectManager.Contact.Id;
                    }
                    foreach (Transaction transaction in eachStageTransactions)
                    {
                        // Transactions in any other status are skipped and keep their existing
                        // invoice fields.
                        if (transaction.StatusId == 20)
                        {
                            if (existingInvoiceStage.Transactions == null)
                            {
                                existingInvoiceStage.Transactions = new List<Transaction>();
                            }

                            var invoiceTransaction = _unitOfWork.Transactions.Update(organisationId, transaction.Id, true, (t) =>
                            {
                                transaction.Invoice = invoice;
                                transaction.InvoiceStage = existingInvoiceStage;
                                transaction.InvoiceDate = invoice.Date;
                                transaction.InvoiceNumber = invoice.InvoiceNumber;
                                transaction.InvoiceLocked = false;
                                // Units are 1 when the rate's TypeId is 2, otherwise the stage's
                                // mapped amount if present, else the transaction's current units;
                                // the rate calculation below can then replace them.
                                transaction.InvoiceUnits = transaction.Rate.TypeId == 2 ? 1 : (stageIdAndInvoiceValueMap.ContainsKey(eachStage.Id) ? stageIdAndInvoiceValueMap[eachStage.Id] : transaction.InvoiceUnits);
                                transaction.InvoiceValue = transaction.Value;
                                // When the stage is in the value map, the full mapped amount is
                                // written to each matching transaction of that stage rather than
                                // being split between them; otherwise the transaction's own
                                // ValueTotal is used.
                                transaction.InvoiceValueTotal = (!stageIdAndInvoiceValueMap.ContainsKey(eachStage.Id)) ? transaction.ValueTotal : stageIdAndInvoiceValueMap[eachStage.Id];
                                transaction.InvoiceTotalExTax = (!stageIdAndInvoiceValueMap.ContainsKey(eachStage.Id)) ? transaction.ValueTotal : stageIdAndInvoiceValueMap[eachStage.Id];
                                // Units and unit value are recalculated from the ex-tax total just
                                // set, so that total must be assigned first.
                                var rateCalculation = _unitOfWork.Rates.CalculateUnitsAndUnitValue(invoice.OrganisationId, transaction.ProjectId, transaction.StageId, transaction.InvoiceRateId, transaction.Date, transaction.InvoiceTotalExTax, transaction.InvoiceUnits);
                                if (rateCalculation != null)
                                {
                                    transaction.InvoiceRateVariationId = rateCalculation.Rate.RateVariationId;
                                    transaction.InvoiceUnits = rateCalculation.Units;
                                    transaction.InvoiceRateValue = rateCalculation.UnitValue;
                                }

                                // The min/max tracking only widens for transactions moved onto the
                                // invoice, which sets the invoice's From and To.
                                if (transaction.Date.Date > maxDate)
                                {
                                    maxDate = transaction.Date.Date;
                                }
                                if (transaction.Date.Date < minDate)
                                {
                                    minDate = transaction.Date.Date;
                                }
                                // The status description is refreshed right after the status
                                // changes to 60 so the two stay consistent.
                                transaction.StatusId = 60;
                                _unitOfWork.Transactions.setTransactionStatusDescription(transaction);

                                // Even though these are set at the time of updating a WIP, they don't get set at
                                // the first update as they are updated in this method. To maintain viewing of the
                                // original set up, we need to set the InvoiceOriginalValue and InvoiceOriginalValueTotal
                                // to be equal to InvoiceValue and InvoiceValueTotal
                                transaction.InvoiceOriginalValue = transaction.InvoiceValue;
                                transaction.InvoiceOriginalValueTotal = transaction.InvoiceValueTotal;
                            });
                            // Selected and InRange are set on the object returned by Update, which
                            // is the one added to the stage's list.
                            invoiceTransaction.Selected = true;
                            invoiceTransaction.InRange = true;

                            existingInvoiceStage.Transactions.Add(invoiceTransaction);
                        }
                    }
                    // The stage ex-tax total is the sum of the invoice totals of the transactions
                    // just attached to it.
                    existingInvoiceStage.TotalExTax = existingInvoiceStage.Transactions.Sum(eachTransaction => eachTransaction.InvoiceTotalExTax);
                });
                //Get the minimum and maximum transaction dates for this invoice
                invoice.From = minDate;
                invoice.To = maxDate;

                // Totals and tax are recalculated last, after every stage and transaction is
                // attached, passing all loaded transactions for the project's stages.
                updateInvoiceTotalsWithPreBillingAndTaxCalculutions(invoice, transactions, false);
            });
            // The returned invoice is marked OWING after Create completes.
            finalisedInvoice.Status = "OWING";
            return finalisedInvoice;
        }
    }
}
