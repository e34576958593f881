// Stand-in for the document converter that 003's DocumentConvertProcessorService and
// ReportsService call (Aspose is not used here): see Concrete/AsposeProxy.cs.
using Bralario.Data.Aspose.Entities;

namespace Bralario.Data.Aspose.Abstract
{
    /// <summary>
    /// Converts office documents into PDF, HTML and PNG outputs.
    /// </summary>
    public interface IAsposeProxy
    {
        byte[] CreatePDF(byte[] source);
        byte[] CreatePDFFromExcel(byte[] workbook);
        byte[] CreateHTML(byte[] source);
        /// <summary>
        /// Fills the Output of each requested output format from the document's Source.
        /// </summary>
        Document ConvertDocument(Document document);
    }
}
