/*
 * Builds Word documents by filling a template's bookmarks and tables with values for a parent
 * record, or by re-filling the latest stored version of an existing document. GetMergedTemplate
 * picks a template, loads its layout bytes through GetLayout, and, if the Word proxy can open
 * them, reads the bookmarks. It then fetches values and table models filtered by the current
 * user's security matrix, and merges them with an optional report logo. GetLayout names the layout
 * blob from the template id and its latest-version timestamp, and creates and uploads an empty
 * template when no such blob exists. ReMergeDocument runs the same merge steps against a stored
 * document instead of a template layout. The private convert overloads reshape the flat WordTable
 * cell list into nested sections, rows and cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Word.Abstract;
using Bralario.Data.Word.Entities;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Templates
{
    public class TemplateMergeService : ITemplateMergeService
    {
        private IDatabaseUnitOfWork _unitOfWork;
        private IWordTemplateProxy _word;
        private ISecurityService _securityService;
        private IFilesService _filesService;
        private IPracticeBlobContext _blobs;
        private IDocumentsRepository _documents;

        public TemplateMergeService(IDatabaseUnitOfWork unitOfWork, IWordTemplateProxy word, ISecurityService securityService, IFilesService filesService, IPracticeBlobContext blobs, IDocumentsRepository documents)
        {
            _unitOfWork = unitOfWork;
            _word = word;
            _securityService = securityService;
            _filesService = filesService;
            _blobs = blobs;
            _documents = documents;
        }

        public byte[] GetMergedTemplate(long organisationId, long parentId, long templateId, string type, bool keepBookmarks, long? senderContactId, long? attnToContactId)
        {
            WordTemplate t = null;
            // A templateId of zero picks the organisation's default template for the type. The
            // stored type and the given type are both lowercased before comparison.
            if (templateId == 0)
            {
                var lowerType = type?.ToLower();
                // If several default templates match, FirstOrDefault takes the first one. A null
                // type gives a null lowerType, which never equals a lowercased string, so no
                // template is found and the exception below is thrown.
                t = _unitOfWork.WordTemplates.GetAll(organisationId).Where(template => template.DocumentType.ToLower() == lowerType && template.IsDefault).FirstOrDefault();
            }
            else
            {
                t = _unitOfWork.WordTemplates.GetById(organisationId, templateId);
            }

            if (t == null)
                throw new Exception(Strings.XYZNotFound.FormatString(Strings.WordTemplate));

            // A parentId of zero skips the last-used update, so only merges against a non-zero
            // parent count as a use of the template.
            if (parentId != 0)
                _unitOfWork.WordTemplates.UpdateLastUsed(organisationId, t.Id);

            var templateBytes = GetLayout(t.OrganisationId, t.Id);
            // If the proxy cannot open the layout, the merge is skipped and the layout bytes are
            // returned unchanged at the end of the method.
            if (_word.TestCanOpen(templateBytes))
            {
                // Get list of bookmarks in the template.
                var bookmarks = _word.ReadBookmarks(templateBytes);

                // Get Security Matrix for current user
                var matrix = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

                // Get the replacements for the bookmarks and tables
                var bookmarksAndTables = _unitOfWork.WordTemplates.GetBookmarkValuesAndTables(organisationId, t.Id, parentId, bookmarks, matrix, senderContactId, attnToContactId);
                // Item1 holds the bookmark values and Item2 holds the table models, which are
                // converted to the Word entity shape here.
                List<Table> tables = bookmarksAndTables.Item2.Select(table => convert(table)).ToList();
                MemoryStream reportLogo = null;
                // Any failure while loading the logo, such as a missing organisation or blob, is
                // swallowed, and the merge goes ahead with a null logo.
                try
                {
                    var rl = _unitOfWork.Organisations.GetById(organisationId).ReportLogo;
                    reportLogo = _filesService.HasFile("reportlogo", rl)
                        ? _filesService.GetBlob("reportlogo", rl)?.BlobStream
                        : null;
                }
                catch (Exception) { reportLogo = null; }
                // Merge it
                return _word.CreateDocumentAsByteArray(templateBytes, bookmarksAndTables.Item1, tables, reportLogo, keepBookmarks: keepBookmarks);
            }


            return templateBytes;
        }

        /// <summary>
        /// Returns the stored layout bytes for a template, throwing a ValidationException when the
        /// record is not found.
        /// </summary>
        public byte[] GetLayout(long organisationId, long id)
        {
            var record = _unitOfWork.WordTemplates.GetById(organisationId, id);
            if (record == null)
                throw new ValidationException(Strings.RecordNotFound);

            // Make sure the latest version of the template is stored!
            if (!record.LatestVersion.HasValue)
            {
                // The timestamp is saved before the blob name is built, so later calls compute the
                // same name and find the same blob.
                record.LatestVersion = DateTime.UtcNow;
                record.LastVersionBy = _unitOfWork.CurrentUser.UserName;
                _unitOfWork.WordTemplates.Update(organisationId, record);
                _unitOfWork.SaveChanges();
            }


            // For example, template 42 with no FileName gives "42-" plus LatestVersion formatted
            // as yyyyMMddHHmmss plus ".docx". A FileName of "x.dotx" keeps ".dotx" instead, and a
            // FileName with no extension gives a name with no extension.
            var fn = $@"{record.Id}-{record.LatestVersion.Value.ToString("yyyyMMddHHmmss")}{(string.IsNullOrEmpty(record.FileName) ? ".docx" : new FileInfo(record.FileName).Extension)}";
            if (_blobs.WordTemplates(organisationId).HasFile(fn))
            {
                byte[] lay;
                using (var m = new MemoryStream())
                {
                    // The blob is downloaded into a memory stream that is disposed at the end of
                    // the using block, after its bytes have been copied out.
                    _blobs.WordTemplates(organisationId).DownloadToStream(fn, m);
                    lay = m.ToArray();
                }
                return lay;
            }

            // When no blob exists, a blank template with no bookmark values and no tables is
            // created under the computed name. It is uploaded so the next call finds it.
            Dictionary<string, string> bm = new Dictionary<string, string>();
            List<TableBookmark> tb = new List<TableBookmark>();
            var outArray = _word.CreateTemplateAsByteArray(fn, bm, tb);
            _blobs.WordTemplates(organisationId).UploadFromBytes(fn, fn, outArray, null);
            return outArray;
        }

        public byte[] ReMergeDocument(long organisationId, long parentId, long templateId, string type, bool keepBookmarks, long documentId)
        { 
            // The bookmarks are read from the document's last version, taken in DocumentVersions
            // order and stored under the organisation's Slug. If there are no versions,
            // LastOrDefault returns null and reading UniqueName throws.
            var doc = _documents.GetById(organisationId, documentId);
            // Get the latest document version
            var blob = _filesService.GetBlob(_unitOfWork.Organisations.GetById(organisationId).Slug, doc.DocumentVersions.LastOrDefault().UniqueName);

            byte[] blobBytes = blob.BlobStream.ToArray();

            // Get list of bookmarks in the template.
            var bookmarks = _word.ReadBookmarks(blobBytes);

            // Get Security Matrix for current user
            var matrix = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);

            // Get the replacements for the bookmarks and tables
            var bookmarksAndTables = _unitOfWork.WordTemplates.GetBookmarkValuesAndTables(organisationId, templateId, parentId, bookmarks, matrix, null, null);
            // The values come from the given templateId while the bookmarks come from the document
            // itself. Sender and attention-to contacts are passed as null here.
            List<Table> tables = bookmarksAndTables.Item2.Select(t => convert(t)).ToList();

            // The logo lookup works as in GetMergedTemplate, falling back to no logo on any
            // exception.
            MemoryStream reportLogo = null;
            try
            {
                var rl = _unitOfWork.Organisations.GetById(organisationId).ReportLogo;
                reportLogo = _filesService.HasFile("reportlogo", rl)
                    ? _filesService.GetBlob("reportlogo", rl)?.BlobStream
                    : null;
            }
            catch (Exception) { reportLogo = null; }
            // Merge it
            return _word.CreateDocumentAsByteArray(blobBytes, bookmarksAndTables.Item1, tables, reportLogo, keepBookmarks: keepBookmarks);
        }

        #region Conversions
        /// <summary>
        /// Columns is the number of column models, and each column contributes only its border.
        /// Each section receives just the cells whose Section matches its SectionName.
        /// </summary>
        private Table convert(WordTable model)
        {
            return new Table()
            {
                TableName = model.TableName,
                Columns = model.Columns.Count,
                Border = convert(model.Border),
                ColumnBorders = model.Columns.Select(c => convert(c.Border)).ToList(),
                Sections = model.Sections.Select(s => convert(s, model.Cells.Where(c => c.Section == s.SectionName).ToList())).ToList(),
            };
        }
        private Border convert(WordTableBorder model)
        {
            return new Border()
            {
                Bottom = model.Bottom,
                Top = model.Top,
                Left = model.Left,
                Right = model.Right
            };
        }


        /// <summary>
        /// Cell Row values are 1-based: the row at index 0 takes cells with Row 1, and the row at
        /// index 2 takes cells with Row 3.
        /// </summary>
        private TableSection convert(WordTableSection model, List<WordTableCell> cells)
        {
            return new TableSection()
            {
                Border = convert(model.Border),
                Rows = model.Rows.Select(r => convert(r, cells.Where(c => c.Row == model.Rows.IndexOf(r) + 1).ToList())).ToList()
            };
        }

        /// <summary>
        /// The row model supplies only the border. Cells with a Columns value of zero or less are
        /// left out of the row.
        /// </summary>
        private TableRow convert(WordTableRow model, List<WordTableCell> cells)
        {
            return new TableRow()
            {
                Border = convert(model.Border),
                Cells = cells.Where(c => c.Columns > 0).Select(c => convert(c)).ToList()
            };
        }

        /// <summary>
        /// Columns is cast to int, and the text alignment is mapped by the justification overload
        /// below.
        /// </summary>
        private TableCell convert(WordTableCell model)
        {
            return new TableCell()
            {
                BackgroundColour = model.BackgroundColour,
                Border = convert(model.Border),
                Columns = (int)model.Columns,
                FontSize = model.FontSize,
                ForegroundColour = model.ForegroundColour,
                IsBold = model.IsBold,
                IsItalic = model.IsItalic,
                Text = model.Text,
                TextAlignment = convert(model.TextAlignment)
            };
        }

        /// <summary>
        /// Any justification other than Left, Right or Center falls back to Left.
        /// </summary>
        private Data.Word.Entities.TableCellJustification convert(WordTableCellJustification model)
        {
            switch (model)
            {
                case WordTableCellJustification.Left:
                    return Data.Word.Entities.TableCellJustification.Left;
                case WordTableCellJustification.Right:
                    return Data.Word.Entities.TableCellJustification.Right;
                case WordTableCellJustification.Center:
                    return Data.Word.Entities.TableCellJustification.Center;
                default:
                    return Data.Word.Entities.TableCellJustification.Left;
            }
        }
        #endregion

    }
}
