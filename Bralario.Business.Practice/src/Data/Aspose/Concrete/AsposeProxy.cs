// Stand-in for the Aspose document converter (Aspose is not used in this build). It renders no
// layout: a PDF is one blank A4 page, a PNG is a blank page image, and HTML holds the text of a
// .docx source paragraph by paragraph. Enough for previews, thumbnails and downloads to run.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Bralario.Data.Aspose.Abstract;
using Bralario.Data.Aspose.Entities;

namespace Bralario.Data.Aspose.Concrete
{
    public class AsposeProxy : IAsposeProxy
    {
        public byte[] CreatePDF(byte[] source)
        {
            return BlankPdf();
        }

        public byte[] CreatePDFFromExcel(byte[] workbook)
        {
            return BlankPdf();
        }

        /// <summary>
        /// The text of each paragraph of a .docx source becomes a paragraph of the page; any other
        /// source gives an empty page.
        /// </summary>
        public byte[] CreateHTML(byte[] source)
        {
            var html = new StringBuilder("<html><body>");
            foreach (var paragraph in DocxParagraphs(source))
            {
                html.Append("<p>").Append(WebUtility.HtmlEncode(paragraph)).Append("</p>");
            }
            html.Append("</body></html>");
            return Encoding.UTF8.GetBytes(html.ToString());
        }

        public Document ConvertDocument(Document document)
        {
            foreach (var output in document.Outputs)
            {
                switch (output.Format)
                {
                    case DocumentFormatType.PDF:
                        output.Output = CreatePDF(document.Source);
                        break;
                    case DocumentFormatType.PNG:
                        output.Output = BlankPng();
                        break;
                    case DocumentFormatType.HTML:
                        output.Output = CreateHTML(document.Source);
                        break;
                }
            }
            return document;
        }

        private static string[] DocxParagraphs(byte[] source)
        {
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(source ?? new byte[0]), ZipArchiveMode.Read))
                {
                    var entry = zip.GetEntry("word/document.xml");
                    if (entry == null)
                    {
                        return new string[0];
                    }
                    XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                    using (var stream = entry.Open())
                    {
                        return XDocument.Load(stream).Descendants(w + "p")
                            .Select(p => string.Concat(p.Descendants(w + "t").Select(t => t.Value)))
                            .ToArray();
                    }
                }
            }
            catch (InvalidDataException)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// A one-page PDF (A4, 595 x 842 points) with nothing on it.
        /// </summary>
        private static byte[] BlankPdf()
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << >> >>",
                "<< /Length 0 >>\nstream\n\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// A white page-shaped image for thumbnails.
        /// </summary>
        private static byte[] BlankPng()
        {
            using (var bitmap = new Bitmap(210, 297))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
