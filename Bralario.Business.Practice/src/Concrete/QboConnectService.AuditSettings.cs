/*
 * Builds a readable record of what changed between the stored and the newly saved QuickBooks sync
 * settings of one organisation's connection, and saves it as one connect-settings audit row. A
 * single ObjectAuditer collects entries in a fixed order: payment flags, export date, contact,
 * invoice, tax, payment mapping, class, bill and expense settings. Some groups are passed to the
 * auditer's Audit with a list of property names. Coded ids are turned into labels by local switch
 * tables, and QuickBooks ids into names through lists from _Qbo and from organisation data. The
 * text is stored only when the auditer holds something, and all work runs in one try block, so a
 * failure at any step leaves no audit row.
 */
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data;
using Bralario.Data.QBO;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ObjectAuditer = Bralario.Infrastructure.ObjectAuditer;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboClass = Bralario.Data.QBO.Entities.StdConnectClass;
using QboPaymentMethod = Bralario.Data.QBO.Entities.StdConnectPaymentMethod;
using QboTaxCode = Bralario.Data.QBO.Entities.StdConnectTaxCode;

namespace Bralario.Business.Practice.Concrete
{
    public partial class QboConnectService : BaseConnectService, IQboConnectService
    {
        /// <summary>
        /// Compares origSettings (before the save) with newSettings (after it) and records one
        /// entry per detected difference, then stores the result against connectSettingsId.
        /// organisationId scopes every lookup of local data: numberings, offices, tax rules,
        /// payment types, staff, disciplines and cost centres. Entries are added in code order, so
        /// the saved text lists changes in the same order as the checks below.
        /// </summary>
        private void AuditSettingsChanges(long organisationId, long connectSettingsId, SyncSettings origSettings, SyncSettings newSettings)
        {
            // With one try and an empty catch, an exception thrown inside never reaches the
            // caller. The write happens only at the very end, so an exception at any check also
            // discards every entry gathered before it.
            try
            {
                // One auditer is shared by all checks. Its ToString result is used at the end both
                // to test for emptiness and as the stored text.
                ObjectAuditer auditer = new ObjectAuditer();

                // Audit takes the new object first and the original second, while Add below takes
                // the original object followed by old and new text. Only these three listed
                // payment properties are passed to Audit here.
                auditer.Audit(newSettings.PaymentSyncSettings, origSettings.PaymentSyncSettings,
                    new List<string>() { nameof(PaymentSyncSettings.ExportPayments),
                        nameof(PaymentSyncSettings.ImportPayments),
                        nameof(PaymentSyncSettings.MapAllPaymentsToOneAccount)});

                // Only the date parts are compared, so a change in time of day alone adds nothing.
                // For example, 1 March 09:00 against 1 March 17:00 gives no entry.
                if (origSettings.ExportFromDate.Date != newSettings.ExportFromDate.Date)
                {
                    // ToShortDateString formats with the current culture, so the stored text
                    // follows the server's culture settings.
                    auditer.Add(origSettings, nameof(SyncSettings.ExportFromDate), origSettings.ExportFromDate.Date.ToShortDateString(), newSettings.ExportFromDate.Date.ToShortDateString());
                }

                // Contact Settings
                auditer.Audit(newSettings.ContactSyncSettings, origSettings.ContactSyncSettings,
                    new List<string>() { nameof(ContactSyncSettings.ContactNameTruncated) });

                // Invoice Settings
                if (origSettings.InvoiceSyncSettings.ReferenceSourceId != newSettings.InvoiceSyncSettings.ReferenceSourceId)
                {
                    // These hold the labels for the old and new ids. They stay empty when an id
                    // has no label in the switch below.
                    string orig = string.Empty;
                    string after = string.Empty;
                    // The loop runs twice: pass 0 labels the original id and pass 1 the new id, so
                    // one switch serves both sides. The same two-pass pattern recurs in every
                    // labelled-id check in this method.
                    for (int r = 0; r < 2; r++)
                    {
                        int referenceSourceId = 0;
                        string referenceSource = string.Empty;
                        if (r == 0)
                        {
                            referenceSourceId = origSettings.InvoiceSyncSettings.ReferenceSourceId;
                        }
                        else
                        {
                            referenceSourceId = newSettings.InvoiceSyncSettings.ReferenceSourceId;
                        }
                        // Only the three listed ids get a label. Any other id leaves
                        // referenceSource empty, and the message then shows '' for that side.
                        switch (referenceSourceId)
                        {
                            case 64:
                                referenceSource = "None";
                                break;
                            case 66:
                                referenceSource = "Synergy client reference number";
                                break;
                            case 65:
                                referenceSource = "Synergy project number";
                                break;
                        }
                        if (r == 0)
                        {
                            orig = referenceSource;
                        }
                        else
                        {
                            after = referenceSource;
                        }
                    }
                    // Recorded as free text rather than through Add, so no object or property name
                    // goes with it.
                    auditer.AddText($"QuickBooks statement memo changed from '{orig}' to '{after}'");
                }

                // Both values are passed as their ToString text, with the original invoice
                // settings object as the owner.
                if (origSettings.InvoiceSyncSettings.FilterInvoices != newSettings.InvoiceSyncSettings.FilterInvoices)
                {
                    auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.FilterInvoices), origSettings.InvoiceSyncSettings.FilterInvoices.ToString(), newSettings.InvoiceSyncSettings.FilterInvoices.ToString());
                }

