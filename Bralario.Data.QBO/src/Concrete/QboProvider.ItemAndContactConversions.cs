/*
 * Converts items, customers and suppliers between the application's StdConnect entities and the
 * Intuit IPP data types, in both directions. The outbound methods (StdConnect to Intuit) build new
 * SDK objects and replace most null strings with empty strings. For customers and vendors they
 * then overwrite the SyncToken with the one held in the provider's QboCustomers or QboVendors list
 * when an entry has the same Id. Item conversion looks up income and expense accounts through
 * FetchAllAccounts and FetchAllExpenseAccounts and attaches references depending on which of the
 * invoice and bill ids are nonzero. The inbound methods copy SDK fields into fresh StdConnect
 * objects, with null checks around optional sub-objects.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Intuit.Ipp.DataService;
using Intuit.Ipp.Core;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Data;
using Customer = Intuit.Ipp.Data.Customer;
using Vendor = Intuit.Ipp.Data.Vendor;
using Item = Intuit.Ipp.Data.Item;
using System.Web.UI;
using System.Web;
using Bralario.Models;
using System.Xml.Serialization;
using Bralario.Infrastructure;
using Bralario.Data.QBO.Entities.Wiise;

namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider
    {
        #region QBO Entity Conversions

        /// <summary>
        /// Builds a service-type Intuit Item from a StdConnectItem, attaching income and/or expense
        /// account references chosen by the item's invoice and bill ids. RatePercentSpecified is
        /// true only for a nonzero rate, so a rate of 0 is left unspecified rather than sent as 0.
        /// </summary>
        private Item QboItemToItem(StdConnectItem qboItem)
        {
            var item = new Item
            {
                Name = qboItem.Name,
                Description = qboItem.Description,
                RatePercent = qboItem.RatePercent,
				RatePercentSpecified = qboItem.RatePercent != 0,
                Type = ItemTypeEnum.Service,
                TypeSpecified = true

            };

            // Starts as an empty instance rather than null; if IncomeAccountId is null this empty
            // instance is what the null check in the branches below sees.
            StdConnectAccount account = new StdConnectAccount();
            if (qboItem.IncomeAccountId != null)
            {
                // Only the incoming id is lowercased, not acct.QboId, so a match needs the stored
                // id in lowercase form; with no match FirstOrDefault returns null and the income
                // reference is skipped later.
                account = FetchAllAccounts().Where(acct => acct.QboId == qboItem.IncomeAccountId.ToLower()).FirstOrDefault();
            }

            // Same pattern as the income account: an empty placeholder stays in place when
            // ExpenseAccountId is null.
            StdConnectAccount expenseAccount = new StdConnectAccount();
            if (qboItem.ExpenseAccountId != null)
            {
                // Looked up in the separate expense account list, again comparing against the
                // lowercased input id; no match gives null.
                expenseAccount = FetchAllExpenseAccounts().Where(acct => acct.QboId == qboItem.ExpenseAccountId.ToLower()).FirstOrDefault();
            }

            // Branch selection by the two ids: invoice 5 and bill 0 sets only IncomeAccountRef;
            // invoice 0 and bill 7 sets only ExpenseAccountRef; both nonzero sets both; both 0
            // matches no branch and the item is returned without account references.
            if (qboItem.SynergyInvoiceId != 0 && qboItem.SynergyBillId == 0)
            {
                if (account != null)
                {
                    item.IncomeAccountRef = new ReferenceType()
                    {
                        name = account.AccountName,
                        Value = account.QboId,
                    };
                }
            }
            else if (qboItem.SynergyBillId != 0 && qboItem.SynergyInvoiceId == 0)
            {
                // A failed expense lookup leaves ExpenseAccountRef unset instead of throwing.
                if (expenseAccount != null)
                {
                    item.ExpenseAccountRef = new ReferenceType()
                    {
                        name = expenseAccount.AccountName,
                        Value = expenseAccount.QboId
                    };
                }
            }
            else if (qboItem.SynergyInvoiceId != 0 && qboItem.SynergyBillId != 0)
            {
                // When both ids are set, each reference is added independently, so one can be
                // present while the other lookup failed.
                if (expenseAccount != null)
                {
                    item.ExpenseAccountRef = new ReferenceType()
                    {
                        name = expenseAccount.AccountName,
                        Value = expenseAccount.QboId
                    };
                }

                if (account != null)
                {
                    item.IncomeAccountRef = new ReferenceType()
                    {
                        name = account.AccountName,
                        Value = account.QboId,
                    };
                }
            }

            // Name, Description, rate and type are always set; the account references depend on
            // the branches above.
            return item;

        }

        /// <summary>
        /// Copies only Name and UnitPrice; every other line-item field keeps its default.
        /// </summary>
        private StdConnectInvoiceLineItem ItemToQboLineItem(Item item)
        {
            return new StdConnectInvoiceLineItem
            {
                Name = item.Name,
                UnitPrice = item.UnitPrice
            };
        }

        /// <summary>
        /// Builds an Intuit Customer from a StdConnectContact. BillAddr and ShipAddr are
        /// dereferenced without checks, so both must be non-null on the input or a
        /// NullReferenceException is thrown. Most strings become "" when null, but ship City,
        /// Country and CountryCode are copied as they are and may stay null.
        /// </summary>
        private Customer QboCustomerToCustomer(StdConnectContact QboCustomer)
        {
            var customer = new Customer()
            {
                #region Mandatory Fields
                Id = QboCustomer.QboId,
                CompanyName = (QboCustomer.CompanyName == null) ? "" : QboCustomer.CompanyName,
                GivenName = (QboCustomer.FirstName == null) ? "" : QboCustomer.FirstName,
                FamilyName = (QboCustomer.LastName == null) ? "" : QboCustomer.LastName,
                MiddleName = (QboCustomer.MiddleName == null) ? "" : QboCustomer.MiddleName,
                DisplayName = (QboCustomer.DisplayName == null) ? "" : QboCustomer.DisplayName,
                SyncToken = QboCustomer.SyncToken,
                PrimaryEmailAddr = new EmailAddress()
                {
                    Address = (QboCustomer.Email == null) ? "" : QboCustomer.Email
                },
                PrimaryPhone = new TelephoneNumber()
                {
                    FreeFormNumber = (QboCustomer.Phone == null) ? "" : QboCustomer.Phone
                },
                Mobile = new TelephoneNumber()
                {
                    FreeFormNumber = (QboCustomer.Mobile == null) ? "" : QboCustomer.Mobile
                },
                BillAddr = new PhysicalAddress()
                {
                    City = (QboCustomer.BillAddr.City == null) ? "" : QboCustomer.BillAddr.City,
                    Country = (QboCustomer.BillAddr.Country == null) ? "" : QboCustomer.BillAddr.Country,
                    CountryCode = (QboCustomer.BillAddr.Countrycode == null) ? "" : QboCustomer.BillAddr.Countrycode,
                    CountrySubDivisionCode = (QboCustomer.BillAddr.CountrySubDivisionCode == null) ? "" : QboCustomer.BillAddr.CountrySubDivisionCode,
                    Line1 = (QboCustomer.BillAddr.AddressLine1 == null) ? "" : QboCustomer.BillAddr.AddressLine1,
                    Line2 = (QboCustomer.BillAddr.AddressLine2 == null) ? "" : QboCustomer.BillAddr.AddressLine2,
                    Line3 = (QboCustomer.BillAddr.AddressLine3 == null) ? "" : QboCustomer.BillAddr.AddressLine3,
                    Line4 = (QboCustomer.BillAddr.AddressLine4 == null) ? "" : QboCustomer.BillAddr.AddressLine4,
                    Line5 = (QboCustomer.BillAddr.AddressLine5 == null) ? "" : QboCustomer.BillAddr.AddressLine5,
                    PostalCode = (QboCustomer.BillAddr.PostalCode == null) ? "" : QboCustomer.BillAddr.PostalCode
                },
                ShipAddr = new PhysicalAddress()
                {
                    City = QboCustomer.ShipAddr.City,
                    Country = QboCustomer.ShipAddr.Country,
                    CountryCode = QboCustomer.ShipAddr.Countrycode,
                    CountrySubDivisionCode = (QboCustomer.ShipAddr.CountrySubDivisionCode == null) ? "" : QboCustomer.ShipAddr.CountrySubDivisionCode,
                    Line1 = (QboCustomer.ShipAddr.AddressLine1 == null) ? "" : QboCustomer.ShipAddr.AddressLine1,
                    Line2 = (QboCustomer.ShipAddr.AddressLine2 == null) ? "" : QboCustomer.ShipAddr.AddressLine2,
                    Line3 = (QboCustomer.ShipAddr.AddressLine3 == null) ? "" : QboCustomer.ShipAddr.AddressLine3,
                    Line4 = (QboCustomer.ShipAddr.AddressLine4 == null) ? "" : QboCustomer.ShipAddr.AddressLine4,
                    Line5 = (QboCustomer.ShipAddr.AddressLine5 == null) ? "" : QboCustomer.ShipAddr.AddressLine5,
                    PostalCode = (QboCustomer.ShipAddr.PostalCode == null) ? "" : QboCustomer.ShipAddr.PostalCode
                }
                #endregion
            };

            // A blank or whitespace QboId skips the lookup, so the input SyncToken is kept.
            // Otherwise the token from the cached QboCustomers entry with the exact same Id
            // replaces it. In the Intuit API the SyncToken is the version used for optimistic
            // concurrency on updates.
            if (!string.IsNullOrWhiteSpace(QboCustomer.QboId))
            {
                var qboCustomer = QboCustomers.Where(i => i.Id == QboCustomer.QboId).FirstOrDefault();
                if (qboCustomer != null)
                {
                    customer.SyncToken = qboCustomer.SyncToken;
                }
            }

            // CurrencyRef is set only when the flag is true; otherwise it is left unset on the
            // Customer.
            if(QboCustomer.IsForeignCurrency == true)
            {
                customer.CurrencyRef = new ReferenceType()
                {
                    Value = QboCustomer.ForeignCurrencyCode,
                    name = QboCustomer.ForeignCurrencyName
                };
            }

            // The Id comes straight from QboId, so an empty QboId yields a Customer with an empty
            // Id.
            return customer;
        }

        /// <summary>
        /// Builds a StdConnectContact from an Intuit Customer and marks it as a customer. The code
        /// writes directly into ParentRef, WebSiteAddress, BillAddr and ShipAddr on the new
        /// contact, so it needs those sub-objects to already exist after construction.
        /// </summary>
        private StdConnectContact CustomerToQboCustomer(Customer Customer)
        {
            var qboCustomer = new StdConnectContact();
            qboCustomer.IsCustomer = true;

            // ParentRef.Value is copied only when the Customer has a parent reference; otherwise
            // the contact's ParentRef keeps its default value.
            if (null != Customer.ParentRef)
                qboCustomer.ParentRef.Value = Customer.ParentRef.Value;
            qboCustomer.Level = Customer.Level;
            // Id and Level are copied without null substitution, unlike the string fields that
            // follow.
            qboCustomer.QboId = Customer.Id;
            qboCustomer.CompanyName = (Customer.CompanyName == null) ? "" : Customer.CompanyName;
            qboCustomer.Title = (Customer.Title == null) ? "" : Customer.Title;
            qboCustomer.FirstName = (Customer.GivenName == null) ? "" : Customer.GivenName;
            qboCustomer.LastName = (Customer.FamilyName == null) ? "" : Customer.FamilyName;
            // Only a missing PrimaryEmailAddr becomes ""; if the object exists but its Address is
            // null, Email is null. The phone, mobile, fax and alternate phone fields below follow
            // the same rule.
            qboCustomer.Email = (Customer.PrimaryEmailAddr == null) ? "" : Customer.PrimaryEmailAddr.Address;
            // The URI is copied only when WebAddr is present; otherwise WebSiteAddress is left as
            // constructed.
            if (null != Customer.WebAddr)
                qboCustomer.WebSiteAddress.URI = Customer.WebAddr.URI;

            qboCustomer.Phone = (Customer.PrimaryPhone == null) ? "" : Customer.PrimaryPhone.FreeFormNumber;
            qboCustomer.Mobile = (Customer.Mobile == null) ? "" : Customer.Mobile.FreeFormNumber;
            qboCustomer.Fax = (Customer.Fax == null) ? "" : Customer.Fax.FreeFormNumber;
            qboCustomer.AlternatePhone = (Customer.AlternatePhone == null) ? "" : Customer.AlternatePhone.FreeFormNumber;
            qboCustomer.DisplayName = (Customer.DisplayName == null) ? "" : Customer.DisplayName;
            // SyncToken is copied as is; unlike the outbound direction, the cached lists are not
            // consulted.
            qboCustomer.SyncToken = Customer.SyncToken;
            // When the Customer has no billing address, the contact's BillAddr keeps its default
            // field values instead of being set to empty strings.
            if (null != Customer.BillAddr)
            {
                qboCustomer.BillAddr.City = (Customer.BillAddr.City == null) ? "" : Customer.BillAddr.City;
                qboCustomer.BillAddr.Country = (Customer.BillAddr.Country == null) ? "" : Customer.BillAddr.Country;
                qboCustomer.BillAddr.Countrycode = (Customer.BillAddr.CountryCode == null) ? "" : Customer.BillAddr.CountryCode;
                qboCustomer.BillAddr.CountrySubDivisionCode = (Customer.BillAddr.CountrySubDivisionCode == null) ? "" : Customer.BillAddr.CountrySubDivisionCode;
                qboCustomer.BillAddr.AddressLine1 = (Customer.BillAddr.Line1 == null) ? "" : Customer.BillAddr.Line1;
                qboCustomer.BillAddr.AddressLine2 = (Customer.BillAddr.Line2 == null) ? "" : Customer.BillAddr.Line2;
                qboCustomer.BillAddr.AddressLine3 = (Customer.BillAddr.Line3 == null) ? "" : Customer.BillAddr.Line3;
                qboCustomer.BillAddr.AddressLine4 = (Customer.BillAddr.Line4 == null) ? "" : Customer.BillAddr.Line4;
                qboCustomer.BillAddr.AddressLine5 = (Customer.BillAddr.Line5 == null) ? "" : Customer.BillAddr.Line5;
                qboCustomer.BillAddr.PostalCode = (Customer.BillAddr.PostalCode == null) ? "" : Customer.BillAddr.PostalCode;
            }

            // Every shipping field here is null-to-empty, including City, Country and CountryCode,
            // which the outbound conversion copies raw.
            if (null != Customer.ShipAddr)
            {
                qboCustomer.ShipAddr.City = Customer.ShipAddr.City == null ? "" : Customer.ShipAddr.City;
                qboCustomer.ShipAddr.Country = Customer.ShipAddr.Country == null ? "" : Customer.ShipAddr.Country;
                qboCustomer.ShipAddr.Countrycode = Customer.ShipAddr.CountryCode == null ? "" : Customer.ShipAddr.CountryCode;
                qboCustomer.ShipAddr.AddressLine1 = Customer.ShipAddr.Line1 == null ? "" : Customer.ShipAddr.Line1;
                qboCustomer.ShipAddr.AddressLine2 = Customer.ShipAddr.Line2 == null ? "" : Customer.ShipAddr.Line2;
                qboCustomer.ShipAddr.AddressLine3 = Customer.ShipAddr.Line3 == null ? "" : Customer.ShipAddr.Line3;
                qboCustomer.ShipAddr.AddressLine4 = Customer.ShipAddr.Line4 == null ? "" : Customer.ShipAddr.Line4;
                qboCustomer.ShipAddr.AddressLine5 = Customer.ShipAddr.Line5 == null ? "" : Customer.ShipAddr.Line5;
                qboCustomer.ShipAddr.PostalCode = Customer.ShipAddr.PostalCode == null ? "" : Customer.ShipAddr.PostalCode;
                qboCustomer.ShipAddr.CountrySubDivisionCode = Customer.ShipAddr.CountrySubDivisionCode == null ? "" : Customer.ShipAddr.CountrySubDivisionCode;
            }
            // Fields with no source on Customer, such as MiddleName, are left at their defaults on
            // the contact.
            return qboCustomer;
        }

        /// <summary>
        /// Builds an Intuit Vendor from a StdConnectSupplier with the same mapping and null
        /// handling as QboCustomerToCustomer: BillAddr and ShipAddr must be non-null, and ship
        /// City, Country and CountryCode can stay null. There is no currency handling for vendors.
        /// </summary>
        private Vendor QboSupplierToVendor(StdConnectSupplier QboVendor)
        {
            var vendor = new Vendor()
            {
                #region Mandatory Fields
                Id = QboVendor.QboId,
                CompanyName = (QboVendor.CompanyName == null) ? "" : QboVendor.CompanyName,
                GivenName = (QboVendor.FirstName == null) ? "" : QboVendor.FirstName,
                FamilyName = (QboVendor.LastName == null) ? "" : QboVendor.LastName,
                MiddleName = (QboVendor.MiddleName == null) ? "" : QboVendor.MiddleName,
                DisplayName = (QboVendor.DisplayName == null) ? "" : QboVendor.DisplayName,
                SyncToken = QboVendor.SyncToken,
                PrimaryEmailAddr = new EmailAddress()
                {
                    Address = (QboVendor.Email == null) ? "" : QboVendor.Email
                },
                PrimaryPhone = new TelephoneNumber()
                {
                    FreeFormNumber = (QboVendor.Phone == null) ? "" : QboVendor.Phone
                },
                Mobile = new TelephoneNumber()
                {
                    FreeFormNumber = (QboVendor.Mobile == null) ? "" : QboVendor.Mobile
                },
                BillAddr = new PhysicalAddress()
                {
                    City = (QboVendor.BillAddr.City == null) ? "" : QboVendor.BillAddr.City,
                    Country = (QboVendor.BillAddr.Country == null) ? "" : QboVendor.BillAddr.Country,
                    CountryCode = (QboVendor.BillAddr.Countrycode == null) ? "" : QboVendor.BillAddr.Countrycode,
                    CountrySubDivisionCode = (QboVendor.BillAddr.CountrySubDivisionCode == null) ? "" : QboVendor.BillAddr.CountrySubDivisionCode,
                    Line1 = (QboVendor.BillAddr.AddressLine1 == null) ? "" : QboVendor.BillAddr.AddressLine1,
                    Line2 = (QboVendor.BillAddr.AddressLine2 == null) ? "" : QboVendor.BillAddr.AddressLine2,
                    Line3 = (QboVendor.BillAddr.AddressLine3 == null) ? "" : QboVendor.BillAddr.AddressLine3,
                    Line4 = (QboVendor.BillAddr.AddressLine4 == null) ? "" : QboVendor.BillAddr.AddressLine4,
                    Line5 = (QboVendor.BillAddr.AddressLine5 == null) ? "" : QboVendor.BillAddr.AddressLine5,
                    PostalCode = (QboVendor.BillAddr.PostalCode == null) ? "" : QboVendor.BillAddr.PostalCode
                },
                ShipAddr = new PhysicalAddress()
                {
                    City = QboVendor.ShipAddr.City,
                    Country = QboVendor.ShipAddr.Country,
                    CountryCode = QboVendor.ShipAddr.Countrycode,
                    CountrySubDivisionCode = (QboVendor.ShipAddr.CountrySubDivisionCode == null) ? "" : QboVendor.ShipAddr.CountrySubDivisionCode,
                    Line1 = (QboVendor.ShipAddr.AddressLine1 == null) ? "" : QboVendor.ShipAddr.AddressLine1,
                    Line2 = (QboVendor.ShipAddr.AddressLine2 == null) ? "" : QboVendor.ShipAddr.AddressLine2,
                    Line3 = (QboVendor.ShipAddr.AddressLine3 == null) ? "" : QboVendor.ShipAddr.AddressLine3,
                    Line4 = (QboVendor.ShipAddr.AddressLine4 == null) ? "" : QboVendor.ShipAddr.AddressLine4,
                    Line5 = (QboVendor.ShipAddr.AddressLine5 == null) ? "" : QboVendor.ShipAddr.AddressLine5,
                    PostalCode = (QboVendor.ShipAddr.PostalCode == null) ? "" : QboVendor.ShipAddr.PostalCode
                }
                #endregion
            };

            // Uses the same token rule as for customers, but with the cached QboVendors list.
            // Without a non-blank QboId or an exact Id match, the supplier's own SyncToken stays
            // on the Vendor.
            if (!string.IsNullOrWhiteSpace(QboVendor.QboId))
            {
                var qboVendor = QboVendors.Where(i => i.Id == QboVendor.QboId).FirstOrDefault();
                if (qboVendor != null)
                {
                    vendor.SyncToken = qboVendor.SyncToken;
                }
            }
            // Returns the vendor with its SyncToken taken from the cache when a match was found.
            return vendor;
        }

        /// <summary>
        /// Builds a StdConnectSupplier from an Intuit Vendor and flags it as a supplier. It follows
        /// the same copy rules as CustomerToQboCustomer, but there is no ParentRef or Level. It
        /// assumes WebSiteAddress, BillAddr and ShipAddr exist on a new StdConnectSupplier.
        /// </summary>
        private StdConnectSupplier VendorToQboSupplier(Vendor Vendor)
        {
            var qboVendor = new StdConnectSupplier();
            qboVendor.IsSupplier = true;
            qboVendor.QboId = Vendor.Id;
            qboVendor.CompanyName = (Vendor.CompanyName == null) ? "" : Vendor.CompanyName;
            qboVendor.Title = (Vendor.Title == null) ? "" : Vendor.Title;
            qboVendor.FirstName = (Vendor.GivenName == null) ? "" : Vendor.GivenName;
            qboVendor.LastName = (Vendor.FamilyName == null) ? "" : Vendor.FamilyName;
            // A null PrimaryEmailAddr gives ""; a present object with a null Address gives null.
            // The same applies to the phone fields below.
            qboVendor.Email = (Vendor.PrimaryEmailAddr == null) ? "" : Vendor.PrimaryEmailAddr.Address;
            if (null != Vendor.WebAddr)
                qboVendor.WebSiteAddress.URI = Vendor.WebAddr.URI;

            qboVendor.Phone = (Vendor.PrimaryPhone == null) ? "" : Vendor.PrimaryPhone.FreeFormNumber;
            qboVendor.Mobile = (Vendor.Mobile == null) ? "" : Vendor.Mobile.FreeFormNumber;
            qboVendor.Fax = (Vendor.Fax == null) ? "" : Vendor.Fax.FreeFormNumber;
            qboVendor.AlternatePhone = (Vendor.AlternatePhone == null) ? "" : Vendor.AlternatePhone.FreeFormNumber;
            qboVendor.DisplayName = (Vendor.DisplayName == null) ? "" : Vendor.DisplayName;
            // SyncToken passes through unchanged from the Vendor.
            qboVendor.SyncToken = Vendor.SyncToken;
            // With no billing address on the Vendor, the supplier's BillAddr fields keep whatever
            // the constructor set.
            if (null != Vendor.BillAddr)
            {
                qboVendor.BillAddr.City = (Vendor.BillAddr.City == null) ? "" : Vendor.BillAddr.City;
                qboVendor.BillAddr.Country = (Vendor.BillAddr.Country == null) ? "" : Vendor.BillAddr.Country;
                qboVendor.BillAddr.Countrycode = (Vendor.BillAddr.CountryCode == null) ? "" : Vendor.BillAddr.CountryCode;
                qboVendor.BillAddr.CountrySubDivisionCode = (Vendor.BillAddr.CountrySubDivisionCode == null) ? "" : Vendor.BillAddr.CountrySubDivisionCode;
                qboVendor.BillAddr.AddressLine1 = (Vendor.BillAddr.Line1 == null) ? "" : Vendor.BillAddr.Line1;
                qboVendor.BillAddr.AddressLine2 = (Vendor.BillAddr.Line2 == null) ? "" : Vendor.BillAddr.Line2;
                qboVendor.BillAddr.AddressLine3 = (Vendor.BillAddr.Line3 == null) ? "" : Vendor.BillAddr.Line3;
                qboVendor.BillAddr.AddressLine4 = (Vendor.BillAddr.Line4 == null) ? "" : Vendor.BillAddr.Line4;
                qboVendor.BillAddr.AddressLine5 = (Vendor.BillAddr.Line5 == null) ? "" : Vendor.BillAddr.Line5;
                qboVendor.BillAddr.PostalCode = (Vendor.BillAddr.PostalCode == null) ? "" : Vendor.BillAddr.PostalCode;
            }

            // Shipping fields are all null-to-empty when ShipAddr is present; when it is absent
            // they keep their defaults.
            if (null != Vendor.ShipAddr)
            {
                qboVendor.ShipAddr.City = Vendor.ShipAddr.City == null ? "" : Vendor.ShipAddr.City;
                qboVendor.ShipAddr.Country = Vendor.ShipAddr.Country == null ? "" : Vendor.ShipAddr.Country;
                qboVendor.ShipAddr.Countrycode = Vendor.ShipAddr.CountryCode == null ? "" : Vendor.ShipAddr.CountryCode;
                qboVendor.ShipAddr.AddressLine1 = Vendor.ShipAddr.Line1 == null ? "" : Vendor.ShipAddr.Line1;
                qboVendor.ShipAddr.AddressLine2 = Vendor.ShipAddr.Line2 == null ? "" : Vendor.ShipAddr.Line2;
                qboVendor.ShipAddr.AddressLine3 = Vendor.ShipAddr.Line3 == null ? "" : Vendor.ShipAddr.Line3;
                qboVendor.ShipAddr.AddressLine4 = Vendor.ShipAddr.Line4 == null ? "" : Vendor.ShipAddr.Line4;
                qboVendor.ShipAddr.AddressLine5 = Vendor.ShipAddr.Line5 == null ? "" : Vendor.ShipAddr.Line5;
                qboVendor.ShipAddr.PostalCode = Vendor.ShipAddr.PostalCode == null ? "" : Vendor.ShipAddr.PostalCode;
                qboVendor.ShipAddr.CountrySubDivisionCode = Vendor.ShipAddr.CountrySubDivisionCode == null ? "" : Vendor.ShipAddr.CountrySubDivisionCode;
            }
            // The returned supplier is a new object, and each assignment above copies a field
            // value from the Vendor.
            return qboVendor;
        }

        #endregion QBO Entity Conversions
    }
}
