/*
 * Converts Synergy invoices and credit notes into MYOB invoice objects, then checks and fills in
 * their lines before export. The two converters build a MyobInvoice from an Invoice and turn each
 * stage into a line through a per-stage helper. Problems go into ValidationErrors on the invoice
 * instead of being thrown. PopulateInvoiceLineItems then works over a whole batch. It adds
 * lock-date errors and swaps in the prepared contacts. For credit notes it checks that the parent
 * invoice is in the batch, not skipped, or already in MYOB. It also gives each non-description
 * line a job and an account according to the sync settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Abstract;
using Bralario.Data.MyobArl.Abstract;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class MyobConnectService : BaseConnectService, IMyobConnectService
    {
        #region Export Invoice

        /// <summary>
        /// Changes the MyobInvoice objects in itemsToExport in place and returns that same list.
        /// invoicesToExport is the batch used to find a credit note's parent, and
        /// existingInvoicesAtMyob holds invoices already in MYOB. skippedRecords supplies invoice
        /// ids that were skipped, and lMyobJobs are the MYOB jobs that lines are matched against by
        /// Description. contactsToExport should already carry its own ValidationErrors, because
        /// they are copied onto the invoices here.
        /// </summary>
        private List<MyobInvoice> PopulateInvoiceLineItems(long OrganisationId, SyncSettings MyobSyncSettings, List<MyobInvoice> itemsToExport,
            DateTime myobLockDate, List<MyobContact> contactsToExport, bool isCredit, List<MyobInvoice> invoicesToExport, List<MyobInvoice> existingInvoicesAtMyob, List<ConnectSkippedRecord> skippedRecords, List<MyobJob> lMyobJobs)
        {
            // One message buffer is shared by every check. Each Exists call runs at once, so its
            // lambda compares against the message that was just written.
            string sValidationMessage = "";
            // The lists start empty rather than null, so a Find on a list the settings never
            // loaded returns null and leads to a validation message, not an exception.
            List<Discipline> lDisciplines = new List<Discipline>();
            List<CostCentre> lCostCentres = new List<CostCentre>();
            List<Project> lProjects = new List<Project>();

            // Disciplines are loaded when either the job level or the account source uses them. A
            // later lookup that finds no match returns null, and the line's invoice then gets a
            // validation error, so a line whose discipline is not active holds its invoice back.
            if (MyobSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)InvoiceIntegrationLevel.Discipline || MyobSyncSettings.InvoiceSyncSettings.AccountSourceId ==(int)AccountCodeSource.Discipline) // Track by discipline
            {
                lDisciplines = _Discipline.GetAll(OrganisationId, new FilterCriteria() { ActiveId = (int)ActiveFilter.Active }).ToList();
            }

            // Loaded under the same rule as disciplines. A line whose cost centre is inactive or
            // not found gives a null and a validation error further down.
            if (MyobSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)InvoiceIntegrationLevel.CostCentre || MyobSyncSettings.InvoiceSyncSettings.AccountSourceId == (int)AccountCodeSource.CostCentre) // Track by cost centre
            {
                lCostCentres = _CostCentre.GetAll(OrganisationId, new FilterCriteria() { ActiveId = (int)ActiveFilter.Active }).ToList();
            }

            // Projects are loaded only for the project job level, since no account source in this
            // method reads them.
            if (MyobSyncSettings.InvoiceSyncSettings.ServiceOptionId == (int)InvoiceIntegrationLevel.Project) // Track by project
            {
                lProjects = _projectsService.GetProjectsByOrganisation(OrganisationId).ToList();
            }

            // Both bounds stay null when the batch is empty, and that null also skips the
            // credit-note refetch below.
            DateTime? minInvoiceDate = null; DateTime? maxInvoiceDate = null;

            if (itemsToExport.Count > 0)
            {
                // Uses parent invoice dates, not the items' own dates. The converters set this to
                // DateTime.Now when there is no parent, so regular invoices pull the maximum
                // towards today.
                minInvoiceDate = itemsToExport.Min(p => p.SynergyParentInvoiceDate.Date);
                maxInvoiceDate = itemsToExport.Max(p => p.SynergyParentInvoiceDate.Date);
            }
            // Defaults to the caller's list of MYOB invoices and is replaced only by the fetch
            // below.
            List<MyobInvoice> updatedExistingInvoicesAtMyob = existingInvoicesAtMyob;

            // A refetch happens only for credit notes whose earliest parent is dated before
            // ExportFromDate. For example, parents on day 3 and day 20 with ExportFromDate on day
            // 10 trigger a fetch covering days 3 to 20.
            if (isCredit && minInvoiceDate != null)
            {
                // if min invoice date < settings from date
                if (minInvoiceDate.Value.Date < MyobSyncSettings.ExportFromDate.Date)
                {
                    // The fetched list replaces the caller's list rather than being merged with
                    // it, so the parent lookup searches only this date range.
                    updatedExistingInvoicesAtMyob = _myob.FetchInvoicesFromDateRange(minInvoiceDate.Value, maxInvoiceDate.Value);
                }
            }

            foreach (MyobInvoice invoiceItem in itemsToExport)
            {
                // Compares whole days and uses <=, so an invoice dated on the lock date itself is
                // rejected too. A date left as DateTime.MinValue by the converters also fails
                // here.
                if (invoiceItem.Date.Date <= myobLockDate.Date)
                {
                    if (isCredit)
                    {
                        sValidationMessage = "Credit note date " + invoiceItem.Date.ToShortDateString() + " cannot be earlier than the MYOB lock date of " + myobLockDate.ToShortDateString() + ".";

                    }
                    else
                    {
                        sValidationMessage = "Invoice date " + invoiceItem.Date.ToShortDateString() + " cannot be earlier than the MYOB lock date of " + myobLockDate.ToShortDateString() + ".";
                    }
                    // Error text is added only when that exact text is not already present, so
                    // running the same check again does not duplicate it.
                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                    {
                        invoiceItem.ValidationErrors.Add(sValidationMessage);
                    }
                }

                // Matches the prepared contact by SynergyContactId and takes the first one. When
                // none matches, the invoice keeps its converted contact and CustomerID is not set
                // here.
                MyobContact contact = contactsToExport.Where(c => c.SynergyContactId == invoiceItem.Contact.SynergyContactId).FirstOrDefault();
                if (contact != null)
                {
                    if (contact.ValidationErrors.Count > 0)
                    {
                        // The contact's errors are copied as they are, so an invoice whose contact
                        // fails validation is held back with it.
                        invoiceItem.ValidationErrors.AddRange(contact.ValidationErrors);
                    }
                    // Swaps in the prepared contact so that CustomerID takes that contact's MYOB
                    // ContactID.
                    invoiceItem.Contact = contact;
                    invoiceItem.CustomerID = contact.ContactID;
                }

                // Parent checks run only when the credit note's parent is not among the invoices
                // exported in this run. A parent in the same batch needs no further lookup.
                if (isCredit && invoicesToExport.Where(i => i.SynergyInvoiceId == invoiceItem.SynergyParentInvoiceId).FirstOrDefault() == null)
                {
                    // The skipped invoice ids are rebuilt for each credit note that reaches this
                    // point.
                    List<long> lSkippedInvoiceIds = skippedRecords.Where(s => s.RecordDataType == (int)RecordDataType.Invoice).Select(s => s.RecordId).ToList();

                    // A skipped parent is reported before any MYOB lookup, so it never also
                    // produces the not-found message.
                    if (lSkippedInvoiceIds.Contains(invoiceItem.SynergyParentInvoiceId))
                    {
                        sValidationMessage = "Credit note #" + invoiceItem.InvoiceNumber + " cannot be processed because Synergy invoice #" + invoiceItem.SynergyParentInvoiceNumber + " is skipped.";
                        if (!invoiceItem.ValidationErrors.Exists(b => b == sValidationMessage))
                        {
                            invoiceItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                    else if (updatedExistingInvoicesAtMyob.Where(x => x.InvoiceNumber == invoiceItem.SynergyParentInvoiceNumber && x.Date == invoiceItem.SynergyParentInvoiceDate).FirstOrDefault() == null)
                    {
                        // The MYOB lookup above matches both the invoice number and the exact
                        // DateTime of the parent date, so a difference in the time part also
                        // counts as not found.
                        sValidationMessage = "Credit note #" + invoiceItem.InvoiceNumber + " cannot be processed, invoice #" + invoiceItem.SynergyParentInvoiceNumber + " not found in MYOB.";
                        if (!invoiceItem.ValidationErrors.Exists(b => b == sValidationMessage))
                        {
                            invoiceItem.ValidationErrors.Add(sValidationMessage);
                        }
                    }
                }

                // Description-only lines, such as the inserted text or memo line, get no job or
                // account.
                foreach (MyobInvoiceLine lineItem in invoiceItem.Lines.Where(a => a.DescriptionOnly == false))
                {
                    // Job assignment depends on the integration level. A value that matches no
                    // case leaves JobID and Job as the converter left them.
                    switch (MyobSyncSettings.InvoiceSyncSettings.ServiceOptionId)
                    {
                        case (int)InvoiceIntegrationLevel.SynergyId: // Not integrated
                            // The SynergyId level clears JobID so that the line carries no job.
                            lineItem.JobID = Guid.Empty;
                            break;
                        case (int)InvoiceIntegrationLevel.Discipline: // Track by discipline
                            // Searches only active disciplines, so an inactive one gives the same
                            // message as a missing one.
                            var discipline = lDisciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (discipline == null)
                            {
                                sValidationMessage = "Discipline for stage '" + lineItem.StageName + "' is not active or could not be found.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (discipline.Name.Length > 15)
                            {

                                // The limit counts characters of the name. A 16-character name is
                                // rejected, and a 15-character one passes on to the job lookup.
                                sValidationMessage = "Discipline name '" + discipline.Name + "' needs to be 15 characters or less";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // check if already exists in myob
                                var myobJob = lMyobJobs.Find(r => r.Description == discipline.Name);

                                // An existing MYOB job is matched by exact, case-sensitive
                                // equality between its Description and the discipline name, and
                                // both Job and JobID are then set.
                                if (myobJob != null)
                                {
                                    lineItem.Job = myobJob;
                                    lineItem.JobID = myobJob.JobId;
                                }
                                else
                                {
                                    // With no match, a new MyobJob built from the discipline name
                                    // and code is attached without a JobId, and the line's JobID
                                    // is left unchanged.
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = discipline.Name,
                                        Name = discipline.Code,
                                        Number = discipline.Code, //Code
                                        IsHeader = false
                                    };
                                }
                            }
                            break;

                        case (int)InvoiceIntegrationLevel.CostCentre: // Track by cost centre
                            // Follows the same steps as the discipline case, searching only active
                            // cost centres and matching MYOB jobs by cost centre name.
                            var costCentre = lCostCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (costCentre == null)
                            {
                                sValidationMessage = "Cost centre for stage '" + lineItem.StageName + "' is not active or could not be found.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else if (costCentre.Name.Length > 15)
                            {

                                sValidationMessage = "Cost centre name '" + costCentre.Name + "' needs to be 15 characters or less";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // check if already exists in myob
                                var myobJob = lMyobJobs.Find(r => r.Description == costCentre.Name);
                                if (myobJob != null)
                                {
                                    lineItem.Job = myobJob;
                                    lineItem.JobID = myobJob.JobId;
                                }
                                else
                                {
                                    // A new job is built from the cost centre's name and code. Its
                                    // JobID stays unset, as in the discipline case.
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = costCentre.Name,
                                        Name = costCentre.Code,
                                        Number = costCentre.Code, // Code
                                        IsHeader = false
                                    };
                                }
                            }

                            break;

                        case (int)InvoiceIntegrationLevel.Project: // Track by project
                            // The project comes from the invoice, not the line, so every line on
                            // an invoice resolves to the same project job.
                            var project = lProjects.Find(a => a.Id == invoiceItem.ProjectId);
                            // The 15-character limit is checked on the project number, while the
                            // MYOB job match below uses the project name.
                            if (project.Number.Length > 15)
                            {

                                sValidationMessage = "Project number '" + project.Number + "' needs to be 15 characters or less";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // check if already exists in myob
                                var myobJob = lMyobJobs.Find(r => r.Description == project.Name);

                                if (myobJob != null)
                                {
                                    lineItem.JobID = myobJob.JobId;
                                    lineItem.Job = myobJob;
                                }
                                else
                                {
                                    // The new job's Name and Number both take the project number,
                                    // and its Description takes the project name.
                                    lineItem.Job = new MyobJob()
                                    {
                                        Description = project.Name,
                                        Name = project.Number,
                                        Number = project.Number,
                                        IsHeader = false
                                    };
                                }
                            }
                            break;
                    }

                    // The account source is chosen independently of the job level. A value that
                    // matches no case leaves the account fields unset.
                    switch (MyobSyncSettings.InvoiceSyncSettings.AccountSourceId)
                    {
                        case (int)AccountCodeSource.ExportMyobRevenueAccount:
                            // Revenue accounts are fetched for each line and matched on AccountID
                            // against the account chosen in the settings.
                            MyobAccount acct = _myob.FetchRevenueAccounts().Find(acctItem => acctItem.AccountID == MyobSyncSettings.InvoiceSyncSettings.MyobAccountId);

                            if (acct != null)
                            {
                                lineItem.AccountID = acct.AccountID;
                                lineItem.AccountDisplayID = acct.DisplayID;
                            }
                            else
                            {
                                sValidationMessage = "The account code specifed in the connect settings does not exist in Myob.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            break;

                        case (int)AccountCodeSource.Discipline:
                            // This lookup uses the same list as the job step and records the same
                            // error when the discipline is not active.
                            Discipline disipline = lDisciplines.Find(a => a.Id == lineItem.DisciplineId);
                            if (disipline == null)
                            {
                                sValidationMessage = "Discipline for stage '" + lineItem.StageName + "' is not active or could not be found.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                                // This break leaves the account switch early, so a missing
                                // discipline skips the account-code checks and the loop moves to
                                // the next line.
                                break;
                            }
                            string accountCode = disipline.AccountCode;
                            // A null, empty or whitespace account code gets its own message, and
                            // no MYOB lookup is made.
                            if (string.IsNullOrWhiteSpace(accountCode))
                            {
                                sValidationMessage = string.Format("Discipline \"{0}\" does not have Account code set.", disipline.Name);
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                // The account is looked up in MYOB by its code. When it is not
                                // found, the message names both the code and the discipline so the
                                // setting can be traced.
                                MyobAccount myobAccount = _myob.GetAccountByCode(accountCode);

                                if (myobAccount != null)
                                {
                                    lineItem.AccountID = myobAccount.AccountID;
                                    lineItem.AccountDisplayID = myobAccount.DisplayID;
                                }
                                else
                                {
                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Myob. Please check the account code specified against discipline \"{1}\".", accountCode, disipline.Name);
                                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                    {
                                        invoiceItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }


                            break;
                        case (int)AccountCodeSource.CostCentre:
                            // Follows the same steps as the discipline account case, using the
                            // active cost centre list and the cost centre's own account code.
                            CostCentre costCentre = lCostCentres.Find(a => a.Id == lineItem.CostCentreId);
                            if (costCentre == null)
                            {
                                sValidationMessage = "Cost centre for stage '" + lineItem.StageName + "' is not active or could not be found.";
                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                                // This break ends the account step for this line, the same as in
                                // the discipline case.
                                break;
                            }
                            string costCentreAccountCode = costCentre.AccountCode;
                            if (string.IsNullOrWhiteSpace(costCentreAccountCode))
                            {
                                sValidationMessage = string.Format("Cost centre \"{0}\" does not have Account code set.", costCentre.Name);

                                if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                {
                                    invoiceItem.ValidationErrors.Add(sValidationMessage);
                                }
                            }
                            else
                            {
                                MyobAccount myobAccount = _myob.GetAccountByCode(costCentreAccountCode);

                                if (myobAccount != null)
                                {
                                    lineItem.AccountID = myobAccount.AccountID;
                                    lineItem.AccountDisplayID = myobAccount.DisplayID;
                                }
                                else
                                {

                                    sValidationMessage = string.Format("The Account Code : \"{0}\" does not exist in Myob. Please check the account code specified against cost centre \"{1}\".", costCentreAccountCode, costCentre.Name);
                                    if (!invoiceItem.ValidationErrors.Exists(a => a == sValidationMessage))
                                    {
                                        invoiceItem.ValidationErrors.Add(sValidationMessage);
                                    }
                                }
                            }
                            break;
                    }
                }
            }


            // Returns the same list instance it received, now holding the updated invoices and
            // lines.
            return itemsToExport;
        }

        /// <summary>
        /// Builds a MyobInvoice for a regular invoice. Its contact, stage lines, address, memo,
        /// text and category are filled from the settings, and any problems are collected on the
        /// result.
        /// </summary>
        private MyobInvoice SynergyInvoiceToMyobInvoice(long organisationId, Invoice Invoice, SyncSettings syncSettings, List<MyobCategory> myobCategories)
        {


            MyobInvoice myobInvoice = new MyobInvoice();
            myobInvoice.SynergyInvoiceId = Invoice.Id;
            // A missing office becomes 0.
            myobInvoice.SynergyOfficeId = Invoice.OfficeId == null ? 0 : Invoice.OfficeId.Value;
            // With no parent, the id becomes 0, the number becomes empty and the date becomes
            // DateTime.Now. These values feed the parent-date range in PopulateInvoiceLineItems.
            myobInvoice.SynergyParentInvoiceId = Invoice.ParentInvoice == null ? 0 : Invoice.ParentInvoice.Id;
            myobInvoice.SynergyParentInvoiceNumber = Invoice.ParentInvoice == null ? "" : Invoice.ParentInvoice.InvoiceNumber;
            myobInvoice.SynergyParentInvoiceDate = Invoice.ParentInvoice == null ? DateTime.Now : Invoice.ParentInvoice.Date;

            // An empty invoice number is stored as null, which also skips the length check further
            // down.
            myobInvoice.InvoiceNumber = string.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber;
            //If dates are missing then no need to try to parse them.
            //MYOB errors out if a date is missing to replace with an arbitrary date to figure out in validation.
            myobInvoice.Date = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date;

            myobInvoice.Contact = SynergyContactToMyobContact(Invoice.Contact, Invoice.Id, syncSettings);
            myobInvoice.ProjectName = Invoice.Project.Name;
            myobInvoice.ProjectNumber = Invoice.Project.Number;
            myobInvoice.ProjectId = Invoice.Project.Id;
            myobInvoice.Title = "unkown";
            myobInvoice.CustomerName = Invoice.Contact.Name;
            myobInvoice.TermName = Invoice.InvoiceTerm.Description;
            myobInvoice.TotalAmount = Invoice.TotalIncTax;
            myobInvoice.TotalTax = Invoice.TotalTax;
            // The cast truncates towards zero. A due date 30.5 days after the invoice date gives
            // 30, and a due date before it gives a negative value that is set to 0 below.
            myobInvoice.BalanceDueDays = (int)(Invoice.DueDate - Invoice.Date).TotalDays;
            // Gives Guid.Empty when the project has no manager or no matching MYOB employee.
            myobInvoice.SalespersonId = SynergyProjectManagerToMyobSalesperson(Invoice.Project.ManagerContact);
            myobInvoice.TotalIncTaxDisplay = Invoice.TotalIncTax;
            myobInvoice.BaseTotalIncTax = Invoice.TotalIncTax;
            // Starts empty and may be set later by UpdateMyobInvoiceWithCategory.
            myobInvoice.CategoryID = Guid.Empty;
            if (myobInvoice.BalanceDueDays < 0)
            {
                myobInvoice.BalanceDueDays = 0;
            }
            // myobInvoice is passed to each stage so tax problems land on this invoice's
            // ValidationErrors while the lines are being built.
            myobInvoice.Lines = Invoice.InvoiceStages.Select(invoiceStage => SynergyInvoiceStageToMyobLineItem(invoiceStage, myobInvoice,syncSettings)).ToList();
            string address = string.Empty;

            // When the attention contact differs from the billing contact, an "Attn to:" line is
            // placed before the formatted address.
            if (Invoice.Contact != Invoice.Attention)
            {
                address = "Attn to: " + Invoice.Attention.Name + Environment.NewLine;
            }
            address += _addressFormatter.FormatAddress(organisationId, Invoice.Address, false, false);
            myobInvoice.ShipToAddress = address;

            #region Reference Settings
            //set reference
            switch (syncSettings.InvoiceSyncSettings.ReferenceSourceId)
            {
                // Only these two reference types set Memo. Any other setting leaves it unset.
                case (int)InvoiceReferenceType.ProjectName:
                    myobInvoice.Memo = Invoice.Project.Name;
                    break;
                case (int)InvoiceReferenceType.ProjectReferenceName:
                    myobInvoice.Memo = Invoice.Project.ReferenceName;
                    break;
            }
            #endregion
            // The invoice text becomes either a comment truncated to 255 characters or a
            // description-only first line. Any other option drops the text.
            switch (syncSettings.InvoiceSyncSettings.InvoiceTextOptionId)
            {
                case (int)InvoiceTextOption.AddAsCommentField:
                    myobInvoice.Comment = Invoice.Text.TruncateAndTrim(255);
                    break;
                case (int)InvoiceTextOption.AddAsLineItem:
                    if (!String.IsNullOrEmpty(Invoice.Text))
                    {
                        // Inserted at position 0 after the stage lines are built, so it comes
                        // first. PopulateInvoiceLineItems later skips it because it is
                        // description-only.
                        myobInvoice.Lines.Insert(0, new MyobInvoiceLine()
                        {
                            Description = Invoice.Text,
                            DescriptionOnly = true
                        });
                    }

                    break;
            }


            //after the object is populated we need to validate it to ensure that all the data is within correct bounds
            if (myobInvoice.InvoiceNumber != null && myobInvoice.InvoiceNumber.Length > 8)
            {
                // The limit counts characters. For example, an 8-character number passes and a
                // 9-character one is rejected.
                myobInvoice.ValidationErrors.Add("Invoice number cannot exceed 8 characters.");
            }

            // The category is applied last, after all fields and errors are set.
            UpdateMyobInvoiceWithCategory(myobInvoice, syncSettings, myobCategories);

            return myobInvoice;
        }
        /// <summary>
        /// Finds the project manager among cached MYOB employees by last name, first name and staff
        /// id. Returns Guid.Empty when there is no manager or no match.
        /// </summary>
        private Guid SynergyProjectManagerToMyobSalesperson(Contact projectManager)
        {
            Guid salesperson = Guid.Empty;
            if (projectManager != null)
            {
                MyobContact contact = _myob.FindEmployeeFromCache(projectManager.LastName, projectManager.FirstName, projectManager.StaffId);

                if (contact != null)
                {
                    salesperson = contact.ContactID;
                }
            }

            return salesperson;
        }
        /// <summary>
        /// Builds one MYOB line from a stage and checks the stage's tax rule mapping. Problems are
        /// added to the parent invoice, not the line.
        /// </summary>
        private MyobInvoiceLine SynergyInvoiceStageToMyobLineItem(InvoiceStage invoiceStage, MyobInvoice myobInvoice, SyncSettings syncSettings)
        {
            // Invoices of type "R" take the stage's Amount figures, and all other types take its
            // Total figures. DisciplineId and CostCentreId are read with Value, so both must be
            // set on every stage.
            MyobInvoiceLine returnLineItem = new MyobInvoiceLine()
            {
                Description = invoiceStage.Name.TruncateAndTrim(255),
                Total = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountIncTax : invoiceStage.TotalIncTax,
                SynergyTaxAmount = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountTax : invoiceStage.TotalTax,
                DisciplineId = invoiceStage.DisciplineId.Value,
                CostCentreId = invoiceStage.CostCentreId.Value,
                TaxRuleId = invoiceStage.TaxRuleId,
                StageName = invoiceStage.Stage.Name,
                BaseTotalIncTax = invoiceStage.Invoice.InvoiceType == "R" ? invoiceStage.AmountIncTax : invoiceStage.TotalIncTax

            };
            // The display total is set equal to the base total.
            returnLineItem.TotalIncTaxDisplay = returnLineItem.BaseTotalIncTax;
            // A tax rule id of 0 is treated as missing, and no mapping lookup is made.
            if (invoiceStage.TaxRuleId == 0)
            {
                string ValidationMessage = Strings.TaxRule + " is missing from stage " + invoiceStage.Stage.Name;
                if (!myobInvoice.ValidationErrors.Exists(a => a == ValidationMessage))
                {
                    myobInvoice.ValidationErrors.Add(ValidationMessage);
                }
            }
            else
            {
                // The mapping is keyed by the tax rule id as text, and its value is treated as the
                // MYOB TaxCodeID text. An empty value means the rule is not mapped.
                string taxRuleMapping = syncSettings.InvoiceSyncSettings.TaxMapping.Where(t => t.Key == invoiceStage.TaxRuleId.ToString()).FirstOrDefault().Value;

                if ( String.IsNullOrEmpty(taxRuleMapping))
                {
                    string ValidationMessage = Strings.TaxRule + " '" + invoiceStage.TaxRule.Code + "' is not mapped.";

                    if (!myobInvoice.ValidationErrors.Exists(a => a == ValidationMessage))
                    {
                        myobInvoice.ValidationErrors.Add(ValidationMessage);
                    }
                }
                else
                {
                    // All tax codes are fetched for each stage and compared through Guid.ToString.
                    // For a match, the mapping must be in the default lowercase hyphenated form.
                    MyobTaxCode myobTaxCode = _myob.FetchAllTaxCodes().Where(t => t.TaxCodeID.ToString() == taxRuleMapping).FirstOrDefault();

                    if (myobTaxCode == null)
                    {
                        string ValidationMessage = "MYOB tax code " + taxRuleMapping + " is not valid.";
                        if (!myobInvoice.ValidationErrors.Exists(a => a == ValidationMessage))
                        {
                            myobInvoice.ValidationErrors.Add(ValidationMessage);
                        }
                    }
                    else
                    {
                        // The mapping string is parsed into the Guid. It is known to be valid here
                        // because it just matched an existing TaxCodeID.
                        returnLineItem.TaxCodeID = new Guid(taxRuleMapping);
                        returnLineItem.TaxCode = myobTaxCode.Code;
                        returnLineItem.TaxRule = invoiceStage.TaxRule.Description;
                    }
                }
            }
           
            return returnLineItem;
        }

        /// <summary>
        /// Builds a MyobInvoice for a credit note. Unlike the invoice converter, it sets no
        /// address, salesperson, due days or reference or text options. Its memo always comes from
        /// the invoice text and is also inserted as a first description-only line.
        /// </summary>
        private MyobInvoice SynergyCreditToMyobInvoice(Invoice Invoice, SyncSettings syncSettings, List<MyobCategory> myobCategories)
        {
            MyobInvoice myobInvoice = new MyobInvoice();
            myobInvoice.SynergyInvoiceId = Invoice.Id;
            myobInvoice.SynergyOfficeId = Invoice.OfficeId == null ? 0 : Invoice.OfficeId.Value;
            myobInvoice.SynergyParentInvoiceId = Invoice.ParentInvoice == null ? 0 : Invoice.ParentInvoice.Id;
            myobInvoice.SynergyParentInvoiceNumber = Invoice.ParentInvoice == null ? "" : Invoice.ParentInvoice.InvoiceNumber;
            myobInvoice.SynergyParentInvoiceDate = Invoice.ParentInvoice == null ? DateTime.Now : Invoice.ParentInvoice.Date;

            myobInvoice.InvoiceNumber = string.IsNullOrEmpty(Invoice.InvoiceNumber) ? null : Invoice.InvoiceNumber;
            //If dates are missing then no need to try to parse them.
            //MYOB errors out if a date is missing to replace with an arbitrary date to figure out in validation.
            myobInvoice.Date = Invoice.Date == DateTime.MinValue ? DateTime.MinValue : Invoice.Date;

            myobInvoice.Contact = SynergyContactToMyobContact(Invoice.Contact, Invoice.Id, syncSettings);
            myobInvoice.ProjectName = Invoice.Project.Name;
            myobInvoice.ProjectNumber = Invoice.Project.Number;
            myobInvoice.ProjectId = Invoice.Project.Id;
            myobInvoice.Title = "unkown";
            myobInvoice.CustomerName = Invoice.Contact.Name;
            // The text is truncated to 255 characters and reused below as the first line's
            // description.
            myobInvoice.Memo = Invoice.Text.TruncateAndTrim(255);
            myobInvoice.TermName = Invoice.InvoiceTerm.Description;
            myobInvoice.TotalAmount = Invoice.TotalIncTax;
            myobInvoice.TotalTax = Invoice.TotalTax;
            myobInvoice.BaseTotalIncTax = Invoice.TotalIncTax;
            myobInvoice.CategoryID = Guid.Empty;
            // Stage lines come from the credit-specific stage helper, which receives myobInvoice
            // so its errors land on this credit note.
            myobInvoice.Lines = Invoice.InvoiceStages.Select(invoiceStage => SynergyInvoiceStageToMyobInvoiceLineCredit(invoiceStage, myobInvoice, syncSettings)).ToList();

           
            //place the memo in the first line as an empty description
            if (!string.IsNullOrEmpty(myobInvoice.Memo))
            {
                // Inserted after the stage lines are built, so the memo line comes first, and it
                // is skipped by the job and account steps.
                myobInvoice.Lines.Insert(0, new MyobInvoiceLine()
                {
                    Description = myobInvoice.Memo,
                    DescriptionOnly = true
                });
            }
            //after the object is populated we need to validate it to ensure that all the data is within correct bounds
            if (myobInvoice.InvoiceNumber != null && myobInvoice.InvoiceNumber.Length > 8)
            {
                // Uses the same 8-character limit as invoices. A null number skips the check.
                myobInvoice.ValidationErrors.Add("Invoice number cannot exceed 8 characters.");
            }
            //set category of invoice based on setting
            UpdateMyobInvoiceWithCategory(myobInvoice, syncSettings, myobCategories);
            return myobInvoice;
        }
        #endregion
    }
}