                // The id lists are compared as joined strings, so order matters. For example, [3,
                // 7] and [7, 3] join to "3, 7" and "7, 3" and are recorded as a change even though
                // they hold the same ids.
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds))
                {
                    var orig = new List<string>();
                    var after = new List<string>();
                    // The numbering list is fetched only when the prefixes differ. Prefix ids are
                    // matched against its Value and shown by its Text.
                    List<ListItem> numberings = GetInvoiceAndCreditNumbering(organisationId);
                    foreach (var item in origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        // Each stored prefix id has to be in the current numbering list. Find
                        // returns null when it is not, and reading Text from null throws, which
                        // ends in the outer catch with no audit saved.
                        string numbering = numberings.Find(a => a.Value == item).Text;
                        orig.Add(numbering);
                    }
                    foreach (var item in newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        string numbering = numberings.Find(a => a.Value == item).Text;
                        after.Add(numbering);
                    }
                    // An emptied list is shown as -NONE- rather than blank. For example, orig []
                    // and after ["INV"] are recorded as "-NONE-" to "INV".
                    if (orig.Count == 0)
                    {
                        orig.Add("-NONE-");
                    }
                    if (after.Count == 0)
                    {
                        after.Add("-NONE-");
                    }
                    // Both sides are joined with ", " into one value each, so a multi-item change
                    // is a single entry.
                    auditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, nameof(InvoiceFilteringOptions.InvoicePrefixIds), string.Join(", ", orig), string.Join(", ", after));
                }

                // Same order-sensitive comparison as the invoice prefixes, applied to the project
                // prefix ids.
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds))
                {
                    var orig = new List<string>();
                    var after = new List<string>();
                    // Project numberings are matched by Id and shown by Description, unlike the
                    // invoice numberings, which use Value and Text.
                    List<ListItemIdDescription> numberings = GetProjectNumbering(organisationId);
                    foreach (var item in origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        // As with invoice prefixes, a stored id missing from the project numbering
                        // list leaves Find null, and reading Description then throws.
                        string numbering = numberings.Find(a => a.Id == item).Description;
                        orig.Add(numbering);
                    }
                    foreach (var item in newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        string numbering = numberings.Find(a => a.Id == item).Description;
                        after.Add(numbering);
                    }
                    // An empty side becomes -NONE- so the entry never shows a blank value.
                    if (orig.Count == 0)
                    {
                        orig.Add("-NONE-");
                    }
                    if (after.Count == 0)
                    {
                        after.Add("-NONE-");
                    }
                    // Recorded against the original FilteringOptions object under the
                    // ProjectPrefixIds property name.
                    auditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, nameof(InvoiceFilteringOptions.ProjectPrefixIds), string.Join(", ", orig), string.Join(", ", after));
                }

                // Office ids use the same joined-string comparison, so a reordered but equal list
                // still counts as a change.
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds))
                {
                    var orig = new List<string>();
                    var after = new List<string>();
                    // The offices are reshaped into id/description items so the lookups below can
                    // match on Id. The cast narrows each office Id to int.
                    List<ListItemIdDescription> officeNames = _db.Offices.GetOffices(organisationId).Select(x => new ListItemIdDescription { Id = (int)x.Id, Description = x.Name, Selected = x.IsDefault }).ToList();
                    foreach (var item in origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        // Each stored office id has to match an existing office, or Find returns
                        // null before Description is read.
                        string officeName = officeNames.Find(a => a.Id == item).Description;
                        orig.Add(officeName);
                    }
                    foreach (var item in newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        string officeName = officeNames.Find(a => a.Id == item).Description;
                        after.Add(officeName);
                    }
                    // Empty office lists become -NONE-, matching the prefix checks.
                    if (orig.Count == 0)
                    {
                        orig.Add("-NONE-");
                    }
                    if (after.Count == 0)
                    {
                        after.Add("-NONE-");
                    }
                    // Recorded against the original FilteringOptions under InvoiceOfficeIds, with
                    // office names rather than ids.
                    auditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, nameof(InvoiceFilteringOptions.InvoiceOfficeIds), string.Join(", ", orig), string.Join(", ", after));
                }

                // The whole custom field lists are compared by their JSON text. When they differ,
                // the two passes below record deletions, changes and additions per field, matched
                // by Id. If the lists differ only in order, each field still finds an equal
                // partner, so no entry is added.
                if (origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson() != newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson())
                {
                    // Find the ones that changed
                    origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(origCustomField =>
                    {
                        // The partner in the new list is the first field with the same Id. A null
                        // result means the field is gone in the new settings.
                        ProjectCustomFieldFilter newCustomField = newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(newField => newField.Id == origCustomField.Id).FirstOrDefault();
                        if (newCustomField != null)
                        {
                            // Each matched pair is compared again through its JSON text, so any
                            // property difference counts.
                            if (newCustomField.ToJson() != origCustomField.ToJson())
                            {
                                // Both sides are rendered by BuildCustomFieldString, and the
                                // original field's Name labels the entry.
                                auditer.AddText($"Invoice filter custom field '{origCustomField.Name}' changed from '{BuildCustomFieldString(origCustomField)}' to '{BuildCustomFieldString(newCustomField)}'");
                            }
                        }
                        else
                        {
                            // For a deleted field, the name and its rendered filter are joined
                            // with a space in the quoted part.
                            auditer.AddText($"Invoice filter custom field '{origCustomField.Name + " " + BuildCustomFieldString(origCustomField)}' has been deleted");
                        }
                    });
                    // Find the ones that are new
                    newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(newCustomField =>
                    {
                        // This second pass reports only fields whose Id is absent from the
                        // original list. Fields found on both sides were already handled by the
                        // first pass.
                        ProjectCustomFieldFilter origCustomField = origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(origField => origField.Id == newCustomField.Id).FirstOrDefault();
                        if (origCustomField == null)
                        {
                            // For an added field, the name and its rendered filter from the new
                            // settings are joined with a space.
                            auditer.AddText($"Invoice filter custom field '{newCustomField.Name + " " + BuildCustomFieldString(newCustomField)}' has been added");
                        }
                    });
                }

                // Invoice source changes are labelled with the same two-pass loop as the statement
                // memo.
                if (origSettings.InvoiceSyncSettings.InvoiceSourceId != newSettings.InvoiceSyncSettings.InvoiceSourceId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;
                    for (int r = 0; r < 2; r++)
                    {
                        int invoiceSourceId = 0;
                        string invoiceSource = string.Empty;
                        if (r == 0)
                        {
                            invoiceSourceId = origSettings.InvoiceSyncSettings.InvoiceSourceId;
                        }
                        else
                        {
                            invoiceSourceId = newSettings.InvoiceSyncSettings.InvoiceSourceId;
                        }
                        // Only two ids have labels. Any other id leaves invoiceSource empty.
                        switch (invoiceSourceId)
                        {
                            case 4:
                                invoiceSource = "All invoices";
                                break;
                            case 5:
                                invoiceSource = "Include by invoice prefix";
                                break;
                        }
                        if (r == 0)
                        {
                            orig = invoiceSource;
                        }
                        else
                        {
                            after = invoiceSource;
                        }
                    }
                    // Unlike the memo change, this one goes through Add under the InvoiceSourceId
                    // property name.
                    auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.InvoiceSourceId), orig, after);
                }

                // The service item source is labelled with the same two-pass loop.
                if (origSettings.InvoiceSyncSettings.ServiceOptionId != newSettings.InvoiceSyncSettings.ServiceOptionId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;
                    for (int r = 0; r < 2; r++)
                    {
                        int serviceOptionId = 0;
                        string serviceOption = string.Empty;
                        if (r == 0)
                        {
                            serviceOptionId = origSettings.InvoiceSyncSettings.ServiceOptionId;
                        }
                        else
                        {
                            serviceOptionId = newSettings.InvoiceSyncSettings.ServiceOptionId;
                        }
                        // Two cases are literal numbers and two are enum values. C# requires
                        // distinct constant case labels, so the enum values cannot equal the two
                        // literals.
                        switch (serviceOptionId)
                        {
                            case 1:
                                serviceOption = "None";
                                break;
                            case 63:
                                serviceOption = "Project";
                                break;
                            case (int)eQboInvoiceItemSetting.Discipline:
                                serviceOption = "Discipline";
                                break;
                            case (int)eQboInvoiceItemSetting.CostCentre:
                                serviceOption = "Cost centre";
                                break;
                        }
                        if (r == 0)
                        {
                            orig = serviceOption;
                        }
                        else
                        {
                            after = serviceOption;
                        }
                    }
                    // Recorded as free text, with an unknown id showing as ''.
                    auditer.AddText($"QuickBooks service item source changed from '{orig}' to '{after}'");
                }

                // The account source is labelled from the eQBOServicesAccountSources values.
                // SpecifyBelow is shown to the user as Fixed.
                if (origSettings.InvoiceSyncSettings.AccountSourceId != newSettings.InvoiceSyncSettings.AccountSourceId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;
                    for (int r = 0; r < 2; r++)
                    {
                        int accountSourceId = 0;
                        string accountSource = string.Empty;
                        if (r == 0)
                        {
                            accountSourceId = origSettings.InvoiceSyncSettings.AccountSourceId;
                        }
                        else
                        {
                            accountSourceId = newSettings.InvoiceSyncSettings.AccountSourceId;
                        }
                        // Ids outside the three enum values leave accountSource empty.
                        switch (accountSourceId)
                        {
                            case (int)eQBOServicesAccountSources.SpecifyBelow:
                                accountSource = "Fixed";
                                break;
                            case (int)eQBOServicesAccountSources.Discipline:
                                accountSource = "Discipline";
                                break;
                            case (int)eQBOServicesAccountSources.CostCentre:
                                accountSource = "Cost centre";
                                break;
                        }
                        if (r == 0)
                        {
                            orig = accountSource;
                        }
                        else
                        {
                            after = accountSource;
                        }
                    }
                    // Recorded through Add against the original invoice settings under
                    // AccountSourceId.
                    auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.AccountSourceId), orig, after);
                }
                // The account codes are QuickBooks ids, resolved to account names through the
                // revenue account list.
                if (origSettings.InvoiceSyncSettings.AccountCode != newSettings.InvoiceSyncSettings.AccountCode)
                {
                    // FetchAllRevenueAccounts is called once for each side. A code not found in
                    // the list gives null.
                    var orig = _Qbo.FetchAllRevenueAccounts().Find(a => a.QboId == origSettings.InvoiceSyncSettings.AccountCode);
                    var after = _Qbo.FetchAllRevenueAccounts().Find(a => a.QboId == newSettings.InvoiceSyncSettings.AccountCode);
                    // The first branch is taken whenever the original code is not found, even when
                    // the new one is not found either. In that case the message ends after "to"
                    // with no name, because after?.AccountName gives null.
                    if (orig == null)
                    {
                        auditer.AddText($"QuickBooks account code changed from not mapped to {after?.AccountName}");
                    }
                    else if (after != null)
                    {
                        // Reached only when both accounts were found, so the ?. operators never
                        // meet null here.
                        auditer.AddText($"QuickBooks account code changed from '{orig?.AccountName}' to '{after?.AccountName}'");
                    }
                    else
                    {
                        // Reached when the original account was found but the new code matches no
                        // revenue account.
                        auditer.AddText($"QuickBooks account code changed from '{orig?.AccountName}' to not mapped");
                    }
                }

                // Each TaxMapping entry maps a local tax rule id, held as a string, to a
                // QuickBooks tax code id. The first loop finds changed and removed rules, and the
                // second finds added ones.
                if (origSettings.InvoiceSyncSettings.TaxMapping != newSettings.InvoiceSyncSettings.TaxMapping)
                {
                    // Tax rules are loaded once and shared by both loops.
                    List<TaxRule> taxRules = GetAllSynergyTaxRules(organisationId);
                    foreach (var taxLine in origSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        // Rule ids are matched by their string form, since the mapping keys are
                        // strings. The rule has to exist, because Description is read from it
                        // below.
                        TaxRule rule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        // The original tax code is looked up for every line, though it is only
                        // used when that line changed or was removed.
                        QboTaxCode origTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == taxLine.Value);
                        // A key present on both sides is a possible change. A key missing from the
                        // new mapping is a removal.
                        if (newSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // Equal values produce no entry, so unchanged rules are skipped.
                            if (taxLine.Value != newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key])
                            {
                                // The new code is fetched from a fresh FetchAllTaxCodes call,
                                // matched on the new mapping's value for this key.
                                QboTaxCode newTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key]);
                                // Both sides carry the rule description, so the entry reads, for
                                // example, "GST mapped to A" then "GST mapped to B".
                                auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.TaxMapping), $"{rule.Description} mapped to {origTax.Name}", $"{rule.Description} mapped to {newTax.Name}");
                            }
                        }
                        else
                        {
                            // A removed rule is recorded with the text "mapping removed" as its
                            // new value.
                            auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.TaxMapping), $"{rule.Description} mapped to {origTax.Name}", $"{rule.Description} mapping removed");
                        }
                    }
                    // This second pass records only keys that were absent from the original
                    // mapping. Keys on both sides were already handled by the first loop.
                    foreach (var taxLine in newSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        // Both lookups run for every new line, but their results are used only
                        // when the key is new.
                        TaxRule rule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        QboTaxCode newTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == taxLine.Value);
                        if (!origSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // A new key is shown as "was not mapped" before and the rule's new tax
                            // code name after.
                            auditer.Add(origSettings.InvoiceSyncSettings, nameof(InvoiceSyncSettings.TaxMapping), $"{rule.Description} was not mapped", $"{rule.Description} mapped to {newTax.Name}");
                        }
                    }
                }

                // Expense tax mappings follow exactly the invoice tax algorithm, with entries
                // recorded against ExpenseTaxMappingSettings.
                if (origSettings.ExpenseTaxMappingSettings.TaxMapping != newSettings.ExpenseTaxMappingSettings.TaxMapping)
                {
                    // The tax rules are loaded again here, separately from the invoice block.
                    List<TaxRule> taxRules = GetAllSynergyTaxRules(organisationId);
                    foreach (var taxLine in origSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        // The rule is matched on the string form of its Id, as in the invoice
                        // block.
                        TaxRule rule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        QboTaxCode origTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == taxLine.Value);
                        // A key present on both sides is a possible change. A key missing from the
                        // new mapping is a removal.
                        if (newSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            if (taxLine.Value != newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key])
                            {
                                // The replacement tax code is resolved from the new expense
                                // mapping's value for this key.
                                QboTaxCode newTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key]);
                                auditer.Add(origSettings.ExpenseTaxMappingSettings, nameof(ExpenseTaxMappingSettings.TaxMapping), $"{rule.Description} mapped to {origTax.Name}", $"{rule.Description} mapped to {newTax.Name}");
                            }
                        }
                        else
                        {
                            // A removed expense tax rule is recorded as "mapping removed".
                            auditer.Add(origSettings.ExpenseTaxMappingSettings, nameof(ExpenseTaxMappingSettings.TaxMapping), $"{rule.Description} mapped to {origTax.Name}", $"{rule.Description} mapping removed");
                        }
                    }
                    // This pass picks up only rules newly mapped in the expense settings.
                    foreach (var taxLine in newSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        TaxRule rule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        QboTaxCode newTax = _Qbo.FetchAllTaxCodes().Find(t => t.QboId == taxLine.Value);
                        if (!origSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // A new expense rule is shown as "was not mapped" before and the new
                            // tax code name after.
                            auditer.Add(origSettings.ExpenseTaxMappingSettings, nameof(ExpenseTaxMappingSettings.TaxMapping), $"{rule.Description} was not mapped", $"{rule.Description} mapped to {newTax.Name}");
                        }
                    }
                }

                // Payment Sync Settings
                if (origSettings.PaymentSyncSettings.QboPaymentAccountId != newSettings.PaymentSyncSettings.QboPaymentAccountId)
                {
                    // Payment account ids are resolved through FetchAllPaymentAccounts. A missing
                    // id gives null.
                    QboAccount orig = _Qbo.FetchAllPaymentAccounts().Find(a => a.QboId == origSettings.PaymentSyncSettings.QboPaymentAccountId);
                    QboAccount after = _Qbo.FetchAllPaymentAccounts().Find(a => a.QboId == newSettings.PaymentSyncSettings.QboPaymentAccountId);
                    // The ?. operators turn an unresolved account into a null value on that side
                    // of the entry rather than stopping the audit.
                    auditer.Add(origSettings.PaymentSyncSettings,
                                nameof(PaymentSyncSettings.QboPaymentAccountId),
                                 orig?.AccountName, after?.AccountName);
                }

                // AccountMapping maps a payment type id string to a QuickBooks account id string.
                // The first loop handles changes and removals, the second additions.
                if (origSettings.PaymentSyncSettings.AccountMapping != newSettings.PaymentSyncSettings.AccountMapping)
                {
                    // Payment types for the organisation are loaded once so their descriptions can
                    // label each line.
                    List<PaymentType> paymentTypes = _PaymentType.All(organisationId).ToList();
                    foreach (var paymentLine in origSettings.PaymentSyncSettings.AccountMapping)
                    {
                        // The payment type is matched on the string form of its Id. Its
                        // Description is read without ?., so it has to exist.
                        PaymentType paymentType = paymentTypes.Find(t => t.Id.ToString() == paymentLine.Key);
                        // A key whose new value is the string form of Guid.Empty counts as
                        // unmapped and goes to the removal branch, just like a missing key.
                        if (newSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key) &&
                            newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key] != Guid.Empty.ToString())
                        {
                            // Equal values add nothing. Only changed mappings reach the lookups.
                            if (paymentLine.Value != newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key])
                            {
                                // Accounts are matched by comparing QboId.ToString() with the
                                // stored string, so both the old and new ids are compared as text.
                                QboAccount origAccount = _Qbo.FetchAllPaymentAccounts().Find(t => t.QboId.ToString() == paymentLine.Value);
                                QboAccount newAccount = _Qbo.FetchAllPaymentAccounts().Find(p => p.QboId.ToString() == newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key]);
                                // If the new account is found, the entry shows either the old and
                                // new names or "was not mapped" when the old id does not resolve.
                                // If the new account is not found, the change is recorded as a
                                // removal.
                                if (newAccount != null)
                                {
                                    if (origAccount != null)
                                    {
                                        auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.AccountMapping), $"{paymentType.Description} mapped to {origAccount?.AccountName}", $"{paymentType.Description} mapped to {newAccount?.AccountName}");
                                    }
                                    else
                                    {
                                        auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.AccountMapping), $"{paymentType.Description} was not mapped", $"{paymentType.Description} mapped to {newAccount?.AccountName}");
                                    }
                                }
                                else
                                {
                                    // Reached when the new id matches no payment account.
                                    // origAccount?.AccountName leaves the old name blank if that
                                    // id did not resolve either.
                                    auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.AccountMapping), $"{paymentType.Description} mapped to {origAccount?.AccountName}", $"{paymentType.Description} mapping removed");
                                }
                            }
                        }
                        else
                        {
                            // The removal branch covers both a key missing from the new mapping
                            // and a key now set to the empty-Guid marker.
                            QboAccount origAccount = _Qbo.FetchAllPaymentAccounts().Find(t => t.QboId.ToString() == paymentLine.Value);
                            auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.AccountMapping), $"{paymentType.Description} mapped to {origAccount?.AccountName}", $"{paymentType.Description} mapping removed");
                        }
                    }
                    // Only keys absent from the original mapping are recorded here. Unlike the
                    // first loop, this one does not test for the empty-Guid marker.
                    foreach (var paymentLine in newSettings.PaymentSyncSettings.AccountMapping)
                    {
                        PaymentType paymentType = paymentTypes.Find(t => t.Id.ToString() == paymentLine.Key);
                        if (!origSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key))
                        {
                            QboAccount newAccount = _Qbo.FetchAllPaymentAccounts().Find(t => t.QboId.ToString() == paymentLine.Value);
                            // A new account id that matches no payment account appears as a blank
                            // name after "mapped to".
                            auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.AccountMapping), $"{paymentType.Description} was not mapped", $"{paymentType.Description} mapped to {newAccount?.AccountName}");
                        }
                    }
                }

                // PaymentTypeMapping maps payment type ids to QuickBooks payment method ids. It
                // uses the same change, removal and addition logic as AccountMapping.
                if (origSettings.PaymentSyncSettings.PaymentTypeMapping != newSettings.PaymentSyncSettings.PaymentTypeMapping)
                {
                    // Payment types are loaded again for this block.
                    var paymentTypes = _PaymentType.All(organisationId).ToList();
                    foreach (var paymentLine in origSettings.PaymentSyncSettings.PaymentTypeMapping)
                    {
                        // The payment type is matched on the string form of its Id.
                        PaymentType paymentType = paymentTypes.Find(t => t.Id.ToString() == paymentLine.Key);
                        // As with accounts, a new value equal to the string form of Guid.Empty is
                        // treated as a removed mapping.
                        if (newSettings.PaymentSyncSettings.PaymentTypeMapping.Keys.Contains(paymentLine.Key)
                            && newSettings.PaymentSyncSettings.PaymentTypeMapping[paymentLine.Key] != Guid.Empty.ToString())
                        {
                            // Only differing values are looked up and recorded.
                            if (paymentLine.Value != newSettings.PaymentSyncSettings.PaymentTypeMapping[paymentLine.Key])
                            {
                                // Payment methods are matched on the string form of QboId against
                                // each side's stored value.
                                QboPaymentMethod orig = _Qbo.FetchAllPaymentMethods().Find(t => t.QboId.ToString() == paymentLine.Value);
                                QboPaymentMethod after = _Qbo.FetchAllPaymentMethods().Find(p => p.QboId.ToString() == newSettings.PaymentSyncSettings.PaymentTypeMapping[paymentLine.Key]);
                                // A resolved new method gives a change entry, or "was not mapped"
                                // when the old method does not resolve. An unresolved new method
                                // is recorded as a removal.
                                if (after != null)
                                {
                                    if (orig != null)
                                    {
                                        auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.PaymentTypeMapping), $"{paymentType.Description} mapped to {orig?.Name}", $"{paymentType.Description} mapped to {after?.Name}");
                                    }
                                    else
                                    {
                                        auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.PaymentTypeMapping), $"{paymentType.Description} was not mapped", $"{paymentType.Description} mapped to {after?.Name}");
                                    }
                                }
                                else
                                {
                                    // Reached when the new method id matches nothing in
                                    // FetchAllPaymentMethods.
                                    auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.PaymentTypeMapping), $"{paymentType.Description} mapped to {orig?.Name}", $"{paymentType.Description} mapping removed");
                                }
                            }
                        }
                        else
                        {
                            // Covers keys dropped from the new mapping and keys set to the
                            // empty-Guid marker.
                            var orig = _Qbo.FetchAllPaymentMethods().Find(t => t.QboId.ToString() == paymentLine.Value);
                            auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.PaymentTypeMapping), $"{paymentType.Description} mapped to {orig?.Name}", $"{paymentType.Description} mapping removed");
                        }
                    }
                    // Records payment types that only the new mapping contains.
                    foreach (var paymentLine in newSettings.PaymentSyncSettings.PaymentTypeMapping)
                    {
                        PaymentType paymentType = paymentTypes.Find(t => t.Id.ToString() == paymentLine.Key);
                        if (!origSettings.PaymentSyncSettings.PaymentTypeMapping.Keys.Contains(paymentLine.Key))
                        {
                            // A new method id that matches nothing gives a blank name after
                            // "mapped to".
                            QboPaymentMethod after = _Qbo.FetchAllPaymentMethods().Find(t => t.QboId.ToString() == paymentLine.Value);
                            auditer.Add(origSettings.PaymentSyncSettings, nameof(PaymentSyncSettings.PaymentTypeMapping), $"{paymentType.Description} was not mapped", $"{paymentType.Description} mapped to {after?.Name}");
                        }
                    }
                }


                // Classes start here

                // Lookup staff record
                var allStaff = GetAllStaff(organisationId);
                // Staff, disciplines and cost centres are loaded unconditionally, before the class
                // loop, because option values there are local record ids that need these lists for
                // names.
                var allDisciplines = GetAllDisciplines(organisationId);
                var allCostCentres = GetAllCostCentres(organisationId);

                // Only categories in the original mapping are walked. A category present only in
                // the new settings adds no entry.
                foreach (var classLine in origSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    // A category kept in the new settings is checked for a changed tracking type
                    // and for changed options. A dropped one is reported in the else branch.
                    if (newSettings.TrackingCategorySettings.TrackingCategoryMapping.Keys.Contains(classLine.Key))
                    {
                        TrackingCategoryRow newClassLine = newSettings.TrackingCategorySettings.TrackingCategoryMapping[classLine.Key];
                        // The tracking type change is labelled with the two-pass loop and the
                        // ConnectSettingsOptionEnumType values.
                        if (classLine.Value.SynergyTrackingOptionId != newClassLine.SynergyTrackingOptionId)
                        {
                            string orig = string.Empty;
                            string after = string.Empty;
                            for (int r = 0; r < 2; r++)
                            {
                                int synergyTrackingOptionId = 0;
                                string synergyTrackingOption = string.Empty;
                                if (r == 0)
                                {
                                    synergyTrackingOptionId = classLine.Value.SynergyTrackingOptionId;
                                }
                                else
                                {
                                    synergyTrackingOptionId = newClassLine.SynergyTrackingOptionId;
                                }
                                // A tracking type outside the six cases leaves the label empty.
                                switch (synergyTrackingOptionId)
                                {
                                    case (int)ConnectSettingsOptionEnumType.NoTracking:
                                        synergyTrackingOption = "None";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.ProjectManager:
                                        synergyTrackingOption = "Project manager";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.AccountManager:
                                        synergyTrackingOption = "Contact account manager";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.StageManager:
                                        synergyTrackingOption = "Stage manager";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.Discipline:
                                        synergyTrackingOption = "Discipline";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.CostCentre:
                                        synergyTrackingOption = "Cost centre";
                                        break;
                                }
                                if (r == 0)
                                {
                                    orig = synergyTrackingOption;
                                }
                                else
                                {
                                    after = synergyTrackingOption;
                                }
                            }
                            // The tracking type change is recorded as free text, separately from
                            // any option changes below.
                            auditer.AddText($"QuickBooks class mapping changed from '{orig}' to '{after}'");
                        }

                        // Each option maps a QuickBooks class id (the key) to a local record id
                        // (the value). Options that exist only in the new row are not reported.
                        foreach (var option in classLine.Value.Options)
                        {
                            if (newClassLine.Options.Keys.Contains(option.Key))
                            {
                                // The new row's option value for the same class id is compared as
                                // a string.
                                string newMapping = newClassLine.Options[option.Key];
                                if (newMapping != option.Value)
                                {
                                    string origText = string.Empty;
                                    string newText = string.Empty;
                                    // Each pass resolves its record id with that side's own
                                    // tracking type. For example, an original ProjectManager value
                                    // "12" is named from staff, while a new Discipline value "12"
                                    // is named from disciplines.
                                    for (int r = 0; r < 2; r++)
                                    {
                                        int synergyTrackingOptionId = 0;
                                        string recordOptionId = string.Empty;
                                        string recordOptionName = string.Empty;
                                        if (r == 0)
                                        {
                                            synergyTrackingOptionId = classLine.Value.SynergyTrackingOptionId;
                                            recordOptionId = option.Value;
                                        }
                                        else
                                        {
                                            synergyTrackingOptionId = newClassLine.SynergyTrackingOptionId;
                                            recordOptionId = newMapping;
                                        }
                                        // The three manager types all share the staff list.
                                        // Discipline and cost centre each use their own list.
                                        switch (synergyTrackingOptionId)
                                        {
                                            case (int)ConnectSettingsOptionEnumType.NoTracking:
                                                recordOptionName = "None";
                                                break;
                                            case (int)ConnectSettingsOptionEnumType.ProjectManager:
                                            case (int)ConnectSettingsOptionEnumType.AccountManager:
                                            case (int)ConnectSettingsOptionEnumType.StageManager:
                                                // ?. gives null when no staff member matches, which
                                                // the check below turns into None.
                                                recordOptionName = allStaff.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                            case (int)ConnectSettingsOptionEnumType.Discipline:
                                                recordOptionName = allDisciplines.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                            case (int)ConnectSettingsOptionEnumType.CostCentre:
                                                recordOptionName = allCostCentres.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                        }
                                        // Missing or blank names show as None, so an unresolved id
                                        // never leaves the quote empty.
                                        if (string.IsNullOrWhiteSpace(recordOptionName))
                                        {
                                            recordOptionName = "None";
                                        }
                                        if (r == 0)
                                        {
                                            origText = recordOptionName;
                                        }
                                        else
                                        {
                                            newText = recordOptionName;
                                        }
                                    }
                                    // The class name comes from the QuickBooks categories, matched
                                    // on QboId text. The class has to exist, because Name is read
                                    // without ?..
                                    QboClass origClass = _Qbo.FetchAllCategories().Find(t => t.QboId.ToString() == option.Key);
                                    // One entry per changed option, naming the class and the old
                                    // and new record names.
                                    auditer.AddText($"QuickBooks class option {origClass.Name} changed from '{origText}' to '{newText}'");
                                }
                            }
                            else
                            {
                                // This option is not in the new row, so only the original side is
                                // named and the new side is shown as not mapped.
                                string origText = string.Empty;
                                switch (classLine.Value.SynergyTrackingOptionId)
                                {
                                    case (int)ConnectSettingsOptionEnumType.NoTracking:
                                        origText = "None";
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.ProjectManager:
                                    case (int)ConnectSettingsOptionEnumType.AccountManager:
                                    case (int)ConnectSettingsOptionEnumType.StageManager:
                                        // Here Text is read without ?., so the original record has
                                        // to exist in its list.
                                        origText = allStaff.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.Discipline:
                                        origText = allDisciplines.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                    case (int)ConnectSettingsOptionEnumType.CostCentre:
                                        origText = allCostCentres.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                }
                                // The class is looked up again by option key for the removal
                                // message.
                                QboClass origClass = _Qbo.FetchAllCategories().Find(t => t.QboId.ToString() == option.Key);
                                auditer.AddText($"Tracking category option {origClass.Name} changed from '{origText}' to 'not mapped'");
                            }
                        }
                    }
                    else
                    {
                        // For a dropped category only its tracking type label is recorded. Its
                        // individual options are not listed.
                        string origText = string.Empty;
                        switch (classLine.Value.SynergyTrackingOptionId)
                        {
                            case (int)ConnectSettingsOptionEnumType.NoTracking:
                                origText = "None";
                                break;
                            case (int)ConnectSettingsOptionEnumType.ProjectManager:
                                origText = "Project manager";
                                break;
                            case (int)ConnectSettingsOptionEnumType.AccountManager:
                                origText = "Contact account manager";
                                break;
                            case (int)ConnectSettingsOptionEnumType.StageManager:
                                origText = "Stage manager";
                                break;
                            case (int)ConnectSettingsOptionEnumType.Discipline:
                                origText = "Discipline";
                                break;
                            case (int)ConnectSettingsOptionEnumType.CostCentre:
                                origText = "Cost centre";
                                break;
                        }
                        // The message shows the old tracking type and not mapped as the new side.
                        auditer.AddText($"QuickBooks class mapping changed from '{origText}' to not mapped");
                    }
                }

                // QBO Bills
                auditer.Audit(newSettings.BillSyncSettings, origSettings.BillSyncSettings,
                    new List<string>() { nameof(BillSyncSettings.ExportBills), nameof(BillSyncSettings.BillNoteAsZeroLineItem), nameof(BillSyncSettings.ImportPaidStatus) });

                // Service Item source
                if (origSettings.BillSyncSettings.ServiceOptionId != newSettings.BillSyncSettings.ServiceOptionId)
                {
                    // The bill service item source is labelled with the same two-pass loop, using
                    // ConnectOption constants.
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int serviceOptionId = 0;
                        string serviceOption = string.Empty;
                        if (r == 0)
                        {
                            serviceOptionId = origSettings.BillSyncSettings.ServiceOptionId;
                        }
                        else
                        {
                            serviceOptionId = newSettings.BillSyncSettings.ServiceOptionId;
                        }

                        // Case labels are ConnectOption constants. An id that matches none of them
                        // leaves the label empty.
                        switch (serviceOptionId)
                        {
                            case ConnectOption.NoService:
                                serviceOption = "None";
                                break;
                            case ConnectOption.DisciplineService:
                                serviceOption = "Discipline";
                                break;
                            case ConnectOption.CostCentreService:
                                serviceOption = "Cost centre";
                                break;
                            case ConnectOption.ExpenseTypesService:
                                serviceOption = "Expense type";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = serviceOption;
                        }
                        else
                        {
                            after = serviceOption;
                        }
                    }

                    // Recorded as free text that calls this the QBO job source.
                    auditer.AddText($"Bill settings - QBO job source changed from '{orig}' to '{after}'");
                }

                // The bill account source is labelled Fixed or Expense type. Any other id gives an
                // empty label.
                if (origSettings.BillSyncSettings.AccountSourceId != newSettings.BillSyncSettings.AccountSourceId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int accountSourceId = 0;
                        string accountSource = string.Empty;
                        if (r == 0)
                        {
                            accountSourceId = origSettings.BillSyncSettings.AccountSourceId;
                        }
                        else
                        {
                            accountSourceId = newSettings.BillSyncSettings.AccountSourceId;
                        }

                        switch (accountSourceId)
                        {
                            case ConnectOption.FixedBillAccountCode:
                                accountSource = "Fixed";
                                break;
                            case ConnectOption.ExpenseTypeAccountCode:
                                accountSource = "Expense type";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = accountSource;
                        }
                        else
                        {
                            after = accountSource;
                        }
                    }

                    // Recorded through Add against the original bill settings under
                    // AccountSourceId.
                    auditer.Add(origSettings.BillSyncSettings, nameof(BillSyncSettings.AccountSourceId), orig, after);
                }

                // Bill account codes are resolved through the expense account list, not the
                // revenue list used for invoices.
                if (origSettings.BillSyncSettings.AccountCode != newSettings.BillSyncSettings.AccountCode)
                {
                    QboAccount orig = _Qbo.FetchAllExpenseAccounts().Find(a => a.QboId == origSettings.BillSyncSettings.AccountCode);
                    QboAccount after = _Qbo.FetchAllExpenseAccounts().Find(a => a.QboId == newSettings.BillSyncSettings.AccountCode);
                    // The branches mirror the invoice account code but read AccountName directly.
                    // The first branch therefore needs the new account found, and the other two
                    // need the original found.
                    if (orig == null)
                    {
                        auditer.AddText($"QBO bill account code changed from not mapped to {after.AccountName}");
                    }
                    else if (after != null)
                    {
                        auditer.AddText($"QBO bill account code changed from '{orig.AccountName}' to '{after.AccountName}'");
                    }
                    else
                    {
                        auditer.AddText($"QBO bill account code changed from '{orig.AccountName}' to not mapped");
                    }
                }

                // The bill line description option is labelled with the two-pass loop. Only two
                // ConnectOption values have labels.
                if (origSettings.BillSyncSettings.LineDescriptionOptionId != newSettings.BillSyncSettings.LineDescriptionOptionId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int lineDescriptionOptionId = 0;
                        string lineDescriptionOption = string.Empty;
                        if (r == 0)
                        {
                            lineDescriptionOptionId = origSettings.BillSyncSettings.LineDescriptionOptionId;
                        }
                        else
                        {
                            lineDescriptionOptionId = newSettings.BillSyncSettings.LineDescriptionOptionId;
                        }

                        switch (lineDescriptionOptionId)
                        {
                            case ConnectOption.ExpenseTypeInBillLines:
                                lineDescriptionOption = "Expense type";
                                break;
                            case ConnectOption.BillCommentInBillLines:
                                lineDescriptionOption = "Bill line description";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = lineDescriptionOption;
                        }
                        else
                        {
                            after = lineDescriptionOption;
                        }
                    }

                    // Recorded through Add under LineDescriptionOptionId, with labels rather than
                    // ids.
                    auditer.Add(origSettings.BillSyncSettings, nameof(BillSyncSettings.LineDescriptionOptionId), orig, after);
                }

                // QBO Expenses
                auditer.Audit(newSettings.ExpenseSyncSettings, origSettings.ExpenseSyncSettings,
                    new List<string>() { nameof(ExpenseSyncSettings.ExportExpenses), nameof(ExpenseSyncSettings.ExpenseNoteAsLineItem) });

                // Service Item source
                if (origSettings.ExpenseSyncSettings.ServiceOptionId != newSettings.ExpenseSyncSettings.ServiceOptionId)
                {
                    // The expense service source uses the Libraries.SERVICE_SOURCES constants,
                    // which are separate from the bill's ConnectOption values.
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int serviceOptionId = 0;
                        string serviceOption = string.Empty;
                        if (r == 0)
                        {
                            serviceOptionId = origSettings.ExpenseSyncSettings.ServiceOptionId;
                        }
                        else
                        {
                            serviceOptionId = newSettings.ExpenseSyncSettings.ServiceOptionId;
                        }

                        switch (serviceOptionId)
                        {
                            case Libraries.SERVICE_SOURCES.NONE:
                                serviceOption = "None";
                                break;
                            case Libraries.SERVICE_SOURCES.Project:
                                serviceOption = "Project";
                                break;
                            case Libraries.SERVICE_SOURCES.ExpenseType:
                                serviceOption = "Expense type";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = serviceOption;
                        }
                        else
                        {
                            after = serviceOption;
                        }
                    }

                    // Recorded as free text that calls this the QBO job source, prefixed with
                    // Expense settings.
                    auditer.AddText($"Expense settings - QBO job source changed from '{orig}' to '{after}'");
                }

                // The expense account source is labelled with Libraries.EXPENSE_ACCOUNT_SOURCES.
                // Unknown ids give an empty label.
                if (origSettings.ExpenseSyncSettings.AccountSourceId != newSettings.ExpenseSyncSettings.AccountSourceId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int accountSourceId = 0;
                        string accountSource = string.Empty;
                        if (r == 0)
                        {
                            accountSourceId = origSettings.ExpenseSyncSettings.AccountSourceId;
                        }
                        else
                        {
                            accountSourceId = newSettings.ExpenseSyncSettings.AccountSourceId;
                        }

                        switch (accountSourceId)
                        {
                            case Libraries.EXPENSE_ACCOUNT_SOURCES.FIXED:
                                accountSource = "Fixed";
                                break;
                            case Libraries.EXPENSE_ACCOUNT_SOURCES.EXPENSE_TYPE:
                                accountSource = "Expense type";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = accountSource;
                        }
                        else
                        {
                            after = accountSource;
                        }
                    }

                    // Recorded against the original expense settings under AccountSourceId.
                    auditer.Add(origSettings.ExpenseSyncSettings, nameof(ExpenseSyncSettings.AccountSourceId), orig, after);
                }

                // The expense account code is resolved through the same expense account list as
                // bills.
                if (origSettings.ExpenseSyncSettings.AccountCode != newSettings.ExpenseSyncSettings.AccountCode)
                {
                    QboAccount orig = _Qbo.FetchAllExpenseAccounts().Find(a => a.QboId == origSettings.ExpenseSyncSettings.AccountCode);
                    QboAccount after = _Qbo.FetchAllExpenseAccounts().Find(a => a.QboId == newSettings.ExpenseSyncSettings.AccountCode);
                    // As with bills, AccountName is read directly. When the original is not found
                    // the new account has to be found, and otherwise the original has to be.
                    if (orig == null)
                    {
                        auditer.AddText($"QBO expense account code changed from not mapped to {after.AccountName}");
                    }
                    else if (after != null)
                    {
                        auditer.AddText($"QBO expense account code changed from '{orig.AccountName}' to '{after.AccountName}'");
                    }
                    else
                    {
                        auditer.AddText($"QBO expense account code changed from '{orig.AccountName}' to not mapped");
                    }
                }

                // Expense line descriptions have five labelled options from
                // Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS. Any other id gives an empty label.
                if (origSettings.ExpenseSyncSettings.LineDescriptionOptionId != newSettings.ExpenseSyncSettings.LineDescriptionOptionId)
                {
                    string orig = string.Empty;
                    string after = string.Empty;

                    for (int r = 0; r < 2; r++)
                    {
                        int lineDescriptionOptionId = 0;
                        string lineDescriptionOption = string.Empty;
                        if (r == 0)
                        {
                            lineDescriptionOptionId = origSettings.ExpenseSyncSettings.LineDescriptionOptionId;
                        }
                        else
                        {
                            lineDescriptionOptionId = newSettings.ExpenseSyncSettings.LineDescriptionOptionId;
                        }

                        switch (lineDescriptionOptionId)
                        {
                            case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Project_Stage_Rate_ExpType:
                                lineDescriptionOption = "Project, stage, rate and expense type";
                                break;
                            case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Project_Stage:
                                lineDescriptionOption = "Project and stage";
                                break;
                            case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Rate_ExpType:
                                lineDescriptionOption = "Rate and expense type";
                                break;
                            case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.ExpenseType:
                                lineDescriptionOption = "Expense type";
                                break;
                            case Libraries.EXPENSE_LINE_DESCRIPTION_OPTIONS.Notes:
                                lineDescriptionOption = "Expense note";
                                break;
                        }

                        if (r == 0)
                        {
                            orig = lineDescriptionOption;
                        }
                        else
                        {
                            after = lineDescriptionOption;
                        }
                    }

                    // Recorded through Add under LineDescriptionOptionId.
                    auditer.Add(origSettings.ExpenseSyncSettings, nameof(ExpenseSyncSettings.LineDescriptionOptionId), orig, after);
                }

                // A row is written only if at least one check added text. Saving settings with no
                // detected change stores nothing.
                if (!string.IsNullOrEmpty(auditer.ToString()))
                {
                    // The audit row is keyed by organisation and settings id. The current user's
                    // name fills both user arguments, and the collected text is the body.
                    _tables.ConnectSettingsAudits.Add(organisationId,
                                                      connectSettingsId,
                                                      _db.CurrentUser.UserName,
                                                      _db.CurrentUser.UserName,
                                                      auditer.ToString());
                }
            }
            catch (Exception) { }
        }
    }
}
