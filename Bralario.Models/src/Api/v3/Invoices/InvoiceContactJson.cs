/*
 * Describes one contact on an invoice: the contact and the attention person, each with an id, a
 * name and a unique id. It also holds the address, both as a single string and split into parts,
 * and an InvoicePercent.
 */
using System;

namespace Bralario.Models.Api.v3.Invoices
{
    // Display Json Object for Contact in used in the Invoices Section.
    public class InvoiceContactJson
    {
        /// <summary>
        /// InvoicePercent starts at 100, so a contact built without setting it takes the full
        /// percentage; every other member keeps its default of 0 or null.
        /// </summary>
        public InvoiceContactJson()
        {
            InvoicePercent = 100;
        }

        public long Id
        {
            get;
            set;
        }

        public long ContactId
        {
            get;
            set;
        }

        public long ContactTypeId
        {
            get;
            set;
        }

        public string Contact
        {
            get;
            set;
        }
        public string ContactUniqueId
        {
            get;
            set;
        }

        public long AttentionContactId
        {
            get;
            set;
        }

        public string AttentionContact
        {
            get;
            set;
        }

        public string AttentionContactUniqueId
        {
            get;
            set;
        }


        /// <summary>
        /// Nullable, unlike the contact ids, so an absent address can be told apart from id 0.
        /// </summary>
        public long? AddressId
        {
            get;
            set;
        }

        public string Address
        {
            get;
            set;
        }

        public string Address1
        {
            get;
            set;
        }

        public string Address2
        {
            get;
            set;
        }

        public string Town
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string ZipCode
        {
            get;
            set;
        }

        public string Country
        {
            get;
            set;
        }

        public double InvoicePercent
        {
            get;
            set;
        }
    }
}
