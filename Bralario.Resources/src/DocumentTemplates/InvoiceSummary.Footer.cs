/*
 * Builds the whole XML tree for one Word footer part and installs it as that part's root element.
 * Each element is created first and then attached to its parent with Append, bottom-up. The
 * finished Footer is assigned to the part passed in only on the last line, so nothing touches the
 * part while the tree is being built. The footer's single paragraph holds a page-anchored text box
 * with the organisation name and ABN inside named bookmarks, followed by a "Page N of M" line made
 * of PAGE and NUMPAGES fields. The text box is written twice, once as a DrawingML shape and once
 * as a VML fallback, and the two copies must be edited together.
 */
using DocumentFormat.OpenXml;

namespace Bralario.Resources.DocumentTemplates
{
    public partial class InvoiceSummary
    {
        // Generates content of footerPart3.
        private void GenerateFooterPart3Content(DocumentFormat.OpenXml.Packaging.FooterPart footerPart3)
        {
            // Ignorable lists namespace prefixes that a reader may skip if it does not understand
            // them. Every prefix named there must also be declared on this element, and the
            // declarations below cover w14, w15, w16se and wp14. If a declaration is removed while
            // its prefix stays in Ignorable, the serialised markup refers to an undeclared prefix.
            DocumentFormat.OpenXml.Wordprocessing.Footer footer1 = new DocumentFormat.OpenXml.Wordprocessing.Footer() { MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes() { Ignorable = "w14 w15 w16se wp14" } };
            // These declarations become xmlns attributes on the footer root. Descendant elements
            // in the same namespaces then serialise with these prefixes instead of redeclaring the
            // namespace on each element. The "a" and "a14" prefixes are not declared here, which
            // is why several drawing elements further down declare them locally.
            footer1.AddNamespaceDeclaration("wpc", "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas");
            footer1.AddNamespaceDeclaration("cx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
            footer1.AddNamespaceDeclaration("cx1", "http://schemas.microsoft.com/office/drawing/2015/9/8/chartex");
            footer1.AddNamespaceDeclaration("cx2", "http://schemas.microsoft.com/office/drawing/2015/10/21/chartex");
            footer1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            footer1.AddNamespaceDeclaration("o", "urn:schemas-microsoft-com:office:office");
            footer1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            footer1.AddNamespaceDeclaration("m", "http://schemas.openxmlformats.org/officeDocument/2006/math");
            footer1.AddNamespaceDeclaration("v", "urn:schemas-microsoft-com:vml");
            footer1.AddNamespaceDeclaration("wp14", "http://schemas.microsoft.com/office/word/2010/wordprocessingDrawing");
            footer1.AddNamespaceDeclaration("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            footer1.AddNamespaceDeclaration("w10", "urn:schemas-microsoft-com:office:word");
            // The main WordprocessingML namespace. The Footer, Paragraph, Run, Text, bookmark and
            // field elements built below all serialise under this "w" prefix.
            footer1.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            footer1.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            footer1.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            footer1.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            footer1.AddNamespaceDeclaration("wpg", "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup");
            footer1.AddNamespaceDeclaration("wpi", "http://schemas.microsoft.com/office/word/2010/wordprocessingInk");
            footer1.AddNamespaceDeclaration("wne", "http://schemas.microsoft.com/office/word/2006/wordml");
            // The "wps" prefix declared here is the name that the AlternateContentChoice Requires
            // attribute refers to further down. Its URI is the same one used in GraphicData.Uri,
            // so renaming or removing it would break that choice.
            footer1.AddNamespaceDeclaration("wps", "http://schemas.microsoft.com/office/word/2010/wordprocessingShape");

            // This is the footer's only paragraph. It holds the anchored text box and the
            // page-number text. The Rsid attributes are revision-session identifiers and have no
            // effect on layout.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph5 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "005B796C", RsidParagraphAddition = "00480C2B", RsidParagraphProperties = "005B796C", RsidRunAdditionDefault = "00480C2B" };

            // The paragraph properties must be the first child of the paragraph. The Append calls
            // at the end keep that order: properties first, then runs.
            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties5 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            // The style is looked up by its id in the document's styles part. This method does not
            // create that style, so the id only takes effect if a style with id "Footer" exists
            // there.
            DocumentFormat.OpenXml.Wordprocessing.ParagraphStyleId paragraphStyleId5 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphStyleId() { Val = "Footer" };

            // Tab stops for the footer paragraph. Positions are in twentieths of a point.
            DocumentFormat.OpenXml.Wordprocessing.Tabs tabs2 = new DocumentFormat.OpenXml.Wordprocessing.Tabs();
            // The Clear stops at 4513 (225.65 pt) and 9026 (451.3 pt) add no tab positions. They
            // remove stops at those positions that the paragraph would otherwise inherit from its
            // style.
            DocumentFormat.OpenXml.Wordprocessing.TabStop tabStop5 = new DocumentFormat.OpenXml.Wordprocessing.TabStop() { Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Clear, Position = 4513 };
            DocumentFormat.OpenXml.Wordprocessing.TabStop tabStop6 = new DocumentFormat.OpenXml.Wordprocessing.TabStop() { Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Clear, Position = 9026 };
            // The two Left stops at 2730 (136.5 pt) and 3930 (196.5 pt) are what the two tab
            // characters at the end of the paragraph advance to. For example, if the "Page 1 of 1"
            // text ends before 136.5 pt, the first tab lands at 2730 and the second at 3930.
            DocumentFormat.OpenXml.Wordprocessing.TabStop tabStop7 = new DocumentFormat.OpenXml.Wordprocessing.TabStop() { Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Left, Position = 2730 };
            DocumentFormat.OpenXml.Wordprocessing.TabStop tabStop8 = new DocumentFormat.OpenXml.Wordprocessing.TabStop() { Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Left, Position = 3930 };

            // The Clear entries and the Left entries go into the same Tabs container. Each TabStop
            // instance is attached only once, because an OpenXML element can have just one parent.
            tabs2.Append(tabStop5);
            tabs2.Append(tabStop6);
            tabs2.Append(tabStop7);
            tabs2.Append(tabStop8);

            // Paragraph-mark run properties format only the paragraph mark itself. They do not
            // format the runs, which is why every run below carries its own RunProperties with the
            // same font and size.
            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties5 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts20 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            // Font sizes are in half-points, so "14" gives 7 pt. FontSize covers ordinary text and
            // FontSizeComplexScript covers complex-script text, so both are set to keep the
            // paragraph mark uniform.
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize26 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript26 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };
            // Only the East Asian language is set, to en-AU. The Latin and complex-script
            // languages are left to the style or document defaults.
            DocumentFormat.OpenXml.Wordprocessing.Languages languages13 = new DocumentFormat.OpenXml.Wordprocessing.Languages() { EastAsia = "en-AU" };

            paragraphMarkRunProperties5.Append(runFonts20);
            paragraphMarkRunProperties5.Append(fontSize26);
            paragraphMarkRunProperties5.Append(fontSizeComplexScript26);
            paragraphMarkRunProperties5.Append(languages13);

            // The order pStyle, tabs, then rPr follows the schema sequence for paragraph
            // properties. Append does not reorder children, so moving these lines changes the
            // serialised order.
            paragraphProperties5.Append(paragraphStyleId5);
            paragraphProperties5.Append(tabs2);
            paragraphProperties5.Append(paragraphMarkRunProperties5);

            // This run contains no text. After its properties, its only content is the
            // AlternateContent appended near the end. It adds the floating text box to the
            // paragraph and adds nothing to the visible "Page N of M" line.
            DocumentFormat.OpenXml.Wordprocessing.Run run32 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            // NoProof excludes the anchor run from spelling and grammar checking. This run has no
            // FontSize, so its size comes from the style or document defaults.
            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties31 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts21 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.NoProof noProof18 = new DocumentFormat.OpenXml.Wordprocessing.NoProof();
            DocumentFormat.OpenXml.Wordprocessing.Languages languages14 = new DocumentFormat.OpenXml.Wordprocessing.Languages() { EastAsia = "en-AU" };

            runProperties31.Append(runFonts21);
            runProperties31.Append(noProof18);
            runProperties31.Append(languages14);

            // A reader that understands the namespace named in the Choice's Requires attribute
            // uses the Choice content. Any other reader uses the Fallback content. The Choice is
            // appended before the Fallback, as the markup-compatibility rules require.
            DocumentFormat.OpenXml.AlternateContent alternateContent3 = new DocumentFormat.OpenXml.AlternateContent();

            // Requires takes a prefix, not a URI. It resolves through the "wps" declaration on the
            // footer root.
            DocumentFormat.OpenXml.AlternateContentChoice alternateContentChoice3 = new DocumentFormat.OpenXml.AlternateContentChoice() { Requires = "wps" };

            DocumentFormat.OpenXml.Wordprocessing.Drawing drawing3 = new DocumentFormat.OpenXml.Wordprocessing.Drawing();

            // Anchor makes the drawing float instead of sitting in the text line. The left and
            // right wrap distances of 114300 EMU are 9 pt (114300 / 12700), the same as
            // mso-wrap-distance-left and -right in the VML style. RelativeHeight 251662336 is the
            // z-order and equals the z-index in the VML style. BehindDoc false places the box in
            // front of the text.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor anchor3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor() { DistanceFromTop = (UInt32Value)0U, DistanceFromBottom = (UInt32Value)0U, DistanceFromLeft = (UInt32Value)114300U, DistanceFromRight = (UInt32Value)114300U, SimplePos = false, RelativeHeight = (UInt32Value)251662336U, BehindDoc = false, Locked = false, LayoutInCell = true, AllowOverlap = true };
            // The schema requires SimplePosition as the first child of an anchor. Because
            // SimplePos is false, its zero coordinates are not used for placement.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.SimplePosition simplePosition1 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.SimplePosition() { X = 0L, Y = 0L };

            // The horizontal offset is measured from the page edge in EMU. 5229225 / 12700 =
            // 411.75 pt, which matches margin-left:411.75pt in the VML style.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition horizontalPosition1 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition() { RelativeFrom = DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.Page };
            DocumentFormat.OpenXml.Drawing.Wordprocessing.PositionOffset positionOffset21 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.PositionOffset();
            positionOffset21.Text = "5229225";

            horizontalPosition1.Append(positionOffset21);

            // The vertical offset is also measured from the page. 10288270 / 12700 = 810.1 pt,
            // which matches margin-top:810.1pt in the VML style. Because both offsets are
            // page-relative, the box position does not depend on where this footer paragraph
            // falls.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalPosition verticalPosition1 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalPosition() { RelativeFrom = DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.Page };
            DocumentFormat.OpenXml.Drawing.Wordprocessing.PositionOffset positionOffset22 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.PositionOffset();
            positionOffset22.Text = "10288270";

            verticalPosition1.Append(positionOffset22);
            // The box size in EMU is 1732280 / 12700 = 136.4 pt wide and 207645 / 12700 = 16.35 pt
            // high. The same numbers appear in the shape's Extents and, as points, in the VML
            // width and height. All three places must change together.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent extent3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent() { Cx = 1732280L, Cy = 207645L };
            // EffectExtent reserves extra space around the box for drawing effects. Here that is
            // 1270 EMU (0.1 pt) on the right and 1905 EMU (0.15 pt) at the bottom.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent effectExtent3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.EffectExtent() { LeftEdge = 0L, TopEdge = 0L, RightEdge = 1270L, BottomEdge = 1905L };
            // WrapNone means body text does not flow around the box. The box simply overlaps the
            // page at its fixed position.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone wrapNone3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.WrapNone();
            // Word expects each drawing object's Id to be unique within the document. The Name
            // "Text Box 6" is the same string used as the Id of the VML fallback shape.
            DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties docProperties3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties() { Id = (UInt32Value)6U, Name = "Text Box 6" };

            DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties nonVisualGraphicFrameDrawingProperties3 = new DocumentFormat.OpenXml.Drawing.Wordprocessing.NonVisualGraphicFrameDrawingProperties();

            // The frame locks are empty. The "a" prefix is declared on this element because the
            // footer root does not declare the DrawingML main namespace.
            DocumentFormat.OpenXml.Drawing.GraphicFrameLocks graphicFrameLocks3 = new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks();
            graphicFrameLocks3.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");

            nonVisualGraphicFrameDrawingProperties3.Append(graphicFrameLocks3);
            // The Graphic needs its own "a" declaration for the same reason: the root does not
            // declare that prefix.
            DocumentFormat.OpenXml.Drawing.Graphic graphic3 = new DocumentFormat.OpenXml.Drawing.Graphic();
            graphic3.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // GraphicData.Uri tells the reader what kind of payload the element holds. It must
            // equal the namespace of its child, and it does: it is the same URI bound to "wps" on
            // the root.
            DocumentFormat.OpenXml.Drawing.GraphicData graphicData3 = new DocumentFormat.OpenXml.Drawing.GraphicData() { Uri = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape" };

            // The children of the shape are appended in schema order further down: non-visual
            // properties, shape properties, text box content, then body properties.
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape wordprocessingShape3 = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.WordprocessingShape();

            // TextBox = true marks the shape as a text box. This is what makes the TextBoxInfo2
            // child with paragraph content valid for it.
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.NonVisualDrawingShapeProperties nonVisualDrawingShapeProperties3 = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.NonVisualDrawingShapeProperties() { TextBox = true };

            // This lock stops arrowheads from being changed on the shape.
            DocumentFormat.OpenXml.Drawing.ShapeLocks shapeLocks3 = new DocumentFormat.OpenXml.Drawing.ShapeLocks() { NoChangeArrowheads = true };

            nonVisualDrawingShapeProperties3.Append(shapeLocks3);

            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties shapeProperties3 = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.ShapeProperties() { BlackWhiteMode = DocumentFormat.OpenXml.Drawing.BlackWhiteModeValues.Auto };

            // The offset inside the frame is 0,0 because the anchor's page-relative offsets
            // already place the shape. The Extents repeat the anchor's 1732280 x 207645 EMU.
            DocumentFormat.OpenXml.Drawing.Transform2D transform2D3 = new DocumentFormat.OpenXml.Drawing.Transform2D();
            DocumentFormat.OpenXml.Drawing.Offset offset3 = new DocumentFormat.OpenXml.Drawing.Offset() { X = 0L, Y = 0L };
            DocumentFormat.OpenXml.Drawing.Extents extents3 = new DocumentFormat.OpenXml.Drawing.Extents() { Cx = 1732280L, Cy = 207645L };

            transform2D3.Append(offset3);
            transform2D3.Append(extents3);
            // The preset rectangle geometry comes with an empty adjust-value list, because the
            // plain rectangle takes no adjustment values.
            DocumentFormat.OpenXml.Drawing.PresetGeometry presetGeometry3 = new DocumentFormat.OpenXml.Drawing.PresetGeometry() { Preset = DocumentFormat.OpenXml.Drawing.ShapeTypeValues.Rectangle };
            DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValueList3 = new DocumentFormat.OpenXml.Drawing.AdjustValueList();

            presetGeometry3.Append(adjustValueList3);
            // With NoFill for the body here and NoFill for the outline below, the box is
            // transparent and has no border. In the VML fallback, Filled = false and Stroked =
            // false do the same job.
            DocumentFormat.OpenXml.Drawing.NoFill noFill3 = new DocumentFormat.OpenXml.Drawing.NoFill();

            DocumentFormat.OpenXml.Drawing.Outline outline2 = new DocumentFormat.OpenXml.Drawing.Outline();
            DocumentFormat.OpenXml.Drawing.NoFill noFill4 = new DocumentFormat.OpenXml.Drawing.NoFill();

            outline2.Append(noFill4);

            // This extension list stores a white fill and a black line as hidden properties. The
            // visible fill and outline are both NoFill, so these stored values are not drawn. Each
            // extension's Uri identifies the kind of child it holds and must stay paired with that
            // child.
            DocumentFormat.OpenXml.Drawing.ShapePropertiesExtensionList shapePropertiesExtensionList2 = new DocumentFormat.OpenXml.Drawing.ShapePropertiesExtensionList();

            DocumentFormat.OpenXml.Drawing.ShapePropertiesExtension shapePropertiesExtension3 = new DocumentFormat.OpenXml.Drawing.ShapePropertiesExtension() { Uri = "{909E8E84-426E-40DD-AFC4-6F175D3DCCD1}" };

            DocumentFormat.OpenXml.Office2010.Drawing.HiddenFillProperties hiddenFillProperties3 = new DocumentFormat.OpenXml.Office2010.Drawing.HiddenFillProperties();
            // "a14" is declared locally because the footer root does not declare it.
            hiddenFillProperties3.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main");

            DocumentFormat.OpenXml.Drawing.SolidFill solidFill6 = new DocumentFormat.OpenXml.Drawing.SolidFill();
            DocumentFormat.OpenXml.Drawing.RgbColorModelHex rgbColorModelHex3 = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "FFFFFF" };

            solidFill6.Append(rgbColorModelHex3);

            hiddenFillProperties3.Append(solidFill6);

            shapePropertiesExtension3.Append(hiddenFillProperties3);

            DocumentFormat.OpenXml.Drawing.ShapePropertiesExtension shapePropertiesExtension4 = new DocumentFormat.OpenXml.Drawing.ShapePropertiesExtension() { Uri = "{91240B29-F687-4F45-9708-019B960494DF}" };

            // The hidden line width is 9525 EMU, which is 0.75 pt (9525 / 12700).
            DocumentFormat.OpenXml.Office2010.Drawing.HiddenLineProperties hiddenLineProperties3 = new DocumentFormat.OpenXml.Office2010.Drawing.HiddenLineProperties() { Width = 9525 };
            hiddenLineProperties3.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main");

            DocumentFormat.OpenXml.Drawing.SolidFill solidFill7 = new DocumentFormat.OpenXml.Drawing.SolidFill();
            DocumentFormat.OpenXml.Drawing.RgbColorModelHex rgbColorModelHex4 = new DocumentFormat.OpenXml.Drawing.RgbColorModelHex() { Val = "000000" };

            solidFill7.Append(rgbColorModelHex4);
            // The miter limit is given in thousandths of a percent, so 800000 means 800%. The head
            // and tail ends are empty, so line ends use their defaults.
            DocumentFormat.OpenXml.Drawing.Miter miter3 = new DocumentFormat.OpenXml.Drawing.Miter() { Limit = 800000 };
            DocumentFormat.OpenXml.Drawing.HeadEnd headEnd3 = new DocumentFormat.OpenXml.Drawing.HeadEnd();
            DocumentFormat.OpenXml.Drawing.TailEnd tailEnd3 = new DocumentFormat.OpenXml.Drawing.TailEnd();

            // The hidden line's children follow the schema order for line properties: fill, then
            // join, then head end, then tail end.
            hiddenLineProperties3.Append(solidFill7);
            hiddenLineProperties3.Append(miter3);
            hiddenLineProperties3.Append(headEnd3);
            hiddenLineProperties3.Append(tailEnd3);

            shapePropertiesExtension4.Append(hiddenLineProperties3);

            shapePropertiesExtensionList2.Append(shapePropertiesExtension3);
            shapePropertiesExtensionList2.Append(shapePropertiesExtension4);

            // The shape-properties children are appended in schema order: transform, geometry,
            // fill, line, then extension list.
            shapeProperties3.Append(transform2D3);
            shapeProperties3.Append(presetGeometry3);
            shapeProperties3.Append(noFill3);
            shapeProperties3.Append(outline2);
            shapeProperties3.Append(shapePropertiesExtensionList2);

            // The DrawingML text box wraps ordinary WordprocessingML paragraphs. It holds three
            // paragraphs: the name, the ABN, and an empty line.
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2 textBoxInfo23 = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBoxInfo2();

            DocumentFormat.OpenXml.Wordprocessing.TextBoxContent textBoxContent3 = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();

            // The first text-box paragraph. It is right-aligned and shows the organisation-name
            // placeholder.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph6 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "00E573A5", RsidParagraphAddition = "00E573A5", RsidParagraphProperties = "00E573A5", RsidRunAdditionDefault = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties6 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            DocumentFormat.OpenXml.Wordprocessing.Justification justification6 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            // As in the footer paragraph, the paragraph mark gets its own 7 pt Arial, separate
            // from the run that holds the text.
            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties6 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts22 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize27 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript27 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties6.Append(runFonts22);
            paragraphMarkRunProperties6.Append(fontSize27);
            paragraphMarkRunProperties6.Append(fontSizeComplexScript27);

            paragraphProperties6.Append(justification6);
            paragraphProperties6.Append(paragraphMarkRunProperties6);
            // The bookmark is named Organisation_Name. Its start and end are tied together by the
            // Id "21", not by the name. The VML copy below reuses the same name with Id "23", so
            // each start in the footer pairs with exactly one end even though both copies are
            // written.
            DocumentFormat.OpenXml.Wordprocessing.BookmarkStart bookmarkStart11 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart() { Name = "Organisation_Name", Id = "21" };

            DocumentFormat.OpenXml.Wordprocessing.Run run33 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties32 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts23 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize28 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript28 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties32.Append(runFonts23);
            runProperties32.Append(fontSize28);
            runProperties32.Append(fontSizeComplexScript28);
            // This is the literal placeholder text written into the document. It has no leading or
            // trailing spaces, so it needs no Preserve setting.
            DocumentFormat.OpenXml.Wordprocessing.Text text21 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text21.Text = "[Name]";

            run33.Append(runProperties32);
            run33.Append(text21);
            DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd11 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd() { Id = "21" };

            // The order is properties, bookmark start, run, bookmark end. This way the
            // Organisation_Name bookmark spans exactly the "[Name]" run and nothing else.
            paragraph6.Append(paragraphProperties6);
            paragraph6.Append(bookmarkStart11);
            paragraph6.Append(run33);
            paragraph6.Append(bookmarkEnd11);

            // The second text-box paragraph. It shows a fixed "ABN: " label followed by the
            // bookmarked ABN placeholder.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph7 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "00E573A5", RsidParagraphAddition = "00E573A5", RsidParagraphProperties = "00E573A5", RsidRunAdditionDefault = "00541D98" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties7 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            DocumentFormat.OpenXml.Wordprocessing.Justification justification7 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties7 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts24 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize29 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript29 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties7.Append(runFonts24);
            paragraphMarkRunProperties7.Append(fontSize29);
            paragraphMarkRunProperties7.Append(fontSizeComplexScript29);

            paragraphProperties7.Append(justification7);
            paragraphProperties7.Append(paragraphMarkRunProperties7);

            DocumentFormat.OpenXml.Wordprocessing.Run run34 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties33 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts25 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize30 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript30 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties33.Append(runFonts25);
            runProperties33.Append(fontSize30);
            runProperties33.Append(fontSizeComplexScript30);
            // Preserve keeps the trailing space in "ABN: ". Without it, the space could be dropped
            // as insignificant XML whitespace, and the line would read "ABN:[ABN]".
            DocumentFormat.OpenXml.Wordprocessing.Text text22 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            text22.Text = "ABN: ";

            run34.Append(runProperties33);
            run34.Append(text22);

            // The bookmark starts after the label run, so Organisation_ABN covers only the "[ABN]"
            // value and not the "ABN: " text in front of it.
            DocumentFormat.OpenXml.Wordprocessing.BookmarkStart bookmarkStart12 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart() { Name = "Organisation_ABN", Id = "22" };

            DocumentFormat.OpenXml.Wordprocessing.Run run35 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5", RsidRunAddition = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties34 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts26 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize31 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript31 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties34.Append(runFonts26);
            runProperties34.Append(fontSize31);
            runProperties34.Append(fontSizeComplexScript31);
            DocumentFormat.OpenXml.Wordprocessing.Text text23 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text23.Text = "[ABN]";

            run35.Append(runProperties34);
            run35.Append(text23);
            DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd12 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd() { Id = "22" };

            // The order is properties, label run, bookmark start, placeholder run, bookmark end.
            // Moving the bookmark start before the label run would widen the bookmarked range to
            // include the label.
            paragraph7.Append(paragraphProperties7);
            paragraph7.Append(run34);
            paragraph7.Append(bookmarkStart12);
            paragraph7.Append(run35);
            paragraph7.Append(bookmarkEnd12);

            // An empty third paragraph with no runs. It carries only its properties.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph8 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "005B796C", RsidParagraphAddition = "00541D98", RsidParagraphProperties = "00480C2B", RsidRunAdditionDefault = "00541D98" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties8 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            // Line "180" with the Exact rule fixes this line at 180 twentieths of a point, which
            // is 9 pt, whatever font the paragraph mark uses.
            DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines spacingBetweenLines3 = new DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines() { Line = "180", LineRule = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact };
            DocumentFormat.OpenXml.Wordprocessing.Justification justification8 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties8 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts27 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize32 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript32 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties8.Append(runFonts27);
            paragraphMarkRunProperties8.Append(fontSize32);
            paragraphMarkRunProperties8.Append(fontSizeComplexScript32);

            paragraphProperties8.Append(spacingBetweenLines3);
            paragraphProperties8.Append(justification8);
            paragraphProperties8.Append(paragraphMarkRunProperties8);

            paragraph8.Append(paragraphProperties8);

            // Paragraphs go into the text box in display order: name, ABN, then the empty 9 pt
            // line.
            textBoxContent3.Append(paragraph6);
            textBoxContent3.Append(paragraph7);
            textBoxContent3.Append(paragraph8);

            textBoxInfo23.Append(textBoxContent3);

            // All insets are zero, so the text starts at the very edge of the 136.4 x 16.35 pt
            // box. This matches Inset "0,0,0,0" on the VML text box. The text is anchored at the
            // top and wraps within the box width.
            DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties textBodyProperties3 = new DocumentFormat.OpenXml.Office2010.Word.DrawingShape.TextBodyProperties() { Rotation = 0, Vertical = DocumentFormat.OpenXml.Drawing.TextVerticalValues.Horizontal, Wrap = DocumentFormat.OpenXml.Drawing.TextWrappingValues.Square, LeftInset = 0, TopInset = 0, RightInset = 0, BottomInset = 0, Anchor = DocumentFormat.OpenXml.Drawing.TextAnchoringTypeValues.Top, AnchorCenter = false, UpRight = true };
            // NoAutoFit stops the box from resizing to fit its text. The size stays at the
            // anchor's Extent however many lines the paragraphs take.
            DocumentFormat.OpenXml.Drawing.NoAutoFit noAutoFit3 = new DocumentFormat.OpenXml.Drawing.NoAutoFit();

            textBodyProperties3.Append(noAutoFit3);

            // Shape children are attached in the schema order listed where the shape was created.
            wordprocessingShape3.Append(nonVisualDrawingShapeProperties3);
            wordprocessingShape3.Append(shapeProperties3);
            wordprocessingShape3.Append(textBoxInfo23);
            wordprocessingShape3.Append(textBodyProperties3);

            graphicData3.Append(wordprocessingShape3);
            graphic3.Append(graphicData3);
            // The width and height percentages are both "0". This is the same as
            // mso-width-percent:0 and mso-height-percent:0 in the VML style, so both branches
            // describe the same sizing.
            DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeWidth relativeWidth3 = new DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeWidth() { ObjectId = DocumentFormat.OpenXml.Office2010.Word.Drawing.SizeRelativeHorizontallyValues.Page };
            DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentageWidth percentageWidth3 = new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentageWidth();
            percentageWidth3.Text = "0";

            relativeWidth3.Append(percentageWidth3);

            DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight relativeHeight3 = new DocumentFormat.OpenXml.Office2010.Word.Drawing.RelativeHeight() { RelativeFrom = DocumentFormat.OpenXml.Office2010.Word.Drawing.SizeRelativeVerticallyValues.Page };
            DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentageHeight percentageHeight3 = new DocumentFormat.OpenXml.Office2010.Word.Drawing.PercentageHeight();
            percentageHeight3.Text = "0";

            relativeHeight3.Append(percentageHeight3);

            // The anchor children must follow the schema sequence: simple position, horizontal
            // position, vertical position, extent, effect extent, wrap, document properties, frame
            // properties, graphic, then the relative-size extensions. Append keeps exactly this
            // call order.
            anchor3.Append(simplePosition1);
            anchor3.Append(horizontalPosition1);
            anchor3.Append(verticalPosition1);
            anchor3.Append(extent3);
            anchor3.Append(effectExtent3);
            anchor3.Append(wrapNone3);
            anchor3.Append(docProperties3);
            anchor3.Append(nonVisualGraphicFrameDrawingProperties3);
            anchor3.Append(graphic3);
            anchor3.Append(relativeWidth3);
            anchor3.Append(relativeHeight3);

            // The Drawing wraps the anchor. It is the only child of the Choice branch.
            drawing3.Append(anchor3);

            alternateContentChoice3.Append(drawing3);

            // In the fallback branch, "a" and "a14" are declared on the Fallback element because
            // no ancestor declares them.
            DocumentFormat.OpenXml.AlternateContentFallback alternateContentFallback3 = new DocumentFormat.OpenXml.AlternateContentFallback();
            alternateContentFallback3.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            alternateContentFallback3.AddNamespaceDeclaration("a14", "http://schemas.microsoft.com/office/drawing/2010/main");
            // The Picture element is the VML container. It holds a shape type first and then the
            // shape that uses it.
            DocumentFormat.OpenXml.Wordprocessing.Picture picture3 = new DocumentFormat.OpenXml.Wordprocessing.Picture();

            // The shape type is a reusable template with a 21600 x 21600 coordinate space.
            // EdgePath traces the outline in that space. The shape below refers to it through Type
            // "#_x0000_t202", so this Id and that reference must stay in step.
            DocumentFormat.OpenXml.Vml.Shapetype shapetype2 = new DocumentFormat.OpenXml.Vml.Shapetype() { Id = "_x0000_t202", CoordinateSize = "21600,21600", OptionalNumber = 202, EdgePath = "m,l,21600r21600,l21600,xe" };
            // The stroke uses a miter join, like the Miter element in the DrawingML hidden line.
            DocumentFormat.OpenXml.Vml.Stroke stroke2 = new DocumentFormat.OpenXml.Vml.Stroke() { JoinStyle = DocumentFormat.OpenXml.Vml.StrokeJoinStyleValues.Miter };
            DocumentFormat.OpenXml.Vml.Path path2 = new DocumentFormat.OpenXml.Vml.Path() { AllowGradientShape = true, ConnectionPointType = DocumentFormat.OpenXml.Vml.Office.ConnectValues.Rectangle };

            shapetype2.Append(stroke2);
            shapetype2.Append(path2);

            // The VML copy of the text box. Style repeats the DrawingML geometry in points:
            // 5229225 EMU / 12700 = 411.75 pt, 10288270 / 12700 = 810.1 pt, and the size 136.4 x
            // 16.35 pt. z-index equals RelativeHeight, and the 9 pt wrap distances equal 114300
            // EMU. Filled and Stroked are false to match the two NoFill settings. The Id matches
            // the DrawingML document-properties Name.
            DocumentFormat.OpenXml.Vml.Shape shape3 = new DocumentFormat.OpenXml.Vml.Shape() { Id = "Text Box 6", Style = "position:absolute;margin-left:411.75pt;margin-top:810.1pt;width:136.4pt;height:16.35pt;z-index:251662336;visibility:visible;mso-wrap-style:square;mso-width-percent:0;mso-height-percent:0;mso-wrap-distance-left:9pt;mso-wrap-distance-top:0;mso-wrap-distance-right:9pt;mso-wrap-distance-bottom:0;mso-position-horizontal:absolute;mso-position-horizontal-relative:page;mso-position-vertical:absolute;mso-position-vertical-relative:page;mso-width-percent:0;mso-height-percent:0;mso-width-relative:page;mso-height-relative:page;v-text-anchor:top", OptionalString = "_x0000_s1027", Filled = false, Stroked = false, Type = "#_x0000_t202", EncodedPackage = "UEsDBBQABgAIAAAAIQC2gziS/gAAAOEBAAATAAAAW0NvbnRlbnRfVHlwZXNdLnhtbJSRQU7DMBBF\n90jcwfIWJU67QAgl6YK0S0CoHGBkTxKLZGx5TGhvj5O2G0SRWNoz/78nu9wcxkFMGNg6quQqL6RA\n0s5Y6ir5vt9lD1JwBDIwOMJKHpHlpr69KfdHjyxSmriSfYz+USnWPY7AufNIadK6MEJMx9ApD/oD\nOlTrorhX2lFEilmcO2RdNtjC5xDF9pCuTyYBB5bi6bQ4syoJ3g9WQ0ymaiLzg5KdCXlKLjvcW893\nSUOqXwnz5DrgnHtJTxOsQfEKIT7DmDSUCaxw7Rqn8787ZsmRM9e2VmPeBN4uqYvTtW7jvijg9N/y\nJsXecLq0q+WD6m8AAAD//wMAUEsDBBQABgAIAAAAIQA4/SH/1gAAAJQBAAALAAAAX3JlbHMvLnJl\nbHOkkMFqwzAMhu+DvYPRfXGawxijTi+j0GvpHsDYimMaW0Yy2fr2M4PBMnrbUb/Q94l/f/hMi1qR\nJVI2sOt6UJgd+ZiDgffL8ekFlFSbvV0oo4EbChzGx4f9GRdb25HMsYhqlCwG5lrLq9biZkxWOiqY\n22YiTra2kYMu1l1tQD30/bPm3wwYN0x18gb45AdQl1tp5j/sFB2T0FQ7R0nTNEV3j6o9feQzro1i\nOWA14Fm+Q8a1a8+Bvu/d/dMb2JY5uiPbhG/ktn4cqGU/er3pcvwCAAD//wMAUEsDBBQABgAIAAAA\nIQDFf6dErwIAALAFAAAOAAAAZHJzL2Uyb0RvYy54bWysVG1vmzAQ/j5p/8Hyd8pLCQFUUrUhTJO6\nF6ndD3DABGtgM9sJdNP++84mpGmrSdM2PliHfX7unrvHd3U9di06UKmY4Bn2LzyMKC9Fxfguw18e\nCifGSGnCK9IKTjP8SBW+Xr19czX0KQ1EI9qKSgQgXKVDn+FG6z51XVU2tCPqQvSUw2EtZEc0/Mqd\nW0kyAHrXuoHnRe4gZNVLUVKlYDefDvHK4tc1LfWnulZUozbDkJu2q7Tr1qzu6oqkO0n6hpXHNMhf\nZNERxiHoCSonmqC9ZK+gOlZKoUStL0rRuaKuWUktB2Djey/Y3Dekp5YLFEf1pzKp/wdbfjx8lohV\nGY4w4qSDFj3QUaNbMaLIVGfoVQpO9z246RG2ocuWqervRPlVIS7WDeE7eiOlGBpKKsjONzfds6sT\njjIg2+GDqCAM2WthgcZadqZ0UAwE6NClx1NnTCqlCbm8DIIYjko4C7xlFC5sCJLOt3up9DsqOmSM\nDEvovEUnhzulTTYknV1MMC4K1ra2+y1/tgGO0w7EhqvmzGRhm/kj8ZJNvIlDJwyijRN6ee7cFOvQ\niQp/ucgv8/U693+auH6YNqyqKDdhZmH54Z817ijxSRInaSnRssrAmZSU3G3XrUQHAsIu7HcsyJmb\n+zwNWwTg8oKSH4TebZA4RRQvnbAIF06y9GLH85PbJPLCJMyL55TuGKf/TgkNGU4WwWIS02+5efZ7\nzY2kHdMwOlrWZTg+OZHUSHDDK9taTVg72WelMOk/lQLaPTfaCtZodFKrHrejfRlWzUbMW1E9goKl\nAIGBFmHsgdEI+R2jAUZIhtW3PZEUo/Y9h1dg5s1syNnYzgbhJVzNsMZoMtd6mkv7XrJdA8jTO+Pi\nBl5KzayIn7I4vi8YC5bLcYSZuXP+b72eBu3qFwAAAP//AwBQSwMEFAAGAAgAAAAhAHNFyhLhAAAA\nDgEAAA8AAABkcnMvZG93bnJldi54bWxMj8FOwzAMhu9IvENkJG4sodOqtTSdJgQnJERXDhzTxmuj\nNU5psq28PekJjvb/6ffnYjfbgV1w8saRhMeVAIbUOm2ok/BZvz5sgfmgSKvBEUr4QQ+78vamULl2\nV6rwcggdiyXkcyWhD2HMOfdtj1b5lRuRYnZ0k1UhjlPH9aSusdwOPBEi5VYZihd6NeJzj+3pcLYS\n9l9UvZjv9+ajOlamrjNBb+lJyvu7ef8ELOAc/mBY9KM6lNGpcWfSng0Stsl6E9EYpIlIgC2IyNI1\nsGbZbZIMeFnw/2+UvwAAAP//AwBQSwECLQAUAAYACAAAACEAtoM4kv4AAADhAQAAEwAAAAAAAAAA\nAAAAAAAAAAAAW0NvbnRlbnRfVHlwZXNdLnhtbFBLAQItABQABgAIAAAAIQA4/SH/1gAAAJQBAAAL\nAAAAAAAAAAAAAAAAAC8BAABfcmVscy8ucmVsc1BLAQItABQABgAIAAAAIQDFf6dErwIAALAFAAAO\nAAAAAAAAAAAAAAAAAC4CAABkcnMvZTJvRG9jLnhtbFBLAQItABQABgAIAAAAIQBzRcoS4QAAAA4B\nAAAPAAAAAAAAAAAAAAAAAAkFAABkcnMvZG93bnJldi54bWxQSwUGAAAAAAQABADzAAAAFwYAAAAA\n" };
            // Zero insets on all four sides, the same as the zero insets in the DrawingML body
            // properties.
            DocumentFormat.OpenXml.Vml.TextBox textBox3 = new DocumentFormat.OpenXml.Vml.TextBox() { Inset = "0,0,0,0" };

            // The VML branch needs its own content tree. An OpenXML element can belong to only one
            // parent, so paragraphs 6 to 8 cannot be reused here, and this copy must be edited
            // whenever they change.
            DocumentFormat.OpenXml.Wordprocessing.TextBoxContent textBoxContent4 = new DocumentFormat.OpenXml.Wordprocessing.TextBoxContent();

            // This paragraph duplicates the right-aligned name paragraph from the DrawingML
            // branch.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph9 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "00E573A5", RsidParagraphAddition = "00E573A5", RsidParagraphProperties = "00E573A5", RsidRunAdditionDefault = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties9 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            DocumentFormat.OpenXml.Wordprocessing.Justification justification9 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties9 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts28 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize33 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript33 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties9.Append(runFonts28);
            paragraphMarkRunProperties9.Append(fontSize33);
            paragraphMarkRunProperties9.Append(fontSizeComplexScript33);

            paragraphProperties9.Append(justification9);
            paragraphProperties9.Append(paragraphMarkRunProperties9);
            // Same bookmark name as in the DrawingML copy, but with Id "23" so that it pairs only
            // with the BookmarkEnd below that uses the same Id.
            DocumentFormat.OpenXml.Wordprocessing.BookmarkStart bookmarkStart13 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart() { Name = "Organisation_Name", Id = "23" };

            DocumentFormat.OpenXml.Wordprocessing.Run run36 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties35 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts29 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize34 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript34 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties35.Append(runFonts29);
            runProperties35.Append(fontSize34);
            runProperties35.Append(fontSizeComplexScript34);
            DocumentFormat.OpenXml.Wordprocessing.Text text24 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text24.Text = "[Name]";

            run36.Append(runProperties35);
            run36.Append(text24);
            DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd13 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd() { Id = "23" };

            // The same order as the DrawingML copy, so the bookmark spans only the "[Name]" run.
            paragraph9.Append(paragraphProperties9);
            paragraph9.Append(bookmarkStart13);
            paragraph9.Append(run36);
            paragraph9.Append(bookmarkEnd13);

            // This paragraph duplicates the ABN paragraph from the DrawingML branch.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph10 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "00E573A5", RsidParagraphAddition = "00E573A5", RsidParagraphProperties = "00E573A5", RsidRunAdditionDefault = "00541D98" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties10 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            DocumentFormat.OpenXml.Wordprocessing.Justification justification10 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties10 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts30 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize35 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript35 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties10.Append(runFonts30);
            paragraphMarkRunProperties10.Append(fontSize35);
            paragraphMarkRunProperties10.Append(fontSizeComplexScript35);

            paragraphProperties10.Append(justification10);
            paragraphProperties10.Append(paragraphMarkRunProperties10);

            DocumentFormat.OpenXml.Wordprocessing.Run run37 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties36 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts31 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize36 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript36 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties36.Append(runFonts31);
            runProperties36.Append(fontSize36);
            runProperties36.Append(fontSizeComplexScript36);
            // Preserve keeps the space after the colon here as well.
            DocumentFormat.OpenXml.Wordprocessing.Text text25 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            text25.Text = "ABN: ";

            run37.Append(runProperties36);
            run37.Append(text25);

            // Id "24" keeps this Organisation_ABN start paired with its own end, separate from Id
            // "22" in the DrawingML copy.
            DocumentFormat.OpenXml.Wordprocessing.BookmarkStart bookmarkStart14 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart() { Name = "Organisation_ABN", Id = "24" };

            DocumentFormat.OpenXml.Wordprocessing.Run run38 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "00E573A5", RsidRunAddition = "00E573A5" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties37 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts32 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize37 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript37 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties37.Append(runFonts32);
            runProperties37.Append(fontSize37);
            runProperties37.Append(fontSizeComplexScript37);
            DocumentFormat.OpenXml.Wordprocessing.Text text26 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text26.Text = "[ABN]";

            run38.Append(runProperties37);
            run38.Append(text26);
            DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd bookmarkEnd14 = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd() { Id = "24" };

            // As before, the bookmark starts after the label, so only "[ABN]" lies inside it.
            paragraph10.Append(paragraphProperties10);
            paragraph10.Append(run37);
            paragraph10.Append(bookmarkStart14);
            paragraph10.Append(run38);
            paragraph10.Append(bookmarkEnd14);

            // The empty 9 pt spacer paragraph, copied from the DrawingML branch.
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraph11 = new DocumentFormat.OpenXml.Wordprocessing.Paragraph() { RsidParagraphMarkRevision = "005B796C", RsidParagraphAddition = "00541D98", RsidParagraphProperties = "00480C2B", RsidRunAdditionDefault = "00541D98" };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties paragraphProperties11 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();
            // The same exact 180-twentieths (9 pt) line spacing as the DrawingML spacer.
            DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines spacingBetweenLines4 = new DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines() { Line = "180", LineRule = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact };
            DocumentFormat.OpenXml.Wordprocessing.Justification justification11 = new DocumentFormat.OpenXml.Wordprocessing.Justification() { Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right };

            DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties paragraphMarkRunProperties11 = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts33 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize38 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript38 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            paragraphMarkRunProperties11.Append(runFonts33);
            paragraphMarkRunProperties11.Append(fontSize38);
            paragraphMarkRunProperties11.Append(fontSizeComplexScript38);

            paragraphProperties11.Append(spacingBetweenLines4);
            paragraphProperties11.Append(justification11);
            paragraphProperties11.Append(paragraphMarkRunProperties11);

            paragraph11.Append(paragraphProperties11);

            // Same paragraph order as the DrawingML text box: name, ABN, spacer.
            textBoxContent4.Append(paragraph9);
            textBoxContent4.Append(paragraph10);
            textBoxContent4.Append(paragraph11);

            textBox3.Append(textBoxContent4);
            // Both anchors are set to the page, matching the page-relative horizontal and vertical
            // positions of the DrawingML anchor. The absolute margins in the VML style are
            // therefore measured from the page edge.
            DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap textWrap1 = new DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap() { AnchorX = DocumentFormat.OpenXml.Vml.Wordprocessing.HorizontalAnchorValues.Page, AnchorY = DocumentFormat.OpenXml.Vml.Wordprocessing.VerticalAnchorValues.Page };

            // The text box content comes before the wrap element inside the shape.
            shape3.Append(textBox3);
            shape3.Append(textWrap1);

            // The shape type is appended before the shape that references it.
            picture3.Append(shapetype2);
            picture3.Append(shape3);

            alternateContentFallback3.Append(picture3);

            // Choice first, then Fallback. Any reader that handles "wps" shows the DrawingML
            // shape; every other reader shows the VML picture.
            alternateContent3.Append(alternateContentChoice3);
            alternateContent3.Append(alternateContentFallback3);

            // The run's properties must come before its content, so runProperties31 is appended
            // ahead of the AlternateContent.
            run32.Append(runProperties31);
            run32.Append(alternateContent3);

            // "Page " needs Preserve so that its trailing space separates the word from the page
            // number that follows.
            DocumentFormat.OpenXml.Wordprocessing.Run run39 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties38 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts34 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize39 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript39 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties38.Append(runFonts34);
            runProperties38.Append(fontSize39);
            runProperties38.Append(fontSizeComplexScript39);
            DocumentFormat.OpenXml.Wordprocessing.Text text27 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            text27.Text = "Page ";

            run39.Append(runProperties38);
            run39.Append(text27);

            // This run opens a complex field that spans five runs in a row: Begin, instruction,
            // Separate, cached result, End. The order of these runs in the paragraph must stay
            // exactly like this. Removing or reordering any of them leaves the field unbalanced.
            DocumentFormat.OpenXml.Wordprocessing.Run run40 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties39 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts35 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize40 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript40 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties39.Append(runFonts35);
            runProperties39.Append(fontSize40);
            runProperties39.Append(fontSizeComplexScript40);
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar1 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Begin };

            run40.Append(runProperties39);
            run40.Append(fieldChar1);

            DocumentFormat.OpenXml.Wordprocessing.Run run41 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties40 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts36 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize41 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript41 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties40.Append(runFonts36);
            runProperties40.Append(fontSize41);
            runProperties40.Append(fontSizeComplexScript41);
            // PAGE inserts the current page number, and the "\* Arabic" switch formats it as
            // ordinary digits. The doubled backslash is C# escaping for one backslash. Preserve
            // keeps the surrounding spaces that separate the field name and switch.
            DocumentFormat.OpenXml.Wordprocessing.FieldCode fieldCode7 = new DocumentFormat.OpenXml.Wordprocessing.FieldCode() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            fieldCode7.Text = " PAGE  \\* Arabic ";

            run41.Append(runProperties40);
            run41.Append(fieldCode7);

            DocumentFormat.OpenXml.Wordprocessing.Run run42 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties41 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts37 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize42 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript42 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties41.Append(runFonts37);
            runProperties41.Append(fontSize42);
            runProperties41.Append(fontSizeComplexScript42);
            // Separate ends the instruction. Everything after it, up to the End marker, is the
            // field's displayed result.
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar2 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Separate };

