/*
 * Copies sender domain details from Mandrill library objects into local models: DomainSettings for
 * the domain, ValidDetails for its SPF and DKIM checks, and VerifyDomain for its verification
 * state. Each model has a static factory that reads one library object, and DomainSettings calls
 * the other two for its nested parts. A library date equal to DateTime.MinValue becomes null in
 * the model.
 */
using Mandrill.Model;
using System;

namespace Bralario.Infrastructure.Models
{
    public class DomainSettings
    {
        public string Domain { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? LastTestedAt { get; set; }

        public ValidDetails SPF { get; set; }

        public ValidDetails DKIM { get; set; }

        public DateTime? VerifiedAt { get; set; }

        public bool ValidSigning { get; set; }

        public string VerifyTxtKey { get; set; }

        public VerifyDomain Verified { get; set; }

        /// <summary>
        /// senderDomain must not be null. The initializer copies the dates as they are, and the
        /// lines below then null out any date that equals DateTime.MinValue.
        /// </summary>
        public static DomainSettings CopyFromMandrillSenderDomain(MandrillSenderDomain senderDomain)
        {
            var model = new DomainSettings()
            {
                Domain = senderDomain.Domain,
                CreatedAt = senderDomain.CreatedAt,
                LastTestedAt = senderDomain.LastTestedAt,
                VerifiedAt = senderDomain.VerifiedAt,
                ValidSigning = senderDomain.ValidSigning,
                VerifyTxtKey = senderDomain.VerifyTxtKey
            };

            // These run after the initializer so the nulls they set are not overwritten. For
            // example, a CreatedAt of DateTime.MinValue ends as null, while any other value is
            // kept.
            if (senderDomain.CreatedAt == DateTime.MinValue) { model.CreatedAt = null; }
            if (senderDomain.LastTestedAt == DateTime.MinValue) { model.LastTestedAt = null; }
            if (senderDomain.VerifiedAt == DateTime.MinValue) { model.VerifiedAt = null; }

            // The nested factories dereference their argument, so these checks avoid a
            // NullReferenceException. A missing source part leaves the model property null.
            if (senderDomain.SPF != null)
            {
                model.SPF = ValidDetails.CopyFromMandrillSenderValidDetails(senderDomain.SPF);
            }

            if (senderDomain.DKIM != null)
            {
                model.DKIM = ValidDetails.CopyFromMandrillSenderValidDetails(senderDomain.DKIM);
            }

            if (senderDomain.Verified != null)
            {
                model.Verified = VerifyDomain.CopyFromMandrillSenderVerifyDomain(senderDomain.Verified);
            }

            return model;
        }
    }

    public class ValidDetails
    {
        public bool Valid { get; set; }

        public DateTime? ValidAfter { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// As in the domain copy, a ValidAfter of DateTime.MinValue becomes null; Valid and Error
        /// are copied unchanged.
        /// </summary>
        public static ValidDetails CopyFromMandrillSenderValidDetails(MandrillSenderValidDetails senderValidDetails)
        {
            var model = new ValidDetails()
            {
                Valid = senderValidDetails.Valid,
                ValidAfter = senderValidDetails.ValidAfter,
                Error = senderValidDetails.Error
            };

            if (senderValidDetails.ValidAfter == DateTime.MinValue) { model.ValidAfter = null; }

            return model;
        }
    }

    public class VerifyDomain
    {
        public string Domain { get; set; }

        public string Status { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// A plain field copy with no date handling.
        /// </summary>
        public static VerifyDomain CopyFromMandrillSenderVerifyDomain(MandrillSenderVerifyDomain senderVerifyDomain)
        {
            var model = new VerifyDomain()
            {
                Domain = senderVerifyDomain.Domain,
                Status = senderVerifyDomain.Status,
                Email = senderVerifyDomain.Email
            };

            return model;
        }
    }
}
