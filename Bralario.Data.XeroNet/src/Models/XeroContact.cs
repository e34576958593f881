/*
 * Maps contacts between the service library's model and the local model in both directions.
 * ConvertFromModel copies the scalar fields, then fills the pre-created lists of addresses, phones
 * and contact persons, then copies validation status, errors and warnings. ConvertToModel does the
 * reverse but carries no errors or warnings, and builds new service lists instead of reusing any.
 * Enum fields cross by numeric cast, so each local enum must keep the same underlying values as
 * its service counterpart. The Action and Synergy fields stay local, and neither conversion reads
 * or writes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// Holds a contact as the service sends it, plus the local Action ("Add" or "Update") that
    /// decides how it is sent.
    /// </summary>
    public class XeroContact
        : XeroCommon
    {
        /// <summary>
        /// Addresses and phones start empty, so callers can add to them without null checks.
        /// </summary>
        public XeroContact()
        {
            // ContactPersons also starts empty; ConvertFromModel relies on all three lists
            // existing because it appends with AddRange instead of assigning.
            Addresses = new List<XeroAddress>();
            Phones = new List<XeroPhone>();
            ContactPersons = new List<ContactPerson>();
        }

        /// <summary>
        /// Converts a service contact into the local model, with its addresses, phones, errors and
        /// warnings.
        /// </summary>
        public static XeroContact ConvertFromModel(I.Contact model)
        {
            // model must not be null, since its members are read at once. ContactStatus keeps null
            // as null, and a value is cast by number, so service status 2 becomes local status 2.
            var xc = new XeroContact
            {
                AccountNumber = model.AccountNumber,
                BankAccountDetails = model.BankAccountDetails,
                ContactNumber = model.ContactNumber,
                ContactStatus = model.ContactStatus.HasValue ? (XeroContactStatus?)(XeroContactStatus)model.ContactStatus.Value : null,
                DefaultCurrency = model.DefaultCurrency,
                EmailAddress = model.EmailAddress,
                FirstName = model.FirstName,
                Id = model.Id,
                IsCustomer = model.IsCustomer,
                IsSupplier = model.IsSupplier,
                LastName = model.LastName,
                Name = model.Name,
                SkypeUserName = model.SkypeUserName,
                TaxNumber = model.TaxNumber,
                Website = model.Website
            };
            // A null collection from the service leaves the local list empty rather than null.
            if (model.Addresses != null)
            {
                // Each service address becomes a new local object, and the address type is cast by
                // number, not matched by name.
                xc.Addresses.AddRange(model.Addresses.Select(a => new XeroAddress
                {
                    AddressType = (XeroAddressType)a.AddressType,
                    AddressLine1 = a.AddressLine1,
                    AddressLine2 = a.AddressLine2,
                    AddressLine3 = a.AddressLine3,
                    AddressLine4 = a.AddressLine4,
                    AttentionTo = a.AttentionTo,
                    City = a.City,
                    Country = a.Country,
                    PostalCode = a.PostalCode,
                    Region = a.Region
                }));
            }
            if (model.Phones != null)
            {
                xc.Phones.AddRange(model.Phones.Select(p => new XeroPhone
                {
                    PhoneType = (XeroPhoneType)p.PhoneType,
                    PhoneAreaCode = p.PhoneAreaCode,
                    PhoneCountryCode = p.PhoneCountryCode,
                    PhoneNumber = p.PhoneNumber
                }));
            }

            // Only first name, last name and email are copied for each person.
            if (model.ContactPersons != null)
            {
                xc.ContactPersons.AddRange(model.ContactPersons.Select(p => new ContactPerson
                {
                    EmailAddress = p.EmailAddress,
                    FirstName = p.FirstName,
                    LastName = p.LastName
                }));
            }

            // Validation status is cast by number; each error and warning keeps only its message
            // text, in the service's order.
            xc.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            if (model.Errors != null)
            {
                foreach (var e in model.Errors)
                {
                    xc.Errors.Add(new XeroValidationError { Message = e.Message });
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xc.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xc;
        }

        /// <summary>
        /// Builds a service contact from the local model; a null contact gives null. The local
        /// Action is not sent.
        /// </summary>
        public static I.Contact ConvertToModel(XeroContact entity)
        {
            // A null contact returns null, which lets XeroCreditNote.ConvertToModel pass its
            // Contact straight through.
            if (entity == null)
            {
                return null;
            }
            // The local validation status goes back by numeric cast; Errors, Warnings and the
            // Synergy fields are not copied.
            var xc = new I.Contact
            {
                AccountNumber = entity.AccountNumber,
                BankAccountDetails = entity.BankAccountDetails,
                ContactNumber = entity.ContactNumber,
                ContactStatus = entity.ContactStatus.HasValue ? (Xero.Api.Core.Model.Status.ContactStatus?)(Xero.Api.Core.Model.Status.ContactStatus)entity.ContactStatus.Value : null,
                DefaultCurrency = entity.DefaultCurrency,
                EmailAddress = entity.EmailAddress,
                FirstName = entity.FirstName,
                Id = entity.Id,
                IsCustomer = entity.IsCustomer,
                IsSupplier = entity.IsSupplier,
                LastName = entity.LastName,
                Name = entity.Name,
                SkypeUserName = entity.SkypeUserName,
                TaxNumber = entity.TaxNumber,
                Website = entity.Website,
                ValidationStatus = (Xero.Api.Core.Model.Status.ValidationStatus)entity.ValidationStatus
            };
            // A list the caller set to null leaves the service Addresses unassigned, while an
            // empty list sends an empty list.
            if (entity.Addresses != null)
            {
                // ToList materialises the projection now, so later changes to the local addresses
                // do not alter what is sent.
                xc.Addresses = entity.Addresses.Select(a => new I.Address
                {
                    AddressType = (I.AddressType)a.AddressType,
                    AddressLine1 = a.AddressLine1,
                    AddressLine2 = a.AddressLine2,
                    AddressLine3 = a.AddressLine3,
                    AddressLine4 = a.AddressLine4,
                    AttentionTo = a.AttentionTo,
                    City = a.City,
                    Country = a.Country,
                    PostalCode = a.PostalCode,
                    Region = a.Region
                }).ToList();
            }
            if (entity.Phones != null)
            {
                // Phones follow the same rule: the type is cast by number, and null leaves the
                // service list unassigned.
                xc.Phones = entity.Phones.Select(p => new I.Phone
                {
                    PhoneType = (I.PhoneType)p.PhoneType,
                    PhoneAreaCode = p.PhoneAreaCode,
                    PhoneCountryCode = p.PhoneCountryCode,
                    PhoneNumber = p.PhoneNumber
                }).ToList();
            }
            if (entity.ContactPersons != null)
            {
                xc.ContactPersons = entity.ContactPersons.Select(p => new I.ContactPerson
                {
                    EmailAddress = p.EmailAddress,
                    FirstName = p.FirstName,
                    LastName = p.LastName
                }).ToList();
            }
            // The result shares no list, address, phone or person object with the local contact.
            return xc;
        }

        #region properties

        public string AccountNumber { get; set; }
        /// <summary>
        /// Never null after construction unless a caller assigns null; both conversions check for
        /// that case.
        /// </summary>
        public List<XeroAddress> Addresses { get; set; }
        public string BankAccountDetails { get; set; }
        public string ContactNumber { get; set; }
        public List<ContactPerson> ContactPersons { get; set; }
        /// <summary>
        /// Null means the status was not set, and ConvertToModel then sends null rather than a
        /// default status.
        /// </summary>
        public XeroContactStatus? ContactStatus { get; set; }
        public string DefaultCurrency { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        /// <summary>
        /// Copied unchanged both ways; a new local contact keeps Guid.Empty until it is set.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Nullable so that an unset flag stays unset in both directions instead of turning into
        /// false.
        /// </summary>
        public bool? IsCustomer { get; set; }
        public bool? IsSupplier { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public List<XeroPhone> Phones { get; set; }
        public string SkypeUserName { get; set; }
        public string TaxNumber { get; set; }
        public string Website { get; set; }

        #endregion

        #region synergy properties

        /// <summary>
        /// "Add" sends the contact as new, "Update" changes the one with the same Id; any other
        /// value leaves it out of the batch.
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// Local values that neither conversion reads or writes.
        /// </summary>
        public long SynergyInvoiceId { get; set; }
        public long SynergyContactId { get; set; }
        public long SynergyBillId { get; set; }
        public long SynergyExpenseId { get; set; }
        public string SynergyContactName { get; set; }
        public int SynergyContactTypeId { get; set; }

        #endregion
    }

    /// <summary>
    /// A person at the contact, as the service lists them.
    /// </summary>
    public class ContactPerson
    {
        /// <summary>
        /// Carried one to one with the service's contact person in both conversions.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
    }
}
