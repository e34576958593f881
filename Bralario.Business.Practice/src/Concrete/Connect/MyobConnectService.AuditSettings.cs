/*
 * Compares the old and the new sync settings for one organisation and writes a single readable
 * audit row that describes what changed. The one method works through the sections in a fixed
 * order: payment, contact and invoice settings with their tax and payment account mappings, then
 * bills, then expenses, then tracking categories. Every entry goes into one shared ObjectAuditer.
 * Numeric option ids are turned into fixed labels, and stored id lists are turned into
 * descriptions through lookups on the organisation's data and on the account, tax code and
 * category fetches of _myob. The row is stored through _tables only as the last step and only when
 * the collected text is non-empty, and any exception silently drops the whole audit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Connect
{
	public partial class MyobConnectService : BaseConnectService, IMyobConnectService
	{
        /// <summary>
        /// Builds the audit text by comparing origSettings with newSettings section by section and
        /// stores it against organisationId and connectSettingsId. Both settings objects and every
        /// nested section they reach must be non-null, and each side's tracking category mapping
        /// must hold the "myobCategory" key. Every id or key read from either side is expected to
        /// exist in the lookup it is matched against. When any of these does not hold, the
        /// exception ends up in the catch at the end and nothing is written.
        /// </summary>
        private void AuditSettingsChanges(long organisationId, long connectSettingsId, SyncSettings origSettings,
            SyncSettings newSettings)
        {
            // Everything below runs inside one try, so an exception at any step discards every
            // entry already collected. The audit row is written only by the final step, and that
            // step is never reached after a throw.
            try
            {
                //Audit for Receivable Section
                var objectAuditer = new ObjectAuditer();
                // Audit receives the new section, the original section and this list of property
                // names; how it compares them is decided inside ObjectAuditer. Fields that need
                // labels or lookups are compared by hand further down instead.
                var paymentLow = new List<string> { "ExportPayments", "ImportPayments", "MapAllPaymentsToOneAccount" };
                objectAuditer.Audit(newSettings.PaymentSyncSettings, origSettings.PaymentSyncSettings, paymentLow);
                // Only the date part is compared, so two values on the same day at different hours
                // are equal and produce no entry.
                if (origSettings.ExportFromDate.Date != newSettings.ExportFromDate.Date)
                {
                    // Both sides are rendered with ToShortDateString, which follows the current
                    // thread culture. The logged date format therefore depends on the culture in
                    // force when the update runs.
                    objectAuditer.Add(origSettings, "ExportFromDate",
                        origSettings.ExportFromDate.Date.ToShortDateString(),
                        newSettings.ExportFromDate.Date.ToShortDateString());
                }

                // Contacts need only the generic Audit pass, with a single named property.
                var contactLow = new List<string> { "ContactNameTruncated" };
                objectAuditer.Audit(newSettings.ContactSyncSettings, origSettings.ContactSyncSettings, contactLow);

                // The text option ids are compared as ints, and only when they differ are both
                // sides turned into labels.
                if (origSettings.InvoiceSyncSettings.InvoiceTextOptionId != newSettings.InvoiceSyncSettings.InvoiceTextOptionId)
                {
                    // oldOpt and newOpt start empty, so an id that matches no switch case is
                    // logged as an empty label and does not throw.
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var invoiceSyncOptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { invoiceSyncOptionId = origSettings.InvoiceSyncSettings.InvoiceTextOptionId; }
                        else { invoiceSyncOptionId = newSettings.InvoiceSyncSettings.InvoiceTextOptionId; }

                        // The cases mix a literal with enum members cast to int. An id that
                        // matches no case leaves optEnum empty.
                        switch (invoiceSyncOptionId)
                        {
                            case 54:
                                optEnum = "None";
                                break;
                            case (int)InvoiceTextOption.AddAsCommentField:
                                optEnum = "In comment field";
                                break;
                            case (int)InvoiceTextOption.AddAsLineItem:
                                optEnum = "As header transaction line";
                                break;

                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    // Logged as a structured entry on origSettings.InvoiceSyncSettings under the
                    // property name, with the labels as the old and new values instead of the raw
                    // ids.
                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "InvoiceTextOptionId", oldOpt, newOpt);
                }

                // Reference source changes use the same two-pass labelling, but they are logged as
                // free text rather than as a property entry.
                if (origSettings.InvoiceSyncSettings.ReferenceSourceId != newSettings.InvoiceSyncSettings.ReferenceSourceId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var refSyncId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { refSyncId = origSettings.InvoiceSyncSettings.ReferenceSourceId; }
                        else { refSyncId = newSettings.InvoiceSyncSettings.ReferenceSourceId; }

                        switch (refSyncId)
                        {
                            case 57:
                                optEnum = "None";
                                break;
                            case (int)InvoiceReferenceType.ProjectName:
                                optEnum = "Synergy project name";
                                break;
                            case (int)InvoiceReferenceType.ProjectReferenceName:
                                optEnum = "Synergy project external name";
                                break;

                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    // The message quotes both labels. An id with no matching case appears as a
                    // pair of quotes with nothing between them.
                    objectAuditer.AddText("MYOB journal memo '" + oldOpt + "' to '" + newOpt + "'");
                }

                // FilterInvoices is compared with != and each side is logged through its own
                // ToString, so the entry shows the values exactly as ToString renders them.
                if (origSettings.InvoiceSyncSettings.FilterInvoices != newSettings.InvoiceSyncSettings.FilterInvoices)
                {
                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "FilterInvoices", origSettings.InvoiceSyncSettings.FilterInvoices.ToString(), newSettings.InvoiceSyncSettings.FilterInvoices.ToString());
                }

                // The id lists are compared by joining each into a comma-separated string, which
                // depends on order. For example, [1, 2] against [2, 1] gives "1, 2" and "2, 1" and
                // counts as a change even though the members are the same. Two empty lists both
                // give an empty string and match.
                if (String.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds) != String.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds))
                {
                    var origInvoicePrefixList = new List<string>();
                    var newInvoicePrefixList = new List<string>();

                    // The numbering lookup is fetched once and reused for both sides. Each stored
                    // id is matched on Value and replaced by the item's Text.
                    var invoicePrefix = GetInvoiceAndCreditNumbering(organisationId);
                    foreach (var numberingIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        var prefixIdDesc = invoicePrefix.Find(a => a.Value == numberingIdItem).Text;
                        origInvoicePrefixList.Add(prefixIdDesc);
                    }
                    foreach (var numberingIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        var prefixIdDesc = invoicePrefix.Find(a => a.Value == numberingIdItem).Text;
                        newInvoicePrefixList.Add(prefixIdDesc);
                    }

                    // An empty side is shown as -NONE-. For example, clearing two prefixes logs
                    // the old value "A, B" and the new value "-NONE-", never an empty string.
                    if (origInvoicePrefixList.Count == 0)
                    {
                        origInvoicePrefixList.Add("-NONE-");
                    }

                    if (newInvoicePrefixList.Count == 0)
                    {
                        newInvoicePrefixList.Add("-NONE-");
                    }

                    // The joined descriptions keep the order of the stored ids, so the logged list
                    // follows the settings and not the lookup.
                    objectAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "InvoicePrefixIds", String.Join(", ", origInvoicePrefixList), String.Join(", ", newInvoicePrefixList));
                }

                // Project prefixes use the same join-and-compare step, but they resolve through
                // GetProjectNumbering, matching on Id and reading Description instead of Value and
                // Text.
                if (String.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds) != String.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds))
                {
                    var origInvProjectPrefixList = new List<string>();
                    var newInvProjectPrefixList = new List<string>();

                    // This lookup is fetched separately from the invoice numbering above and is
                    // used only for this block.
                    var invProjectPrefix = GetProjectNumbering(organisationId);
                    foreach (var numberingIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixIdDesc = invProjectPrefix.Find(a => a.Id == numberingIdItem).Description;
                        origInvProjectPrefixList.Add(prefixIdDesc);
                    }
                    foreach (var numberingIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixIdDesc = invProjectPrefix.Find(a => a.Id == numberingIdItem).Description;
                        newInvProjectPrefixList.Add(prefixIdDesc);
                    }

                    if (origInvProjectPrefixList.Count == 0)
                    {
                        origInvProjectPrefixList.Add("-NONE-");
                    }

                    if (newInvProjectPrefixList.Count == 0)
                    {
                        newInvProjectPrefixList.Add("-NONE-");
                    }

                    objectAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "ProjectPrefixIds", String.Join(", ", origInvProjectPrefixList), String.Join(", ", newInvProjectPrefixList));
                }

                // Office ids get the same order-sensitive string comparison before any lookup is
                // made.
                if (String.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds) != String.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds))
                {
                    var origOfficeList = new List<string>();
                    var newOfficeList = new List<string>();

                    // Offices for the organisation are projected into ListItemIdDescription, with
                    // Id cast to long, so they can be matched on Id like the project numbering.
                    // Only Id and Description are read below; Selected is filled from IsDefault
                    // but is not used here.
                    var officeList = _db.Offices.GetOffices(organisationId)
                            .Select(x => new ListItemIdDescription
                            {
                                Id = (long)x.Id,
                                Description = x.Name,
                                Selected = x.IsDefault

                            }).ToList();

                    foreach (var officeIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        var officeIdDesc = officeList.Find(a => a.Id == officeIdItem).Description;
                        origOfficeList.Add(officeIdDesc);
                    }
                    foreach (var officeIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        var officeIdDesc = officeList.Find(a => a.Id == officeIdItem).Description;
                        newOfficeList.Add(officeIdDesc);
                    }

                    // As with the prefixes, an emptied office list is logged as -NONE- on its
                    // side.
                    if (origOfficeList.Count == 0)
                    {
                        origOfficeList.Add("-NONE-");
                    }

                    if (newOfficeList.Count == 0)
                    {
                        newOfficeList.Add("-NONE-");
                    }

                    // The entry goes on origSettings.InvoiceSyncSettings.FilteringOptions, the
                    // same target as the two prefix entries above.
                    objectAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "InvoiceOfficeIds", String.Join(", ", origOfficeList), String.Join(", ", newOfficeList));
                }

                // The whole custom field lists are serialized with ToJson and compared as strings,
                // as a gate before any per-field work. Reordering the same fields changes the JSON
                // and enters the block, but the per-field checks then find equal JSON for every Id
                // and log nothing.
                if (origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson() != newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson())
                {
                    // iterate over settings, check if values have been changed
                    origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(origCustomField =>
                    {
                        // find corresponding new custom field by ID
                        var newCustomField = newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(newField => newField.Id == origCustomField.Id).FirstOrDefault();

                        // Example: the original fields have Ids 1 and 2, and the new fields have
                        // Ids 2 and 3, with field 2's value changed. This first pass logs field 2
                        // as changed and field 1 as deleted, and the second pass logs field 3 as
                        // added.
                        if (newCustomField != null)
                        {
                            // check if values match
                            if(newCustomField.ToJson() != origCustomField.ToJson())
                            {
                                // values have been changed, add to text
                                objectAuditer.AddText("Invoice filter custom field '" + origCustomField.Name + "' changed from '" + BuildCustomFieldString(origCustomField) + "' to '" + BuildCustomFieldString(newCustomField) + "'");
                            }
                        }
                        else
                        {
                            // custom field has been deleted, add to text
                            objectAuditer.AddText("Invoice filter custom field '" + origCustomField.Name + " " + BuildCustomFieldString(origCustomField) + "' has been deleted");
                        }
                    });
                    // iterate over new settings, check if any new custom fields have been added
                    newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(newCustomField =>
                    {
                        // find corresponding original custom field by ID
                        var origCustomField = origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(origField => origField.Id == newCustomField.Id).FirstOrDefault();

                        // Only new fields whose Id is missing from the original list are reported
                        // here. Changed and deleted fields were handled in the first pass, so
                        // nothing is logged twice. The deleted and added messages put the name and
                        // the value text inside one pair of quotes, while the changed message
                        // quotes them separately.
                        if (origCustomField == null)
                        {
                            // custom field has been added, add to text
                            objectAuditer.AddText("Invoice filter custom field '" + newCustomField.Name + " " + BuildCustomFieldString(newCustomField) + "' has been added");
                        }
                    });
                }


                // InvoiceSourceId has two labelled values, both literals. Any other id leaves its
                // side empty.
                if (origSettings.InvoiceSyncSettings.InvoiceSourceId != newSettings.InvoiceSyncSettings.InvoiceSourceId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var invoiceSyncsourceId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { invoiceSyncsourceId = origSettings.InvoiceSyncSettings.InvoiceSourceId; }
                        else { invoiceSyncsourceId = newSettings.InvoiceSyncSettings.InvoiceSourceId; }

                        switch (invoiceSyncsourceId)
                        {
                            case 27:
                                optEnum = "Include by invoice prefix";
                                break;
                            case 37:
                                optEnum = "All invoices";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    // Logged as a property entry on the invoice section, like the text option.
                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "InvoiceSourceId", oldOpt, newOpt);
                }


                // The job source cases are InvoiceIntegrationLevel members cast to int. Like the
                // reference source, this change is logged as free text.
                if (origSettings.InvoiceSyncSettings.ServiceOptionId != newSettings.InvoiceSyncSettings.ServiceOptionId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var invoiceSyncsourceId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { invoiceSyncsourceId = origSettings.InvoiceSyncSettings.ServiceOptionId; }
                        else { invoiceSyncsourceId = newSettings.InvoiceSyncSettings.ServiceOptionId; }

                        switch (invoiceSyncsourceId)
                        {
                            case (int)InvoiceIntegrationLevel.SynergyId:
                                optEnum = "None";
                                break;
                            case (int)InvoiceIntegrationLevel.Project:
                                optEnum = "Project";
                                break;
                            case (int)InvoiceIntegrationLevel.Discipline:
                                optEnum = "Discipline";
                                break;
                            case (int)InvoiceIntegrationLevel.CostCentre:
                                optEnum = "Cost centre";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.AddText("MYOB job source changed from '" + oldOpt + "' to '" + newOpt + "'");
                }

                // Account source labels come from AccountCodeSource members, and the change is
                // logged as a property entry.
                if (origSettings.InvoiceSyncSettings.AccountSourceId != newSettings.InvoiceSyncSettings.AccountSourceId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var invoiceSyncsourceId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { invoiceSyncsourceId = origSettings.InvoiceSyncSettings.AccountSourceId; }
                        else { invoiceSyncsourceId = newSettings.InvoiceSyncSettings.AccountSourceId; }

                        switch (invoiceSyncsourceId)
                        {
                            case (int)AccountCodeSource.ExportMyobRevenueAccount:
                                optEnum = "Fixed";
                                break;
                            case (int)AccountCodeSource.Discipline:
                                optEnum = "Discipline";
                                break;
                            case (int)AccountCodeSource.CostCentre:
                                optEnum = "Cost centre";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "AccountSourceId", oldOpt, newOpt);
                }

                // Both account ids are looked up among the revenue accounts from _myob and shown
                // by DisplayID. Three messages are possible: if the original is not found, the
                // text reads "from not mapped to" the new account; if both are found, it names
                // both; if only the new one is missing, it ends "to not mapped".
                if (origSettings.InvoiceSyncSettings.MyobAccountId != newSettings.InvoiceSyncSettings.MyobAccountId)
                {
                    MyobAccount origMyobAccount = _myob.FetchRevenueAccounts().Find(a => a.AccountID == origSettings.InvoiceSyncSettings.MyobAccountId);
                    MyobAccount newMyobAccount = _myob.FetchRevenueAccounts().Find(a => a.AccountID == newSettings.InvoiceSyncSettings.MyobAccountId);
                    if (origMyobAccount == null)
                    {
                        objectAuditer.AddText("MYOB account code changed from not mapped to " + newMyobAccount.DisplayID);
                    }
                    else if (newMyobAccount != null)
                    {
                        objectAuditer.AddText("MYOB account code changed from '" + origMyobAccount.DisplayID + "' to '" + newMyobAccount.DisplayID + "'");
                    }
                    else
                    {
                        objectAuditer.AddText("MYOB account code changed from '" + origMyobAccount.DisplayID + "' to not mapped");
                    }
                }

                // The block runs when the two TaxMapping values differ under !=. Inside, the loops
                // compare entry by entry, so the logged lines reflect actual per-rule differences.
                // Keys are matched against each rule's Id.ToString(), and values against each tax
                // code's TaxCodeID.ToString().
                if (origSettings.InvoiceSyncSettings.TaxMapping != newSettings.InvoiceSyncSettings.TaxMapping)
                {
                    // The tax rules are fetched once and shared by both loops to turn a key into
                    // the rule's Description.
                    var synergyTaxRuleList = GetAllSynergyTaxRules(organisationId);

                    // Worked example: the original is {"1":"10"} and the new is {"1":"20",
                    // "2":"30"}. This loop finds key 1 on both sides with 10 and 20 differing, and
                    // logs rule 1 moving from code 10's Code to code 20's Code. The next loop
                    // finds key 2 absent from the original and logs it as not mapped before and
                    // mapped to code 30 now. A key present only in the original logs "mapping
                    // removed".
                    foreach (var taxLine in origSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        var synergyTaxRule = synergyTaxRuleList.Find(t => t.Id.ToString() == taxLine.Key);
                        // The original tax code is resolved before it is known whether it is
                        // needed, so the changed branch and the removed branch can both use it.
                        var origMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == taxLine.Value);

                        if (newSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            //if the line exists - just check that the sub items are equal
                            if (taxLine.Value != newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key])
                            {
                                var newMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key]);
                                // If the original code id has no match among all tax codes, the
                                // old side reads "was not mapped". If the new id has no match, the
                                // last branch reports the mapping as removed.
                                if (origMyobTaxCode == null)
                                {
                                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping", synergyTaxRule.Description + " was not mapped", synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                                }
                                else if (newMyobTaxCode != null)
                                {
                                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                                }
                                else
                                {
                                    objectAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapping removed");
                                }
                            }
                        }
                        else
                        {
                            objectAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapping removed");
                        }
                    }
                    // The second pass, over the new mapping, reports only keys absent from the
                    // original. Keys present on both sides were covered by the first pass.
                    foreach (var taxLine in newSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        var synergyTaxRule = synergyTaxRuleList.Find(t => t.Id.ToString() == taxLine.Key);
                        var newMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == taxLine.Value);

                        //new lines have been added
                        if (!origSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            objectAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping", synergyTaxRule.Description + " was not mapped", synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                        }

                    }
                }

                // Expense tax mappings go through the same two-pass comparison as the invoice tax
                // mappings, with entries logged against origSettings.ExpenseTaxMappingSettings.
                if (origSettings.ExpenseTaxMappingSettings.TaxMapping != newSettings.ExpenseTaxMappingSettings.TaxMapping)
                {
                    // The rule list is fetched again here, independently of the invoice block
                    // above.
                    var synergyTaxRuleList = GetAllSynergyTaxRules(organisationId);

                    foreach (var taxLine in origSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        var synergyTaxRule = synergyTaxRuleList.Find(t => t.Id.ToString() == taxLine.Key);
                        var origMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == taxLine.Value);

                        if (newSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            //if the line exists - just check that the sub items are equal
                            if (taxLine.Value != newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key])
                            {
                                var newMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key]);
                                if (origMyobTaxCode == null)
                                {
                                    objectAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping", synergyTaxRule.Description + " was not mapped", synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                                }
                                else if (newMyobTaxCode != null)
                                {
                                    objectAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                                }
                                else
                                {
                                    objectAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapping removed");
                                }
                            }
                        }
                        else
                        {
                            objectAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping", synergyTaxRule.Description + " mapped to " + origMyobTaxCode.Code, synergyTaxRule.Description + " mapping removed");
                        }
                    }
                    foreach (var taxLine in newSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        var synergyTaxRule = synergyTaxRuleList.Find(t => t.Id.ToString() == taxLine.Key);
                        var newMyobTaxCode = _myob.FetchAllTaxCodes().Find(t => t.TaxCodeID.ToString() == taxLine.Value);

                        //new lines have been added
                        if (!origSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            objectAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping", synergyTaxRule.Description + " was not mapped", synergyTaxRule.Description + " mapped to " + newMyobTaxCode.Code);
                        }

                    }
                }

                // Either payment account may be missing, in which case a null is logged for that
                // side.
                if (origSettings.PaymentSyncSettings.MyobPaymentAccountId != newSettings.PaymentSyncSettings.MyobPaymentAccountId)
                {
                    MyobAccount origMyobAccount = _myob.FetchPaymentAccounts().Find(a => a.AccountID == origSettings.PaymentSyncSettings.MyobPaymentAccountId);
                    MyobAccount newMyobAccount = _myob.FetchPaymentAccounts().Find(a => a.AccountID == newSettings.PaymentSyncSettings.MyobPaymentAccountId);

                    objectAuditer.Add(origSettings.PaymentSyncSettings, "MyobPaymentAccountId", origMyobAccount?.DisplayID, newMyobAccount?.DisplayID);
                }

                // Payment mappings key a payment type id, matched against _PaymentType.All, to a
                // payment account id, both compared as strings. They are checked in the same two
                // passes as the tax mappings.
                if (origSettings.PaymentSyncSettings.AccountMapping != newSettings.PaymentSyncSettings.AccountMapping)
                {
                    // Payment types are materialized once into a list so both passes can use Find
                    // on it.
                    var synPaymentTypeList = _PaymentType.All(organisationId).ToList();
                    foreach (var paymentLine in origSettings.PaymentSyncSettings.AccountMapping)
                    {
                        var synPayment = synPaymentTypeList.Find(t => t.Id.ToString() == paymentLine.Key);
                        if (newSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key))
                        {
                            if (paymentLine.Value != newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key])
                            {
                                var origMyobPayment = _myob.FetchPaymentAccounts().Find(t => t.AccountID.ToString() == paymentLine.Value);
                                var newMyobPayment = _myob.FetchPaymentAccounts().Find(p => p.AccountID.ToString() == newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key]);
                                // The branch order differs from the tax blocks. A missing new
                                // account is checked first and logged as removed, then the case
                                // where both are found, and last the case where only the original
                                // is missing, logged as "was not mapped".
                                if (newMyobPayment is null)
                                {
                                    objectAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping", synPayment.Description + " mapped to " + origMyobPayment.DisplayID, synPayment.Description + " mapping removed");
                                }
                                else if (origMyobPayment != null)
                                {
                                    objectAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping", synPayment.Description + " mapped to " + origMyobPayment.DisplayID, synPayment.Description + " mapped to " + newMyobPayment.DisplayID);
                                }
                                else
                                {
                                    objectAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping", synPayment.Description + " was not mapped", synPayment.Description + " mapped to " + newMyobPayment.DisplayID);
                                }

                            }
                        }
                        else
                        {
                            // For a key removed entirely from the new mapping, only the original
                            // account is looked up.
                            var origMyobPayment = _myob.FetchPaymentAccounts().Find(t => t.AccountID.ToString() == paymentLine.Value);
                            objectAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping", synPayment.Description + " mapped to " + origMyobPayment.DisplayID, synPayment.Description + " mapping removed");
                        }
                    }
                    // The second pass reports only payment types newly mapped, that is, keys
                    // absent from the original mapping.
                    foreach (var paymentLine in newSettings.PaymentSyncSettings.AccountMapping)
                    {
                        var synPayment = synPaymentTypeList.Find(t => t.Id.ToString() == paymentLine.Key);

                        if (!origSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key))
                        {

                            var myobPayment = _myob.FetchPaymentAccounts().Find(t => t.AccountID.ToString() == paymentLine.Value);
                            objectAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping", synPayment.Description + " was not mapped", synPayment.Description + " mapped to " + myobPayment.DisplayID);
                        }
                    }
                }

                //Bill Settings Section
                var billLow = new List<string> { "ExportBills", "BillNoteAsZeroLineItem", "ImportPaidStatus" };
                // Bills start with the generic Audit pass over three named properties before the
                // hand-written comparisons.
                objectAuditer.Audit(newSettings.BillSyncSettings, origSettings.BillSyncSettings, billLow);

                // The bill job source labels come from ConnectServiceConstants. A switch case
                // label must be a compile-time constant, so these members have to stay constants.
                if (origSettings.BillSyncSettings.ServiceOptionId != newSettings.BillSyncSettings.ServiceOptionId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var billsSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { billsSyncoptionId = origSettings.BillSyncSettings.ServiceOptionId; }
                        else { billsSyncoptionId = newSettings.BillSyncSettings.ServiceOptionId; }

                        switch (billsSyncoptionId)
                        {
                            case ConnectServiceConstants.Ignore:
                                optEnum = "None";
                                break;
                            case ConnectServiceConstants.Discipline:
                                optEnum = "Discipline";
                                break;
                            case ConnectServiceConstants.CostCentre:
                                optEnum = "Cost centre";
                                break;
                            case ConnectServiceConstants.ExpenseType:
                                optEnum = "Expense type";
                                break;

                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    // Logged as free text with a "Bill settings" prefix, so it can be told apart
                    // from the invoice job source message.
                    objectAuditer.AddText("Bill settings - MYOB job source changed from '" + oldOpt + "' to '" + newOpt + "'");
                }

                if (origSettings.BillSyncSettings.AccountSourceId != newSettings.BillSyncSettings.AccountSourceId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var billsSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { billsSyncoptionId = origSettings.BillSyncSettings.AccountSourceId; }
                        else { billsSyncoptionId = newSettings.BillSyncSettings.AccountSourceId; }

                        // The cases use ConnectAccountSourceConstants, and any other id leaves its
                        // label empty.
                        switch (billsSyncoptionId)
                        {
                            case ConnectAccountSourceConstants.Fixed:
                                optEnum = "Fixed";
                                break;
                            case ConnectAccountSourceConstants.ExpenseType:
                                optEnum = "Expense type";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.Add(origSettings.BillSyncSettings, "AccountSourceId", oldOpt, newOpt);
                }

                // Bill account ids resolve against FetchExpenseAccounts and produce the same three
                // messages as the revenue account, worded as bill account code.
                if (origSettings.BillSyncSettings.MyobAccountId != newSettings.BillSyncSettings.MyobAccountId)
                {
                    MyobAccount origMyobAccount = _myob.FetchExpenseAccounts().Find(a => a.AccountID == origSettings.BillSyncSettings.MyobAccountId);
                    MyobAccount newMyobAccount = _myob.FetchExpenseAccounts().Find(a => a.AccountID == newSettings.BillSyncSettings.MyobAccountId);
                    if (origMyobAccount == null)
                    {
                        objectAuditer.AddText("MYOB bill account code changed from not mapped to " + newMyobAccount.DisplayID);
                    }
                    else if (newMyobAccount != null)
                    {
                        objectAuditer.AddText("MYOB bill account code changed from '" + origMyobAccount.DisplayID + "' to '" + newMyobAccount.DisplayID + "'");
                    }
                    else
                    {
                        objectAuditer.AddText("MYOB bill account code changed from '" + origMyobAccount.DisplayID + "' to not mapped");
                    }
                }

                if (origSettings.BillSyncSettings.LineDescriptionOptionId != newSettings.BillSyncSettings.LineDescriptionOptionId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var billsSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { billsSyncoptionId = origSettings.BillSyncSettings.LineDescriptionOptionId; }
                        else { billsSyncoptionId = newSettings.BillSyncSettings.LineDescriptionOptionId; }

                        // Labelled from two literal ids; any other id logs an empty label.
                        switch (billsSyncoptionId)
                        {
                            case 98:
                                optEnum = "Expense type";
                                break;
                            case 99:
                                optEnum = "Bill line description";
                                break;

                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.Add(origSettings.BillSyncSettings, "LineDescriptionOptionId", oldOpt, newOpt);
                }

                if (origSettings.BillSyncSettings.FilterBills != newSettings.BillSyncSettings.FilterBills)
                {
                    // Logged through ToString on each side, like FilterInvoices.
                    objectAuditer.Add(origSettings.BillSyncSettings, "FilterBills", origSettings.BillSyncSettings.FilterBills.ToString(), newSettings.BillSyncSettings.FilterBills.ToString());
                }

                // Cost centre ids are joined and compared as strings, then resolved through
                // GetAllCostCentres by matching Value and reading Text.
                if (String.Join(", ", origSettings.BillSyncSettings.FilteringOptions.CostCentreIds) != String.Join(", ", newSettings.BillSyncSettings.FilteringOptions.CostCentreIds))
                {
                    var origCCList = new List<string>();
                    var newCCList = new List<string>();

                    var costCentreList = GetAllCostCentres(organisationId);
                    foreach (var costCentreId in origSettings.BillSyncSettings.FilteringOptions.CostCentreIds)
                    {
                        var costCentreDesc = costCentreList.Find(a => a.Value == costCentreId).Text;
                        origCCList.Add(costCentreDesc);
                    }
                    foreach (var costCentreId in newSettings.BillSyncSettings.FilteringOptions.CostCentreIds)
                    {
                        var costCentreDesc = costCentreList.Find(a => a.Value == costCentreId).Text;
                        newCCList.Add(costCentreDesc);
                    }

                    // An empty side is shown as -NONE-, as in the invoice filters.
                    if (origCCList.Count == 0)
                    {
                        origCCList.Add("-NONE-");
                    }

                    if (newCCList.Count == 0)
                    {
                        newCCList.Add("-NONE-");
                    }

                    objectAuditer.Add(origSettings.BillSyncSettings.FilteringOptions, "CostCentreIds", String.Join(", ", origCCList), String.Join(", ", newCCList));
                }

                // Discipline ids follow the same pattern, with GetAllDisciplines as the lookup.
                if (String.Join(", ", origSettings.BillSyncSettings.FilteringOptions.DisciplineIds) != String.Join(", ", newSettings.BillSyncSettings.FilteringOptions.DisciplineIds))
                {
                    var origDisciplineList = new List<string>();
                    var newDisciplineList = new List<string>();

                    var disciplineList = GetAllDisciplines(organisationId);
                    foreach (var disciplineId in origSettings.BillSyncSettings.FilteringOptions.DisciplineIds)
                    {
                        var disciplineDesc = disciplineList.Find(a => a.Value == disciplineId).Text;
                        origDisciplineList.Add(disciplineDesc);
                    }
                    foreach (var disciplineId in newSettings.BillSyncSettings.FilteringOptions.DisciplineIds)
                    {
                        var disciplineDesc = disciplineList.Find(a => a.Value == disciplineId).Text;
                        newDisciplineList.Add(disciplineDesc);
                    }

                    if (origDisciplineList.Count == 0)
                    {
                        origDisciplineList.Add("-NONE-");
                    }

                    if (newDisciplineList.Count == 0)
                    {
                        newDisciplineList.Add("-NONE-");
                    }

                    objectAuditer.Add(origSettings.BillSyncSettings.FilteringOptions, "DisciplineIds", String.Join(", ", origDisciplineList), String.Join(", ", newDisciplineList));
                }

                //Expense Settings Section
                var expenseLow = new List<string> { "ExportExpenses", "ExpenseNoteAsLineItem" };
                // Expenses start with the generic Audit pass over two named properties.
                objectAuditer.Audit(newSettings.ExpenseSyncSettings, origSettings.ExpenseSyncSettings, expenseLow);

                if (origSettings.ExpenseSyncSettings.ServiceOptionId != newSettings.ExpenseSyncSettings.ServiceOptionId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var expenseSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { expenseSyncoptionId = origSettings.ExpenseSyncSettings.ServiceOptionId; }
                        else { expenseSyncoptionId = newSettings.ExpenseSyncSettings.ServiceOptionId; }

                        // Three literal ids carry labels; any other id leaves that side empty.
                        switch (expenseSyncoptionId)
                        {
                            case 113:
                                optEnum = "None";
                                break;
                            case 114:
                                optEnum = "Project";
                                break;
                            case 115:
                                optEnum = "Expense type";
                                break;

                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    // Logged as free text with an "Expense settings" prefix, separate from the
                    // bill and invoice job source messages.
                    objectAuditer.AddText("Expense settings - MYOB job source changed from '" + oldOpt + "' to '" + newOpt + "'");
                }

                if (origSettings.ExpenseSyncSettings.AccountSourceId != newSettings.ExpenseSyncSettings.AccountSourceId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var expenseSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { expenseSyncoptionId = origSettings.ExpenseSyncSettings.AccountSourceId; }
                        else { expenseSyncoptionId = newSettings.ExpenseSyncSettings.AccountSourceId; }

                        // Two literal ids carry labels here, and the change is logged as a
                        // property entry.
                        switch (expenseSyncoptionId)
                        {
                            case 111:
                                optEnum = "Fixed";
                                break;
                            case 112:
                                optEnum = "Expense type";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.Add(origSettings.ExpenseSyncSettings, "AccountSourceId", oldOpt, newOpt);
                }

                // Expense account ids also resolve against FetchExpenseAccounts, with the same
                // three messages worded as expense account code.
                if (origSettings.ExpenseSyncSettings.MyobAccountId != newSettings.ExpenseSyncSettings.MyobAccountId)
                {
                    MyobAccount origMyobAccount = _myob.FetchExpenseAccounts().Find(a => a.AccountID == origSettings.ExpenseSyncSettings.MyobAccountId);
                    MyobAccount newMyobAccount = _myob.FetchExpenseAccounts().Find(a => a.AccountID == newSettings.ExpenseSyncSettings.MyobAccountId);
                    if (origMyobAccount == null)
                    {
                        objectAuditer.AddText("MYOB expense account code changed from not mapped to " + newMyobAccount.DisplayID);
                    }
                    else if (newMyobAccount != null)
                    {
                        objectAuditer.AddText("MYOB expense account code changed from '" + origMyobAccount.DisplayID + "' to '" + newMyobAccount.DisplayID + "'");
                    }
                    else
                    {
                        objectAuditer.AddText("MYOB expense account code changed from '" + origMyobAccount.DisplayID + "' to not mapped");
                    }
                }

                if (origSettings.ExpenseSyncSettings.LineDescriptionOptionId != newSettings.ExpenseSyncSettings.LineDescriptionOptionId)
                {
                    var oldOpt = string.Empty;
                    var newOpt = string.Empty;

                    for (var i = 0; i < 2; i++)
                    {
                        var expenseSyncoptionId = 0;
                        var optEnum = string.Empty;
                        if (i == 0) { expenseSyncoptionId = origSettings.ExpenseSyncSettings.LineDescriptionOptionId; }
                        else { expenseSyncoptionId = newSettings.ExpenseSyncSettings.LineDescriptionOptionId; }

                        // Five literal ids carry labels; an id outside them logs as empty.
                        switch (expenseSyncoptionId)
                        {
                            case 106:
                                optEnum = "Project, stage, rate and expense type";
                                break;
                            case 107:
                                optEnum = "Project and stage";
                                break;
                            case 108:
                                optEnum = "Rate and expense type";
                                break;
                            case 109:
                                optEnum = "Expense type";
                                break;
                            case 110:
                                optEnum = "Expense note";
                                break;
                        }
                        if (i == 0) { oldOpt = optEnum; } else { newOpt = optEnum; }
                    }
                    objectAuditer.Add(origSettings.ExpenseSyncSettings, "LineDescriptionOptionId", oldOpt, newOpt);
                }

                if (origSettings.ExpenseSyncSettings.FilterStaffExpenses != newSettings.ExpenseSyncSettings.FilterStaffExpenses)
                {
                    // FilterStaffExpenses is logged through ToString on each side.
                    objectAuditer.Add(origSettings.ExpenseSyncSettings, "FilterStaffExpenses", origSettings.ExpenseSyncSettings.FilterStaffExpenses.ToString(), newSettings.ExpenseSyncSettings.FilterStaffExpenses.ToString());
                }

                // Expense project prefixes are a list separate from the invoice project prefixes,
                // with their own comparison and their own GetProjectNumbering fetch.
                if (String.Join(", ", origSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds) != String.Join(", ", newSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds))
                {
                    var origProjectPrefixList = new List<string>();
                    var newProjectPrefixList = new List<string>();

                    var projectPrefixes = GetProjectNumbering(organisationId);
                    foreach (var numberingIdItem in origSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixIdDesc = projectPrefixes.Find(a => a.Id == numberingIdItem).Description;
                        origProjectPrefixList.Add(prefixIdDesc);
                    }
                    foreach (var numberingIdItem in newSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixIdDesc = projectPrefixes.Find(a => a.Id == numberingIdItem).Description;
                        newProjectPrefixList.Add(prefixIdDesc);
                    }

                    if (origProjectPrefixList.Count == 0)
                    {
                        origProjectPrefixList.Add("-NONE-");
                    }

                    if (newProjectPrefixList.Count == 0)
                    {
                        newProjectPrefixList.Add("-NONE-");
                    }

                    // The entry targets origSettings.ExpenseSyncSettings.FilteringOptions and uses
                    // the same -NONE- rule for an empty side.
                    objectAuditer.Add(origSettings.ExpenseSyncSettings.FilteringOptions, "ProjectPrefixIds", String.Join(", ", origProjectPrefixList), String.Join(", ", newProjectPrefixList));
                }

                // Expense custom fields get the same JSON gate and two Id-matched passes as the
                // invoice custom fields, with messages prefixed "Staff expense filter".
                if (origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ToJson() != newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ToJson())
                {
                    // iterate over settings, check if values have been changed
                    origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(origCustomField =>
                    {
                        // find corresponding new custom field by ID
                        var newCustomField = newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.Where(newField => newField.Id == origCustomField.Id).FirstOrDefault();

                        if (newCustomField != null)
                        {
                            // check if values match
                            if (newCustomField.ToJson() != origCustomField.ToJson())
                            {
                                // values have been changed, add to text
                                objectAuditer.AddText("Staff expense filter custom field '" + origCustomField.Name + "' changed from '" + BuildCustomFieldString(origCustomField) + "' to '" + BuildCustomFieldString(newCustomField) + "'");
                            }
                        }
                        else
                        {
                            // custom field has been deleted, add to text
                            objectAuditer.AddText("Staff expense filter custom field '" + origCustomField.Name + " " + BuildCustomFieldString(origCustomField) + "' has been deleted");
                        }
                    });
                    // iterate over new settings, check if any new custom fields have been added
                    newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(newCustomField =>
                    {
                        // find corresponding original custom field by ID
                        var origCustomField = origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.Where(origField => origField.Id == newCustomField.Id).FirstOrDefault();

                        if (origCustomField == null)
                        {
                            // custom field has been added, add to text
                            objectAuditer.AddText("Staff expense filter custom field '" + newCustomField.Name + " " + BuildCustomFieldString(newCustomField) + "' has been added");
                        }
                    });
                }

                //Audit for Tracking Categories
                var origTrackingCategoryRow = origSettings.TrackingCategorySettings.TrackingCategoryMapping["myobCategory"];
                // The row under "myobCategory" is read from both sides without a check, so both
                // mappings must contain that key. Its SynergyTrackingOptionId selects the category
                // against which the option names below are looked up.
                int origTC = origTrackingCategoryRow.SynergyTrackingOptionId;
                var newTrackingCategoryRow = newSettings.TrackingCategorySettings.TrackingCategoryMapping["myobCategory"];
                int newTC = newTrackingCategoryRow.SynergyTrackingOptionId;

                // A change of category is logged by the category's name, and ?? turns a null name
                // into an empty string so the entry still has both sides.
                if (origTC != newTC)
                {

                    string origTCName = GetSelectedTrackingCategoryName(origTC);
                    string newTCName = GetSelectedTrackingCategoryName(newTC);

                    objectAuditer.Add(origSettings.TrackingCategorySettings, "TrackingCategoryMapping", origTCName ?? "", newTCName ?? "");
                }

                // Each option key of the original row is compared with the new row. This loop
                // visits only the original row's keys.
                foreach (var option in origTrackingCategoryRow.Options)
                {
                    var origSynTCOpt = string.Empty;
                    var newSynTCOpt = string.Empty;

                    // When the key exists on both sides but the values are equal, neither branch
                    // sets a name and the strings stay empty.
                    if (newTrackingCategoryRow.Options.Keys.Contains(option.Key))
                    {
                        var newSynOption = newTrackingCategoryRow.Options[option.Key];
                        if (newSynOption != option.Value)
                        {
                            // Each side's option name is resolved within its own category: origTC
                            // for the old value and newTC for the new one. A change of category
                            // together with a change of option therefore still names each side
                            // correctly.
                            origSynTCOpt = GetSelectedTrackingCategoryOptionName(organisationId, origTC, option.Value);
                            newSynTCOpt = GetSelectedTrackingCategoryOptionName(organisationId, newTC, newSynOption);
                        }
                    }
                    else
                    {
                        // A key missing from the new row gets the fixed text "not mapped" as its
                        // new side.
                        origSynTCOpt = GetSelectedTrackingCategoryOptionName(organisationId, origTC, option.Value);
                        newSynTCOpt = "not mapped";
                    }
                    // This condition is true exactly when one of the two branches above set the
                    // names, so the empty strings are never logged. Example: original {"5":"a"}
                    // against new {"5":"b"} writes a line; against new {"5":"a"} it writes
                    // nothing.
                    if (!newTrackingCategoryRow.Options.Keys.Contains(option.Key) || newTrackingCategoryRow.Options[option.Key] != option.Value)
                    {
                        // The option key is matched against each category's CategoryId as a
                        // string, and that category's Name labels the message.
                        var thisCategory = _myob.FetchCategories().Find(c => c.CategoryId.ToString() == option.Key);
                        objectAuditer.AddText("Tracking category option " + thisCategory.Name + " changed from '" + origSynTCOpt + "' to '" + newSynTCOpt + "'");
                    }
                }

                // ToString on the auditer returns the accumulated text. A save with no recorded
                // differences gives an empty string, and then no audit row is added.
                if (!string.IsNullOrEmpty(objectAuditer.ToString()))
                {
                    // The current user's UserName is passed in two argument positions, along with
                    // the organisation and settings ids that the method received.
                    _tables.ConnectSettingsAudits.Add(organisationId, connectSettingsId, _db.CurrentUser.UserName,
                        _db.CurrentUser.UserName, objectAuditer.ToString());
                }
            }
            catch (Exception)
            {
                // Just don't break the update just because the audit could not log this time
            }
        }
    }
}
