/*
 * Snapshot of usage counts for one period and date. It holds organisation totals overall, for
 * trials and for three plan tiers, then activity counts (staff, external users, company contacts,
 * projects, transactions, invoices and three kinds of connect session), each repeated with a
 * NonTrial twin.
 */
using System;

namespace Bralario.Models
{
    public class UsageStatistics : BasePracticeModelWithOrganisationId
    {
        /// <summary>
        /// Period defaults to the string "MONTH".
        /// </summary>
        public UsageStatistics()
        {
            Period = "MONTH";
        }

        /// <summary>
        /// The key is a string here, unlike the Int64 ids of the other organisation models.
        /// </summary>
        public String Id { get; set; }

        public String Period { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// OrganisationId is overridden without any index attribute, unlike the other organisation
        /// models here.
        /// </summary>
        public override Int64 OrganisationId { get; set; }

        public Int32 TotalOrgCount { get; set; }
        public Int32 TotalTrialOrgCount { get; set; }

        public Int32 ProfessionalOrgCount { get; set; }
        public Int32 ProfessionalTrialOrgCount { get; set; }
        public Int32 BusinessOrgCount { get; set; }
        public Int32 BusinessTrialOrgCount { get; set; }
        public Int32 EnterpriseOrgCount { get; set; }
        public Int32 EnterpriseTrialOrgCount { get; set; }
        
        public Int32 ActiveStaffCount { get; set; }
        public Int32 ActiveExternalUserCount { get; set; }
        public Int32 CompanyContactCount { get; set; }
        public Int32 ProjectCount { get; set; }
        public Int32 TransactionCount { get; set; }
        public Int32 InvoiceCount { get; set; }
        public Int32 ConnectSessionXeroCount { get; set; }
        public Int32 ConnectSessionMyobCount { get; set; }
        public Int32 ConnectSessionQboCount { get; set; }

        /// <summary>
        /// Each NonTrial property mirrors the activity count of the same name above.
        /// </summary>
        public Int32 NonTrialActiveStaffCount { get; set; }
        public Int32 NonTrialActiveExternalUserCount { get; set; }
        public Int32 NonTrialCompanyContactCount { get; set; }
        public Int32 NonTrialProjectCount { get; set; }
        public Int32 NonTrialTransactionCount { get; set; }
        public Int32 NonTrialInvoiceCount { get; set; }
        public Int32 NonTrialConnectSessionXeroCount { get; set; }
        public Int32 NonTrialConnectSessionMyobCount { get; set; }
        public Int32 NonTrialConnectSessionQboCount { get; set; }
    }
}
