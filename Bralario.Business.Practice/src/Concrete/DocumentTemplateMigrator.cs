/*
 * Copies a Word template from one organisation into another. The source template is read, turned
 * into its JSON form, and its security level is carried by name. The document blob and table
 * bookmark data are read from the source first. A new template is then built for the target: the
 * security level is matched by name, the bookmarks are re-owned, the name is made unique and the
 * template is created with the source layout. Each table bookmark's data is then uploaded to the
 * target organisation's blob store under the new ids.
 */
using Newtonsoft.Json;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentTemplateMigrator : IDocumentTemplateMigrator
    {
        private IWordTemplateService workTemplateService;
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Blob store that receives the table bookmark data, addressed per target organisation.
        /// </summary>
        private IPracticeBlobContext _blobs;

        public DocumentTemplateMigrator(IWordTemplateService workTemplateService, IDatabaseUnitOfWork _unitOfWork, IPracticeBlobContext _blobs)
        {
            this.workTemplateService = workTemplateService;
            this._unitOfWork = _unitOfWork;
            this._blobs = _blobs;
        }

        /// <summary>
        /// Returns true whenever it returns at all; failures come out as exceptions. A missing
        /// source template raises a ValidationException, and a missing target security level raises
        /// a plain Exception.
        /// </summary>
        public bool MoveTemplateToOrganisation(long fromOrganisationId, long toOrganisationId, long templateId)
        {
            var template = this._unitOfWork.WordTemplates.GetById(fromOrganisationId, templateId);
            if (template == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            var documentJson = template.CopyToNew<WordTemplateJson>();
            // Ids are looked up per organisation, so the level is carried by its Name and resolved
            // again in the target below.
            documentJson.SecurityLevel = this._unitOfWork.SecurityLevels.GetById(fromOrganisationId, template.SecurityLevelId).Name;
            documentJson.WordTemplateBookmarks = template.WordTemplateBookmarks.Select(e => e.CopyToNew<WordTemplateBookmarkJson>()).ToList();

            // Both the document and its table data are read from the source before any record
            // exists in the target.
            var docBlob = this.workTemplateService.SerializeTemplateDocument(fromOrganisationId, templateId);
            var tableData = this.workTemplateService.SerialiseTableBookmarks(fromOrganisationId, templateId);

            var importedDoc = documentJson.CopyToNew<WordTemplate>();
            // SingleOrDefault gives null when no level has this name, which is handled next, and
            // throws if two levels in the target share the name.
            var importedSecurityLevelName = _unitOfWork.SecurityLevels.All(toOrganisationId).Where(x => x.Name == documentJson.SecurityLevel).SingleOrDefault();
            if (importedSecurityLevelName == null)
            {
                throw new Exception("Failed to import document template. Could not find security level \"" + documentJson.SecurityLevel + "\"");
            }

            importedDoc.SecurityLevelId = importedSecurityLevelName.Id;
            // Bookmarks are rebuilt from their JSON copies, and each is then given the target
            // OrganisationId so that none keeps the source owner.
            importedDoc.WordTemplateBookmarks = documentJson.WordTemplateBookmarks.Select(e => e.CopyToNew<WordTemplateBookmark>()).ToList();
            importedDoc.OrganisationId = toOrganisationId;

            foreach (var wordTemplateBookmark in importedDoc.WordTemplateBookmarks)
            {
                wordTemplateBookmark.OrganisationId = toOrganisationId;
            }

            // AssignUniqueName checks names within importedDoc.OrganisationId, so it must run
            // after that is set to the target above.
            AssignUniqueName(importedDoc);
            importedDoc.IsDefault = false;

            // The returned model carries the ids of the new template and bookmarks, which the blob
            // names below need.
            var docModel = this.workTemplateService.CreateWithLayout(importedDoc, docBlob);
            // Only bookmarks ending in "_TABLE" or "_TABLE2" carry table data; SerialiseTableBookmarks
            // names each stored entry after its bookmark.
            var tableBookmarks = docModel.WordTemplateBookmarks.Where(x => x.Name.EndsWith("_TABLE") || x.Name.EndsWith("_TABLE2"));
            foreach(var tableBookmark in tableBookmarks)
            {
                // For new template id 12 and bookmark id 40 this gives "12-40.json".
                var name = string.Format("{0}-{1}.json", tableBookmark.WordTemplate.Id, tableBookmark.Id);
                // Entries are matched on Item1 against the bookmark name. SingleOrDefault throws
                // if two entries share a name, and a bookmark with no entry uploads nothing.
                var data = tableData.SingleOrDefault(x => x.Item1 == tableBookmark.Name);
                if (data != null)
                {
                    // The stored bytes are decoded as UTF-8 and uploaded as text, with the same
                    // name passed for both of the first two arguments.
                    var text = System.Text.Encoding.UTF8.GetString(data.Item2);
                    _blobs.WordTemplates(toOrganisationId).UploadText(name, name, text);
                }
            }
            return true;
        }

        private void AssignUniqueName(WordTemplate wordTemplate)
        {
            if (!this._unitOfWork.WordTemplates.IsUnique(wordTemplate.OrganisationId, 0, wordTemplate.Name, wordTemplate.DocumentType))
            {
                // StartsWith also counts names that only begin with the base, such as "Invoice
                // Letter". The starting number can then be higher than the next free one, but it
                // is still unique after the loop.
                var existingNames = this._unitOfWork.WordTemplates.GetTemplateInfo(wordTemplate.OrganisationId, false).Where(x => x.Name.StartsWith(wordTemplate.Name)).Select(x => x.Name).ToList();
                // The suffix counts existing names sharing the prefix, e.g. "Invoice" with
                // "Invoice" and "Invoice(2)" present becomes "Invoice(3)"; the number is then
                // raised until the result is unique.
                var baseName = wordTemplate.Name;
                var number = existingNames.Count() + 1;
                wordTemplate.Name = string.Format("{0}({1})",baseName, number);
                while (!this._unitOfWork.WordTemplates.IsUnique(wordTemplate.OrganisationId, 0, wordTemplate.Name, wordTemplate.DocumentType))
                {
                    number++;
                    wordTemplate.Name = string.Format("{0}({1})",baseName, number);
                }
            }
        }
    }
}
