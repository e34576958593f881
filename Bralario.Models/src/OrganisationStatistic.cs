/*
 * Holds organisation-wide counts of contacts, projects (split into internal and external), staff,
 * draft and unpaid invoices, documents and images, plus a leaderboard position and a
 * missing-timesheet count.
 */
using System;
using Bralario.L10n;
using Newtonsoft.Json;

namespace Bralario.Models
{
    public class OrganisationStatistic
    {
        /// <summary>
        /// A new instance reports IsRebuilding as true until a caller sets it to false.
        /// </summary>
        public OrganisationStatistic()
        {
            IsRebuilding = true;
        }

        public String Name { get; set; }

        public bool IsRebuilding { get; set; }

        public Int64 Contacts { get; set; }

        public Int64 Projects { get; set; }
        public Int64 InternalProjects { get; set; }
        public Int64 ExternalProjects { get; set; }
        public Int64 Staff { get; set; }

        public Int64 DraftInvoices { get; set; }
        public Int64 UnpaidInvoices { get; set; }
        public string UnpaidInvoicesColor { get; set; }

        public Int64 Documents { get; set; }
        public Int64 Images { get; set; }

        public Int32 LeaderboardPosition { get; set; }
        public Int32 MissingTimesheets { get; set; }
    }
}
