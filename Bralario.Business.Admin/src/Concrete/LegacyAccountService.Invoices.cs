/*
 * Copies legacy invoice and credit rows into the current invoice store for one organisation,
 * translating each legacy foreign key through the key-translation tables and failing a row with an
 * exception when a required translation or record is missing. migrateInvoice loads the legacy
 * invoices, picks the rows for the requested pass and hands them to migrateMissingRows with a
 * callback that builds and saves one new invoice and returns the key record carrying the new id.
 * With credits false only type "I" rows are migrated; with credits true, rows of every other type
 * except "R" go first, then a second stage handles "R" rows after invoice key translations are
 * reloaded. Both stages share the lookup dictionaries, the default numbering rule and a cached
 * project.
 */
using System;
using System.IO;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete;
using Bralario.Data.Concrete.Legacy;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using Project = Bralario.Models.Project;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// credits selects the pass: false migrates type "I" rows, true migrates all non-"I" rows
        /// in two stages. Every translated id comes from key records scoped to organisationId.
        /// </summary>
        private void migrateInvoice(AccountConnection connection, long organisationId, bool credits)
        {
            // The legacy invoice set is kept in a variable so the "R" stage further down can
            // filter it again.
            var invoices = _legacyUnitOfWork.Invoices();
            var issues = invoices.Where(i => i.InvoiceType == "I").ToList();
            // With credits true the "I" selection is replaced: this stage takes every type except
            // "I" and "R", while "R" rows wait for the second stage, which runs against invoice
            // translations reloaded after this stage.
            if (credits)
            {
                issues = invoices.Where(i => i.InvoiceType != "I" && i.InvoiceType != "R").ToList();
            }

            // Each dictionary maps a legacy id to its key-translation record for one table and is
            // loaded once, so the per-row callback does no key lookups against the store;
            // ToDictionary throws if a table holds two records with the same legacy id.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var personnelKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("personnel", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            // Invoice translations are a snapshot taken here: keys saved later in this stage are
            // not in it, which is why it is reloaded before the "R" stage and why the
            // credit-reversal lookup falls back to the store.
            var invoiceKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId)
                .ToDictionary(x => x.LegacyId, x => x);
            var currencies = _unitOfWork.Currency.GetAll(organisationId);
            // Every new invoice starts with this currency and a rate of 1; only a project in
            // another currency changes them.
            var defaultCurrencyId = _unitOfWork.Currency.Default(organisationId).Id;
            // Terms are keyed by the string that Term.ToString() yields, so a legacy Terms value
            // must match that text exactly to be found.
            var terms = _unitOfWork.InvoiceTerms.All(organisationId)
                .ToDictionary(x => x.Term.ToString(), x => x);
            // Only the Format of this default rule is used, as the format for any numbering rule
            // created for a new prefix.
            var defaultInvoiceNumber = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Invoice");

            // Caches the last loaded project across rows and across both stages; it is reloaded
            // only when a row's translated project id differs, so consecutive rows for the same
            // project share one load.
            Project project = null;

            // The callback gets a legacy row and its key record and must return that key with
            // KeylongValue set to the new invoice id; each exception it throws names the legacy
            // invoice number and the legacy id that failed.
            migrateMissingRows(issues, connection, "invoices", (item, key) =>
            {
                long currencyId = defaultCurrencyId;
                decimal exchangeRate = 1;
                // Project and contact translations are required; a missing one throws and no
                // invoice is created for the row.
                var projectKey = GetKeyTranslationFromDictionary(projectKeys, item.ProjectId);
                if (projectKey == null)
                {
                    throw new Exception(string.Format("Invoice: Project not found -> {0} > {1}", item.InvoiceNumber, item.ProjectId));
                }

                var contactKey = GetKeyTranslationFromDictionary(contactKeys, item.ContactId);
                if (contactKey == null)
                {
                    throw new Exception(string.Format("Invoice: Contact not found -> {0} > {1}", item.InvoiceNumber, item.ContactId));
                }

                // When the attention person has no personnel translation, the contact's translated
                // id is used as AttentionId instead.
                var personnnelKey = GetKeyTranslationFromDictionary(personnelKeys, item.AttentionId);
                if (personnnelKey == null)
                {
                    personnnelKey = contactKey;
                }

                // The address owner is looked up among contact translations; with none it falls
                // back to the invoice contact itself, whose record must then exist.
                var addressKey = GetKeyTranslationFromDictionary(contactKeys, item.AddressId);
                if (addressKey == null)
                {
                    addressKey = contactKey;
                }

                var contact = _unitOfWork.Contacts.GetById(organisationId, addressKey.KeylongValue);

                if (contact == null)
                {
                    throw new Exception(string.Format("Invoice: Address contact record not found -> {0} > {1}", item.InvoiceNumber, addressKey.KeylongValue));
                }

                // Only a true IsPostal selects the postal address; any other value selects the
                // work address. An Id of 0 for the chosen address fails the row, naming Postal or
                // Street in the message.
                var addressId = item.IsPostal == true ? contact.AddressPostal.Id : contact.AddressWork.Id;

                if (addressId == 0)
                {
                    var addressType = item.IsPostal == true ? "Postal" : "Street";

                    throw new Exception(string.Format("Invoice: Address contact does not contain the correct address type -> {0} > {1} > {2}", item.InvoiceNumber, addressKey.KeylongValue, addressType));
                }

                // The office translation is required; there is no fallback.
                var officeKey = GetKeyTranslationFromDictionary(officeKeys, item.OfficeId);
                if (officeKey == null)
                {
                    throw new Exception(string.Format("Failed to lookup invoice office {0}", item.OfficeId));
                }

                if (project == null || project.Id != projectKey.KeylongValue)
                {
                    project = _unitOfWork.Projects.GetById(projectKey.KeylongValue);
                }

                // A project in a foreign currency gives its currency and the legacy rate, with a
                // rate of 0 replaced by 1: rate 0 gives 1, rate 0.75 stays 0.75. Projects in the
                // default currency keep rate 1 whatever the legacy row holds.
                if (project.CurrencyId != defaultCurrencyId)
                {
                    currencyId = project.CurrencyId;
                    exchangeRate = (item.CurrencyRate == 0) ? 1 : item.CurrencyRate;
                }

                // Numbering rules are matched to the legacy prefix ignoring case, among "Invoice"
                // rules for type "I" rows and "Credit" rules for all others; prefix "inv" matches
                // a rule with prefix "INV".
                long numberingId = 0;
                if (item.InvoiceType == "I")
                {
                    var xnumber = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Invoice").Where(p => p.Prefix.ToUpper() == item.Prefix.ToUpper()).FirstOrDefault();

                    //if a number is not found, add a new one and set to 1
                    if (xnumber == null)
                    {
                        //create a new number rule
                        var newNum = new Numbering
                        {
                            IsActive = true,
                            IsDefault = false,
                            Format = defaultInvoiceNumber.Format,
                            Prefix = item.Prefix,
                            StartFrom = 1,
                            NumberingType = "Invoice"
                        };
                        // OrganisationId is set on the rule as well as being passed to
                        // CreateNumberRule.
                        newNum.OrganisationId = organisationId;

                        xnumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, newNum);

                        // The new rule is saved at once so it has an Id for numberingId, and later
                        // rows with the same prefix find it in the next query instead of creating
                        // another rule.
                        _unitOfWork.SaveChanges();
                    }

                    numberingId = xnumber.Id;
                }
                else
                {
                    // Non-"I" rows look only among "Credit" rules and, for an unseen prefix,
                    // create a "Credit" rule with the default format starting from 1.
                    var xnumber = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Credit").Where(p => p.Prefix.ToUpper() == item.Prefix.ToUpper()).FirstOrDefault();

                    //if a number is not found, add a new one and set to 1
                    if (xnumber == null)
                    {
                        //create a new number rule
                        var newNum = new Numbering
                        {
                            IsActive = true,
                            IsDefault = false,
                            Format = defaultInvoiceNumber.Format,
                            Prefix = item.Prefix,
                            StartFrom = 1,
                            NumberingType = "Credit"
                        };
                        newNum.OrganisationId = organisationId;

                        xnumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, newNum);

                        _unitOfWork.SaveChanges();
                    }

                    numberingId = xnumber.Id;
                }

                //parentinvoice is 0 if it is not found
                //refers to legacy id
                long parentInvoiceId = 0;
                // A parent link is resolved only for non-"I" rows whose ParentInvoiceId is
                // non-zero and not the row's own id; that parent must already be in the invoice
                // dictionary or the row fails. Without a link parentInvoiceId stays 0 and
                // ParentInvoiceId is left unset on the new invoice.
                if (item.ParentInvoiceId != 0 && item.ParentInvoiceId != item.Id && item.InvoiceType != "I")
                {
                    var parentInvoiceKey = GetKeyTranslationFromDictionary(invoiceKeys, item.ParentInvoiceId);
                    if (parentInvoiceKey == null)
                    {
                        throw new Exception(string.Format("Invoice: Parent Invoice number not found -> {0} > {1}", item.InvoiceNumber, item.ParentInvoiceId));
                    }

                    parentInvoiceId = parentInvoiceKey.KeylongValue;
                }

                // An unknown terms value fails the row rather than falling back to some default
                // term.
                var term = ( terms.ContainsKey(item.Terms) == true ) ? terms[item.Terms] : null;
                if (term == null)
                {
                    throw new Exception("Invoice: Terms not found -> " + item.InvoiceNumber + " > " + item.Terms);
                }
                // Create receives a callback that fills the new invoice from the legacy row and
                // from the keys, numbering, currency and parent resolved above.
                var newInvoice = _unitOfWork.Invoices.Create(organisationId, (invoice) =>
                {
                    invoice.Prefix = item.Prefix;
                    invoice.Number = item.Number;
                    invoice.NumberingId = numberingId;
                    invoice.InvoiceNumber = item.InvoiceNumber;
                    invoice.ABN = item.ABN;

                    if (parentInvoiceId != 0)
                    {
                        invoice.ParentInvoiceId = parentInvoiceId;
                    }

                    invoice.ProjectId = projectKey.KeylongValue;
                    invoice.ContactId = contactKey.KeylongValue;
                    invoice.AttentionId = personnnelKey.KeylongValue;
                    invoice.AddressId = addressId;
                    invoice.InvoiceType = item.InvoiceType;
                    // Missing legacy dates default to the local time at which the row is migrated.
                    invoice.Date = item.Date ?? DateTime.Now;
                    invoice.From = item.From ?? DateTime.Now;
                    invoice.To = item.To ?? DateTime.Now;
                    invoice.DueDate = item.DueDate ?? DateTime.Now;
                    invoice.Text = item.Text;
                    invoice.InvoiceTermId = term.Id;
                    invoice.CurrencyId = currencyId;
                    invoice.ExchangeRate = exchangeRate;

                    // Status is matched after ToLower, so case is ignored; synonyms collapse to
                    // one value: "Overdue" and "owing" both give OWING, "Write Off" gives
                    // WRITTENOFF, and any unlisted text also gives OWING.
                    switch (item.Status.ToLower())
                    {
                        case "cancelled":
                            invoice.Status = "CANCELLED";
                            break;
                        case "credit":
                            invoice.Status = "CREDITED";
                            break;
                        case "credited":
                            invoice.Status = "CREDITED";
                            break;
                        case "overdue":
                            invoice.Status = "OWING";
                            break;
                        case "owing":
                            invoice.Status = "OWING";
                            break;
                        case "paid":
                            invoice.Status = "PAID";
                            break;
                        case "write off":
                            invoice.Status = "WRITTENOFF";
                            break;
                        case "written off":
                            invoice.Status = "WRITTENOFF";
                            break;
                        default:
                            invoice.Status = "OWING";
                            break;
                    }

                    // Type "I" amounts are copied as stored; every other type is stored negated,
                    // with tax derived from the difference. Ex 100 and inc 110 give 100, 110 and
                    // tax 10 for an invoice, or -100, -110 and tax -10 otherwise.
                    if (item.InvoiceType == "I")
                    {
                        invoice.TotalExTax = item.TotalExTax;
                        invoice.TotalIncTax = item.TotalIncTax;
                        invoice.TotalTax = item.TotalIncTax - item.TotalExTax;
                    }
                    else
                    {
                        invoice.TotalExTax = -1 * item.TotalExTax;
                        invoice.TotalIncTax = -1 * item.TotalIncTax;
                        invoice.TotalTax = -1 * (item.TotalIncTax - item.TotalExTax);
                    }

                    invoice.OfficeId = officeKey.KeylongValue;

                });
                // Audit fields are set after Create returns, overwriting any values it assigned,
                // so the legacy creator and times carry over.
                newInvoice.CreatedDate = item.CreatedUTC;
                newInvoice.CreatedBy = item.CreatedBy;
                newInvoice.UpdatedDate = item.UpdatedUTC;
                newInvoice.UpdatedBy = item.UpdatedBy;

                // SuppressTimestampUpdate is raised only for this save and cleared right after, so
                // other saves in the run, such as the numbering-rule saves, happen with it off.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // Writing the new id into the legacy key record makes it the translation for this
                // legacy invoice once the key is returned.
                key.KeylongValue = (int)newInvoice.Id;
                return key;
            }, () =>
            {
                currencies = _unitOfWork.Currency.GetAll(organisationId);
            }, false, true);

            //migrate Credits
            if (credits == true)
            {
                // Second stage: only "R" rows, with invoice translations reloaded so that keys
                // saved by the first stage are visible to the parent and credit-reversal lookups.
                issues = invoices.Where(i => i.InvoiceType == "R").ToList();
                invoiceKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId)
                                        .ToDictionary(x => x.LegacyId, x => x);

                // This callback repeats the first-stage steps with these differences: the address
                // has no fallback, the credit reversal is resolved, type and ReverseType are
                // derived, and status is fixed.
                migrateMissingRows(issues, connection, "invoices", (item, key) =>
                {
                    long currencyId = defaultCurrencyId;
                    decimal exchangeRate = 1;

                    var projectKey = GetKeyTranslationFromDictionary(projectKeys, item.ProjectId);
                    if (projectKey == null)
                    {
                        throw new Exception(string.Format("Invoice: Project not found -> {0} > {1}", item.InvoiceNumber, item.ProjectId));
                    }

                    var contactKey = GetKeyTranslationFromDictionary(contactKeys, item.ContactId);
                    if (contactKey == null)
                    {
                        throw new Exception(string.Format("Invoice: Contact not found -> {0} > {1}", item.InvoiceNumber, item.ContactId));
                    }

                    // As above, a missing attention translation falls back to the contact's
                    // translated id.
                    var personnnelKey = GetKeyTranslationFromDictionary(personnelKeys, item.AttentionId);
                    if (personnnelKey == null)
                    {
                        personnnelKey = contactKey;
                    }

                    // Unlike the first stage, a row with no address translation fails instead of
                    // falling back to the invoice contact.
                    var addressKey = GetKeyTranslationFromDictionary(contactKeys, item.AddressId);
                    if (addressKey == null)
                    {
                        throw new Exception(string.Format("Invoice: Address contact not found -> {0} > {1}", item.InvoiceNumber, item.AddressId));
                    }

                    var contact = _unitOfWork.Contacts.GetById(organisationId, addressKey.KeylongValue);
                    if (contact == null)
                    {
                        throw new Exception(string.Format("Invoice: Address contact record not found -> {0} > {1}", item.InvoiceNumber, addressKey.KeylongValue));
                    }
                    var addressId = item.IsPostal == true ? contact.AddressPostal.Id : contact.AddressWork.Id;

                    if (addressId == 0)
                    {
                        var addressType = item.IsPostal == true ? "Postal" : "Street";

                        throw new Exception(string.Format("Invoice: Address contact does not contain the correct address type -> {0} > {1} > {2}", item.InvoiceNumber, addressKey.KeylongValue, addressType));
                    }

                    var officeKey = GetKeyTranslationFromDictionary(officeKeys, item.OfficeId);
                    if (officeKey == null)
                    {
                        throw new Exception(string.Format("Failed to lookup credit office {0}", item.OfficeId));
                    }

                    // Uses the same project cache as the first stage, so the first row here may
                    // reuse the project loaded last there.
                    if (project == null || project.Id != projectKey.KeylongValue)
                    {
                        project = _unitOfWork.Projects.GetById(projectKey.KeylongValue);
                    }

                    if (project.CurrencyId != defaultCurrencyId)
                    {
                        currencyId = project.CurrencyId;
                        // Same rule as the first stage: a zero rate becomes 1, any other rate is
                        // kept.
                        exchangeRate = (item.CurrencyRate != 0) ? item.CurrencyRate : 1;
                    }

                    long numberingId = 0;
                    // Rows of this stage take the "Credit" branch, so an unseen prefix gets a new
                    // "Credit" rule saved at once.
                    if (item.InvoiceType == "I")
                    {
                        var xnumber = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Invoice").Where(p => p.Prefix.ToUpper() == item.Prefix.ToUpper()).FirstOrDefault();

                        //if a number is not found, add a new one and set to 1
                        if (xnumber == null)
                        {
                            //create a new number rule
                            var newNum = new Numbering
                            {
                                IsActive = true,
                                IsDefault = false,
                                Format = defaultInvoiceNumber.Format,
                                Prefix = item.Prefix,
                                StartFrom = 1,
                                NumberingType = "Invoice"
                            };
                            newNum.OrganisationId = organisationId;

                            xnumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, newNum);

                            _unitOfWork.SaveChanges();
                        }

                        numberingId = xnumber.Id;
                    }
                    else
                    {
                        var xnumber = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Credit").Where(p => p.Prefix.ToUpper() == item.Prefix.ToUpper()).FirstOrDefault();

                        //if a number is not found, add a new one and set to 1
                        if (xnumber == null)
                        {
                            //create a new number rule
                            var newNum = new Numbering
                            {
                                IsActive = true,
                                IsDefault = false,
                                Format = defaultInvoiceNumber.Format,
                                Prefix = item.Prefix,
                                StartFrom = 1,
                                NumberingType = "Credit"
                            };
                            newNum.OrganisationId = organisationId;

                            xnumber = _unitOfWork.Numberings.CreateNumberRule(organisationId, newNum);

                            _unitOfWork.SaveChanges();
                        }

                        numberingId = xnumber.Id;
                    }

                    //parentinvoice is 0 if it is not found
                    //refers to legacy id
                    long parentInvoiceId = 0;
                    // Parent links follow the first-stage rule but now resolve against the
                    // reloaded dictionary.
                    if (item.ParentInvoiceId != 0 && item.ParentInvoiceId != item.Id && item.InvoiceType != "I")
                    {
                        var parentInvoiceKey = GetKeyTranslationFromDictionary(invoiceKeys, item.ParentInvoiceId);
                        if (parentInvoiceKey == null)
                        {
                            throw new Exception(string.Format("Invoice: Parent Invoice number not found -> {0} > {1}", item.InvoiceNumber, item.ParentInvoiceId));
                        }

                        parentInvoiceId = parentInvoiceKey.KeylongValue;
                    }

                    // A credit-reversal reference is first looked up in the reloaded dictionary;
                    // if absent, translations are read again from the store and searched by legacy
                    // id, which also covers keys saved earlier in this same stage. Only when both
                    // miss does the row fail.
                    long creditReversalId = 0;
                    if (item.CreditReversalId != 0)
                    {
                        var creditReversalKey = GetKeyTranslationFromDictionary(invoiceKeys, item.CreditReversalId);
                        if (creditReversalKey == null)
                        {
                            creditReversalKey = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoices", organisationId)
                                .Where(b => b.LegacyId == item.CreditReversalId).FirstOrDefault();
                            if (creditReversalKey == null)
                            {
                                throw new Exception(string.Format("Invoice: Credit reversal Invoice number not found -> {0} > {1}", item.InvoiceNumber, item.CreditReversalId));
                            }
                        }

                        creditReversalId = creditReversalKey.KeylongValue;
                    }
                    // As in the first stage, the legacy terms text must match a term key exactly.
                    var term = ( terms.ContainsKey(item.Terms) == true ) ? terms[item.Terms] : null;
                    if (term == null)
                    {
                        throw new Exception("Invoice: Terms not found -> " + item.InvoiceNumber + " > " + item.Terms);
                    }
                    var newInvoice = _unitOfWork.Invoices.Create(organisationId, (invoice) =>
                    {
                        invoice.Prefix = item.Prefix;
                        invoice.Number = item.Number;
                        invoice.NumberingId = numberingId;
                        invoice.InvoiceNumber = item.InvoiceNumber;
                        invoice.ABN = item.ABN;

                        if (parentInvoiceId != 0)
                        {
                            invoice.ParentInvoiceId = parentInvoiceId;
                        }

                        // A row with a reversal link becomes type "R" with ReverseType "CREDIT"; a
                        // row without one becomes type "F" with an empty ReverseType, whatever its
                        // legacy type.
                        if (creditReversalId != 0)
                        {
                            invoice.ReversedCreditId = creditReversalId;
                            invoice.ReverseType = "CREDIT";
                            invoice.InvoiceType = "R";
                        }

                        else
                        {
                            invoice.ReverseType = "";
                            invoice.InvoiceType = "F";
                        }

                        invoice.ProjectId = projectKey.KeylongValue;
                        invoice.ContactId = contactKey.KeylongValue;
                        invoice.AttentionId = personnnelKey.KeylongValue;
                        invoice.AddressId = addressId;
                        invoice.Date = item.Date ?? DateTime.Now;
                        invoice.From = item.From ?? DateTime.Now;
                        invoice.To = item.To ?? DateTime.Now;
                        invoice.DueDate = item.DueDate ?? DateTime.Now;
                        invoice.Text = item.Text;
                        invoice.InvoiceTermId = term.Id;
                        invoice.CurrencyId = currencyId;
                        invoice.ExchangeRate = exchangeRate;
                        // Every row of this stage is stored as CANCELLED regardless of its legacy
                        // status.
                        invoice.Status = "CANCELLED";

                        // Rows here have legacy type "R", so amounts are negated: ex 50 and inc 55
                        // become -50, -55 and tax -5.
                        if (item.InvoiceType == "I")
                        {
                            invoice.TotalExTax = item.TotalExTax;
                            invoice.TotalIncTax = item.TotalIncTax;
                            invoice.TotalTax = item.TotalIncTax - item.TotalExTax;
                        }
                        else
                        {
                            invoice.TotalExTax = -1 * item.TotalExTax;
                            invoice.TotalIncTax = -1 * item.TotalIncTax;
                            invoice.TotalTax = -1 * (item.TotalIncTax - item.TotalExTax);
                        }

                        invoice.OfficeId = officeKey.KeylongValue;

                    });
                    // Legacy audit values replace those set during Create, as in the first stage.
                    newInvoice.CreatedDate = item.CreatedUTC;
                    newInvoice.CreatedBy = item.CreatedBy;
                    newInvoice.UpdatedDate = item.UpdatedUTC;
                    newInvoice.UpdatedBy = item.UpdatedBy;

                    // The suppression flag again covers only this save and is cleared before the
                    // next row.
                    _unitOfWork.SuppressTimestampUpdate = true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    // The returned key now carries the new invoice id as the translation for this
                    // legacy credit row.
                    key.KeylongValue = (int)newInvoice.Id;

                    return key;
                }, () =>
                {
                    currencies = _unitOfWork.Currency.GetAll(organisationId);
                }, false, true);
            }
        }
    }
}
