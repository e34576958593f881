/*
 * Carries the inputs for creating a file or directory for a project: the creation instructions,
 * the organisation and office ids, the target id, and the project and office names. It also holds
 * two public lists of full file names that the constructor starts empty.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Projects;
using Bralario.L10n;

namespace Bralario.Business.Common.Models
{
    public class FileAndDirInstructions
    {
        public long OrganisationId;
        public long OfficeId;
        /// <summary>
        /// Each argument is copied onto one member, with no checks.
        /// </summary>
        public FileAndDirInstructions(CreationInstructions creationInstructions, long organisationid, long officeid, FileOrDir fileOrDir, long id, String projectName, String projectNumber, String officeName)
        {
            this.CreationInstructions = creationInstructions;           
            this.OrganisationId = organisationid;
            this.OfficeId = officeid;
            this.FileOrDir = fileOrDir;
            this.Id = id;
            // Both lists are created here, so they are not null right after construction; NewName
            // and OriginalName are left unset.
            this.fullNewFileList = new List<String>();
            this.fullOrigFileList = new List<String>();
            ProjectName = projectName;
            ProjectNumber = projectNumber;
            OfficeName = officeName;
        }
        public FileOrDir FileOrDir { get; set; }
        public CreationInstructions CreationInstructions { get; set; }
        public String NewName { get; set; }
        public String OriginalName { get; set; }

        public List<String> fullNewFileList;
        public List<String> fullOrigFileList;
        public String ProjectName { get; set; }

        public String ProjectNumber { get; set; }

        public String OfficeName { get; set; }

        public long Id { get; set; }
    }
}
