// Conversion request/result entities of the document converter stand-in (see Concrete/AsposeProxy.cs).
using System.Collections.Generic;

namespace Bralario.Data.Aspose.Entities
{
    public enum DocumentFormatType
    {
        PDF,
        PNG,
        HTML
    }

    /// <summary>
    /// One requested output format and, after conversion, its bytes.
    /// </summary>
    public class DocumentOutput
    {
        public DocumentFormatType Format { get; set; }
        public byte[] Output { get; set; }
    }

    /// <summary>
    /// A source document (bytes and format, e.g. "docx") and the outputs to make from it.
    /// </summary>
    public class Document
    {
        public Document()
        {
            Outputs = new List<DocumentOutput>();
        }

        public byte[] Source { get; set; }
        public string InputFormat { get; set; }
        public List<DocumentOutput> Outputs { get; set; }
    }
}