            run42.Append(runProperties41);
            run42.Append(fieldChar2);

            // The cached result "1" is what appears until the consuming application recalculates
            // the field. NoProof keeps the number out of spelling checks.
            DocumentFormat.OpenXml.Wordprocessing.Run run43 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunAddition = "00076F2B" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties42 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts38 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.NoProof noProof19 = new DocumentFormat.OpenXml.Wordprocessing.NoProof();
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize43 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript43 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties42.Append(runFonts38);
            runProperties42.Append(noProof19);
            runProperties42.Append(fontSize43);
            runProperties42.Append(fontSizeComplexScript43);
            DocumentFormat.OpenXml.Wordprocessing.Text text28 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text28.Text = "1";

            run43.Append(runProperties42);
            run43.Append(text28);

            DocumentFormat.OpenXml.Wordprocessing.Run run44 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties43 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts39 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize44 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript44 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties43.Append(runFonts39);
            runProperties43.Append(fontSize44);
            runProperties43.Append(fontSizeComplexScript44);
            // End closes the PAGE field opened by the Begin run.
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar3 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.End };

            run44.Append(runProperties43);
            run44.Append(fieldChar3);

            // Preserve keeps both the leading and the trailing space, so the result reads "1 of 1"
            // rather than "1of1".
            DocumentFormat.OpenXml.Wordprocessing.Run run45 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties44 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts40 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize45 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript45 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties44.Append(runFonts40);
            runProperties44.Append(fontSize45);
            runProperties44.Append(fontSizeComplexScript45);
            DocumentFormat.OpenXml.Wordprocessing.Text text29 = new DocumentFormat.OpenXml.Wordprocessing.Text() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            text29.Text = " of ";

