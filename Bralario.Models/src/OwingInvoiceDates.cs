/*
 * Plain record of an invoice date and due date per organisation.
 */
using System;

namespace Bralario.Models
{
    public class OwingInvoiceDates
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
    }
}
