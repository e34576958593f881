/*
 * Declares invoice sharing with contacts. It reads and saves an invoice's sharing records,
 * reshares a PDF or resends a notification for one sharing record, and checks whether an invoice
 * is shared on the portal for a contact. It also sends or serialises an invoice PDF for a list of
 * contacts with a message. Every member except the portal check takes the current user's
 * SynergyIdentity.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IInvoiceSharingService
    {
        IList<InvoiceSharing> Get(SynergyIdentity currentUser, long organisationId, long invoiceId);
        void Save(SynergyIdentity currentUser, long organisationId, long invoiceId, List<InvoiceSharing> sharings);
        InvoiceSharing ResharePdf(SynergyIdentity currentUser, long organisationId, long invoiceSharingId);
        InvoiceSharing ResentNotification(SynergyIdentity currentUser, long organisationId, long invoiceSharingId);
        bool IsInvoiceSharedOnPortal(long contactId, long organisationId, long invoiceId);
        Document SendInvoicePdf(SynergyIdentity currentUser, long organisationId, long invoiceId, List<long> contactIds, string message);
        /// <summary>
        /// Takes the same arguments as SendInvoicePdf but returns a string instead of a Document.
        /// </summary>
        string SerialiseInvoicePdf(SynergyIdentity currentUser, long organisationId, long invoiceId, List<long> contactIds, string message);
    }
}
