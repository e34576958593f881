/*
 * Builds the API view of a project from the domain Project. It starts from a generic CopyToNew
 * copy, then sets fields explicitly. Contact summaries and address fields are filled only when the
 * project has them. Rating is hidden unless the caller grants performance access. Billability is
 * derived from the office-project flag, and the default note status comes from shared well-known
 * data rather than the project.
 */
using Bralario.Infrastructure;
using System;

using Bralario.Models.Api.v3.Contacts;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Bralario.Models.Common;
using Microsoft.WindowsAzure.Storage.Blob;


namespace Bralario.Models.Api.v3.Projects
{
    public class ProjectJson
    {
        public long Id { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public long OrganisationId { get; set; }

        public long PrimaryContactId { get; set; }

        public string ProjectTypeDisplay { get; set; }
        
        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public long ManagerContactId { get; set; }

        public int Rating { get; set; }

        public bool IsActive { get; set; }

        
        public long StatusTypeId { get; set; }

        public long StatusId { get; set; }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }

        public string GoogleAddress { get; set; }
        public bool HasAddress { get; set; }

        public string Tags { get; set; }

        public string StatusDisplay { get; set; }

        public decimal AgreedFeeAndCap { get; set; }
        public decimal FeeAndCap { get; set; }
        public decimal NetInvoiceTotalExTax { get; set; }
        public decimal Residual { get; set; }
        public decimal NetResidual { get; set; }
        public decimal TransactionWipValue { get; set; }
        public decimal TransactionOriginalValue { get; set; }

        public ContactSummaryJson PrimaryContact { get; set; }
        public ContactSummaryJson ManagerContact { get; set; }


        /// <summary>
        /// Filled from WellKnownData, not from the project, so every converted project carries the
        /// same value.
        /// </summary>
        public long DefaultNoteStatusId { get; set; } 

        /// <summary>
        /// The inverse of the project's IsOfficeProject flag.
        /// </summary>
        public bool isBillable { get; set; }

        public bool EnablePhases { get; set; }

        /// <summary>
        /// The project must be non-null. The security flag decides whether Rating is exposed.
        /// </summary>
        public static ProjectJson ConvertProjectToJson(Project project, long organisationId, string slug, bool securityProjectPerformance)
        {
            // Whatever CopyToNew copies, the assignments below overwrite those fields with the
            // project's values. Fields that are never assigned keep what CopyToNew produced.
            var projectJson = project.CopyToNew<ProjectJson>();
            projectJson.Id = project.Id;
            projectJson.Number = project.Number;
            projectJson.Name = project.Name;
            projectJson.IsActive = project.IsActive;
            projectJson.StatusId = project.StatusId;
            projectJson.StatusTypeId = project.StatusTypeId;
            // PrimaryContact is always non-null in the output. It stays an empty summary when the
            // project has no primary contact.
            projectJson.PrimaryContact = new ContactSummaryJson();
            if (project.PrimaryContact != null)
            {
                // The display name comes from the project itself, not from the contact object.
                projectJson.PrimaryContact.PrimaryContactNameDisplay = project.PrimaryContactNameDisplay;                    
                projectJson.PrimaryContact.Id = project.PrimaryContact.Id;
                projectJson.PrimaryContact.Email = project.PrimaryContact.Email;
                // Only the primary contact carries IsStaff; the manager summary does not set it.
                projectJson.PrimaryContact.IsStaff = project.PrimaryContact.IsStaff;
            }
            // The manager gets the same treatment: a non-null summary that stays empty when the
            // project has no manager.
            projectJson.ManagerContact = new ContactSummaryJson();

            if (project.ManagerContact != null)
            {
                projectJson.ManagerContact.ManagerContactNameDisplay = project.ManagerContactNameDisplay;
                projectJson.ManagerContact.Id = project.ManagerContact.Id;
                projectJson.ManagerContact.Email = project.ManagerContact.Email;
            }
            projectJson.StartDate = project.StartDate;
            projectJson.EndDate = project.EndDate;
            projectJson.ProjectTypeDisplay = project.ProjectTypeDisplay;
            projectJson.StatusDisplay = project.StatusDisplay;
            // Without performance access the rating is forced to zero. A project rated 4 is
            // returned as 0 when the flag is false.
            if (securityProjectPerformance)
            {
                projectJson.Rating = project.Rating;
            }
            else
            {
                projectJson.Rating = 0;
            }
            // When Address is null, these fields and HasAddress keep whatever CopyToNew left in
            // them.
            if (project.Address != null)
            {
                projectJson.Address1 = project.Address.Address1;
                projectJson.Address2 = project.Address.Address2;
                projectJson.Town = project.Address.Town;
                projectJson.State = project.Address.State;
                projectJson.ZipCode = project.Address.ZipCode;
                projectJson.Country = project.Address.Country;
                projectJson.GoogleAddress = project.Address.GoogleAddress;
                projectJson.HasAddress = project.Address.HasAddress;
            }
            projectJson.Tags = project.Tags;
            // An office project is reported as not billable. IsOfficeProject true gives isBillable
            // false.
            projectJson.isBillable = !project.IsOfficeProject;
            projectJson.EnablePhases = project.EnablePhases;
            projectJson.FeeAndCap = project.FeeAndCap;
            projectJson.AgreedFeeAndCap = project.AgreedFeeAndCap;            
            projectJson.NetInvoiceTotalExTax = project.NetInvoiceTotalExTax;
            projectJson.Residual = project.Residual;            
            projectJson.TransactionWipValue = project.TransactionWipValue;
            projectJson.TransactionOriginalValue = project.TransactionOriginalValue;
            projectJson.NetResidual = project.NetResidual;
            // Reads the shared default note status each time a project is converted.
            projectJson.DefaultNoteStatusId = WellKnownData.GetDefaultNoteStatus.Value;
            return projectJson;
        }
    }
}
