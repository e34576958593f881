/*
 * Holds one legacy contact's row as plain settable properties, with no logic or checks, so
 * whichever code fills it decides every value.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy contact (company or individual) with its addresses, phones and account manager.
    /// </summary>
    public class Contact : BaseLegacyModel
    {
        /// <summary>
        /// Being a long, an unset contact id reads 0, not null.
        /// </summary>
        public long ContactID { get; set; }
        /// <summary>
        /// Nothing here ties IsCompany to which fields are filled; Name and the FirstName/LastName
        /// pair can all be set at once.
        /// </summary>
        public bool IsCompany { get; set; }
        public string Name { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CardID { get; set; }
        public string ACN { get; set; }
        public string ABN { get; set; }
        /// <summary>
        /// Street address; the Postal fields below repeat the same six parts for the mailing
        /// address, and nothing here copies one into the other.
        /// </summary>
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string PostalAddress1 { get; set; }
        public string PostalAddress2 { get; set; }
        public string PostalTown { get; set; }
        public string PostalState { get; set; }
        public string PostalPostCode { get; set; }
        public string PostalCountry { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Mobile { get; set; }
        public string Other { get; set; }
        public string Email { get; set; }
        public string Web { get; set; }
        /// <summary>
        /// Holds 0 when no manager was assigned, since the type cannot be null.
        /// </summary>
        public long AccountManagerID { get; set; }
        public string AccountName { get; set; }
        public bool Active { get; set; }
        public long ContactStatusID { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// These private fields are separate from Phone, Fax, Mobile and Email above, and both sets
        /// can be filled together.
        /// </summary>
        public string PrivateTel { get; set; }
        public string PrivateFax { get; set; }
        public string PrivateMobile { get; set; }
        public string PrivateEmail { get; set; }
        /// <summary>
        /// The only nullable value in the class, so only here can null stand for "none"; every
        /// other field has a non-null default.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public long InvoiceTermID { get; set; }
    }
}