            run45.Append(runProperties44);
            run45.Append(text29);

            // This opens a second complex field with the same five-run structure as the PAGE
            // field.
            DocumentFormat.OpenXml.Wordprocessing.Run run46 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties45 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts41 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize46 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript46 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties45.Append(runFonts41);
            runProperties45.Append(fontSize46);
            runProperties45.Append(fontSizeComplexScript46);
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar4 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Begin };

            run46.Append(runProperties45);
            run46.Append(fieldChar4);

            DocumentFormat.OpenXml.Wordprocessing.Run run47 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties46 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts42 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize47 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript47 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties46.Append(runFonts42);
            runProperties46.Append(fontSize47);
            runProperties46.Append(fontSizeComplexScript47);
            DocumentFormat.OpenXml.Wordprocessing.FieldCode fieldCode8 = new DocumentFormat.OpenXml.Wordprocessing.FieldCode() { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve };
            // NUMPAGES inserts the total page count, using the same Arabic number format as the
            // PAGE field.
            fieldCode8.Text = " NUMPAGES  \\* Arabic ";

            run47.Append(runProperties46);
            run47.Append(fieldCode8);

            DocumentFormat.OpenXml.Wordprocessing.Run run48 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties47 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts43 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize48 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript48 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties47.Append(runFonts43);
            runProperties47.Append(fontSize48);
            runProperties47.Append(fontSizeComplexScript48);
            // Separate again divides the instruction from the displayed result.
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar5 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Separate };

            run48.Append(runProperties47);
            run48.Append(fieldChar5);

            // The cached total page count shown until the field is recalculated.
            DocumentFormat.OpenXml.Wordprocessing.Run run49 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunAddition = "00076F2B" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties48 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts44 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.NoProof noProof20 = new DocumentFormat.OpenXml.Wordprocessing.NoProof();
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize49 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript49 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties48.Append(runFonts44);
            runProperties48.Append(noProof20);
            runProperties48.Append(fontSize49);
            runProperties48.Append(fontSizeComplexScript49);
            DocumentFormat.OpenXml.Wordprocessing.Text text30 = new DocumentFormat.OpenXml.Wordprocessing.Text();
            text30.Text = "1";

            run49.Append(runProperties48);
            run49.Append(text30);

            DocumentFormat.OpenXml.Wordprocessing.Run run50 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties49 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts45 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize50 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript50 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties49.Append(runFonts45);
            runProperties49.Append(fontSize50);
            runProperties49.Append(fontSizeComplexScript50);
            // End closes the NUMPAGES field.
            DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar6 = new DocumentFormat.OpenXml.Wordprocessing.FieldChar() { FieldCharType = DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.End };

            run50.Append(runProperties49);
            run50.Append(fieldChar6);

            // Each tab character moves to the next tab stop after the current position. With the
            // Left stops at 2730 and 3930 twentieths of a point, this first tab goes to 136.5 pt
            // as long as the preceding text ends before that point.
            DocumentFormat.OpenXml.Wordprocessing.Run run51 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties50 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts46 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize51 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript51 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties50.Append(runFonts46);
            runProperties50.Append(fontSize51);
            runProperties50.Append(fontSizeComplexScript51);
            DocumentFormat.OpenXml.Wordprocessing.TabChar tabChar1 = new DocumentFormat.OpenXml.Wordprocessing.TabChar();

            run51.Append(runProperties50);
            run51.Append(tabChar1);

            // The second tab moves on to the next stop after the first one, for example 196.5 pt
            // when the first tab landed at 136.5 pt.
            DocumentFormat.OpenXml.Wordprocessing.Run run52 = new DocumentFormat.OpenXml.Wordprocessing.Run() { RsidRunProperties = "005B796C", RsidRunAddition = "005B796C" };

            DocumentFormat.OpenXml.Wordprocessing.RunProperties runProperties51 = new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
            DocumentFormat.OpenXml.Wordprocessing.RunFonts runFonts47 = new DocumentFormat.OpenXml.Wordprocessing.RunFonts() { Ascii = "Arial", HighAnsi = "Arial", ComplexScript = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize52 = new DocumentFormat.OpenXml.Wordprocessing.FontSize() { Val = "14" };
            DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeComplexScript52 = new DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript() { Val = "14" };

            runProperties51.Append(runFonts47);
            runProperties51.Append(fontSize52);
            runProperties51.Append(fontSizeComplexScript52);
            DocumentFormat.OpenXml.Wordprocessing.TabChar tabChar2 = new DocumentFormat.OpenXml.Wordprocessing.TabChar();

            run52.Append(runProperties51);
            run52.Append(tabChar2);

            // The runs are appended in reading order. The properties come first, then the anchor
            // run, then "Page ", the five PAGE field runs, " of ", the five NUMPAGES field runs,
            // and the two tabs. Reordering these calls changes the visible text and can break the
            // field structure.
            paragraph5.Append(paragraphProperties5);
            paragraph5.Append(run32);
            paragraph5.Append(run39);
            paragraph5.Append(run40);
            paragraph5.Append(run41);
            paragraph5.Append(run42);
            paragraph5.Append(run43);
            paragraph5.Append(run44);
            paragraph5.Append(run45);
            paragraph5.Append(run46);
            paragraph5.Append(run47);
            paragraph5.Append(run48);
            paragraph5.Append(run49);
            paragraph5.Append(run50);
            paragraph5.Append(run51);
            paragraph5.Append(run52);

            // The footer holds just this one paragraph. The text box lives inside it, carried by
            // its first run.
            footer1.Append(paragraph5);

            // This assignment makes the finished tree the root element of the given part. It is
            // the only point where the method touches the part. A null footerPart throws
            // NullReferenceException here, after the whole tree has already been built.
            footerPart3.Footer = footer1;
        }
    }
}
