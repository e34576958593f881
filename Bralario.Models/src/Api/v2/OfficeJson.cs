/*
 * Shapes an office for the API and maps it to and from the Office entity. CopyFromJson reads the
 * scalar settings, foreign key ids, leave policies, phones and address from the JSON into a new
 * Office. CopyToJson starts from a CopyToNew copy of the entity and then patches the fields whose
 * names or types differ. These include the numbering ids, the nullable template ids, the invoice
 * email status and the sorted leave policies. CopyFromJson does not read the numbering, template,
 * calendar or rate group lists.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v2
{
    public class OfficeJson
    {
        /// <summary>
        /// Starts Address, Phones and the policy and calendar lists as empty objects, which
        /// CopyFromJson relies on since it dereferences Address, Phones and OfficeLeavePolicies
        /// without null checks; the numbering, template and rate group lists start null.
        /// </summary>
        public OfficeJson()
        {
            Address = new AddressJson();
            Phones = new PhoneJson();
            PublicHolidayCalendars = new List<PublicHolidayCalendarJson>();
            OfficeLeavePolicies = new List<OfficeLeavePolicyJson>();
        }

        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public string OrganisationName { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public AddressJson Address { get; set; }

        public bool IsDefault { get; set; }

        public bool IsActive { get; set; }

        public string ABN { get; set; }

        public string ACN { get; set; }

        public PhoneJson Phones { get; set; }

        public string PhoneDisplay { get; set; }

        public string Phone2Display { get; set; }

        public string Phone3Display { get; set; }

        public string Phone4Display { get; set; }

        public string Phone5Display { get; set; }

        public string Phone6Display { get; set; }

        public string SkypeName { get; set; }

        public string Twitter { get; set; }

        public string LinkedIn { get; set; }

        public string Website { get; set; }

        public string Email { get; set; }

        public List<NumberingJson> ProjectNumbers { get; set; }

        public List<NumberingJson> CreditNumbers { get; set; }

        public List<NumberingJson> InvoiceNumbers { get; set; }

        public List<NumberingJson> PurchaseOrderNumbers { get; set; }

        public List<NumberingJson> PaymentApplicationNumbers { get; set; }

        public List<SimpleDocumentTemplateJson> InvoiceTemplates { get; set; }

        public List<SimpleDocumentTemplateJson> PaymentApplicationTemplates { get; set; }

        public long ProjectNumberId { get; set; }

        public long InvoiceNumberId { get; set; }

        public long CreditNumberId { get; set; }

        public long InvoiceTemplateId { get; set; }

        public long PaymentApplicationTemplateId { get; set; }

        public long PurchaseOrderNumberId { get; set; }

        public long PaymentApplicationNumberId { get; set; }

        public string DefaultInvoiceEmail { get; set; }

        public WellKnownConstants.DefaultEmailStatuses DefaultInvoiceEmailStatus { get; set; }

        public List<OfficeLeavePolicyJson> OfficeLeavePolicies { get; set; }

        public List<PublicHolidayCalendarJson> PublicHolidayCalendars { get; set; }

        public long? PublicHolidayCalendarId { get; set; }

        public long DefaultRateGroupId { get; set; }

        public List<RateGroupJson> RateGroups { get; set; }

        public bool AllowOverrideInvoiceNumber { get; set; }

        public bool AllowOverrideCreditNumber { get; set; }

        public bool AllowOverridePurchaseOrderNumber { get; set; }

        public long? InvoiceTermId { get; set; }

        /// <summary>
        /// Precondition: Address, Phones and OfficeLeavePolicies must be non-null, or this throws.
        /// AddressId comes from the JSON address's Id, while the Address object built by
        /// CopyAddress carries no Id.
        /// </summary>
        public static Office CopyFromJson(OfficeJson officejson)
        {
            var office = new Office
            {
                Id = officejson.Id,
                OrganisationId = officejson.OrganisationId,
                IsDefault = officejson.IsDefault,
                AddressId = officejson.Address.Id,
                ACN = officejson.ACN,
                ABN = officejson.ABN,
                Name = officejson.Name,
                Comment = officejson.Comment,
                Email = officejson.Email,
                Website = officejson.Website,
                ProjectNumberingId = officejson.ProjectNumberId,
                InvoiceNumberingId = officejson.InvoiceNumberId,
                CreditNumberingId = officejson.CreditNumberId,
                PurchaseOrderNumberingId = officejson.PurchaseOrderNumberId,
                PaymentApplicationNumberingId = officejson.PaymentApplicationNumberId,
                InvoiceTemplateId = officejson.InvoiceTemplateId,
                PaymentApplicationTemplateId = officejson.PaymentApplicationTemplateId,
                PublicHolidayCalendarId = officejson.PublicHolidayCalendarId,
                DefaultRateGroupId = officejson.DefaultRateGroupId,
                AllowOverrideInvoiceNumber = officejson.AllowOverrideInvoiceNumber,
                AllowOverrideCreditNumber = officejson.AllowOverrideCreditNumber,
                AllowOverridePurchaseOrderNumber = officejson.AllowOverridePurchaseOrderNumber,
                InvoiceTermId = officejson.InvoiceTermId
            };

            // Leave policies are converted one by one, keeping their incoming order.
            var leavePolicies = new List<OfficeLeavePolicy>();
            officejson.OfficeLeavePolicies.ForEach(delegate (OfficeLeavePolicyJson policy)
            {
                leavePolicies.Add(OfficeLeavePolicyJson.CopyFromJson(policy));
            });

            office.OfficeLeavePolicies = leavePolicies;

            // Phone values are copied into the Phones object already on the new Office, so that
            // object must exist.
            officejson.Phones.CopyPropertiesTo(office.Phones);
            // The address type is fixed at 20, whatever the JSON supplied.
            office.Address = CopyAddress(officejson.Address, 20L);

            return office;
        }

        /// <summary>
        /// Returns an empty Address with no type set when source is null; otherwise copies the
        /// location fields and stamps the given type. The Id is not copied.
        /// </summary>
        private static Address CopyAddress(AddressJson source, long addressTypeId)
        {
            var model = new Address();
            if (source != null)
            {
                model.Address1 = source.Address1;
                model.Address2 = source.Address2;
                model.AddressTypeId = addressTypeId;
                model.Country = source.Country;
                model.State = source.State;
                model.Country = source.Country;
                model.ZipCode = source.ZipCode;
                model.Town = source.Town;
                model.Longitude = source.Longitude;
                model.Latitude = source.Latitude;
            }
            return model;
        }

        /// <summary>
        /// CopyToNew runs first, so every explicit assignment below overrides whatever it produced
        /// for that property.
        /// </summary>
        public static OfficeJson CopyToJson(Office office)
        {
            var officeJson = office.CopyToNew<OfficeJson>();
            
            // OrganisationName stays as CopyToNew left it when the organisation is not loaded.
            if(office.Organisation != null)
                officeJson.OrganisationName = office.Organisation.Name;

            // Copies the record's address only when it is loaded.
            if (office.Address != null)
            {
                officeJson.Address = new AddressJson();
                office.Address.CopyPropertiesTo(officeJson.Address);
            }

            // The entity names these ids *NumberingId and the JSON names them *NumberId, so they
            // are mapped by hand.
            officeJson.InvoiceNumberId = office.InvoiceNumberingId;
            officeJson.ProjectNumberId = office.ProjectNumberingId;
            officeJson.CreditNumberId = office.CreditNumberingId;
            officeJson.PurchaseOrderNumberId = office.PurchaseOrderNumberingId;
            // Nullable entity ids become 0 when absent, so JSON clients see 0 rather than null for
            // these three.
            officeJson.PaymentApplicationNumberId = office.PaymentApplicationNumberingId.GetValueOrDefault(0);
            officeJson.InvoiceTemplateId = office.InvoiceTemplateId.GetValueOrDefault();
            officeJson.PaymentApplicationTemplateId = office.PaymentApplicationTemplateId.GetValueOrDefault();

            // The status has three values: Validated or NotValidated from the email's flag when an
            // email exists, and DoesNotExist otherwise, in which case DefaultInvoiceEmail is left
            // untouched.
            if (office.InvoiceDefaultEmail != null)
            {
                officeJson.DefaultInvoiceEmail = office.InvoiceDefaultEmail.Email;
                officeJson.DefaultInvoiceEmailStatus = office.InvoiceDefaultEmail.IsValidated
                    ? WellKnownConstants.DefaultEmailStatuses.Validated
                    : WellKnownConstants.DefaultEmailStatuses.NotValidated;
            }
            else
                officeJson.DefaultInvoiceEmailStatus = WellKnownConstants.DefaultEmailStatuses.DoesNotExist;

            // A fresh PhoneJson replaces any copy from CopyToNew; office.Phones must be non-null
            // here.
            officeJson.Phones = new PhoneJson();
            office.Phones.CopyPropertiesTo(officeJson.Phones);

            // copy office leave policies
            if (office.OfficeLeavePolicies != null)
            {
                var leavePolicies = new List<OfficeLeavePolicyJson>();
                office.OfficeLeavePolicies.ForEach(delegate (OfficeLeavePolicy policy)
                {
                    leavePolicies.Add(OfficeLeavePolicyJson.CopyToJson(policy));
                });

                // OrderBy is stable, so LeaveTaskIds 5, 2, 5 come out as 2, 5, 5, with the two 5s
                // in their original order. When the entity list is null, the JSON list keeps its
                // CopyToNew value.
                officeJson.OfficeLeavePolicies = leavePolicies
                    .OrderBy(o => o.LeaveTaskId)
                    .ToList();
            }
           

            return officeJson;
        }
    }
}
