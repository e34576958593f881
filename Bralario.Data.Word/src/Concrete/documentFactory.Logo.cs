/*
 * Places a report logo at a bookmark of a Word document using the Open XML SDK. ReplaceLogo finds
 * the part that owns the bookmark and stores the logo bytes as a new image part of that part. It
 * then either points an existing picture's blip at that image or builds a new inline drawing sized
 * from the image's pixels. imageContentType picks the image part's content type from the first
 * bytes, and emusPerPixel turns pixel sizes into drawing units.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = global::DocumentFormat.OpenXml.Drawing;
using DW = global::DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = global::DocumentFormat.OpenXml.Drawing.Pictures;

namespace Bralario.Data.Word.Concrete
{
    internal partial class documentFactory
    {
        // English metric units per pixel at 96 dpi.
        private const long emusPerPixel = 9525;

        /// <summary>
        /// Puts ReportLogo at a "Report_Logo" bookmark. A picture already inside the bookmark
        /// shows the logo instead, at the template's size; otherwise the logo is inserted after
        /// the bookmark start at its own size. Without a logo the bookmark is left as it is.
        /// </summary>
        private void ReplaceLogo(BookmarkStart bookmark, WordprocessingDocument _document)
        {
            // A null or empty logo adds nothing, so a picture in the template keeps its own image.
            if (ReportLogo == null || ReportLogo.Length == 0)
            {
                return;
            }

            // The picture goes into the part (body, header or footer) that holds the bookmark.
            OpenXmlPartRootElement root = bookmark.Ancestors<OpenXmlPartRootElement>().FirstOrDefault();
            // A relationship id is only valid in the part that holds it, so the image is added to
            // the part whose root contains the bookmark. A bookmark in any other part, such as
            // footnotes, leaves the document unchanged.
            OpenXmlPart part = new OpenXmlPart[] { _document.MainDocumentPart }
                .Concat(_document.MainDocumentPart.HeaderParts)
                .Concat(_document.MainDocumentPart.FooterParts)
                .FirstOrDefault(p => p.RootElement == root);
            if (part == null)
            {
                return;
            }

            byte[] logo = ReportLogo.ToArray();
            // The image part is added to this same part first, so that GetIdOfPart below returns
            // the relationship id the blip will refer to.
            ImagePart imagePart = part.AddNewPart<ImagePart>(imageContentType(logo), null);
            using (var stream = new MemoryStream(logo))
            {
                imagePart.FeedData(stream);
            }
            string relationshipId = part.GetIdOfPart(imagePart);

            A.Blip blip = null;
            // Scans only the siblings that follow the bookmark start, stopping at the first
            // picture found or at this bookmark's end. A picture in another paragraph is not seen.
            for (OpenXmlElement node = bookmark.NextSibling(); node != null && blip == null && !node.IsEndBookmark(bookmark); node = node.NextSibling())
            {
                blip = node.GetFirstDescendant<A.Blip>();
            }
            if (blip != null)
            {
                // The template's drawing keeps its own extent, so the logo is stretched to the
                // placeholder's size.
                blip.Embed = relationshipId;
                return;
            }

            long cx;
            long cy;
            using (var stream = new MemoryStream(logo))
            using (var image = System.Drawing.Image.FromStream(stream))
            {
                // For example, a 200 by 80 pixel logo gives 1,905,000 by 762,000 units. The same
                // values fill both Extent and the picture's Extents below, so layout and shape
                // sizes agree.
                cx = image.Width * emusPerPixel;
                cy = image.Height * emusPerPixel;
            }

            // The next drawing id is the largest existing DocProperties id plus one, with missing
            // ids counted as 0. Ids 1 and 4 give 5, and a part with no drawings gives 1.
            uint drawingId = part.RootElement.Descendants<DW.DocProperties>().Select(p => p.Id != null ? p.Id.Value : 0U).DefaultIfEmpty(0U).Max() + 1;

            Drawing drawing = new Drawing(
                new DW.Inline(
                    new DW.Extent() { Cx = cx, Cy = cy },
                    new DW.EffectExtent() { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                    new DW.DocProperties() { Id = drawingId, Name = "Report Logo" },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks() { NoChangeAspect = true }),
                    new A.Graphic(
                        new A.GraphicData(
                            new PIC.Picture(
                                new PIC.NonVisualPictureProperties(
                                    new PIC.NonVisualDrawingProperties() { Id = 0U, Name = "Report Logo" },
                                    new PIC.NonVisualPictureDrawingProperties()),
                                new PIC.BlipFill(
                                    new A.Blip() { Embed = relationshipId },
                                    new A.Stretch(new A.FillRectangle())),
                                new PIC.ShapeProperties(
                                    new A.Transform2D(
                                        new A.Offset() { X = 0L, Y = 0L },
                                        new A.Extents() { Cx = cx, Cy = cy }),
                                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }))
                        ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })
                ) { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U });

            // A bookmark outside a paragraph gets a paragraph of its own for the picture.
            if (bookmark.Parent is Paragraph)
            {
                // A run is only valid inside a paragraph, so here the drawing goes straight after
                // the bookmark start within its own paragraph.
                bookmark.Parent.InsertAfter(new Run(drawing), bookmark);
            }
            else
            {
                bookmark.Parent.InsertAfter(new Paragraph(new Run(drawing)), bookmark);
            }
        }

        /// <summary>
        /// Content type from the image's leading bytes; PNG when unrecognised.
        /// </summary>
        private static string imageContentType(byte[] image)
        {
            // Each test needs more bytes than it reads, so a two-byte buffer never matches the
            // first or third test and is reported as PNG.
            if (image.Length > 2 && image[0] == 0xFF && image[1] == 0xD8)
            {
                return "image/jpeg";
            }
            if (image.Length > 3 && image[0] == 'G' && image[1] == 'I' && image[2] == 'F')
            {
                return "image/gif";
            }
            if (image.Length > 2 && image[0] == 'B' && image[1] == 'M')
            {
                return "image/bmp";
            }
            return "image/png";
        }
    }
}
