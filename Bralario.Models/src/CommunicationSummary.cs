/*
 * Flattens a loaded Communication into a read-only display summary. It copies identifiers and
 * project and parent details, works out overdue state against the local clock, cuts the text to
 * 200 characters and joins the recipient names. The mapping dereferences Project, FromContact,
 * Recipients and each recipient's Contact without null checks, so these must be present before the
 * constructor runs. The parameterless constructor leaves every property at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class CommunicationSummary
    {
        public CommunicationSummary()
        {
        }

        public CommunicationSummary(Communication communication)
        {
            Number = communication.Number;
            Subject = communication.Subject;
            Status = communication.Status;
            ReferenceNumber = communication.ReferenceNumber;

            ProjectName = communication.Project.Name;
            ProjectNumber = communication.Project.Number;

            HasParentCommunication = communication.ParentCommunication != null;

            // IsResponse is true only when the status is exactly the case-sensitive text
            // "Responded".
            IsResponse = Status == "Responded" ? true : false;
            
            // With no parent, ParentCommunicationId stays 0 and ParentCommunicationNumber stays
            // null.
            if (communication.ParentCommunication != null)
            {
                ParentCommunicationNumber = communication.ParentCommunication.Number;
                ParentCommunicationId = communication.ParentCommunication.Id;
            }

            if (communication.ResponseRequiredByDate.HasValue)
            {
                // A due date equal to now already counts as overdue. DaysOverdue counts whole
                // elapsed days: a date 2.5 days past gives 2, and one an hour past gives 0 while
                // IsOverdue is true.
                IsOverdue = communication.ResponseRequiredByDate.Value <= DateTime.Now;
                DaysOverdue = IsOverdue == true ? (new DateTime(DateTime.Now.Ticks) - new DateTime(communication.ResponseRequiredByDate.Value.Ticks)).Days : 0;
            }
            else
            {
                IsOverdue = false;
            }

            Sender = communication.FromContact.Name;

            // Text longer than 200 characters is cut to its first 200; null or shorter text is
            // kept unchanged.
            Message = (communication.Text != null && communication.Text.Length > 200) ? communication.Text.Substring(0, 200) : communication.Text;

            CommunicationId = communication.Id;
            TotalRecipients = communication.Recipients.Count();
            CommunicationSent = communication.CreatedDate;

            // With an empty list, Recipients stays null. Otherwise names are joined with a comma
            // and no space, for example "A,B".
            if (communication.Recipients != null && communication.Recipients.Count > 0)
            {
                var storedNames = communication.Recipients.ToList().Select(a => a.Contact.Name).ToList();
                Recipients = string.Join(",", storedNames);
            }
        }

        public long CommunicationId { get; set; }
        public string Number { get; set; }
        public string Subject { get; set; }
        public string Status { get; set; }
        public string ReferenceNumber { get; set; }

        public string ProjectName { get; set; }
        public string ProjectNumber { get; set; }

        public bool IsResponse { get; set; }

        public bool HasParentCommunication { get; set; }
        public long ParentCommunicationId { get; set; }
        public string ParentCommunicationNumber { get; set; }

        public bool IsOverdue { get; set; }
        public int DaysOverdue { get; set; }

        public int TotalRecipients { get; set; }
        public DateTime CommunicationSent { get; set; }
        public string Sender { get; set; }
        public string Recipients { get; set; }

        public int TotalDocuments { get; set; }
        public List<string> CommunicationDocumentNames { get; set; }

        public string Message { get; set; }
    }
}
