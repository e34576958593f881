// Stand-in for the MYOB AccountRight SDK (not served here): the company preferences (lock date)
// and accounting properties (financial year) that Bralario.Data.MyobArl reads.
using System;

namespace MYOB.AccountRight.SDK.Contracts.Version2.Company
{
    public class CompanyPreferences
    {
        public CompanyPreferencesSystem System { get; set; }
    }

    public class CompanyPreferencesSystem
    {
        public DateTime? LockPeriodPriorTo { get; set; }
    }

    public class AccountingProperties
    {
        public int CurrentFinancialYear { get; set; }
        public int LastMonthFinancialYear { get; set; }
    }
}
