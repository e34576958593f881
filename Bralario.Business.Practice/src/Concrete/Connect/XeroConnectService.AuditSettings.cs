/*
 * Compares an organisation's original and new SyncSettings section by section (invoice, payment,
 * tracking category, bill, expense) and writes a readable description of every difference as one
 * audit record. Stored ids are turned into display text through the organisation's lookups (_db
 * and the Get helpers) and through lists fetched with _Xero. Everything goes into one
 * ObjectAuditer. Plain flags use its generic Audit call, while ids, id lists, dictionaries and
 * custom fields get hand-built before and after text. The record is written only at the end and
 * only if some text was gathered. Any exception ends the method quietly with nothing written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Xero_Net.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        #region PRIVATE FUNCTIONS
        
        /// <summary>
        /// Builds the audit text for one settings save and stores it against organisationId and
        /// connectSettingsId. origSettings is the before state and newSettings the after state.
        /// Nearly every entry is attached to a section of origSettings, the object passed as the
        /// first argument to Add. Both settings objects, their nested sections and their id lists
        /// must be non-null. A null one makes a comparison or string.Join throw. The catch at the
        /// end absorbs that, so the caller sees a normal return and no audit row. The method
        /// returns nothing and reports no failure.
        /// </summary>
        private void AuditSettingsChanges(long organisationId, long connectSettingsId, SyncSettings origSettings, SyncSettings newSettings)
        {
            // The try covers every lookup and fetch below. The single write happens after all
            // comparisons, so an exception at any point discards every difference gathered so far
            // rather than saving part of an audit.
            try
            {
                // The auditer collects text for every difference and is persisted once at the end.
                // Each section below adds only differences, so an unchanged setting contributes
                // nothing.
                var objAuditer = new ObjectAuditer();

                #region INVOICE AUDITING

                // These listed properties are compared generically by the auditer. The properties
                // handled below need custom before/after text instead of raw values.
                objAuditer.Audit(newSettings.InvoiceSyncSettings, origSettings.InvoiceSyncSettings,
                                 new List<string> { "InvoiceTextAsLineItem", "AccountCode" });

                // Payment flags follow the same split as the invoice flags. XeroPaymentAccountId
                // and AccountMapping are left out of this list because they are stored ids and are
                // rendered by code further down.
                objAuditer.Audit(newSettings.PaymentSyncSettings, origSettings.PaymentSyncSettings,
                                 new List<string> { "ExportPayments", "ImportPayments", "MapAllPaymentsToOneAccount" });

                // Only the date part is compared and logged, so a change in time of day alone is
                // not recorded.
                if (origSettings.ExportFromDate.Date != newSettings.ExportFromDate.Date)
                    objAuditer.Add(origSettings, "ExportFromDate", origSettings.ExportFromDate.Date.ToShortDateString(), newSettings.ExportFromDate.Date.ToShortDateString());
                
                // The flag is logged as the text of its boolean value on each side, and the entry
                // is attached to the original ContactSyncSettings object.
                if (origSettings.ContactSyncSettings.SynergyIsMaster != newSettings.ContactSyncSettings.SynergyIsMaster)
                    objAuditer.Add(origSettings.ContactSyncSettings, "SynergyIsMaster", origSettings.ContactSyncSettings.SynergyIsMaster.ToString(), newSettings.ContactSyncSettings.SynergyIsMaster.ToString());

               

                // The stored ids are mapped to readable names before logging. An id with no
                // matching case is logged as an empty string.
                if (origSettings.InvoiceSyncSettings.ReferenceSourceId != newSettings.InvoiceSyncSettings.ReferenceSourceId)
                {
                    // Both sides start empty. An id that matches no case in the switch keeps this
                    // empty value, so the entry can show a blank on one side.
                    var origReferenceSource = string.Empty;
                    var newReferenceSource = string.Empty;
                    // Iteration 0 resolves the original value and iteration 1 resolves the new
                    // value. The same pattern is used for every id-to-name switch in this method.
                    for (int i = 0; i < 2; i++)
                    {
                        // Both locals are reset at the start of each pass. Without this, an
                        // unmatched new id would keep the name resolved for the original id, and
                        // the entry would show the same text on both sides.
                        var searchId = 0;
                        var setReferenceSource = string.Empty;

                        if (i == 0)
                            searchId = origSettings.InvoiceSyncSettings.ReferenceSourceId;
                        else
                            searchId = newSettings.InvoiceSyncSettings.ReferenceSourceId;
                        // The cases compare against SynergyStrings constants cast to int. There is
                        // no default branch, which is why an unknown id leaves setReferenceSource
                        // empty.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.ReferenceSourceNone):
                                setReferenceSource = "None";
                                break;
                            case ((int)SynergyStrings.ReferenceSourceInvoiceDescription):
                                setReferenceSource = "Synergy invoice text";
                                break;
                            case ((int)SynergyStrings.ReferenceSourceClientReference):
                                setReferenceSource = "Synergy client reference number";
                                break;
                            case ((int)SynergyStrings.ReferenceSourceProjectNumber):
                                setReferenceSource = "Synergy project number";
                                break;
                        }
                        if (i == 0)
                            origReferenceSource = setReferenceSource;
                        else
                            newReferenceSource = setReferenceSource;
                    }

                    // This is recorded under the property name "ReferenceSourceId" but carries the
                    // resolved names. For example, if the original id equals the
                    // ReferenceSourceNone constant and the new one equals
                    // ReferenceSourceProjectNumber, the entry goes from "None" to the project
                    // number wording.
                    objAuditer.Add(origSettings.InvoiceSyncSettings, "ReferenceSourceId",
                                   origReferenceSource, newReferenceSource);

                }


                // The bool is written as its ToString text on each side, so a change is recorded
                // as "True" to "False" or the reverse.
                if (origSettings.InvoiceSyncSettings.FilterInvoices != newSettings.InvoiceSyncSettings.FilterInvoices)
                    objAuditer.Add(origSettings.InvoiceSyncSettings, "FilterInvoices", origSettings.InvoiceSyncSettings.FilterInvoices.ToString(), newSettings.InvoiceSyncSettings.FilterInvoices.ToString());

                // Id lists are compared as joined strings, so the same ids in a different order
                // count as a change. For example, [3, 5] and [5, 3] give "3, 5" and "5, 3".
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds))
                {
                    // These lists hold display text in the same order as the ids, so the joined
                    // output keeps the order the user saved.
                    var invPrefixNumberOrig = new List<string>();
                    var invPrefixNumberNew = new List<string>();
                    // Ids are turned into display text before they are recorded. An empty list is
                    // shown as "-NONE-", so the audit never records a blank side.
                    var preItems = GetInvoiceAndCreditNumbering(organisationId);
                    // Every id must match an item in preItems. If the lookup finds no item,
                    // reading Text throws and the catch ends the whole audit without writing.
                    foreach (var numberingIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        // Invoice prefix ids are matched against the numbering item's Value and
                        // rendered using its Text.
                        var prefixItem = preItems.Find(a => a.Value == numberingIdItem).Text;
                        // Duplicate ids add the same text twice, because each id is looked up on
                        // its own.
                        invPrefixNumberOrig.Add(prefixItem);
                    }
                    // The new ids go through the same lookup table, so both sides are rendered
                    // against the organisation's current numbering list.
                    foreach (var numberingIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.InvoicePrefixIds)
                    {
                        var prefixItem = preItems.Find(a => a.Value == numberingIdItem).Text;
                        invPrefixNumberNew.Add(prefixItem);
                    }

                    // The placeholder is added only after both loops, so an empty side becomes
                    // exactly "-NONE-" and never a mix of names and the placeholder.
                    if (invPrefixNumberOrig.Count == 0)
                        invPrefixNumberOrig.Add("-NONE-");
                    if (invPrefixNumberNew.Count == 0)
                        invPrefixNumberNew.Add("-NONE-");

                    // For example, original ids [4, 9] whose items have Text "A" and "B", with a
                    // new empty list, give "A, B" to "-NONE-". The entry is attached to the
                    // original FilteringOptions object.
                    objAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "InvoicePrefixIds",
                        string.Join(", ", invPrefixNumberOrig), string.Join(", ", invPrefixNumberNew));
                }

                // Project prefixes use the same order-sensitive joined-string test as invoice
                // prefixes. A reordered list with the same members is still logged, with both
                // sides listing the same names.
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds))
                {
                    // These collect Description text from the project numbering items, in id
                    // order.
                    var projectPrefixNumberOrig = new List<string>();
                    var projectPrefixNumberNew = new List<string>();
                    // Project prefix ids are matched against Id and rendered using Description.
                    var prjItems = GetProjectNumbering(organisationId);
                    // Every project prefix id must match an item's Id, or reading Description
                    // throws and the method ends in the catch.
                    foreach (var numberingIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        // The lookup uses the item's Id property, not its Value, so it differs
                        // from the invoice prefix lookup above.
                        var prefixItem = prjItems.Find(a => a.Id == numberingIdItem).Description;
                        projectPrefixNumberOrig.Add(prefixItem);
                    }
                    // The new ids are resolved against the same prjItems list, which is loaded
                    // once per block.
                    foreach (var numberingIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixItem = prjItems.Find(a => a.Id == numberingIdItem).Description;
                        projectPrefixNumberNew.Add(prefixItem);
                    }

                    // An empty side is shown as "-NONE-", as with invoice prefixes.
                    if (projectPrefixNumberOrig.Count == 0)
                        projectPrefixNumberOrig.Add("-NONE-");
                    if (projectPrefixNumberNew.Count == 0)
                        projectPrefixNumberNew.Add("-NONE-");

                    // This is recorded as "ProjectPrefixIds" on the original invoice
                    // FilteringOptions. The expense section records a field of the same name on
                    // its own object.
                    objAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "ProjectPrefixIds",
                                   string.Join(", ", projectPrefixNumberOrig), string.Join(", ", projectPrefixNumberNew));
                }

                // Office ids are compared by their joined text, so a different order counts as a
                // change, as with the prefix lists.
                if (string.Join(", ", origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds) != string.Join(", ", newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds))
                {
                    // These hold office names in the order the ids were saved.
                    var invoiceOfficeIdsOrig = new List<string>();
                    var invoiceOfficeIdsNew = new List<string>();
                    // Offices are projected into id/description pairs so that office ids can be
                    // rendered by name.
                    var offices = _db.Offices.GetOffices(organisationId).Select(x => new ListItemIdDescription
                    {
                        Id = x.Id,
                        Description = x.Name,
                        Selected = x.IsDefault
                    }).ToList();
                    // Each saved office id must exist among the organisation's offices, or reading
                    // Description throws and no audit is stored.
                    foreach (var officeIdItem in origSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        // Only Description is read here. The Selected value set from IsDefault in
                        // the projection plays no part in the audit text.
                        var officeItem = offices.Find(a => a.Id == officeIdItem).Description;
                        invoiceOfficeIdsOrig.Add(officeItem);
                    }
                    // The new list is resolved against the same offices snapshot taken a few lines
                    // above.
                    foreach (var officeIdItem in newSettings.InvoiceSyncSettings.FilteringOptions.InvoiceOfficeIds)
                    {
                        var officeItem = offices.Find(a => a.Id == officeIdItem).Description;
                        invoiceOfficeIdsNew.Add(officeItem);
                    }

                    // An empty office filter on either side becomes "-NONE-".
                    if (invoiceOfficeIdsOrig.Count == 0)
                        invoiceOfficeIdsOrig.Add("-NONE-");
                    if (invoiceOfficeIdsNew.Count == 0)
                        invoiceOfficeIdsNew.Add("-NONE-");

                    // The joined office names are recorded against the original FilteringOptions
                    // under "InvoiceOfficeIds".
                    objAuditer.Add(origSettings.InvoiceSyncSettings.FilteringOptions, "InvoiceOfficeIds",
                        string.Join(", ", invoiceOfficeIdsOrig), string.Join(", ", invoiceOfficeIdsNew));
                }

                // Custom fields are compared through their JSON form. Any difference triggers a
                // per-field pass that matches fields by Id. A field whose Id appears only in the
                // original settings is logged as deleted, and one that appears only in the new
                // settings is logged as added.
                if (origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson() != newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ToJson())
                {
                    // The first pass walks the original fields and reports changes and deletions.
                    // Additions are left to the second pass, so a field is never reported twice.
                    origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(origCustomField =>
                    {
                        // Fields are paired by Id only. If the new list held two fields with the
                        // same Id, only the first would be compared.
                        var updatedField = newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(newField => newField.Id == origCustomField.Id).FirstOrDefault();
                        // A null result means the Id no longer exists in the new list, which sends
                        // the field to the deleted message.
                        if (updatedField != null)
                        {
                            // A field present on both sides is logged only if its own JSON
                            // differs.
                            if (updatedField.ToJson() != origCustomField.ToJson())
                            {
                                // The label uses the original field's Name. A rename is therefore
                                // shown under the old name, with the new name visible only inside
                                // the rendered after text.
                                objAuditer.AddText("Invoice filter custom field '" + origCustomField.Name + "' changed from '" + BuildCustomFieldString(origCustomField) + "' to '" + BuildCustomFieldString(updatedField) + "'");
                            }
                        }
                        else
                        {
                            // The deleted message puts the name and the rendered field inside the
                            // same pair of quotes, unlike the changed message.
                            objAuditer.AddText("Invoice filter custom field '" + origCustomField.Name + " " + BuildCustomFieldString(origCustomField) + "' has been deleted");
                        }
                    });
                    // The second pass reports only fields whose Id is absent from the original
                    // list. Changed and deleted fields were already covered in the first pass.
                    newSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(newCustomField =>
                    {
                        var existingField = origSettings.InvoiceSyncSettings.FilteringOptions.ProjectCustomFields.Where(origField => origField.Id == newCustomField.Id).FirstOrDefault();
                        if (existingField == null)
                        {
                            // The added message is built the same way as the deleted one, using
                            // the new field's name and rendered form.
                            objAuditer.AddText("Invoice filter custom field '" + newCustomField.Name + " " + BuildCustomFieldString(newCustomField) + "' has been added");
                        }
                    });
                }



                // The inventory item source is written as free text rather than as a property
                // change.
                if (origSettings.InvoiceSyncSettings.ServiceOptionId != newSettings.InvoiceSyncSettings.ServiceOptionId)
                {
                    // Both names start empty and stay empty for an id the switch does not list.
                    var origInventoryItemSource = string.Empty;
                    var newInventoryItemSource = string.Empty;
                    // Pass 0 reads the original ServiceOptionId and pass 1 the new one, as in the
                    // reference source block.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setInventoryItem = string.Empty;

                        if (i == 0)
                            searchId = origSettings.InvoiceSyncSettings.ServiceOptionId;
                        else
                            searchId = newSettings.InvoiceSyncSettings.ServiceOptionId;
                        // Four constants are named here. Any other id leaves setInventoryItem
                        // empty.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.InventoryItemSelectedNone):
                                setInventoryItem = "None";
                                break;
                            case ((int)SynergyStrings.InventoryItemSelectedProject):
                                setInventoryItem = "Project";
                                break;
                            case ((int)SynergyStrings.InventoryItemSelectedDiscipline):
                                setInventoryItem = "Discipline";
                                break;
                            case ((int)SynergyStrings.InventoryItemSelectedCostCenter):
                                setInventoryItem = "Cost centre";
                                break;
                        }
                        if (i == 0)
                            origInventoryItemSource = setInventoryItem;
                        else
                            newInventoryItemSource = setInventoryItem;
                    }

                    // Because AddText is used instead of Add, this entry is not tied to a settings
                    // object or property name. It is a ready-made sentence, for example changed
                    // from 'None' to 'Project'.
                    objAuditer.AddText("Xero inventory item source changed from '" + origInventoryItemSource +
                                       "' to '" + newInventoryItemSource + "'");
                }


                // The account source uses its own three constants. An unknown id renders as an
                // empty string.
                if (origSettings.InvoiceSyncSettings.AccountSourceId != newSettings.InvoiceSyncSettings.AccountSourceId)
                {
                    var origAccountSource = string.Empty;
                    var newAccountSource = string.Empty;
                    // Same two-pass resolve as above. The locals are reset on each pass so the two
                    // sides cannot leak into each other.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setAccountSource = string.Empty;

                        if (i == 0)
                            searchId = origSettings.InvoiceSyncSettings.AccountSourceId;
                        else
                            searchId = newSettings.InvoiceSyncSettings.AccountSourceId;
                        // There is no default branch. An id outside Fixed, Discipline and Cost
                        // centre gives an empty name.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.AccountSourceFixedId):
                                setAccountSource = "Fixed";
                                break;
                            case ((int)SynergyStrings.AccountSourceDiscipline):
                                setAccountSource = "Discipline";
                                break;
                            case ((int)SynergyStrings.AccountSourceCostCenter):
                                setAccountSource = "Cost centre";
                                break;
                        }
                        if (i == 0)
                            origAccountSource = setAccountSource;
                        else
                            newAccountSource = setAccountSource;
                    }

                    // The entry is recorded against the original InvoiceSyncSettings as
                    // "AccountSourceId", with names in place of ids.
                    objAuditer.Add(origSettings.InvoiceSyncSettings, "AccountSourceId",
                                   origAccountSource, newAccountSource);
                }

                // TaxMapping is compared by reference, not by content. This block runs whenever
                // the two settings hold different dictionary instances, and the loops inside log
                // only the keys whose values actually differ. If the contents are equal, nothing
                // is recorded.
                if (origSettings.InvoiceSyncSettings.TaxMapping != newSettings.InvoiceSyncSettings.TaxMapping)
                {
                    // Tax mapping keys are tax rule ids held as strings, so each lookup compares
                    // t.Id.ToString() against the key. The values are Xero tax types. For example,
                    // key "12" maps to Synergy tax rule 12.
                    var taxRules = GetAllSynergyTaxRules(organisationId);
                    // The first pass reports changed and removed mappings. The second pass reports
                    // only keys that are new in the new settings, so each key is logged at most
                    // once.
                    foreach (var taxLine in origSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        // Keys are compared as strings, so a key that is not the plain decimal
                        // form of a rule Id finds no rule. Reading Description on that missing
                        // rule would throw into the catch.
                        var origTaxRule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        // FetchAllTaxRates is called again for every key rather than once before
                        // the loop. The original value must equal some rate's TaxType for Name to
                        // be readable.
                        var origXeroTax = _Xero.FetchAllTaxRates().Find(t => t.TaxType == taxLine.Value);


                        // A key still present on the new side is either unchanged or changed. A
                        // missing key falls through to the removal entry.
                        if (newSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // The values are plain strings, so any textual difference in the tax
                            // type counts as a change.
                            if (taxLine.Value != newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key])
                            {
                                // The new tax type is resolved by a further FetchAllTaxRates call
                                // and must also match a rate.
                                var newXeroTax =
                                    _Xero.FetchAllTaxRates().Find(
                                        t => t.TaxType == newSettings.InvoiceSyncSettings.TaxMapping[taxLine.Key]);
                                // For example, key "12" mapped from tax type X to tax type Y logs
                                // rule 12's Description with X's Name before and Y's Name after.
                                // The key and the rule stay the same on both sides.
                                objAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping",
                                               origTaxRule.Description + " mapped to " + origXeroTax.Name,
                                               origTaxRule.Description + " mapped to " + newXeroTax.Name);
                            }
                        }
                        else
                        {
                            // A key absent from the new mapping is reported as removed, with the
                            // original rate's Name on the before side.
                            objAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping",
                                           origTaxRule.Description + " mapped to " + origXeroTax.Name,
                                           origTaxRule.Description + " mapping removed");
                        }
                    }
                    // The second pass skips every key already present in the original mapping.
                    // Only newly mapped rules produce entries here.
                    foreach (var taxLine in newSettings.InvoiceSyncSettings.TaxMapping)
                    {
                        // The lookups run for every new entry, even those the condition below then
                        // skips. Each key therefore needs a matching rule and rate, or the method
                        // ends in the catch.
                        var newTaxRule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        var newXeroTax = _Xero.FetchAllTaxRates().Find(t => t.TaxType == taxLine.Value);


                        if (!origSettings.InvoiceSyncSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // A new key is shown as going from not mapped to mapped to the new
                            // rate's Name.
                            objAuditer.Add(origSettings.InvoiceSyncSettings, "TaxMapping",
                                           newTaxRule.Description + " was not mapped",
                                           newTaxRule.Description + " mapped to " + newXeroTax.Name);
                        }
                    }
                }


                // This is the same two-pass, reference-compared process as the invoice tax
                // mapping, applied to expense tax mappings and recorded against
                // ExpenseTaxMappingSettings.
                if (origSettings.ExpenseTaxMappingSettings.TaxMapping != newSettings.ExpenseTaxMappingSettings.TaxMapping)
                {
                    // The rule list is fetched again for this block, so it does not depend on the
                    // invoice block having run.
                    var taxRules = GetAllSynergyTaxRules(organisationId);
                    // First pass over expense mappings: changed values and removed keys, exactly
                    // as for invoices.
                    foreach (var taxLine in origSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        // Keys are matched against rule Ids in string form, as above.
                        var origTaxRule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        // The original tax type must match a fetched rate's TaxType for its Name
                        // to be read.
                        var origXeroTax = _Xero.FetchAllTaxRates().Find(t => t.TaxType == taxLine.Value);


                        // A key present on both sides is logged only if its tax type text differs.
                        if (newSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // The comparison is an ordinal string test between the two stored tax
                            // types.
                            if (taxLine.Value != newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key])
                            {
                                // The new tax type is resolved with another FetchAllTaxRates call.
                                var newXeroTax =
                                    _Xero.FetchAllTaxRates().Find(
                                        t => t.TaxType == newSettings.ExpenseTaxMappingSettings.TaxMapping[taxLine.Key]);
                                // The entry is attached to the original ExpenseTaxMappingSettings,
                                // so it is recorded as a separate TaxMapping entry from the
                                // invoice one.
                                objAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping",
                                               origTaxRule.Description + " mapped to " + origXeroTax.Name,
                                               origTaxRule.Description + " mapped to " + newXeroTax.Name);
                            }
                        }
                        else
                        {
                            // A key missing from the new expense mapping is logged as removed.
                            objAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping",
                                           origTaxRule.Description + " mapped to " + origXeroTax.Name,
                                           origTaxRule.Description + " mapping removed");
                        }
                    }
                    // Second pass: only keys new to the expense mapping are logged.
                    foreach (var taxLine in newSettings.ExpenseTaxMappingSettings.TaxMapping)
                    {
                        // The lookups run before the key test, so every new key is resolved
                        // whether or not it ends up logged.
                        var newTaxRule = taxRules.Find(t => t.Id.ToString() == taxLine.Key);
                        var newXeroTax = _Xero.FetchAllTaxRates().Find(t => t.TaxType == taxLine.Value);


                        // Keys already in the original mapping were handled by the first pass and
                        // are skipped here.
                        if (!origSettings.ExpenseTaxMappingSettings.TaxMapping.Keys.Contains(taxLine.Key))
                        {
                            // A newly mapped key is logged as going from not mapped to mapped.
                            objAuditer.Add(origSettings.ExpenseTaxMappingSettings, "TaxMapping",
                                           newTaxRule.Description + " was not mapped",
                                           newTaxRule.Description + " mapped to " + newXeroTax.Name);
                        }
                    }
                }


                // The payment account is shown by its code. An id that is not found is logged as
                // null on that side.
                if (origSettings.PaymentSyncSettings.XeroPaymentAccountId != newSettings.PaymentSyncSettings.XeroPaymentAccountId)
                {
                    // FetchPaymentAccounts is called once per side. Each id is matched against the
                    // fetched accounts' Id, and a missing account gives null.
                    var origPaymentAccountId = _Xero.FetchPaymentAccounts().Find(a => a.Id == origSettings.PaymentSyncSettings.XeroPaymentAccountId);
                    var newPaymentAccountId = _Xero.FetchPaymentAccounts().Find(a => a.Id == newSettings.PaymentSyncSettings.XeroPaymentAccountId);
                    // Because of the null-conditional reads, this entry still records when an
                    // account is missing, with null for that side's code.
                    objAuditer.Add(origSettings.PaymentSyncSettings, "XeroPaymentAccountId",
                        origPaymentAccountId?.Code, newPaymentAccountId?.Code);
                }


                // AccountMapping is also compared by reference. Keys are payment type ids as
                // strings, and values are Xero payment account ids as strings, matched using
                // Id.ToString().
                if (origSettings.PaymentSyncSettings.AccountMapping != newSettings.PaymentSyncSettings.AccountMapping)
                {
                    // Payment types are loaded once and shared by both passes. ToList is needed
                    // because List.Find is used on them below.
                    var payTypes = _db.PaymentTypes.All(organisationId).ToList();
                    foreach (var paymentLine in origSettings.PaymentSyncSettings.AccountMapping)
                    {
                        // The payment type is matched by the string form of its Id. Every key must
                        // match one, since its Description is read without a null check.
                        var origPaymentType = payTypes.Find(t => t.Id.ToString() == paymentLine.Key);
                        
                        // A key takes the change path only if it exists on the new side and its
                        // new value is not the Guid.Empty text, unless the original was also that
                        // text. A new value set to Guid.Empty while the original held a real id
                        // goes to the else branch and is logged as removed.
                        if (newSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key) &&
                            (newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key] != Guid.Empty.ToString() || paymentLine.Value == Guid.Empty.ToString()))
                        {
                            // If both values are the same string, including both being the
                            // Guid.Empty text, nothing is logged.
                            if (paymentLine.Value != newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key])
                            {
                                // The account is found by comparing its Id text with the stored
                                // value. A value with no match gives null, which the branches
                                // below distinguish.
                                var origXeroBankAccount = _Xero.FetchPaymentAccounts().Find(t => t.Id.ToString() == paymentLine.Value);
                                // The new account is looked up the same way, with another call to
                                // FetchPaymentAccounts.
                                var newXeroBankAccount =
                                    _Xero.FetchPaymentAccounts().Find(
                                        p => p.Id.ToString() == newSettings.PaymentSyncSettings.AccountMapping[paymentLine.Key]);

                                // A null account here means the value did not match any fetched
                                // payment account. That outcome is recorded as "mapping removed"
                                // when the new account is missing, and as "was not mapped" when
                                // the original account is missing.
                                if (newXeroBankAccount != null)
                                {
                                    // When both accounts resolve, the entry shows a move from one
                                    // account code to the other under the payment type's
                                    // Description.
                                    if (origXeroBankAccount != null)
                                    {
                                        objAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping",
                                            origPaymentType.Description + " mapped to " + origXeroBankAccount.Code, origPaymentType.Description + " mapped to " + newXeroBankAccount.Code);
                                    }
                                    else
                                    {
                                        // This covers an original value that matched no fetched
                                        // account, for example the Guid.Empty text, which is shown
                                        // as not mapped before.
                                        objAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping",
                                            origPaymentType.Description + " was not mapped", origPaymentType.Description + " mapped to " + newXeroBankAccount.Code);
                                    }
                                }
                                else
                                {
                                    // This branch reads origXeroBankAccount.Code, so the original
                                    // value must match an account. If both sides fail to match,
                                    // the method ends in the catch.
                                    objAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping",
                                        origPaymentType.Description + " mapped to " + origXeroBankAccount.Code, origPaymentType.Description + " mapping removed");
                                }
                            }
                        }
                        else
                        {
                            // This handles a key missing from the new mapping and a new value of
                            // the Guid.Empty text. In both cases the original account must
                            // resolve, since its Code is read directly.
                            var origXeroBankAccount = _Xero.FetchPaymentAccounts().Find(t => t.Id.ToString() == paymentLine.Value);
                            objAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping",
                                origPaymentType.Description + " mapped to " + origXeroBankAccount.Code, origPaymentType.Description + " mapping removed");
                        }
                    }
                    // This pass records only payment types that were absent from the original
                    // mapping. Changes and removals were already logged by the first pass.
                    foreach (var paymentLine in newSettings.PaymentSyncSettings.AccountMapping)
                    {
                        // The payment type is taken from the key of the new mapping, so every new
                        // key must also match a payment type.
                        var origPaymentType = payTypes.Find(t => t.Id.ToString() == paymentLine.Key);


                        // Only keys absent from the original mapping produce an entry here.
                        if (!origSettings.PaymentSyncSettings.AccountMapping.Keys.Contains(paymentLine.Key))
                        {
                            // The new value must match a fetched account's Id text, as its Code is
                            // read without a null check.
                            var newXeroBankAccount =
                                _Xero.FetchPaymentAccounts().Find(t => t.Id.ToString() == paymentLine.Value);
                            // A new payment type mapping is shown as going from not mapped to
                            // mapped to the account's code.
                            objAuditer.Add(origSettings.PaymentSyncSettings, "AccountMapping",
                                origPaymentType.Description + " was not mapped", origPaymentType.Description + " mapped to " + newXeroBankAccount.Code);
                        }
                    }
                }


                #endregion

                #region TRACKING CATEGORIES AUDITING

                // These lookup lists are loaded once and reused. The tracking category section
                // uses all three, and the bill filter section also uses the discipline and cost
                // centre lists.
                var staffItems = GetAllStaff(organisationId);
                // The staff list from GetAllStaff is read only in the tracking sections, via Value
                // and Text. The discipline and cost centre lists are also read by the bill
                // filters.
                var disciplineItems = GetAllDisciplines(organisationId);
                // These lists are loaded even when no tracking or bill setting changed, because
                // they are fetched before any comparison in this region.
                var costCentreItems = GetAllCostCentres(organisationId);

                // Tracking categories are keyed by the Xero tracking category id as a string. A
                // category missing from the new settings is logged as "not mapped". A category
                // present in both settings is checked for a change of Synergy source and then for
                // each option.
                foreach (var trackingCategory in origSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    // Only categories from the original mapping are visited. A category that
                    // appears only in the new settings is not reached by this loop, so it produces
                    // no entry.
                    if (newSettings.TrackingCategorySettings.TrackingCategoryMapping.Keys.Contains(trackingCategory.Key))
                    {
                        // TrackingNew is the new settings' entry for the same category key and
                        // supplies both the new source and the new options.
                        var TrackingNew = newSettings.TrackingCategorySettings.TrackingCategoryMapping[trackingCategory.Key];
                        // The source is compared first. The option check below still runs whatever
                        // this comparison gives.
                        if (trackingCategory.Value.SynergyTrackingOptionId != TrackingNew.SynergyTrackingOptionId)
                        {
                            var origSynergyTrackingCategory = string.Empty;
                            var newSynergyTrackingCategory = string.Empty;
                            // Pass 0 resolves the original source id and pass 1 the new one into
                            // fixed display names.
                            for (int i = 0; i < 2; i++)
                            {
                                var searchId = 0;
                                var setResult = string.Empty;

                                if (i == 0)
                                    searchId = trackingCategory.Value.SynergyTrackingOptionId;
                                else
                                    searchId = TrackingNew.SynergyTrackingOptionId;
                                // There are six named sources. Any other id leaves setResult empty
                                // for that side.
                                switch (searchId)
                                {
                                    case ((int)SynergyStrings.TrackingCategoryNone):
                                        setResult = "None";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryProjectManager):
                                        setResult = "Project manager";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryContactAccountManager):
                                        setResult = "Contact account manager";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryStageManager):
                                        setResult = "Stage manager";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryDiscipline):
                                        setResult = "Discipline";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryCostCenter):
                                        setResult = "Cost centre";
                                        break;

                                }
                                if (i == 0)
                                    origSynergyTrackingCategory = setResult;
                                else
                                    newSynergyTrackingCategory = setResult;
                            }

                            // The category name comes from the live Xero tracking category list,
                            // matched by the string form of its id.
                            var xeroTrackingCategory =
                            _Xero.FetchAllTrackingCategories().Find(
                                t => t.Id.ToString() == trackingCategory.Key);

                            // For example, a category whose source moved from Discipline to Cost
                            // centre logs its Name with "mapped to Discipline" before and "mapped
                            // to Cost centre" after. The category key must match a fetched
                            // category, or reading Name throws.
                            objAuditer.Add(origSettings.TrackingCategorySettings, "TrackingCategoryMapping", xeroTrackingCategory.Name + " mapped to " + origSynergyTrackingCategory, xeroTrackingCategory.Name + " mapped to " + newSynergyTrackingCategory);
                        }

                        // Options are keyed by the Xero option id. The value is the id of the
                        // Synergy record it maps to, such as a staff member, discipline or cost
                        // centre, depending on which source the category uses.
                        foreach (var option in trackingCategory.Value.Options)
                        {
                            // Only option keys from the original category are visited. An option
                            // mapped only in the new settings produces no entry.
                            if (TrackingNew.Options.Keys.Contains(option.Key))
                            {
                                // Despite its name, origOption holds the option value from the new
                                // settings.
                                var origOption = TrackingNew.Options[option.Key];
                                // Option values are stored ids as strings, so the change test is a
                                // string comparison.
                                if (origOption != option.Value)
                                {
                                    var origCategoryRecord = string.Empty;
                                    var newCategoryRecord = string.Empty;
                                    // Each pass resolves one side's record id against the list
                                    // chosen by that side's source.
                                    for (int i = 0; i < 2; i++)
                                    {
                                        var searchId = 0;
                                        var recordOptionId = string.Empty;
                                        var setResult = string.Empty;

                                        // The old value is resolved with the old category source,
                                        // and the new value with the new source. This lets a
                                        // change of source, for example from Discipline to Cost
                                        // centre, render each side against its own list.
                                        if (i == 0)
                                        {
                                            searchId = trackingCategory.Value.SynergyTrackingOptionId;
                                            recordOptionId = option.Value;
                                        }
                                        else
                                        {
                                            searchId = TrackingNew.SynergyTrackingOptionId;
                                            recordOptionId = origOption;
                                        }
                                        // With the None source the record text is "None" whatever
                                        // the stored id.
                                        switch (searchId)
                                        {
                                            case ((int)SynergyStrings.TrackingCategoryNone):
                                                setResult = "None";
                                                break;
                                            // Project manager, contact account manager and stage
                                            // manager all resolve option ids against the staff
                                            // list.
                                            case ((int)SynergyStrings.TrackingCategoryProjectManager):
                                            case ((int)SynergyStrings.TrackingCategoryContactAccountManager):
                                            case ((int)SynergyStrings.TrackingCategoryStageManager):
                                                // The null-conditional read means an id with no
                                                // staff match gives null, which the check below
                                                // turns into "None".
                                                setResult = staffItems.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                            case ((int)SynergyStrings.TrackingCategoryDiscipline):
                                                // Discipline option ids are matched by comparing
                                                // each item's Value text with the stored string.
                                                setResult = disciplineItems.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                            case ((int)SynergyStrings.TrackingCategoryCostCenter):
                                                // Cost centre ids use the same Value text match
                                                // against the preloaded cost centre list.
                                                setResult = costCentreItems.Find(s => s.Value.ToString() == recordOptionId)?.Text;
                                                break;
                                        }
                                        // An id that does not match any item, and the None source,
                                        // are both shown as "None".
                                        if (string.IsNullOrWhiteSpace(setResult))
                                            setResult = "None";

                                        if (i == 0)
                                            origCategoryRecord = setResult;
                                        else
                                            newCategoryRecord = setResult;
                                    }


                                    // The option's display name comes from the fetched category
                                    // matching the key, then from its option matching the option
                                    // key. Both must exist, or reading Name throws into the catch.
                                    var xeroOption = _Xero.FetchAllTrackingCategories().Find(t => t.Id.ToString() == trackingCategory.Key)
                                        .Options.Find(o => o.Id.ToString() == option.Key);

                                    // For example, an option moved from one staff member to
                                    // another is logged as changed from the first member's Text to
                                    // the second's.
                                    objAuditer.AddText("Tracking category option " + xeroOption.Name + " changed from " +
                                                       "'" + origCategoryRecord + "'" + " to " + "'" + newCategoryRecord +
                                                       "'");
                                }
                            }
                            else
                            {
                                // This branch handles an option key that is no longer in the new
                                // mapping, so only the original side is resolved.
                                var origOption = string.Empty;
                                // The original source decides which list the stored id is resolved
                                // against. An unknown source leaves origOption empty.
                                switch (trackingCategory.Value.SynergyTrackingOptionId)
                                {
                                    case ((int)SynergyStrings.TrackingCategoryNone):
                                        origOption = "None";
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryProjectManager):
                                    case ((int)SynergyStrings.TrackingCategoryContactAccountManager):
                                    case ((int)SynergyStrings.TrackingCategoryStageManager):
                                        // Unlike the change path, these lookups read Text without
                                        // a null check. An id missing from its list throws, and
                                        // the audit is dropped in the catch.
                                        origOption = staffItems.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryDiscipline):
                                        origOption = disciplineItems.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                    case ((int)SynergyStrings.TrackingCategoryCostCenter):
                                        origOption = costCentreItems.Find(s => s.Value.ToString() == option.Value).Text;
                                        break;
                                }

                                // The option name is found the same way as in the change path,
                                // from the fetched tracking categories.
                                var xeroOption = _Xero.FetchAllTrackingCategories().Find(t => t.Id.ToString() == trackingCategory.Key).Options.Find(o => o.Id.ToString() == option.Key);

                                // The after side is always the literal 'not mapped' for a removed
                                // option.
                                objAuditer.AddText("Tracking category option " + xeroOption.Name + " changed from " +
                                                   "'" + origOption + "'" + " to " + "'not mapped'");
                            }
                        }
                    }
                    else
                    {
                        // The whole category was removed from the new mapping. Its Name still
                        // comes from the fetched list, so the category must still exist there.
                        var xeroTrackingCategory =
                          _Xero.FetchAllTrackingCategories().Find(
                                t => t.Id.ToString() == trackingCategory.Key);

                        var synergyTrackingOption = string.Empty;
                        // Only the source is resolved here. The category's individual options are
                        // not logged when the whole category goes.
                        switch (trackingCategory.Value.SynergyTrackingOptionId)
                        {
                            case ((int)SynergyStrings.TrackingCategoryNone):
                                synergyTrackingOption = "None";
                                break;
                            case ((int)SynergyStrings.TrackingCategoryProjectManager):
                                synergyTrackingOption = "Project manager";
                                break;
                            case ((int)SynergyStrings.TrackingCategoryContactAccountManager):
                                synergyTrackingOption = "Contact account manager";
                                break;
                            case ((int)SynergyStrings.TrackingCategoryStageManager):
                                synergyTrackingOption = "Stage manager";
                                break;
                            case ((int)SynergyStrings.TrackingCategoryDiscipline):
                                synergyTrackingOption = "Discipline";
                                break;
                            case ((int)SynergyStrings.TrackingCategoryCostCenter):
                                synergyTrackingOption = "Cost centre";
                                break;

                        }
                        // For example, a removed category that used the Project manager source
                        // logs its Name with "mapped to Project manager" before and "not mapped"
                        // after.
                        objAuditer.Add(origSettings.TrackingCategorySettings, "TrackingCategoryMapping", xeroTrackingCategory.Name + " mapped to " + synergyTrackingOption, xeroTrackingCategory.Name + " not mapped");
                    }
                }
                #endregion

                #region BILL AUDITING

                // Bill settings are handled like invoice settings: simple flags go through Audit,
                // and the id-based options are rendered here.
                objAuditer.Audit(newSettings.BillSyncSettings, origSettings.BillSyncSettings,
                                 new List<string> { "ExportBills", "BillNoteAsZeroLineItem", "ImportPaidStatus", "AccountCode" });

                // Bills use their own inventory constants, with Expense type in place of
                // Discipline and Cost centre.
                if (origSettings.BillSyncSettings.ServiceOptionId != newSettings.BillSyncSettings.ServiceOptionId)
                {
                    var origInventoryItemSource = string.Empty;
                    var newInventoryItemSource = string.Empty;
                    // This is the same two-pass resolve. An unknown id stays empty on its side.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setInventoryItem = string.Empty;

                        if (i == 0)
                            searchId = origSettings.BillSyncSettings.ServiceOptionId;
                        else
                            searchId = newSettings.BillSyncSettings.ServiceOptionId;
                        // Only three bill inventory sources are named. Other ids give an empty
                        // string.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.BillInventoryItemSelectedNone):
                                setInventoryItem = "None";
                                break;
                            case ((int)SynergyStrings.BillInventoryItemSelectedProject):
                                setInventoryItem = "Project";
                                break;
                            case ((int)SynergyStrings.BillInventoryItemSelectedExpenseType):
                                setInventoryItem = "Expense type";
                                break;
                        }
                        if (i == 0)
                            origInventoryItemSource = setInventoryItem;
                        else
                            newInventoryItemSource = setInventoryItem;
                    }

                    // This is free text like the invoice inventory entry, with a "Bill settings"
                    // prefix so the two can be told apart in the log.
                    objAuditer.AddText("Bill settings - Xero inventory item source changed from '" + origInventoryItemSource + "' to '" + newInventoryItemSource + "'");
                }


                // The bill account source has two named values, Fixed and Expense type.
                if (origSettings.BillSyncSettings.AccountSourceId != newSettings.BillSyncSettings.AccountSourceId)
                {
                    var origAccountSource = string.Empty;
                    var newAccountSource = string.Empty;

                    // Pass 0 reads the original id and pass 1 the new one.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setAccountSource = string.Empty;

                        if (i == 0)
                            searchId = origSettings.BillSyncSettings.AccountSourceId;
                        else
                            searchId = newSettings.BillSyncSettings.AccountSourceId;

                        // Bill-specific constants are used here, separate from the invoice
                        // AccountSource constants.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.BillAccountSourceFixedId):
                                setAccountSource = "Fixed";
                                break;
                            case ((int)SynergyStrings.BillAccountSourceExpenseType):
                                setAccountSource = "Expense type";
                                break;
                        }

                        if (i == 0)
                            origAccountSource = setAccountSource;
                        else
                            newAccountSource = setAccountSource;
                    }

                    // The entry is recorded against the original BillSyncSettings as
                    // "AccountSourceId".
                    objAuditer.Add(origSettings.BillSyncSettings, "AccountSourceId", origAccountSource,
                        newAccountSource);
                }

                // The line description option is rendered as a phrase naming which parts make up a
                // bill line.
                if (origSettings.BillSyncSettings.LineDescriptionOptionId != newSettings.BillSyncSettings.LineDescriptionOptionId)
                {
                    var origLineDescSource = string.Empty;
                    var newLineDescSource = string.Empty;

                    // The same two-pass pattern applies. Unknown ids stay empty.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var lineDesc = string.Empty;

                        if (i == 0)
                            searchId = origSettings.BillSyncSettings.LineDescriptionOptionId;
                        else
                            searchId = newSettings.BillSyncSettings.LineDescriptionOptionId;

                        // Five named options. The BillNote option is rendered as "Bill line
                        // description".
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.BillLineDesc_ProjectStageRateExpenseType):
                                lineDesc = "Project, stage, rate and expense type";
                                break;
                            case ((int)SynergyStrings.BillLineDesc_ProjectStage):
                                lineDesc = "Project and stage";
                                break;
                            case ((int)SynergyStrings.BillLineDesc_RateExpenseType):
                                lineDesc = "Rate and expense type";
                                break;
                            case ((int)SynergyStrings.BillLineDesc_ExpenseType):
                                lineDesc = "Expense type";
                                break;
                            case ((int)SynergyStrings.BillLineDesc_BillNote):
                                lineDesc = "Bill line description";
                                break;
                        }

                        if (i == 0)
                            origLineDescSource = lineDesc;
                        else
                            newLineDescSource = lineDesc;
                    }

                    // The entry is recorded against the original BillSyncSettings under
                    // "LineDescriptionOptionId".
                    objAuditer.Add(origSettings.BillSyncSettings, "LineDescriptionOptionId", origLineDescSource,
                        newLineDescSource);
                }

                // FilterBills is logged as the text of its boolean value, like FilterInvoices.
                if (origSettings.BillSyncSettings.FilterBills != newSettings.BillSyncSettings.FilterBills)
                    objAuditer.Add(origSettings.BillSyncSettings, "FilterBills", origSettings.BillSyncSettings.FilterBills.ToString(), newSettings.BillSyncSettings.FilterBills.ToString());

                // Bill cost centre and discipline ids are matched against the lists loaded in the
                // tracking category section.
                if (string.Join(", ", origSettings.BillSyncSettings.FilteringOptions.CostCentreIds) != string.Join(", ", newSettings.BillSyncSettings.FilteringOptions.CostCentreIds))
                {
                    // Despite the names, these lists hold cost centre text, not invoice prefixes.
                    var invPrefixCCOrig = new List<string>();
                    var invPrefixCCNew = new List<string>();

                    // Each saved cost centre id must match an item's Value in costCentreItems, or
                    // reading Text throws into the catch.
                    foreach (var costCentreId in origSettings.BillSyncSettings.FilteringOptions.CostCentreIds)
                    {
                        var prefixItem = costCentreItems.Find(a => a.Value == costCentreId).Text;
                        invPrefixCCOrig.Add(prefixItem);
                    }
                    // New ids resolve against the same list that was loaded in the tracking
                    // region.
                    foreach (var costCentreId in newSettings.BillSyncSettings.FilteringOptions.CostCentreIds)
                    {
                        var prefixItem = costCentreItems.Find(a => a.Value == costCentreId).Text;
                        invPrefixCCNew.Add(prefixItem);
                    }

                    // An empty cost centre filter is shown as "-NONE-".
                    if (invPrefixCCOrig.Count == 0)
                        invPrefixCCOrig.Add("-NONE-");
                    if (invPrefixCCNew.Count == 0)
                        invPrefixCCNew.Add("-NONE-");

                    // The joined names are recorded against the original bill FilteringOptions as
                    // "CostCentreIds".
                    objAuditer.Add(origSettings.BillSyncSettings.FilteringOptions, "CostCentreIds",
                        string.Join(", ", invPrefixCCOrig), string.Join(", ", invPrefixCCNew));
                }

                // Discipline ids get the same order-sensitive joined test. The list names are
                // reused from the cost centre block but are new locals in this scope.
                if (string.Join(", ", origSettings.BillSyncSettings.FilteringOptions.DisciplineIds) != string.Join(", ", newSettings.BillSyncSettings.FilteringOptions.DisciplineIds))
                {
                    var invPrefixCCOrig = new List<string>();
                    var invPrefixCCNew = new List<string>();

                    // Each discipline id must match an item's Value in disciplineItems.
                    foreach (var disciplineId in origSettings.BillSyncSettings.FilteringOptions.DisciplineIds)
                    {
                        var prefixItem = disciplineItems.Find(a => a.Value == disciplineId).Text;
                        invPrefixCCOrig.Add(prefixItem);
                    }
                    // New discipline ids are resolved the same way.
                    foreach (var disciplineId in newSettings.BillSyncSettings.FilteringOptions.DisciplineIds)
                    {
                        var prefixItem = disciplineItems.Find(a => a.Value == disciplineId).Text;
                        invPrefixCCNew.Add(prefixItem);
                    }

                    // An empty side becomes "-NONE-".
                    if (invPrefixCCOrig.Count == 0)
                        invPrefixCCOrig.Add("-NONE-");
                    if (invPrefixCCNew.Count == 0)
                        invPrefixCCNew.Add("-NONE-");

                    // The joined discipline names are recorded as "DisciplineIds" on the original
                    // bill FilteringOptions.
                    objAuditer.Add(origSettings.BillSyncSettings.FilteringOptions, "DisciplineIds",
                        string.Join(", ", invPrefixCCOrig), string.Join(", ", invPrefixCCNew));
                }

                #endregion

                #region EXPENSE AUDITING

                // Expense settings mirror the bill section, with the addition of staff expense
                // filters.
                objAuditer.Audit(newSettings.ExpenseSyncSettings, origSettings.ExpenseSyncSettings, new List<string> { "ExportExpenses", "ExpenseNoteAsLineItem", "AccountCode" });

                // Expense inventory sources use their own constants: None, Project and Expense
                // type.
                if (origSettings.ExpenseSyncSettings.ServiceOptionId != newSettings.ExpenseSyncSettings.ServiceOptionId)
                {
                    var origInventoryItemSource = string.Empty;
                    var newInventoryItemSource = string.Empty;
                    // Same two-pass resolve. An unknown id gives an empty name.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setInventoryItem = string.Empty;

                        if (i == 0)
                            searchId = origSettings.ExpenseSyncSettings.ServiceOptionId;
                        else
                            searchId = newSettings.ExpenseSyncSettings.ServiceOptionId;
                        // There is no default branch, so an unmatched id stays empty.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.ExpenseInventoryItemSelectedNone):
                                setInventoryItem = "None";
                                break;
                            case ((int)SynergyStrings.ExpenseInventoryItemSelectedProject):
                                setInventoryItem = "Project";
                                break;
                            case ((int)SynergyStrings.ExpenseInventoryItemSelectedExpenseType):
                                setInventoryItem = "Expense type";
                                break;
                        }
                        if (i == 0)
                            origInventoryItemSource = setInventoryItem;
                        else
                            newInventoryItemSource = setInventoryItem;
                    }

                    // Free text with an "Expense settings" prefix, separate from the invoice and
                    // bill inventory entries.
                    objAuditer.AddText("Expense settings - Xero inventory item source changed from '" + origInventoryItemSource + "' to '" + newInventoryItemSource + "'");
                }


                // The expense account source has two named values, as for bills.
                if (origSettings.ExpenseSyncSettings.AccountSourceId != newSettings.ExpenseSyncSettings.AccountSourceId)
                {
                    var origAccountSource = string.Empty;
                    var newAccountSource = string.Empty;

                    // Pass 0 reads the original and pass 1 the new AccountSourceId.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var setAccountSource = string.Empty;

                        if (i == 0)
                            searchId = origSettings.ExpenseSyncSettings.AccountSourceId;
                        else
                            searchId = newSettings.ExpenseSyncSettings.AccountSourceId;

                        // Expense-specific constants are used. Ids outside them render empty.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.ExpenseAccountSourceFixedId):
                                setAccountSource = "Fixed";
                                break;
                            case ((int)SynergyStrings.ExpenseAccountSourceExpenseType):
                                setAccountSource = "Expense type";
                                break;
                        }

                        if (i == 0)
                            origAccountSource = setAccountSource;
                        else
                            newAccountSource = setAccountSource;
                    }

                    // The entry is recorded against the original ExpenseSyncSettings.
                    objAuditer.Add(origSettings.ExpenseSyncSettings, "AccountSourceId", origAccountSource,
                        newAccountSource);
                }

                // Same rendering as the bill line description, except the last option is the
                // expense note.
                if (origSettings.ExpenseSyncSettings.LineDescriptionOptionId != newSettings.ExpenseSyncSettings.LineDescriptionOptionId)
                {
                    var origLineDescSource = string.Empty;
                    var newLineDescSource = string.Empty;

                    // Two passes, with the locals reset each time.
                    for (int i = 0; i < 2; i++)
                    {
                        var searchId = 0;
                        var lineDesc = string.Empty;

                        if (i == 0)
                            searchId = origSettings.ExpenseSyncSettings.LineDescriptionOptionId;
                        else
                            searchId = newSettings.ExpenseSyncSettings.LineDescriptionOptionId;

                        // Five named options. Anything else leaves lineDesc empty.
                        switch (searchId)
                        {
                            case ((int)SynergyStrings.ExpenseLineDesc_ProjectStageRateExpenseType):
                                lineDesc = "Project, stage, rate and expense type";
                                break;
                            case ((int)SynergyStrings.ExpenseLineDesc_ProjectStage):
                                lineDesc = "Project and stage";
                                break;
                            case ((int)SynergyStrings.ExpenseLineDesc_RateExpenseType):
                                lineDesc = "Rate and expense type";
                                break;
                            case ((int)SynergyStrings.ExpenseLineDesc_ExpenseType):
                                lineDesc = "Expense type";
                                break;
                            case ((int)SynergyStrings.ExpenseLineDesc_ExpenseNote):
                                lineDesc = "Expense note";
                                break;
                        }

                        if (i == 0)
                            origLineDescSource = lineDesc;
                        else
                            newLineDescSource = lineDesc;
                    }

                    // The entry is recorded as "LineDescriptionOptionId" on the original
                    // ExpenseSyncSettings.
                    objAuditer.Add(origSettings.ExpenseSyncSettings, "LineDescriptionOptionId", origLineDescSource,
                        newLineDescSource);
                }

                // The staff expense filter flag is logged as the text of its boolean value.
                if (origSettings.ExpenseSyncSettings.FilterStaffExpenses != newSettings.ExpenseSyncSettings.FilterStaffExpenses)
                    objAuditer.Add(origSettings.ExpenseSyncSettings, "FilterStaffExpenses", origSettings.ExpenseSyncSettings.FilterStaffExpenses.ToString(), newSettings.ExpenseSyncSettings.FilterStaffExpenses.ToString());


                // Expense project prefixes are resolved in the same way as invoice project
                // prefixes, using Id and Description.
                if (string.Join(", ", origSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds) != string.Join(", ", newSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds))
                {
                    // These collect Description text for expense project prefix ids.
                    var projectPrefixNumberOrig = new List<string>();
                    var projectPrefixNumberNew = new List<string>();
                    // The project numbering list is fetched again for this block.
                    var prjItems = GetProjectNumbering(organisationId);
                    // Every id must match an item's Id, or reading Description throws into the
                    // catch.
                    foreach (var numberingIdItem in origSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixItem = prjItems.Find(a => a.Id == numberingIdItem).Description;
                        projectPrefixNumberOrig.Add(prefixItem);
                    }
                    // New ids are resolved against the same prjItems list.
                    foreach (var numberingIdItem in newSettings.ExpenseSyncSettings.FilteringOptions.ProjectPrefixIds)
                    {
                        var prefixItem = prjItems.Find(a => a.Id == numberingIdItem).Description;
                        projectPrefixNumberNew.Add(prefixItem);
                    }

                    // An empty side becomes "-NONE-".
                    if (projectPrefixNumberOrig.Count == 0)
                        projectPrefixNumberOrig.Add("-NONE-");
                    if (projectPrefixNumberNew.Count == 0)
                        projectPrefixNumberNew.Add("-NONE-");

                    // Recorded against the expense FilteringOptions, so it is separate from the
                    // invoice ProjectPrefixIds entry.
                    objAuditer.Add(origSettings.ExpenseSyncSettings.FilteringOptions, "ProjectPrefixIds",
                                   string.Join(", ", projectPrefixNumberOrig), string.Join(", ", projectPrefixNumberNew));
                }

                // This is the same custom-field comparison as for invoice filters, with messages
                // labelled as staff expense filters.
                if (origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ToJson() != newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ToJson())
                {
                    // First pass: changes and deletions, with fields paired by Id.
                    origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(origCustomField =>
                    {
                        // If several new fields share an Id, only the first is compared.
                        var updatedField = newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.Where(newField => newField.Id == origCustomField.Id).FirstOrDefault();
                        if (updatedField != null)
                        {
                            // The per-field JSON test means a list reorder alone, which changes
                            // the whole-list JSON, logs nothing for unchanged fields.
                            if (updatedField.ToJson() != origCustomField.ToJson())
                            {
                                // The label uses the original field's Name, so a renamed field
                                // appears under its old name.
                                objAuditer.AddText("Staff expense filter custom field '" + origCustomField.Name + "' changed from '" + BuildCustomFieldString(origCustomField) + "' to '" + BuildCustomFieldString(updatedField) + "'");
                            }
                        }
                        else
                        {
                            // A field with no Id match on the new side is logged as deleted, with
                            // its rendered form inside the quotes.
                            objAuditer.AddText("Staff expense filter custom field '" + origCustomField.Name + " " + BuildCustomFieldString(origCustomField) + "' has been deleted");
                        }
                    });
                    // Second pass: only fields whose Id is new are logged, so no field is reported
                    // twice.
                    newSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.ForEach(newCustomField =>
                    {
                        var existingField = origSettings.ExpenseSyncSettings.FilteringOptions.ProjectCustomFields.Where(origField => origField.Id == newCustomField.Id).FirstOrDefault();
                        if (existingField == null)
                        {
                            // The added message uses the new field's name and rendered form.
                            objAuditer.AddText("Staff expense filter custom field '" + newCustomField.Name + " " + BuildCustomFieldString(newCustomField) + "' has been added");
                        }
                    });
                }

                #endregion
                

                // The auditer's ToString is the gathered text. An empty result means no section
                // found a difference, so no row is added.
                if (!string.IsNullOrEmpty(objAuditer.ToString()))
                {
                    // Only one audit row is written per save, and only if at least one difference
                    // was recorded. The audit text is stored against both the organisation and the
                    // connection settings, with the current user's name passed twice.
                    _table.ConnectSettingsAudits.Add(organisationId, connectSettingsId, _db.CurrentUser.UserName, _db.CurrentUser.UserName, objAuditer.ToString());
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion
    }

}
