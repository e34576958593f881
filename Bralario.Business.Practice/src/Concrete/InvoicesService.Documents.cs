/*
 * Keeps an invoice's generated Word document and its PDF copy in step with the invoice's
 * RevisionNumber, and also provides template switching, document upload, audit logs, note
 * deletion, import creation and draft credit reversals. GetInvoiceDocumentDetails compares the
 * text Revision on the Word document's latest version with the invoice's RevisionNumber. When that
 * Revision is lower, it calls PrintInvoiceSilent, which wraps PrintInvoice. PrintInvoice renders
 * the layout from a Word template, creates or versions the .docx and the PDF in the project's
 * invoices folder, stamps each new version with the revision, and writes DocumentId and
 * PDFDocumentId back onto the invoice. ChangeInvoiceDocumentTemplate bumps the revision and then
 * prints, so the stored documents count as stale until they are regenerated.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Data;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Data.Concrete;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.QBO;
using Bralario.Business.Common.Concrete;
using Bralario.L10n;
using Bralario.Infrastructure.Models;
using Bralario.Models.Invoices;
using Bralario.Infrastructure.Utilities;
using System;
using Bralario.Resources;
using Address = Bralario.Models.Address;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// InvoicesService handles all data manipulation for the InvoicesController/Invoices
    /// 
    /// This service handles an Invoice and all of it's sub-entities such as InvoiceStages
    /// never refer to an Invoice Stage IRepository outside of this service in a Controller.
    /// Complicated relationships are best down at a service level.
    /// </summary>
    public partial class InvoicesService : BaseSecurityService, IInvoicesService
    {
        #region Invoice Document 
        /// <summary>
        /// This gives you all the document related items on an invoice and handles any issues
        /// with creating/finding the document and or document preview exists.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public InvoiceDocument GetInvoiceDocumentDetails(long organisationId, Invoice invoice)
        {
            // Each step's elapsed time is reported through m.ProgressMs, and m.Stop is called
            // before the later returns.
            MeasureDuration m = new MeasureDuration(string.Format("InvoicesService.GetInvoiceDocumentDetails - {0}", invoice?.Id), true);
            InvoiceDocument result = new InvoiceDocument();
            // A null invoice yields a result with a null Preview. The "no version yet" path below
            // returns Preview with HasPreview set to false instead.
            if (invoice == null)
            {
                result.HasPDF = false;
                result.Preview = null;
                result.PDFDownloadUrl = null;
                return result;
            }

            m.ProgressMs("Before DocumentService.GetDocument");
            // The document can be null. In that case DocumentId and Document stay unset, and
            // DownloadUrl is not built at the end.
            Document document = this._documentsService.GetDocument(organisationId, invoice.DocumentId);
            m.ProgressMs("Called DocumentService.GetDocument");
            if (document != null)
            {
                result.DocumentId = document.Id;
                result.Document = document;
            }

            result.InvoiceId = invoice.Id;
            result.Invoice = invoice;

            // This is the latest version of the invoice's Word document. If there is none, nothing
            // is printed here and the result reports no preview and no PDF.
            DocumentVersion latestVersion = _unitOfWork.DocumentVersions.GetLatestByDocumentId(organisationId, invoice.DocumentId);

            if (latestVersion == null)
            {
                result.HasPDF = false;
                result.Preview = new DocumentPreview() { HasPreview = false };
                m.Stop();
                return result;
            }

            // Unity has not updated the doc based on the attachment template text
            if (Convert.ToInt32(latestVersion.Revision) < invoice.RevisionNumber)
            {
                // The existing layout is regenerated, because resetLayout is false. Any failure is
                // swallowed. The latest version is then re-read, so a failed print leaves the old
                // revision in place, and the string checks below skip both the preview and the
                // PDF.
                PrintInvoiceSilent(organisationId, invoice, false);

                latestVersion = _unitOfWork.DocumentVersions.GetLatestByDocumentId(organisationId, invoice.DocumentId);
            }

            int currentRevisionNumber = 0;
            // TryParse leaves 0 when Revision is not numeric, so LatestDocumentRevisionNumber
            // becomes 0 rather than throwing.
            Int32.TryParse(latestVersion.Revision, out currentRevisionNumber);

            result.LatestDocumentRevisionNumber = currentRevisionNumber;

            m.ProgressMs("Called DocumentVersions.GetLatestByDocumentId");
            // This is a text comparison. A Revision of "4" matches RevisionNumber 4, but "04"
            // would not, and a stale document gets no preview.
            if (latestVersion.Revision == invoice.RevisionNumber.ToString()) // if document revision matches invoice revision...
            {
                result.Preview = this._documentsService.GetDocumentPreview(organisationId, invoice.DocumentId, true);
                m.ProgressMs("Called DocumentService.GetDocumentPreview");
            }
            else
            {
                result.Preview = new DocumentPreview() { HasPreview = false };
            }

            // The PDF is only looked up or generated when the Word document is current for this
            // revision.
            if (latestVersion.Revision == invoice.RevisionNumber.ToString()) // if PDF revision matches invoice revision...
            {
                // If a PDF document is found, its link is built directly. Otherwise a PDF is
                // generated from the current Word version and stored below.
                Document pdfDocument = this._documentsService.GetDocument(organisationId, invoice.PDFDocumentId);
                m.ProgressMs("Called DocumentVersions.GetDocument for PDF");
                if (pdfDocument != null)
                {
                    result.HasPDF = true;
                    result.PDFDocument = pdfDocument;
                    result.PDFDownloadUrl = this.GetPDFDocumentDownloadLink(result);
                }
                else
                {
                    result.HasPDF = false;
                    string orgSlug = _unitOfWork.Organisations.GetByIdOptimised(organisationId).Slug; // Get Slug for blob storage purposes.
                    m.ProgressMs("No PDF - Called Organistions.GetById");
                    // The project's invoices folder is created on demand. Access is set to the
                    // organisation's assistant project manager security level.
                    Folder invoicesFolder = _unitOfWork.Folders.GetInvoicesFolderByProjectId(organisationId, invoice.ProjectId);
                    m.ProgressMs("No PDF - Called Folders.GetInvoiceFolderByProjectId");
                    if (invoicesFolder == null)
                    {
                        SecurityLevel assistantPmSecurity = _unitOfWork.SecurityLevels
                            .GetAssistantProjectManagerSecurityLevel(organisationId);
                        m.ProgressMs("No PDF - Called SecurityLevels.GetAssistantProjectManagerSecurityLevel");
                        invoicesFolder = this._unitOfWork.Folders
                            .CreateInvoiceFolder(organisationId, invoice.ProjectId, assistantPmSecurity.Id);
                        m.ProgressMs("No PDF - Called Folders.CreateInvoiceFolder");
                    }
                    string fileName = string.Empty;
                    // A blank or whitespace InvoiceNumber gives the file name "DRAFT". For
                    // example, "INV-0042" gives "INV-0042.pdf".
                    if (string.IsNullOrWhiteSpace(invoice.InvoiceNumber))
                    {
                        fileName = "DRAFT";
                    }
                    else
                    {
                        fileName = invoice.InvoiceNumber;
                    }

                    // The PDF is rendered from the Word document's current version in the
                    // organisation's slug container. A null result stores nothing, and HasPDF
                    // stays false.
                    byte[] pdfContent = this._documentsService
                        .CreatePDF(orgSlug, document.CurrentVersion);
                    m.ProgressMs("No PDF - Called DocumentsService.CreatePDF");
                    if (pdfContent != null)
                    {
                        // If there is no PDF document yet, one is added in the invoices folder and
                        // its id is saved onto the invoice. From here on, `document` refers to the
                        // PDF, while result.Document still holds the Word document.
                        if (invoice.PDFDocumentId == 0)
                        {
                            document = this._documentsService.AddDocument(organisationId
                                , invoice.ProjectId
                                , null
                                , null
                                , fileName + ".pdf"
                                , invoicesFolder.Name
                                , invoicesFolder.Id
                                , null
                                , new MemoryStream(pdfContent), (string) null, null, (string) null);
                            m.ProgressMs("No PDF - Called DocumentsService.AddDocument");

                            // The lambda reads document.Id after AddDocument, so it links the
                            // newly created PDF record.
                            _unitOfWork.Invoices.UpdateInvoiceWithoutRecalculation(organisationId, invoice.Id, (updatedInvoice) => 
                            {
                                updatedInvoice.PDFDocumentId = document.Id;
                            });
                            m.ProgressMs("No PDF - Called Invoices.UpdateInvoiceWithoutRecalculation");
                            this._unitOfWork.SaveChanges();
                            m.ProgressMs("No PDF - Called SaveChanges");
                        }
                        else
                        {
                            // The PDF document is read again after the upload, so its
                            // CurrentVersion and CurrentVersionId point at the new version used in
                            // the download link.
                            document = this._documentsService.GetDocument(organisationId, invoice.PDFDocumentId);
                            m.ProgressMs("No PDF - Called documentsService.GetDocument");
                            this._documentsService.UploadNewDocumentVersion(organisationId, document, fileName + ".pdf", new MemoryStream(pdfContent), (string) null, true, (string) null);
                            m.ProgressMs("No PDF - Called documentsService.UpoadNewDocumentVersion");
                            document = this._documentsService.GetDocument(organisationId, invoice.PDFDocumentId);
                            m.ProgressMs("No PDF - Called documentsService.GetDocument");
                        }

                        if (document != null)
                        {
                            result.HasPDF = true;
                            result.PDFDocument = document;
                            result.PDFDownloadUrl = this.GetPDFDocumentDownloadLink(result);
                        }
                    }
                }

                if (result.PDFDocument != null && _unitOfWork.DocumentVersions.GetLatestByDocumentId(organisationId, result.PDFDocument.Id) != null)
                {
                    int pdfRevisionNumber = 0;
                    Int32.TryParse(latestVersion.Revision, out pdfRevisionNumber);

                    result.LatestPDFDocumentRevisionNumber = pdfRevisionNumber;
                }
            }

            // The Word download link needs both the document and the invoice, because it reads the
            // project id and the organisation slug.
            if (result.Document != null && result.Invoice != null)
            {
                result.DownloadUrl = this.GetDocumentDownloadLink(result);
            }

            m.Stop();

            return result;
        }

        /// <summary>
        /// This gives you the full download url for the Docx stored on the invoice
        /// </summary>
        /// <param name="invDocument"></param>
        /// <returns></returns>
        private string GetDocumentDownloadLink(InvoiceDocument invDocument)
        {
            // This builds a relative URL to the project's Documents/Download action. It requires
            // Document.Organisation to be loaded for the slug, and uses the document's current
            // version as the file name.
            return $"/Project/{invDocument.Document.Organisation.Slug}/{invDocument.Invoice.ProjectId}/Documents/Download?containerName=" 
                + $"{invDocument.Document.BlobContainerName}&" // Container Name doesn't always match the Document's slug
                + $"documentId={invDocument.Document.Id}&currentVersionId={invDocument.Document.CurrentVersionId}&fileName={invDocument.Document.CurrentVersion}" // Standard Url values
                + $"&FolderId={invDocument.Document.FolderId}"; // InvoicesFolderId to stop Unity from creating a new one.
        }

        /// <summary>
        /// This gives you the full download url for the PDF stored on the invoice.
        /// </summary>
        /// <param name="invDocument"></param>
        /// <returns></returns>
        private string GetPDFDocumentDownloadLink(InvoiceDocument invDocument)
        {
            // The slug and the container name come from the Word document (invDocument.Document),
            // while the ids, version and folder come from the PDF. Both documents must therefore
            // be set on invDocument before this is called.
            return $"/Project/{invDocument.Document.Organisation.Slug}/{invDocument.Invoice.ProjectId}/Documents/Download?containerName=" 
                + $"{invDocument.Document.BlobContainerName}&"  // Container Name doesn't always match the Document's slug
                + $"documentId={invDocument.PDFDocument.Id}&currentVersionId={invDocument.PDFDocument.CurrentVersionId}&fileName={invDocument.PDFDocument.CurrentVersion}" // Standard Url values
                + $"&FolderId={invDocument.PDFDocument.FolderId}"; // InvoicesFolderId to stop Unity from creating a new one.
        }
        #endregion

        #region PrintInvoice

        /// <summary>
        /// Prints the invoice, ignoring any errors. Does nothing while running unit tests.
        /// </summary>
        public void PrintInvoiceSilent(long organisationId, Invoice invoice, bool resetLayout)
        {
            try
            {
                // Under unit tests, nothing is generated or stored.
                if (UnitTestDetector.IsInUnitTest == true)
                {
                    return;
                }

                // Exceptions from PrintInvoice are discarded, so callers get no signal. They must
                // re-read document state to learn whether printing succeeded, as
                // GetInvoiceDocumentDetails does.
                PrintInvoice(organisationId, invoice, resetLayout);
            }
            catch (Exception)
            {
            }
        }

        public byte[] PrintInvoice(long organisationId, Invoice invoice, bool resetLayout)
        {
            // Only InvoiceType "I" uses the "invoice" template type. Every other type, credits
            // included, uses "credit".
            string invoiceDocumentTemplateType = "invoice";
            if (invoice.InvoiceType != "I")
            {
                invoiceDocumentTemplateType = "credit";
            }

            // Template precedence: the invoice's own WordTemplateId overrides the organisation
            // default. For example, default 7 and invoice 12 gives 12. An invoice value of 0 with
            // no default gives 0.
            WordTemplate invoiceDefaultTemplate = this._unitOfWork.WordTemplates.GetDefaultByType(organisationId, invoiceDocumentTemplateType);
            long templateId = 0;
            if (invoiceDefaultTemplate != null)
            {
                templateId = invoiceDefaultTemplate.Id;
            }

            if (invoice.WordTemplateId > 0)
            {
                templateId = invoice.WordTemplateId;
            }

            byte[] invoiceLayout = null;
            // An existing document is regenerated unless resetLayout is true. With no document, or
            // with a reset, a fresh layout is built from the template. Both calls receive the
            // negation of IsFinalised.
            if (invoice.DocumentId > 0 && resetLayout == false)
            {
                invoiceLayout = this._wordTemplateService.RegenerateInvoice(organisationId, invoice.Id, templateId, invoice.DocumentId, invoiceDocumentTemplateType, !invoice.IsFinalised);
            }
            else
            {
                invoiceLayout = this._wordTemplateService.GetInvoice(organisationId, invoice.Id, templateId, invoiceDocumentTemplateType, !invoice.IsFinalised);
            }

            // If no layout bytes come back, nothing is stored and null is returned.
            if (invoiceLayout != null)
            {
                Folder invoicesFolder = this._unitOfWork.Folders.GetInvoicesFolderByProjectId(organisationId, invoice.ProjectId);
                if (invoicesFolder == null)
                {
                    SecurityLevel assistantPmSecurity = this._unitOfWork.SecurityLevels
                       .GetAssistantProjectManagerSecurityLevel(organisationId);
                    invoicesFolder = this._unitOfWork.Folders
                       .CreateInvoiceFolder(organisationId, invoice.ProjectId, assistantPmSecurity.Id);
                }
                string fileName = string.Empty;
                if (string.IsNullOrWhiteSpace(invoice.InvoiceNumber))
                {
                    fileName = "DRAFT";
                }
                else
                {
                    fileName = invoice.InvoiceNumber;
                }

                Document doc = null;
                // If doc does not exist in Evroren, create it
                if (invoice.DocumentId == 0)
                {
                    // The new .docx is stamped with the invoice's RevisionNumber as its revision.
                    // That stamp is what GetInvoiceDocumentDetails later compares against the
                    // invoice.
                    doc = this._documentsService.AddDocument(organisationId
                        , invoice.ProjectId
                        , null
                        , null
                        , fileName + ".docx"
                        , invoicesFolder.Name
                        , invoicesFolder.Id
                        , null
                        , new MemoryStream(invoiceLayout), (string) null, null, invoice.RevisionNumber.ToString());

                    // The next block adds the new doc to the invoice, but suppressing the API tasks can be dangerous, because they might be needed later.
                    _unitOfWork.SuppressAPITasks = true;
                    // The invoice records both the new document's id and the template id actually
                    // used, so later regenerations use the same template.
                    this._unitOfWork.Invoices.UpdateInvoiceWithoutRecalculation(organisationId, invoice.Id, (updatedInvoice) => 
                    {
                        updatedInvoice.DocumentId = doc.Id;
                        // Link the ID of the Template used and save it to the Invoice.
                        updatedInvoice.WordTemplateId = templateId;
                    });
                    this._unitOfWork.SaveChanges();
                    _unitOfWork.SuppressAPITasks = false;
                }
                else // Otherwise, edit it in Evroren
                {
                    Document docToEdit = this._documentsService.GetDocument(organisationId, invoice.DocumentId);
                    // get Slug name
                    string slug = this._unitOfWork.Organisations.GetById(organisationId).Slug;
                    // The stored bytes of the current version are read so they can be compared
                    // with the freshly generated layout.
                    BlobDownloadModel file = this._filesService.GetBlob(slug, docToEdit.CurrentVersion);
                    // Compare the two documents:
                    if (!this._documentsService.AreDocumentContentsEqual(invoiceLayout, file.BlobStream.ToArray()))
                    {
                        // If the documents are different, load a new version of the seted up document
                        this._documentsService.UploadNewDocumentVersion(organisationId, docToEdit, fileName + ".docx", new MemoryStream(invoiceLayout), (string) null, true, invoice.RevisionNumber.ToString());
                    }
                    else
                    {
                        // If there are no differences between the documents, update the revision number to prevent reprinting.
                        DocumentVersion latest = _documentsService.GetLatestByDocumentId(organisationId, invoice.DocumentId);
                        // Only the revision stamp on the latest existing version is rewritten.
                        // Because it now equals the invoice's revision, GetInvoiceDocumentDetails
                        // treats the document as current.
                        _documentsService.UpdateRevisionNumber(organisationId, invoice.DocumentId, latest.Id, invoice.RevisionNumber.ToString());
                    }
                    // The document is re-read so that CurrentVersion refers to the version just
                    // uploaded or re-stamped. The PDF is built from that version.
                    doc = this._documentsService.GetDocument(organisationId, invoice.DocumentId);
                }

                if (doc != null)
                {
                    string slug = this._unitOfWork.Organisations.GetById(organisationId).Slug;
                    // create PDF
                    this._documentsService.ConvertDocument(organisationId, doc.Id, doc.CurrentVersion, true, false, slug, WellKnownConstants.JobQueueType.UnitySynergyExec, false);

                    byte[] pdfBytes = this._documentsService.CreatePDF(slug, doc.CurrentVersion);
                    if (pdfBytes != null)
                    {
                        // Without a PDF document, a new one is added with the current revision
                        // stamp and linked to the invoice. `doc` then refers to the PDF.
                        if (invoice.PDFDocumentId == 0)
                        {
                            doc = this._documentsService.AddDocument(organisationId
                               , invoice.ProjectId
                               , null
                               , null
                               , fileName + ".pdf"
                               , invoicesFolder.Name
                               , invoicesFolder.Id
                               , null
                               , new MemoryStream(pdfBytes), (string) null, null, invoice.RevisionNumber.ToString());

                            // The next block adds the new doc to the invoice, but suppressing the API tasks can be dangerous, because they might be needed later.
                            _unitOfWork.SuppressAPITasks = true;
                            this._unitOfWork.Invoices.UpdateInvoiceWithoutRecalculation(organisationId, invoice.Id, (updatedInvoice) => 
                            {
                                updatedInvoice.PDFDocumentId = doc.Id;
                            });
                            this._unitOfWork.SaveChanges();
                            _unitOfWork.SuppressAPITasks = false;
                        }
                        else if (Convert.ToInt32(_documentsService.GetLatestByDocumentId(organisationId, invoice.PDFDocumentId).Revision) < invoice.RevisionNumber)
                        {
                            doc = this._documentsService.GetDocument(organisationId, invoice.PDFDocumentId);
                            this._documentsService.UploadNewDocumentVersion(organisationId, doc, fileName + ".pdf", new MemoryStream(pdfBytes), (string) null, true, invoice.RevisionNumber.ToString());
                        }
                    }
                }
            }

            // The layout bytes are returned whether or not storing the documents succeeded.
            return invoiceLayout;
        }

        #endregion

        #region GetChildInvoices

        /// <summary>
        /// Delegates directly to the invoices repository.
        /// </summary>
        public List<Invoice> GetChildInvoices(long organisationId, long invoiceId)
        {
            return this._unitOfWork.Invoices.GetChildInvoices(organisationId, invoiceId);
        }
        #endregion

        #region ChangeInvoiceDocumentTemplate 
        /// <summary>
        /// This allows a user to choose a different template to the one used for the invoice.
        /// </summary>
        public Invoice ChangeInvoiceDocumentTemplate(long organisationId, long templateId, long invoiceId)
        {
            // Update invoice to use new template and increase revision number.
            Invoice updatedInvoice = this._unitOfWork.Invoices.Update(organisationId, invoiceId, (updatedInvoice1) => 
            {
                // Changing the template also bumps RevisionNumber, which marks the existing Word
                // document and PDF as out of date.
                updatedInvoice1.WordTemplateId = templateId;
                updatedInvoice1.RevisionNumber += 1; 
            });
            // The change is saved before printing, so the invoice passed to PrintInvoice carries
            // the new template and revision. Those values become the stamp on the new versions.
            _unitOfWork.SaveChanges();

            // Print invoice to create new document using the new layout.
            this.PrintInvoice(organisationId, updatedInvoice, true);

            return updatedInvoice;
        }
        #endregion

        #region UploadNewInvoiceDocument
        /// <summary>
        /// Validates an uploaded Word file against the invoice's template bookmarks and then stores
        /// it as a new version of the given document. When the invoice already has a PDF document,
        /// a matching PDF version is rendered and added as well. Success is set only on the upload
        /// path. Both the bookmark mismatch and the missing document return with Success unset.
        /// </summary>
        public InvoiceDocumentUploadResult UploadNewInvoiceDocument(long organisationId, long invoiceId, long documentId, string fileName, Stream fileStream, string contentType, string uploadComment, bool ignoreBookmarks)
        {
            InvoiceDocumentUploadResult result = new InvoiceDocumentUploadResult();

            // If invoiceId is 0 or the invoice is not found, no bookmark check runs, pdfDocumentId
            // stays 0, and the revision passed to the uploads is null.
            long pdfDocumentId = 0;
            List<string> missingBookmarks = new List<string>();
            string invoiceNumber = null;

            // Check invoice document against template
            if (invoiceId > 0)
            {
                Invoice invoice = this.GetById(organisationId, invoiceId);
                if (invoice != null)
                {
                    // Despite its name, invoiceNumber holds the invoice's RevisionNumber as text.
                    // It is passed as the revision stamp to both uploads.
                    invoiceNumber = invoice.RevisionNumber.ToString();
                    result.InvoiceRevisionNumber = invoice.RevisionNumber;
                    // Bookmarks are never checked for finalised invoices of type "I", whatever the
                    // caller passed.
                    if (invoice.IsFinalised && invoice.InvoiceType == "I")
                    {
                        ignoreBookmarks = true;
                    }
                    pdfDocumentId = invoice.PDFDocumentId;
                    if (ignoreBookmarks == false)
                    {
                        long templateId = invoice.WordTemplateId;
                        if (templateId == 0)
                        {
                            string templateType = "invoice";
                            if (invoice.InvoiceType != "I")
                            {
                                templateType = "credit";
                            }

                            // When the invoice has no template, the first active default template
                            // of the matching type is used. If there is none, templateId stays 0
                            // and that value is passed to GetLayout.
                            WordTemplate defaultTemplate = this._wordTemplateService.GetAllActiveByDocumentTemplateType(organisationId, templateType).Where(t => t.IsDefault).FirstOrDefault();
                            if (defaultTemplate != null)
                            {
                                templateId = defaultTemplate.Id;
                            }
                        }

                        byte[] originalLayout = this._wordTemplateService.GetLayout(organisationId, templateId);

                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            // The upload is copied into memory so the bookmarks can be compared.
                            // Position is then reset to 0 so the later upload reads from the
                            // start, which requires a seekable stream.
                            fileStream.CopyTo(memoryStream);
                            missingBookmarks = this._wordTemplateService.CompareBookmarks(originalLayout, memoryStream.ToArray());

                            // Reset file stream position
                            fileStream.Position = 0;
                        }
                    }
                }
            }

            // Any missing bookmark stops the upload. The result carries the list and Success stays
            // false.
            if (missingBookmarks.Count > 0)
            {
                result.Message = "Bookmarks don't match";
                result.MissingBookmarks = missingBookmarks;

                return result;
            }

            if (documentId > 0)
            {
                Document existingDocument = this._documentsService.GetDocument(organisationId, documentId);
                // The upload comment becomes the document's Description and is passed along with
                // the new version.
                existingDocument.Description = uploadComment;
                // Upload new document version for Doc
                this._documentsService.UploadNewDocumentVersion(organisationId, existingDocument, fileName, fileStream, contentType, false, invoiceNumber);

                // Upload new document version for PDF double
                if (pdfDocumentId > 0)
                {
                    // The Word document is read again so that CurrentVersion names the version
                    // just uploaded, and the PDF is rendered from that.
                    existingDocument = this._documentsService.GetDocument(organisationId, documentId);
                    Document existingPDFDocument = this._documentsService.GetDocument(organisationId, pdfDocumentId);
                    existingPDFDocument.Description = uploadComment;

                    // The PDF is rendered from the document's BlobContainerName rather than the
                    // organisation slug used in PrintInvoice.
                    byte[] pdfContent = this._documentsService
                        .CreatePDF(existingDocument.BlobContainerName, existingDocument.CurrentVersion);

                    // The PDF file name comes from the upload name. For example, "INV-12.docx"
                    // becomes "INV-12.pdf".
                    this._documentsService.UploadNewDocumentVersion(organisationId, existingPDFDocument, Path.ChangeExtension(fileName, "pdf"), new MemoryStream(pdfContent), "application/pdf", false, invoiceNumber);
                }
                result.Message = "Success";
                result.Success = true;
                return result;
            }
            else
            {
                // This is reached when documentId is 0 or negative. Nothing is uploaded, even if
                // the bookmark check passed.
                result.Message = "Unable to find document.";
                return result;
            }
        }
        #endregion

        #region GetAuditLogs
        public List<InvoiceAudit> GetAuditLogs(long organisationId, long invoiceId)
        {
            // Audit rows come from the _table store, filtered by invoice id and ordered newest
            // first.
            List<InvoiceAudit> invoiceAudit = this._table.InvoiceAudits.GetAllByInvoiceId(invoiceId)
                                                        .OrderByDescending(eachAudit => eachAudit.AuditDateTime)
                                                        .ToList();

            return invoiceAudit;
        }
        #endregion

        #region DeleteInvoiceWithDependencies
        /// <summary>
        /// Deletes in dependency order: notes first, then sharings, then the invoice itself. It
        /// returns the blob names of the note attachments for the caller to remove, which is null
        /// when the invoice had no notes.
        /// </summary>
        private List<string> DeleteInvoiceWithDependencies(long organisationId, Invoice invoiceToDelete)
        {
            List<string> blobToDelete = this.DeleteInvoiceNotes(organisationId, invoiceToDelete);
            this._unitOfWork.InvoiceSharings.Delete(organisationId, invoiceToDelete.Id);
            this._unitOfWork.Invoices.Delete(organisationId, invoiceToDelete.Id);

            return blobToDelete;
        }
        #endregion

        #region DeleteInvoiceNotes
        private List<string> DeleteInvoiceNotes(long organisationId, Invoice invoiceToDelete)
        {
            // The notes come from a paged query filtered on this invoice and organisation.
            IPagingList<Note> deleteNotes = this._unitOfWork.Notes.GetPaged(organisationId, new NoteCriteria() { InvoiceId = invoiceToDelete.Id, OrganisationId = organisationId});

            if (deleteNotes != null && deleteNotes.Items != null && deleteNotes.Items.Count > 0)
            {
                List<string> notesAttachments = new List<string>();
                deleteNotes.Items.ToList()
                                 .ForEach((eachNote) =>
                                 {
                                     foreach (NoteDocument document in eachNote.NoteDocuments)
                                     {
                                         // Each attachment's blob name is the note document id, a
                                         // hyphen, LatestVersion formatted as yyyyMMddHHmmss, and
                                         // then the extension. LatestVersion must have a value.
                                         string fileName = string.Format("{0}-{1}{2}", document.Id, document.LatestVersion.Value.ToString("yyyyMMddHHmmss"), document.Extension);
                                         notesAttachments.Add(fileName);
                                     }
                                     // Each note is deleted after its attachment names are
                                     // collected.
                                     this._unitOfWork.Notes.Delete(organisationId, eachNote.Id);
                                 });

                return notesAttachments;
            }

            // Returns null rather than an empty list when there are no notes.
            return null;
        }
        #endregion
        #region EnsureCreditDoesNotExceedOwing
        /// <summary>
        /// A credit's TotalIncTax is added to the parent's OwingIncTax, and a negative sum is
        /// rejected. For example, owing 50 with a credit of -80 gives -30 and throws, while a
        /// credit of -50 gives 0 and passes.
        /// </summary>
        private void EnsureCreditDoesNotExceedOwing(Invoice credit)
        {
            // If total owing is z -100 a credit of -20 will mean the overall
            // amount owing on the invoice will be -120 which will be a conflict.

            if (credit.ParentInvoice.OwingIncTax + credit.TotalIncTax < 0)
            {
                // The owing amount is shown in the message formatted as currency ("C") for the
                // current culture.
                string errorMessage = string.Format(
                        Strings.CreditCannotBeMoreThanOwingInvoice
                        , (credit.ParentInvoice.OwingIncTax)
                        .ToString("C"));
                throw new ValidationException(errorMessage);
            }
        }
        #endregion

        #region CreateForImport
        public Invoice CreateForImport(long organisationId, long projectId, Invoice invoice)
        {
            // The project must exist. Its OfficeId is copied onto the invoice and each of its
            // stages before the new record is created.
            Project project = this._unitOfWork.Projects.GetByIdFast(organisationId, projectId);
            invoice.OfficeId = project.OfficeId;
            if (invoice.InvoiceStages != null)
            {
                foreach (InvoiceStage eachStage in invoice.InvoiceStages)
                {
                    eachStage.OfficeId = invoice.OfficeId;
                }
            }
            // Suppress API tasks during imports - the import process will update or create the invoices in QuickBooksOnline or Xero once the import is completed
            _unitOfWork.SuppressAPITasks = true;
            // Every listed field is copied from the imported invoice onto the newly created
            // entity.
            Invoice newInvoice = this._unitOfWork.Invoices.Create(organisationId, (i) =>
            {
                i.ProjectId = invoice.ProjectId;
                i.OfficeId = invoice.OfficeId;
                i.ContactId = invoice.ContactId;
                i.AttentionId = invoice.AttentionId;
                i.InvoiceTermId = invoice.InvoiceTermId;
                i.CurrencyId = invoice.CurrencyId;
                i.Date = invoice.Date;
                i.From = invoice.From;
                i.To = invoice.To;
                i.DueDate = invoice.DueDate;
                i.InvoiceNumber = invoice.InvoiceNumber;
                i.TotalExTax = invoice.TotalExTax;
                i.TotalIncTax = invoice.TotalIncTax;
                i.TotalTax = invoice.TotalTax;
                i.AmountExTax = invoice.AmountExTax;
                i.AmountIncTax = invoice.AmountIncTax;
                i.AmountTax = invoice.AmountTax;
                i.AmountAdjustment = invoice.AmountAdjustment;
                i.CreditsExTax = invoice.CreditsExTax;
                i.CreditsIncTax = invoice.CreditsIncTax;
                i.CreditsTax = invoice.CreditsTax;
                i.WriteOffExTax = invoice.WriteOffExTax;
                i.WriteOffIncTax = invoice.WriteOffIncTax;
                i.WriteOffTax = invoice.WriteOffTax;
                i.PaymentsIncTax = invoice.PaymentsIncTax;
                i.OwingIncTax = invoice.OwingIncTax;
                i.Status = invoice.Status;
                i.Text = invoice.Text; // InvoiceText
                i.InvoiceType = invoice.InvoiceType;
                i.ParentInvoiceId = invoice.ParentInvoiceId;
                i.Prefix = invoice.Prefix;
                i.Number = invoice.Number;
                i.NumberingId = invoice.NumberingId;
                // Set Stages explicitly
                invoice.InvoiceStages.ToList().ForEach((s) =>
                {
                    i.InvoiceStages.Add(s);
                });
                // Set Payments explicitly
                invoice.Payments.ToList().ForEach((p) =>
                {
                    i.Payments.Add(p);
                });
                if (invoice.Address != null)
                {
                    // A new Address object is built from the imported values rather than attaching
                    // the imported Address instance.
                    i.Address = new Address()
                    {
                        AddressTypeId = invoice.Address.AddressTypeId,
                        Address1 = invoice.Address.Address1,
                        Address2 = invoice.Address.Address2,
                        Town = invoice.Address.Town,
                        State = invoice.Address.State,
                        ZipCode = invoice.Address.ZipCode,
                        Country = invoice.Address.Country,
                        Latitude = invoice.Address.Latitude,
                        Longitude = invoice.Address.Longitude
                    };
                }
            });
            // This SaveChanges runs while SuppressAPITasks is true, as set above.
            this._unitOfWork.SaveChanges();
            return newInvoice;
        }
        #endregion


        #region GetByProjectId
        /// <summary>
        /// Delegates to the repository's untracked query by project.
        /// </summary>
        public IList<Invoice> GetByProjectIdWithoutTracking(long organisationId, long projectId)
        {
            return this._unitOfWork.Invoices.GetByProjectIdWithoutTracking(organisationId, projectId);
        }
        #endregion

        #region CreateDraftCreditReversal

        /// <summary>
        /// Builds an unsaved draft that reverses an existing credit. It copies the parent invoice's
        /// details, lists the parent's child invoices and payments as total lines, negates the
        /// credit's totals, fills the matching stage amounts, and adds foreign-currency totals when
        /// needed. The credit must have a ParentInvoiceId, since the nullable cast throws
        /// otherwise.
        /// </summary>
        public InvoiceCredit CreateDraftCreditReversal(long organisationId, long creditId)
        {
            Invoice credit = this.GetById(organisationId, creditId);
            Invoice parentInvoice = credit.ParentInvoice;

            InvoiceCredit creditReversal = InvoiceCredit.CreditFromInvoice(credit, parentInvoice);
            creditReversal.InvoiceDetails = InvoiceDetails.CopyFromInvoice(parentInvoice);
            creditReversal.ShowPhases = parentInvoice.Project.EnablePhases;

            // Every child of the parent invoice, this credit included, becomes a totals line with
            // its own type and number.
            this.GetChildInvoices(organisationId, (long)credit.ParentInvoiceId)
                .ForEach((child) =>
                {
                    creditReversal.Totals.Lines.Add(new InvoiceTotals.InvoiceTotalLine()
                    {
                        Id = child.Id,
                        InvoiceType = child.InvoiceType,
                        InvoiceNumber = child.InvoiceNumber,
                        Date = child.Date,
                        TotalIncTax = child.TotalIncTax
                    });
                });

            // Payments on the parent are added as lines of type "P", using AmountIncTax as their
            // total.
            parentInvoice.Payments.ToList().ForEach((payment) =>
            {
                creditReversal.Totals.Lines.Add(new InvoiceTotals.InvoiceTotalLine()
                {
                    Id = payment.Id,
                    InvoiceType = "P",
                    Date = payment.Date,
                    TotalIncTax = payment.AmountIncTax
                });
            });

            // Removing id explicitly here:
            creditReversal.Id = 0;
            // Id was just set to 0, so the draft saves as a new record. The links point back to
            // the parent invoice and to the credit being reversed.
            creditReversal.ParentInvoiceId = parentInvoice.Id;
            creditReversal.ParentInvoiceCreditId = credit.Id;
            creditReversal.ParentInvoiceCreditNumber = credit.InvoiceNumberDisplay;

            // The credit date is the server's local current time.
            creditReversal.CreditDetails.CreditDate = DateTime.Now;

            long? officeId = parentInvoice.OfficeId;
            Numbering creditNumbering = new Numbering();

            // A null or zero office id uses the organisation's default "Credit" numbering rule.
            // Otherwise the office-specific rule is used.
            if (officeId == null || officeId == 0)
            {
                creditNumbering = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Credit");
            }
            else
            {

                creditNumbering = _unitOfWork.Numberings.GetOfficeNumberingRule(organisationId, (long)officeId, "Credit");
            }

            // Throws when no credit numbering rule exists.
            if (creditNumbering == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            creditReversal.CreditDetails.NumberingId = creditNumbering.Id;

            // Reverse the amounts in the Totals section:
            creditReversal.Totals.TotalExTax = -1 * credit.TotalExTax;
            // The credit's totals are negated. For example, a credit with TotalIncTax -110 gives a
            // reversal of +110, which is then added to OwingTotalIncTax.
            creditReversal.Totals.TotalTax = -1 * credit.TotalTax;
            creditReversal.Totals.TotalIncTax = -1 * credit.TotalIncTax;
            // return the credit back to it's original credit amount:
            creditReversal.Totals.InvoiceTotalIncTax = credit.ParentInvoice.TotalIncTax;
            // add the credit amount to the amount owing
            creditReversal.Totals.OwingTotalIncTax += creditReversal.Totals.TotalIncTax;

            // Reverse the amounts in the Stages section too:
            for (int it = parentInvoice.InvoiceStages.Count() - 1; it >= 0; it--)
            {
                // Parent stages are walked by index from last to first. Only stages present in
                // both the credit and the reversal model are filled.
                InvoiceStage origStage = parentInvoice.InvoiceStages.ToArray()[it];
                InvoiceStage creditCStage = credit.InvoiceStages
                    .Where(eachCreditStage => eachCreditStage.StageId == origStage.StageId)
                    .FirstOrDefault();

                InvoiceDisplayStage reversalStage = creditReversal.Stages
                    .Where(eachReversalStage => eachReversalStage.StageId == origStage.StageId)
                    .FirstOrDefault();

                if (reversalStage != null && creditCStage != null)
                {
                    // The reversal stage takes its credit and amount values from the credit
                    // stage's Credits values, and its totals from the parent's stage.
                    reversalStage.CreditExTax = creditCStage.CreditsExTax;
                    reversalStage.CreditTax = creditCStage.CreditsTax;
                    reversalStage.CreditIncTax = creditCStage.CreditsIncTax;

                    reversalStage.AmountExTax = creditCStage.CreditsExTax;
                    reversalStage.AmountTax = creditCStage.CreditsTax;
                    reversalStage.AmountIncTax = creditCStage.CreditsIncTax;

                    reversalStage.TotalExTax = origStage.TotalExTax;
                    reversalStage.TotalTax = origStage.TotalTax;
                    reversalStage.TotalIncTax = origStage.TotalIncTax;

                    reversalStage.OriginalStageId = origStage.Id;
                }
            }

            var currency = GetInvoiceCurrency(credit);
            // When a foreign currency is in use, the totals are converted, and each totals line is
            // copied with TotalIncTax converted from base to foreign at the credit's exchange
            // rate.
            if (currency.IsForeignCurrencyInUse)
            {
                creditReversal.InvoiceCurrency = currency;
                creditReversal.ForeignCurrencyTotals = CalculateForeignCurrencyTotals(currency, creditReversal.Totals);
                creditReversal.Totals.Lines.ForEach(x =>
                {
                    creditReversal.ForeignCurrencyTotals.Lines.Add(new InvoiceTotals.InvoiceTotalLine
                    {
                        Date = x.Date,
                        Id = x.Id,
                        InvoiceNumber = x.InvoiceNumber,
                        InvoiceType = x.InvoiceType,
                        IsFinalised = x.IsFinalised,
                        PaymentNumber = x.PaymentNumber,
                        ReverseType = x.ReverseType,
                        TotalIncTax = Bralario.Infrastructure.Utilities.ForeignCurrencyConverter.BaseToForeign(x.TotalIncTax,currency.ExchangeRate)
                    });
                });
            }


            return creditReversal;
        }
        #endregion
    }
}
