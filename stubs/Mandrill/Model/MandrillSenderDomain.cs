// Stand-in for Mandrill's sender-domain models: a domain set up for sending and its checks.
using System;

namespace Mandrill.Model
{
    public class MandrillSenderDomain
    {
        public string Domain { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime LastTestedAt { get; set; }
        public MandrillSenderValidDetails SPF { get; set; }
        public MandrillSenderValidDetails DKIM { get; set; }
        public DateTime VerifiedAt { get; set; }
        public bool ValidSigning { get; set; }
        public string VerifyTxtKey { get; set; }
        public MandrillSenderVerifyDomain Verified { get; set; }
    }

    /// <summary>
    /// One DNS check (SPF or DKIM): whether it passed, since when, and the error when not.
    /// </summary>
    public class MandrillSenderValidDetails
    {
        public bool Valid { get; set; }
        public DateTime ValidAfter { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// The ownership check of a domain: its status and the address the check mail went to.
    /// </summary>
    public class MandrillSenderVerifyDomain
    {
        public string Domain { get; set; }
        public string Status { get; set; }
        public string Email { get; set; }
    }
}
