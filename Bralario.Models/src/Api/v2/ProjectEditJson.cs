/*
 * Moves project data between the Project domain model and the project edit API payload.
 * CopyFromModel builds a payload from a model, and CopyFromJson writes the payload's editable
 * fields back onto an existing model. Several flags are stored inverted on one side: IsBillable
 * against IsOfficeProject, and HasWorkBreakdown against IsFlat. The custom numbering fields also
 * map across names, with Number against PrefixNumber. ProjectForSharepoint is a separate small
 * record of organisation, id, name and number.
 */
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v2
{
    public class ProjectEditJson
    {
        public ProjectEditJson()
        {
            // Both members start non-null so that CopyFromJson, which reads json.Address without a
            // check, works on a payload built with this constructor.
            this.Address = new AddressJson();
            CustomFields = new List<ExpandCustomFieldValueJson>();
        }

        public AddressJson Address { get; set; }

        public long Id { get; set; }
        public string Name { get; set; }
        public string ExternalName { get; set; }
        public string ClientReferenceNumber { get; set; }
        public string Scope { get; set; }
        public string OpportunityDetails { get; set; }
        public bool IsBillable { get; set; }
        public bool CanChangeBillable { get; set; }
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public DateTime? ExpectedCloseDate { get; set; }

        public decimal Fee { get; set; }

        public string Tags { get; set; }
        public string AvailableTags { get; set; }

        public long ProjectTypeId { get; set; }
        public string ProjectType { get; set; }
        public string ProjectTypeCode { get; set; }

        public bool HasWorkBreakdown { get; set; }
        public bool HasCustomProjectNumber { get; set; }
        public string ProjectNumber { get; set; }
        public long NumberingId { get; set; }
        public string NumberFormatted { get; set; }
        public string Prefix { get; set; }
        public long Number { get; set; }
        public string Suffix { get; set; }


        public long ManagerId { get; set; }
        public string Manager { get; set; }
        public long PrimaryContactId { get; set; }
        public string PrimaryContact { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }

        public long? OfficeId { get; set; }
        public string Office { get; set; }
        
        public long DefaultRateGroupId { get; set; }
        public string DefaultRateGroup { get; set; }
        public List<ExpandCustomFieldValueJson> CustomFields { get; set; }


        public static ProjectEditJson CopyFromModel(Bralario.Models.Project model)
        {
            // CopyToNew runs first, so each explicit assignment below overrides whatever it copied
            // for the same member.
            var response = model.CopyToNew<ProjectEditJson>();
            // Names cross over here: the model's Number becomes ProjectNumber and its PrefixNumber
            // becomes Number, and CopyFromJson later writes Number back to PrefixNumber.
            response.ProjectNumber = model.Number;
            response.Number = model.PrefixNumber;
            response.ExternalName = model.ReferenceName;
            response.ClientReferenceNumber = model.ClientRefNumber;
            // A missing project type yields empty strings rather than null for both the name and
            // the code.
            response.ProjectType = model.ProjectType != null ? model.ProjectType.Name : "";
            response.ProjectTypeCode = model.ProjectType != null ? model.ProjectType.Code : "";
            response.Start = model.StartDate;
            response.End = model.EndDate;
            // A project that is not flat has a work breakdown, and a project that is not an office
            // project is billable.
            response.HasWorkBreakdown = !model.IsFlat;
            response.IsBillable = !model.IsOfficeProject;
            response.ManagerId = model.ManagerContact != null ? model.ManagerContact.Id : 0;
            response.Manager = model.ManagerContact != null ? model.ManagerContact.Name : "";
            response.PrimaryContactId = model.PrimaryContactId;
            response.PrimaryContact = model.PrimaryContactName;
            // Without a model address, the payload keeps the address object it already holds.
            if (model.Address != null)
            {
                response.Address = new AddressJson();
                model.Address.CopyPropertiesTo(response.Address);
            }
            response.OfficeId = model.OfficeId;
            response.Office = model.Office != null ? model.Office.Name : "";
            response.DefaultRateGroupId = model.DefaultRateGroupId;
            

            return response;
        }

        public static void CopyFromJson(ProjectEditJson json, Bralario.Models.Project project)
        {
            // Only the fields below are written back; Id, the created and updated dates, and
            // display names such as Manager, Office and ProjectType are never copied onto the
            // model.
            project.Name = json.Name;
            project.ReferenceName = json.ExternalName;
            project.Scope = json.Scope;
            project.ClientRefNumber = json.ClientReferenceNumber;
            project.ProjectTypeId = json.ProjectTypeId;
            project.StartDate = json.Start;
            project.EndDate = json.End;
            project.IsOfficeProject = !json.IsBillable;
            project.OfficeId = json.OfficeId;
            project.OpportunityDetails = json.OpportunityDetails;
            project.ExpectedCloseDate = json.ExpectedCloseDate;
            // An existing address is updated in place. Otherwise a new Address is attached and
            // filled, with the listed field names passed to CopyPropertiesTo.
            if(project.Address != null)
                json.Address.CopyPropertiesTo(project.Address);
            else
            {
                project.Address = new Address();
                json.Address.CopyPropertiesTo(project.Address, new List<string> { "Address1", "Address2", "Town", "State", "ZipCode", "Country", "Latitude", "Longitude" });
            }
            

            project.Tags = json.Tags;

            // Numbering fields are taken only when the payload marks the number as custom;
            // otherwise the project's numbering stays unchanged.
            if (json.HasCustomProjectNumber)
            {
                project.NumberingId = json.NumberingId;
                project.PrefixNumber = json.Number;
                project.Suffix = json.Suffix;
            }
            
            // This relies on IsOfficeProject having been set from json.IsBillable above. The fee
            // is therefore written only for a project that is now billable and, going by its
            // existing IsFlat value, flat.
            if(!project.IsOfficeProject)
            {
                if (project.IsFlat)
                {
                    project.Fee = json.Fee;
                }
            }

            // Zero means no manager was chosen, so the current manager is kept.
            if (json.ManagerId != 0)
                project.ManagerContactId = json.ManagerId;

        }
    }

    public class ProjectForSharepoint
    {
        public long OrganisationId { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
