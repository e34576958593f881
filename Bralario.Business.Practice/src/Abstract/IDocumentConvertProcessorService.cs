/*
 * Declares conversion of documents and templates from a queue message, and PDF or HTML rendering
 * either from raw bytes or from a named document in a named container.
 */
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Abstract
{
    public interface IDocumentConvertProcessorService
    {
        bool ConvertTemplate(DocumentConvertQueueMessage message);
        bool ConvertDocument(DocumentConvertQueueMessage message);
        byte[] CreatePDF(byte[] source);
        byte[] CreatePDF(string containerName, string documentName);
        byte[] CreateHTML(string containerName, string documentName);   
        byte[] CreateHTML(byte[] source);
    }
}
