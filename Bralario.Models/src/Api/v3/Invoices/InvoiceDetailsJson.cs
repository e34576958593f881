/*
 * Flattens an Invoice into a details view: dates with display strings, numbering, terms, status,
 * amount owing, and the contact, attention contact and address. CopyFromInvoice does the whole
 * mapping and adjusts the attention label for companies.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models.Api.v3.Documents;
using System;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceDetailsJson
    {
        public long Id { get; set; }

        public DateTime InvoiceDate { get; set; }
        /// <summary>
        /// Each *Display getter formats its DateTime with ToShortDateString, so the text follows
        /// the current thread culture; an unset date shows as 1 January 0001.
        /// </summary>
        public string InvoiceDateDisplay { get => InvoiceDate.ToShortDateString(); }

        public DateTime DueDate { get; set; }
        public string DueDateDisplay { get => DueDate.ToShortDateString(); }

        public DateTime From { get; set; }
        public string FromDisplay { get => From.ToShortDateString(); }

        public DateTime To { get; set; }
        public string ToDisplay { get => To.ToShortDateString(); }

        public string InvoiceNumber { get; set; }
        public int PaymentDays { get; set; }
        public long InvoiceTermId { get; set; }
        public string InvoiceTermDescription { get; set; }

        public string Text { get; set; }

        public string Status { get; set; }
        public string StatusDisplay { get; set; }

        public decimal OwingIncTax { get; set; }

        public int SharedContactsCount { get; set; }

        public InvoiceContactJson Contact { get; set; }

        public InvoiceContactJson Attention { get; set; }

        public InvoiceAddressJson Address { get; set; }

        /// <summary>
        /// Requires invoice.Contact and invoice.Attention to be non-null, as both are read without
        /// checks, while InvoiceTerm and Address may be null. Only Id, name and ContactTypeId are
        /// set on each contact, so ContactId stays 0 and InvoicePercent keeps its default of 100.
        /// </summary>
        public static InvoiceDetailsJson CopyFromInvoice(Invoice invoice)
        {
            InvoiceDetailsJson j = new InvoiceDetailsJson()
            {
                Id = invoice.Id,
                InvoiceDate = invoice.Date,
                DueDate = invoice.DueDate,
                From = invoice.From,
                To = invoice.To,
                InvoiceNumber = invoice.InvoiceNumber,
                PaymentDays = invoice.PaymentDays,
                InvoiceTermId = invoice.InvoiceTermId,
                InvoiceTermDescription = (invoice.InvoiceTerm == null) ? "" : invoice.InvoiceTermDisplay,
                Text = invoice.Text,
                Status = invoice.Status,
                StatusDisplay = invoice.StatusDisplay,
                OwingIncTax = invoice.OwingIncTax,
                Contact = new InvoiceContactJson { Id = invoice.Contact.Id, Contact = invoice.Contact.Name, ContactTypeId = invoice.Contact.ContactTypeId },
                Attention = new InvoiceContactJson { Id = invoice.Attention.Id, Contact = invoice.Attention.Name, ContactTypeId = invoice.Attention.ContactTypeId }
            };

            // When the billed contact is a company and the attention contact is that same record,
            // the attention name is replaced by the localized Strings.TheManager instead of
            // repeating the company name.
            if (invoice.Contact.ContactTypeId == (int)Bralario.Infrastructure.Models.ContactTypeEnum.ContactCompany && invoice.Attention.Id == invoice.Contact.Id)
            {
                j.Attention.Contact = Strings.TheManager;
            }

            // With no address on the invoice, j.Address stays null.
            if (invoice.Address != null)
            {
                j.Address = new InvoiceAddressJson { Id = invoice.Address.Id, Address1 = invoice.Address.Address1, Address2 = invoice.Address.Address2, Town = invoice.Address.Town, State = invoice.Address.State, ZipCode = invoice.Address.ZipCode, Country = invoice.Address.Country, Singleline = invoice.Address.Singleline };
            }

            return j;
        }
    }
}
