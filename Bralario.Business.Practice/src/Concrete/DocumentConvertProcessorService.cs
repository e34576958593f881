/*
 * Converts stored documents and word templates through the Aspose proxy and writes the results
 * back to blob storage. The CreatePDF and CreateHTML overloads are direct conversions that return
 * bytes, taken either from a caller's array or from a blob read whole into memory. ConvertDocument
 * and ConvertTemplate take a queue message and build a conversion Document listing the requested
 * PNG and PDF outputs. They run it through the converter and upload each non-empty result under
 * names derived from the message's DocumentName. ConvertTemplate also records the outcome on the
 * template's preview status fields.
 */
using Bralario.Data.Abstract;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using System;
using System.IO;
using Bralario.Data.Aspose.Abstract;
using Bralario.Data.Aspose.Entities;
using w = Bralario.Models;
using Document = Bralario.Data.Aspose.Entities.Document;
using Bralario.Infrastructure;
using Bralario.Data.Concrete.Jobs;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class DocumentConvertProcessorService : IDocumentConvertProcessorService
    {
        private IAsposeProxy _converter;
        private IPracticeBlobContext _blobs;
        private ITemplateMergeService _mergeService;
        private IFilesService _filesService;
        private IDatabaseUnitOfWork _db;

        public DocumentConvertProcessorService(IAsposeProxy converter, IPracticeBlobContext blobs, ITemplateMergeService mergeService, IFilesService filesService, IDatabaseUnitOfWork db)
        {
            _converter = converter;
            _blobs = blobs;
            _mergeService = mergeService;
            _filesService = filesService;
            _db = db;
        }

        /// <summary>
        /// Create PDF from Bytes
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] CreatePDF(byte[] source)
        {
            return _converter.CreatePDF(source);
        }

        /// <summary>
        /// Create PDF from a blob
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="documentName"></param>
        /// <returns></returns>
        public byte[] CreatePDF(string containerName, string documentName)
        {
            // The blob's stream is copied to an array with ToArray, so the whole file is held in
            // memory for the conversion.
            var blobStream = _filesService.GetBlob(containerName, documentName).BlobStream;

            return _converter.CreatePDF(blobStream.ToArray());
        }

        /// <summary>
        /// Create HTML from a blob
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="documentName"></param>
        /// <returns></returns>
        public byte[] CreateHTML(string containerName, string documentName)
        {
            var blobStream = _filesService.GetBlob(containerName, documentName).BlobStream;

            return _converter.CreateHTML(blobStream.ToArray());
        }

        /// <summary>
        /// Create HTML from Bytes
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] CreateHTML(byte[] source)
        {
            return _converter.CreateHTML(source);
        }

        /// <summary>
        /// Convert a regular office doc to PNG and PDF Outputs
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ConvertDocument(DocumentConvertQueueMessage message)
        {
            // Outputs are requested in PNG, then PDF order. With neither flag set, the list is
            // empty and nothing is uploaded, although the source blob is still read and sent to
            // the converter.
            Document conversionDocument = new Document();

            if (message.GeneratePNG)
            {
                conversionDocument.Outputs.Add(new DocumentOutput() { Format = DocumentFormatType.PNG });
            }
            if (message.GeneratePDF)
            {
                conversionDocument.Outputs.Add(new DocumentOutput() { Format = DocumentFormatType.PDF });
            }

            conversionDocument.InputFormat = message.InputFormat;
            conversionDocument.Source = _filesService.GetBlob(message.ContainerName, message.DocumentName).BlobStream.ToArray();

            // The converter's returned Document replaces the local one, and its Outputs carry the
            // generated bytes.
            conversionDocument = _converter.ConvertDocument(conversionDocument);

            // Null or zero-length outputs are skipped without error, so the remaining formats are
            // still uploaded.
            conversionDocument.Outputs
                .Where(o => o.Output != null)
                .ToList()
                .ForEach(o =>
                {
                    if (o.Output.Length > 0)
                    {
                        switch (o.Format)
                        {
                            case DocumentFormatType.PNG:
                                {
                                    // PNG output is stored twice in the message's container. For
                                    // example, a DocumentName of "report.docx" gives "report.png"
                                    // and "thumbnail-report.png".
                                    var fileName = Path.ChangeExtension(message.DocumentName, "png");
                                    // Each upload gets its own MemoryStream over the same bytes,
                                    // so each one reads from position zero.
                                    _filesService.UploadThumbnailStream(message.ContainerName, fileName, new MemoryStream(o.Output));

                                    fileName = "thumbnail-" + Path.ChangeExtension(message.DocumentName, "png");
                                    _filesService.UploadThumbnailStream(message.ContainerName, fileName, new MemoryStream(o.Output));
                                    break;
                                }
                            case DocumentFormatType.PDF:
                                {
                                    // "report.docx" becomes "report.pdf", uploaded with the same
                                    // UploadThumbnailStream call used for the PNG files.
                                    var fileName = Path.ChangeExtension(message.DocumentName, "pdf");
                                    _filesService.UploadThumbnailStream(message.ContainerName, fileName, new MemoryStream(o.Output));
                                    break;
                                }
                        }
                    }
                });

            // Reaching this line means success. Any failure surfaces as an exception from the blob
            // read, the converter or an upload, never as false.
            return true;
        }

        /// <summary>
        /// Convert a Template into Output Formats
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ConvertTemplate(DocumentConvertQueueMessage message)
        {
            // Declared outside the try so the catch block can mark the template as failed when it
            // was loaded.
            WordTemplate template = null;
            try
            {
                // The template record is looked up only when DocumentId is positive.
                if (message.DocumentId > 0)
                {
                    template = _db.WordTemplates.GetById(message.OrganisationId, message.DocumentId);
                }

                Document conversionDocument = new Document();

                if (message.GeneratePNG)
                {
                    conversionDocument.Outputs.Add(new DocumentOutput() { Format = DocumentFormatType.PNG });
                }
                if (message.GeneratePDF)
                {
                    conversionDocument.Outputs.Add(new DocumentOutput() { Format = DocumentFormatType.PDF });
                }

                // With UseSampleData, a merged copy of the template is converted; otherwise the
                // raw layout is converted.
                if (message.UseSampleData)
                {
                    conversionDocument.Source = _mergeService.GetMergedTemplate(message.OrganisationId, 0, message.DocumentId, "");
                }
                else
                {
                    conversionDocument.Source = _mergeService.GetLayout(message.OrganisationId, message.DocumentId);
                }

                conversionDocument = _converter.ConvertDocument(conversionDocument);

                conversionDocument.Outputs
                    .ForEach(o =>
                    {
                        if (o.Output != null && o.Output.Length > 0)
                        {
                            // Only PNG results are uploaded here, into the organisation's
                            // word-template container. They use the same two names as in
                            // ConvertDocument, and each name is passed as both name arguments of
                            // UploadFromBytes.
                            switch (o.Format)
                            {
                                case DocumentFormatType.PNG:
                                    {
                                        var fileName = Path.ChangeExtension(message.DocumentName, "png");
                                        _blobs.WordTemplates(message.OrganisationId).UploadFromBytes(fileName, fileName, o.Output);

                                        fileName = "thumbnail-" + Path.ChangeExtension(message.DocumentName, "png");
                                        _blobs.WordTemplates(message.OrganisationId).UploadFromBytes(fileName, fileName, o.Output);
                                        break;
                                    }
                            }
                        }
                    });

                // Success is recorded by setting the status to "GENERATED" and storing the
                // message's DocumentName as the generated version, both saved in one call.
                template.PreviewGenerationStatus = "GENERATED";
                template.PreviewGeneratedVersion = message.DocumentName;

                _db.SaveChanges();

                return true;
            }
            catch (Exception ex)
            {
                // The whole message is logged as JSON with the error text before the exception
                // itself is logged.
                TraceLogger.LogError(string.Format("Error converting template => [{0}] [{1}]", message.ToJson(), ex.Message));
                TraceLogger.LogException(ex);

                // The ERROR status, message and stack trace are saved only when the template was
                // loaded. The exception is then rethrown so the caller sees the failure.
                if (template != null)
                {
                    template.PreviewGenerationStatus = "ERROR";
                    template.PreviewGenerationError = string.Format("[{0}][{1}]", ex.Message, ex.StackTrace);
                    _db.SaveChanges();
                }

                throw ex;
            }
        }
    }
}
