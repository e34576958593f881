/*
 * Pulls contacts and employees from Xero into import lists, maps those rows onto new local contact
 * and employee records, and turns local bills into draft Xero accounts-payable invoices for
 * export. FindContacts and FindStaff build their lists in a factory passed to
 * ApplicationDataCache.GetOrAdd, keyed by the fields _cacheListKey and _cacheStaffListKey rather
 * than by the search text or organisation. GetBillsForExport filters the bills, converts each
 * through ConvertSynergyBillToXeroInvoice, which calls ConvertSynergyBillItemToXeroLineItem for
 * every bill item, and then hands the set to PopulateBillLineItems. AddConnectHistory stores a
 * run's serialised payload and record count, then saves.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Data.Xero_Net.Abstract; 
using Newtonsoft.Json;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Xero_Net.Models;

namespace Bralario.Business.Practice.Concrete.Connect
{
    public partial class XeroConnectService : BaseConnectService, IXeroConnectService
    {
        #region FindContacts/Staff
        /// <summary>
        /// Builds the role ids for a contact: the client role id first when IsClient is set, then
        /// the supplier role id when IsSupplier is set. A null role is skipped, so a contact that
        /// is both client and supplier, with a null supplierRole, yields just [clientRole.Id]. A
        /// contact with neither flag gets an empty list.
        /// </summary>
        private List<long> roles(Role clientRole, Role supplierRole, ContactForImport contact)
        {
            var roles = new List<long>();
            if (contact.IsClient && clientRole != null)
            {
                roles.Add(clientRole.Id);
            }
            if (contact.IsSupplier && supplierRole != null)
            {
                roles.Add(supplierRole.Id);
            }
            return roles;
        }

        private List<ContactForImport> FindContacts(long organisationId, string search)
        {
            // The cache key does not include search or organisationId, so a list cached by an
            // earlier call may come back for a different search.
            var allContacts = ApplicationDataCache.GetOrAdd(_cacheListKey, () =>
            {
                var importContacts = new List<ContactForImport>();
                // Ordering by Name keeps the import list alphabetical.
                var xeroContacts = _Xero.FindContacts(search).OrderBy(x => x.Name).ToList();
                var synergyContacts = _contactsService.All(organisationId);
                xeroContacts.ForEach(x =>
                {
                    // A Xero contact matches a local contact only on exact Name equality, and the
                    // first match wins. When nothing matches, the row is marked IsNew.
                    var synergyContact = synergyContacts.Where(s => s.Name == x.Name).FirstOrDefault();
                    // IsCustomer and IsSupplier are cast from nullable values, so a Xero contact
                    // with either one unset throws InvalidOperationException here.
                    var importContact = new ContactForImport
                    {
                        IsNew = synergyContact == null,
                        Name = x.Name,
                        LastName = x.LastName,
                        FirstName = x.FirstName,
                        IsClient = (bool)x.IsCustomer,
                        IsSupplier = (bool)x.IsSupplier,
                        Email = x.EmailAddress
                    };

                    // The first Xero address fills the home fields and the second fills the
                    // billing fields. Any further addresses are ignored.
                    if (x.Addresses != null && x.Addresses.Count > 0)
                    {
                        importContact.Address1 = x.Addresses[0].AddressLine1;
                        importContact.Address2 = x.Addresses[0].AddressLine2;
                        importContact.Town = x.Addresses[0].City;
                        importContact.State = x.Addresses[0].Region;
                        importContact.Postcode = x.Addresses[0].PostalCode;
                        importContact.Country = x.Addresses[0].Country;
                    }
                    if (x.Addresses != null && x.Addresses.Count > 1)
                    {
                        importContact.BillingAddress1 = x.Addresses[1].AddressLine1;
                        importContact.BillingAddress2 = x.Addresses[1].AddressLine2;
                        importContact.BillingTown = x.Addresses[1].City;
                        importContact.BillingState = x.Addresses[1].Region;
                        importContact.BillingPostcode = x.Addresses[1].PostalCode;
                        importContact.BillingCountry = x.Addresses[1].Country;
                    }
                    // Mobile-type numbers set Mobile and Default-type numbers set Phone, while
                    // other phone types are dropped. When several numbers share a type, the last
                    // one wins.
                    if (x.Phones != null)
                    {
                        foreach (var phone in x.Phones)
                        {
                            if (phone.PhoneType == XeroPhoneType.Mobile)
                            {
                                importContact.Mobile = phone.PhoneNumber;
                            }
                            switch (phone.PhoneType)
                            {
                                case XeroPhoneType.Default:
                                    importContact.Phone = phone.PhoneNumber;
                                    break;
                            }
                        }
                    }
                    importContacts.Add(importContact);
                });

                return importContacts;
            });
            return allContacts;
        }

        /// <summary>
        /// Copies an import row onto a contact from CreateNew. Home fields go to AddressHome,
        /// billing fields go to AddressWork, and Postcode becomes ZipCode.
        /// </summary>
        private Contact ConvertContactToImport(long organisationId, Role clientRole, Role supplierRole, ContactForImport contact)
        {
            var synergyContact = _contactsService.CreateNew(organisationId);
            synergyContact.Name = contact.Name;
            synergyContact.Email = contact.Email;
            synergyContact.Phones.Phone = contact.Phone;
            synergyContact.Phones.Mobile = contact.Mobile;
            synergyContact.AddressHome.Address1 = contact.Address1;
            synergyContact.AddressHome.Address2 = contact.Address2;
            synergyContact.AddressHome.Town = contact.Town;
            synergyContact.AddressHome.State = contact.State;
            synergyContact.AddressHome.ZipCode = contact.Postcode;
            synergyContact.AddressHome.Country = contact.Country;
            synergyContact.AddressWork.Address1 = contact.BillingAddress1;
            synergyContact.AddressWork.Address2 = contact.BillingAddress2;
            synergyContact.AddressWork.Town = contact.BillingTown;
            synergyContact.AddressWork.State = contact.BillingState;
            synergyContact.AddressWork.ZipCode = contact.BillingPostcode;
            synergyContact.AddressWork.Country = contact.BillingCountry;
            return synergyContact;
        }
        /// <summary>
        /// Returns an empty list instead of null when the cache yields nothing.
        /// </summary>
        private List<StaffForImport> FindStaff(long organisationId, string search)
        {
            var synergyStaff = new List<StaffForImport>();
            var result = ApplicationDataCache.GetOrAdd(_cacheStaffListKey, () =>
            {
                var importStaff = new List<StaffForImport>();
                // A null search is turned into an empty string before it reaches FindEmployees.
                if (search == null)
                    search = "";

                var xeroStaff = _Xero.FindEmployees(search).OrderBy(x => x.FirstName).ToList();
                var existingStaff = _staffService.GetAll(organisationId);
                xeroStaff.ForEach(x =>
                {
                    // An existing employee matches only on exact first and last name. When nothing
                    // matches, the row is marked IsNew.
                    var staff = existingStaff.Where(s => s.FirstName == x.FirstName && s.LastName == x.LastName).FirstOrDefault();
                    // A Xero employee with no start date gets the current user's UserNow as
                    // StartDate.
                    var staffData = new StaffForImport
                    {
                        IsNew = staff == null,
                        LastName = x.LastName,
                        FirstName = x.FirstName,
                        Email = x.Email,
                        Salutation = x.Title,
                        Position = x.Occupation,
                        StartDate = x.StartDate ?? _db.CurrentUser.UserNow,
                        EndDate = x.TerminationDate,
                        Phone = x.Phone,
                        Mobile = x.Mobile
                    };

                    if (x.HomeAddress != null)
                    {
                        staffData.Address1 = x.HomeAddress.AddressLine1;
                        staffData.Address2 = x.HomeAddress.AddressLine2;
                        staffData.Town = x.HomeAddress.City;
                        staffData.State = x.HomeAddress.Region.ToString();
                        staffData.Postcode = x.HomeAddress.PostalCode.ToString();
                        staffData.Country = x.HomeAddress.Country;
                    }
                    importStaff.Add(staffData);
                });
                return importStaff;
            });
            if (result != null)
            {
                synergyStaff = result;
            }

            return synergyStaff;
        }

        /// <summary>
        /// Builds an employee record from CreateNewEmployee and copies over the import row's names,
        /// phones, email, home address and start date.
        /// </summary>
        private Contact ConvertStaffToImport(long organisationId, StaffForImport staff)
        {
            var synergyStaff = _staffService.CreateNewEmployee(organisationId, false);
            synergyStaff.FirstName = staff.FirstName;
            synergyStaff.LastName = staff.LastName;
            synergyStaff.Phones.Phone = staff.Phone;
            synergyStaff.Phones.Mobile = staff.Mobile;
            synergyStaff.Email = staff.Email;
            synergyStaff.AddressHome.Address1 = staff.Address1;
            synergyStaff.AddressHome.Address2 = staff.Address2;
            synergyStaff.AddressHome.Town = staff.Town;
            synergyStaff.AddressHome.State = staff.State;
            synergyStaff.AddressHome.ZipCode = staff.Postcode;
            synergyStaff.AddressHome.Country = staff.Country;
            synergyStaff.DateEmployment = staff.StartDate;
            // Only a termination date sets DateTermination and marks the employee inactive.
            // Without one, IsActive keeps whatever CreateNewEmployee gave it.
            if (staff.EndDate.HasValue)
            {
                synergyStaff.DateTermination = staff.EndDate;
                synergyStaff.IsActive = false;
            }

            return synergyStaff;
        }

        /// <summary>
        /// Serialises the whole export payload as JSON into the history row. Both timestamps are
        /// set to the same UTC moment, and the row is saved straight away.
        /// </summary>
        private ConnectHistory AddConnectHistory(long OrganisationId, XeroExportData XeroExportData, long ConnectSettingId, long timeTaken)
        {
            var jsonData = JsonConvert.SerializeObject(XeroExportData);
            ConnectHistory connectHistory;
            connectHistory = new ConnectHistory
            {
                ConnectSettingsId = ConnectSettingId,
                ConnectData = jsonData,
                ConnectDateTime = DateTime.UtcNow,
                SyncDateTime = DateTime.UtcNow,
                SecondsTaken = timeTaken / 1000,
                RecordsTransferred = (XeroExportData.ExportInvoices.Count() + XeroExportData.ImportStaff.Count() + XeroExportData.ExportContacts.Count() + XeroExportData.ImportContacts.Count() + XeroExportData.ExportPayments.Count() + XeroExportData.ImportPayments.Count() + XeroExportData.ExportItems.Count())
            };
            _db.ConnectHistory.Create(OrganisationId, connectHistory);
            _db.SaveChanges();
            return connectHistory;
        }

        /// <summary>
        /// Picks the bills to export and returns them as Xero invoices. It drops skipped bills,
        /// bills with no items and bills already synchronised, and it can apply the optional bill
        /// filter.
        /// </summary>
        private List<XeroInvoice> GetBillsForExport(long organisationId, List<Bralario.Models.Bill> synergyBills, List<XeroInvoice> xeroExpenses, SyncSettings syncSettings, List<Bralario.Models.ConnectSkippedRecord> skippedRecords, long connectSettingsId, DateTime xeroLockDate, List<XeroContact> contactsToExport)
        {
            var exportExpenses = new List<XeroInvoice>();
            var billsWithItems = new List<Bralario.Models.Bill>();
            // Skipped records are matched against bill ids only when their RecordDataType is 5,
            // the same type used for the synchronised-record lookup below.
            var skippedIds = skippedRecords.Where(s => s.RecordDataType == 5).Select(s => s.RecordId).ToList();
            synergyBills = synergyBills.Where(b => !skippedIds.Contains(b.Id)).ToList();
            synergyBills = synergyBills.Where(b => b.BillItems.Count > 0).ToList();
            // Bills already recorded as synchronised for this connection since ExportFromDate are
            // excluded next.
            var exportedIds = _db.ConnectSynchronisedRecords.GetByDate(organisationId, connectSettingsId, 5, syncSettings.ExportFromDate).Select(record => record.RecordId);
            billsWithItems = synergyBills.Where(b => !exportedIds.Contains(b.Id)).ToList();
            // FilterBills runs only when FilterBills is switched on, and it narrows the list with
            // the configured FilteringOptions.
            if (syncSettings.BillSyncSettings.FilterBills)
                billsWithItems = FilterBills(organisationId, syncSettings.BillSyncSettings.FilteringOptions, billsWithItems);
            foreach (var bill in billsWithItems)
            {
                exportExpenses.Add(ConvertSynergyBillToXeroInvoice(bill, syncSettings));
            }
            // PopulateBillLineItems is called only when at least one invoice remains. An empty
            // result goes back as an empty list.
            if (exportExpenses.Count > 0)
                exportExpenses = PopulateBillLineItems(organisationId, syncSettings, exportExpenses, xeroLockDate, contactsToExport);
            return exportExpenses;
        }

        /// <summary>
        /// Each bill becomes a draft accounts-payable invoice with tax-exclusive line amounts.
        /// Reference holds the bill id as text, so bill 42 gets "42". A null bill date becomes
        /// DateTime.MinValue.
        /// </summary>
        private XeroInvoice ConvertSynergyBillToXeroInvoice(Bill bill, SyncSettings syncSettings)
        {
            var xeroInvoice = new XeroInvoice
            {
                Number = bill.BillNumber,
                Date = bill.Date == null ? DateTime.MinValue : bill.Date,
                DueDate = bill.DueDate,
                Type = XeroInvoiceType.AccountsPayable,
                Status = XeroInvoiceStatus.Draft,
                Contact = SynergyContactToXeroContact(bill.Contact, 0L),
                Total = bill.TotalIncTax,
                TotalTax = bill.Tax,
                LineAmountTypes = XeroLineAmountType.Exclusive,
                Reference = bill.Id.ToString(),
                SynergyBillId = bill.Id,
                CostCentreName = (bill.CostCentre != null) ? bill.CostCentre.Name : string.Empty,
                DisciplineName = (bill.Discipline != null) ? bill.Discipline.Name : string.Empty

            };
            // When that setting is on and the bill has non-blank notes, the notes become a
            // description-only first line ahead of the item lines.
            if (syncSettings.BillSyncSettings.BillNoteAsZeroLineItem && !string.IsNullOrWhiteSpace(bill.Notes))
            {

                xeroInvoice.LineItems.Add(new XeroLineItem
                {
                    Description = bill.Notes,
                    DescriptionOnly = true
                });
            }
            // Item lines are appended after any note line and keep the bill's item order.
            xeroInvoice.LineItems.AddRange(bill.BillItems.Select(line => ConvertSynergyBillItemToXeroLineItem(line, xeroInvoice, bill, syncSettings)).ToList());

            return xeroInvoice;
        }

        /// <summary>
        /// Maps one bill item to a Xero line. LineAmount is the amount excluding tax, which matches
        /// the invoice's Exclusive line amount type. Discipline and cost centre ids come from the
        /// bill, not the item.
        /// </summary>
        private XeroLineItem ConvertSynergyBillItemToXeroLineItem(BillItem item,
            XeroInvoice xeroExpense, Bill bill, SyncSettings syncSettings)
        {

            var lineItem = new XeroLineItem
            {
                Description = item.Notes,
                Quantity = item.Units,
                UnitAmount = item.UnitAmount,
                TaxAmount = item.TaxAmount,
                LineAmount = item.AmountExTax,
                DisciplineId = bill.DisciplineId,
                CostCentreId = bill.CostCentreId,
                ExpenseTypeId = item.ExpenseTypeId,

                TaxRuleId = item.TaxRuleId,
                TaxRuleCode = item.TaxRule?.Code,
                TaxRule = item.TaxRule?.Description
            };

           // The description option replaces the default Notes description. The expense-type
           // option reads item.ExpenseType.Name, so ExpenseType must be set. Any other option id
           // keeps item.Notes, which may be null.
           switch (syncSettings.BillSyncSettings.LineDescriptionOptionId)
            {
                case (int)SynergyStrings.BillLineDesc_ExpenseType: //Expense Type
                    lineItem.Description = item.ExpenseType.Name ?? "";
                    break;
                case (int)SynergyStrings.BillLineDesc_BillNote: //Item Notes
                    lineItem.Description = item.Notes ?? "";
                    break;
            }

            // Each tracking-category mapping asks GetTrackingDetails for a tracking entry and
            // fetches the Xero categories again for every mapping on every line. It passes zero
            // for two arguments and 0 for any unset account manager, discipline or cost centre id,
            // and bill.Contact must be non-null. Null results are left out.
            if (syncSettings.TrackingCategorySettings.TrackingCategoryMapping.Count > 0)
            {
                foreach (var dimension in syncSettings.TrackingCategorySettings.TrackingCategoryMapping)
                {
                    var tracking = GetTrackingDetails(dimension.Key, dimension.Value,
                        _Xero.FetchAllTrackingCategories(), 0, 0,
                        bill.Contact.AccountManagerId.GetValueOrDefault(),
                        bill.DisciplineId.GetValueOrDefault(),
                        bill.CostCentreId.GetValueOrDefault()
                       );
                    if (tracking != null)
                    {
                        lineItem.Tracking.Add(tracking);
                    }
                }
            }

            return lineItem;
        }
        #endregion FindContacts/Staff
    }
}
