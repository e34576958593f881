/*
 * Stores template bodies as files and keeps one table row per template version that points at the
 * stored content. Add uploads a body through the file service and records its location, and
 * GetTemplateFileVersion finds the row for a template's current version and reads the body back
 * from that location. The file service is kept in a static field that every constructor call
 * overwrites, so the static GetTemplateBody depends on an instance having been built first.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System.Linq;
using Bralario.Models;
using System.IO;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Bralario.Data;

namespace Bralario.Business.Practice.Concrete
{
    public class TemplateFileService : BaseService, ITemplateFileService
    {
        private readonly IPracticeTableContext _table;
        /// <summary>
        /// Static and shared by all instances; the last constructed service's file service is the
        /// one every instance and the static GetTemplateBody use.
        /// </summary>
        private static IFilesService _fileService;

        public TemplateFileService(
            ICurrentUser currentUser,
            IPracticeTableContext table,
            IFilesService fileService
        )
            : base(currentUser)
        {
            _table = table;
            // Sets the current user on the injected table context itself, so other users of the
            // same context instance see this user too.
            _table.CurrentUser = currentUser;
            _fileService = fileService;
        }

        public TemplateFile GetTemplateFileVersion(Template template)
        {
            // Rows are partitioned by template id; only the row whose Version equals the
            // template's CurrentVersion is kept, and the first one is used if there are several.
            IEnumerable<TemplateFileRow> templateFile = _table.TemplateFileSet.GetAllOfPartition(template.Id)
                .Where(a => a.Version == template.CurrentVersion);

            // Sets the template's CurrentTemplateFile as a side effect as well as returning it, so
            // the caller's template is changed.
            template.CurrentTemplateFile = TemplateFile.Map(templateFile).FirstOrDefault();

            // With no row for the current version, the result stays null and no file read is
            // attempted.
            if (template.CurrentTemplateFile != null)
                template.CurrentTemplateFile.TemplateBody = GetTemplateBody(template.CurrentTemplateFile.Location);

            return template.CurrentTemplateFile;
        }

        public static string GetTemplateBody(string location)
        {
            return _fileService.GetContent("template", location);
        }

        public TemplateFile RemoveFile(string Id)
        {
            var tfRow = _table.TemplateFileSet.FindByUniqueId(Id);
            _table.TemplateFileSet.Delete(tfRow);
            return TemplateFile.Map(tfRow);
        }

        public IList<TemplateFile> GetFilesByTemplateId(string Id)
        {
            return TemplateFile.Map(_table.TemplateFileSet.GetAllOfPartition(Id));
        }

        public TemplateFile Add(Template template)
        {
            var userName = "";
            // The body is encoded as UTF-8 bytes so it can be uploaded as a stream.
            MemoryStream file = new MemoryStream(Encoding.UTF8.GetBytes(template.CurrentTemplateFile.TemplateBody));
            var fileDetails = _fileService.UploadStream("template", template.CurrentVersion, template.Id, userName, file, "", 1);

            // The new row links the template id and version to the uploaded file's location and
            // unique name, which is what GetTemplateFileVersion later filters on and reads from.
            return TemplateFile.Map(_table.TemplateFileSet.Create(entity =>
            {
                entity.TemplateId = template.Id;
                entity.Version = template.CurrentVersion;
                entity.FileName = template.Name;
                entity.OrganisationId = template.OrganisationId;
                entity.Location = fileDetails.Location;
                entity.FileUniqueId = fileDetails.UniqueName;
                entity.UserName = CurrentUser.UserName;
            }));
        }
    }
}
