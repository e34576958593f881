/*
 * Display model for one project contact: company flag, login name, email, manager, primary and
 * invoice flags, street and postal addresses, and phones.
 */
using Bralario.Infrastructure.Models;

namespace Bralario.Models
{
    public class ProjectContactDetail
    {
        /// <summary>
        /// Both addresses start as empty Address objects, so callers can set their fields without
        /// null checks. Phones is not initialised and stays null until assigned.
        /// </summary>
        public ProjectContactDetail()
        {
            this.Address = new Address();
            PostalAddress = new Address();
        }
        public long Id { get; set; }
        public bool IsCompany { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public bool IsManager { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsInvoice { get; set; }
        public Address Address { get; set; }
        public Address PostalAddress { get; set; }
        public Phones Phones { get; set; }
    }
}
