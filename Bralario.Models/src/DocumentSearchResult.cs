/*
 * Holds one document search hit with its organisation, folder, security levels, project, contact
 * and tags. Tags starts as an empty list rather than null. Initals and Logo40Url have no setters
 * and are worked out from the organisation fields each time they are read.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class DocumentSearchResult : BasePracticeModelWithOrganisationId
    {
        public DocumentSearchResult()
        {
            Tags = new List<string>();
        }

        public override long OrganisationId { get; set; }
        public string Organisation { get; set; }
        public string Slug { get; set; }
        public string Logo { get; set; }
        public bool HasLogo { get; set; }

        public string Initals
        {
            get
            {
                // Needs Organisation to be set, because the name is passed straight to the
                // ToInitials extension.
                return Organisation.ToInitials();
            }
        }
        public string Logo40Url
        {
            get
            {
                // With no logo, Initals is put into a fixed image address template. Otherwise
                // ContactOrganisation.GetLogoUrl builds the URL from HasLogo and Logo.
                if (!HasLogo)
                {
                    return string.Format("https://profileimages.example/synergy/40/{0}.jpg", Initals);
                }
                else
                    return ContactOrganisation.GetLogoUrl(HasLogo, Logo);
            }
        }
       
        public long DocumentId { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public long FolderId { get; set; }
        public string Folder { get; set; }
        public long SecurityLevelId { get; set; }
        public long BaseSecurityLevel { get; set; }
        public long ProjectId { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public long ContactId { get; set; }
        public bool IsStaff { get; set; }
        public string Contact { get; set; }
        public List<string> Tags { get; set; }
    }
}
