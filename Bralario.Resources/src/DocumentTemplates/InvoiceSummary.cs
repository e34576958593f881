/*
 * Builds a Word document entirely in memory and returns it as a byte array. CreatePackage opens a
 * WordprocessingDocument over a MemoryStream and hands it to CreateParts, which adds each part
 * (extended properties, main document, headers, footers, theme, web and document settings, fonts,
 * styles, endnotes, footnotes and a header image) under a fixed relationship ID. Each part is
 * passed straight to a matching Generate method that fills it in, and package properties are set
 * last. The extended-properties generator writes constant statistics rather than values derived
 * from the document's content.
 */
using System;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace Bralario.Resources.DocumentTemplates
{
	public partial class InvoiceSummary
	{
		/// <summary>
		/// Each call builds a fresh document, so the returned array is never shared between
		/// callers.
		/// </summary>
		public Byte[] CreatePackage()
		{
			// The document lives only in this stream, so no file is written anywhere.
			using (MemoryStream mem = new MemoryStream())
			{
				using (WordprocessingDocument package = WordprocessingDocument.Create(mem, WordprocessingDocumentType.Document))
				{
					// All parts must be added while the package is open and writable, before
					// Close.
					CreateParts(package);
					package.Close();
					// Close has already flushed every part into the stream, so ToArray captures
					// the finished package; reading the stream before Close could return an
					// incomplete file.
					return mem.ToArray();
				}
			}
		}

		/// <summary>
		/// The order of calls matters only where one part hangs off another: the main document part
		/// must exist before its children are added, and the header part before its image.
		/// </summary>
		private void CreateParts(WordprocessingDocument document)
		{
			// This part belongs to the package itself, not the main document, so its "rId3" lives
			// in a different relationship scope from the web settings part's "rId3" and the two
			// IDs do not collide.
			ExtendedFilePropertiesPart extendedFilePropertiesPart1 = document.AddNewPart<ExtendedFilePropertiesPart>("rId3");
			GenerateExtendedFilePropertiesPart1Content(extendedFilePropertiesPart1);

			// The main document part takes no explicit ID here; the other parts below are attached
			// to it rather than to the package.
			MainDocumentPart mainDocumentPart1 = document.AddMainDocumentPart();
			GenerateMainDocumentPart1Content(mainDocumentPart1);

			FooterPart footerPart6 = mainDocumentPart1.AddNewPart<FooterPart>("rId8");
			GenerateFooterPart1Content(footerPart6);

			ThemePart themePart1 = mainDocumentPart1.AddNewPart<ThemePart>("rId13");
			GenerateThemePart1Content(themePart1);

			WebSettingsPart webSettingsPart1 = mainDocumentPart1.AddNewPart<WebSettingsPart>("rId3");
			GenerateWebSettingsPart1Content(webSettingsPart1);

			HeaderPart headerPart1 = mainDocumentPart1.AddNewPart<HeaderPart>("rId7");
			GenerateHeaderPart1Content(headerPart1);

			// The image is a child of the first header, so its "rId1" is scoped to that header and
			// is separate from the style part's "rId1" on the main document part.
			ImagePart imagePart1 = headerPart1.AddNewPart<ImagePart>("image/png", "rId1");
			GenerateImagePart1Content(imagePart1);

			FontTablePart fontTablePart1 = mainDocumentPart1.AddNewPart<FontTablePart>("rId12");
			GenerateFontTablePart1Content(fontTablePart1);

			DocumentSettingsPart documentSettingsPart1 = mainDocumentPart1.AddNewPart<DocumentSettingsPart>("rId2");
			GenerateDocumentSettingsPart1Content(documentSettingsPart1);

			StyleDefinitionsPart styleDefinitionsPart1 = mainDocumentPart1.AddNewPart<StyleDefinitionsPart>("rId1");
			GenerateStyleDefinitionsPart1Content(styleDefinitionsPart1);

			HeaderPart headerPart2 = mainDocumentPart1.AddNewPart<HeaderPart>("rId6");
			GenerateHeaderPart2Content(headerPart2);

			FooterPart footerPart2 = mainDocumentPart1.AddNewPart<FooterPart>("rId11");
			GenerateFooterPart2Content(footerPart2);

			EndnotesPart endnotesPart1 = mainDocumentPart1.AddNewPart<EndnotesPart>("rId5");
			GenerateEndnotesPart1Content(endnotesPart1);

			HeaderPart headerPart3 = mainDocumentPart1.AddNewPart<HeaderPart>("rId10");
			GenerateHeaderPart3Content(headerPart3);

			FootnotesPart footnotesPart1 = mainDocumentPart1.AddNewPart<FootnotesPart>("rId4");
			GenerateFootnotesPart1Content(footnotesPart1);            

			FooterPart footerPart4 = mainDocumentPart1.AddNewPart<FooterPart>("rId9");
			GenerateFooterPart3Content(footerPart4);

			// Runs after every part is in place, as the final step before CreatePackage closes the
			// package.
			SetPackageProperties(document);
		}

		// Generates content of extendedFilePropertiesPart1.
		private void GenerateExtendedFilePropertiesPart1Content(ExtendedFilePropertiesPart extendedFilePropertiesPart1)
		{
			// Every value below is a constant, so the counts stay as written here even if the
			// generated body text changes.
			DocumentFormat.OpenXml.ExtendedProperties.Properties properties1 = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
			// Declares the "vt" prefix once on the root, so the variant-type elements nested below
			// serialize with that prefix.
			properties1.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
			DocumentFormat.OpenXml.ExtendedProperties.Template template1 = new DocumentFormat.OpenXml.ExtendedProperties.Template();
			template1.Text = "Normal.dotm";
			DocumentFormat.OpenXml.ExtendedProperties.TotalTime totalTime1 = new DocumentFormat.OpenXml.ExtendedProperties.TotalTime();
			// Total editing time is stored as text, like every other value in this part, not as a
			// number.
			totalTime1.Text = "14";
			DocumentFormat.OpenXml.ExtendedProperties.Pages pages1 = new DocumentFormat.OpenXml.ExtendedProperties.Pages();
			pages1.Text = "1";
			DocumentFormat.OpenXml.ExtendedProperties.Words words1 = new DocumentFormat.OpenXml.ExtendedProperties.Words();
			// Words 132, Characters 756 and CharactersWithSpaces 887 are fixed figures that are
			// not recomputed from the content.
			words1.Text = "132";
			DocumentFormat.OpenXml.ExtendedProperties.Characters characters1 = new DocumentFormat.OpenXml.ExtendedProperties.Characters();
			characters1.Text = "756";
			DocumentFormat.OpenXml.ExtendedProperties.Application application1 = new DocumentFormat.OpenXml.ExtendedProperties.Application();
			application1.Text = "Microsoft Office Word";
			DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity documentSecurity1 = new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity();
			documentSecurity1.Text = "0";
			DocumentFormat.OpenXml.ExtendedProperties.Lines lines1 = new DocumentFormat.OpenXml.ExtendedProperties.Lines();
			lines1.Text = "6";
			DocumentFormat.OpenXml.ExtendedProperties.Paragraphs paragraphs1 = new DocumentFormat.OpenXml.ExtendedProperties.Paragraphs();
			paragraphs1.Text = "1";
			DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop scaleCrop1 = new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop();
			scaleCrop1.Text = "false";

			DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs headingPairs1 = new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs();

			// Size 2 must match the two Variant children appended below: a heading name followed
			// by its count.
			DocumentFormat.OpenXml.VariantTypes.VTVector vTVector1 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = (UInt32Value)2U };

			DocumentFormat.OpenXml.VariantTypes.Variant variant1 = new DocumentFormat.OpenXml.VariantTypes.Variant();
			DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR1 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
			// Pairs with the count in the second variant, so the "Title" heading covers one entry
			// in TitlesOfParts.
			vTLPSTR1.Text = "Title";

			variant1.Append(vTLPSTR1);

			DocumentFormat.OpenXml.VariantTypes.Variant variant2 = new DocumentFormat.OpenXml.VariantTypes.Variant();
			DocumentFormat.OpenXml.VariantTypes.VTInt32 vTInt321 = new DocumentFormat.OpenXml.VariantTypes.VTInt32();
			// This count of 1 must equal the number of entries in the TitlesOfParts vector built
			// below.
			vTInt321.Text = "1";

			variant2.Append(vTInt321);

			vTVector1.Append(variant1);
			vTVector1.Append(variant2);

			headingPairs1.Append(vTVector1);

			DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts titlesOfParts1 = new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts();

			// Size 1 matches the single string appended to this vector and the heading count of 1
			// above.
			DocumentFormat.OpenXml.VariantTypes.VTVector vTVector2 = new DocumentFormat.OpenXml.VariantTypes.VTVector() { BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = (UInt32Value)1U };
			DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR2 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
			vTLPSTR2.Text = "";

			vTVector2.Append(vTLPSTR2);

			titlesOfParts1.Append(vTVector2);
			DocumentFormat.OpenXml.ExtendedProperties.Company company1 = new DocumentFormat.OpenXml.ExtendedProperties.Company();
			company1.Text = "";
			DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate linksUpToDate1 = new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate();
			linksUpToDate1.Text = "false";
			DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces charactersWithSpaces1 = new DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces();
			charactersWithSpaces1.Text = "887";
			DocumentFormat.OpenXml.ExtendedProperties.SharedDocument sharedDocument1 = new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument();
			sharedDocument1.Text = "false";
			DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged hyperlinksChanged1 = new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged();
			hyperlinksChanged1.Text = "false";
			DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion applicationVersion1 = new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion();
			// The application name and version are literal text that describe the document's
			// metadata; this code never checks them against any running program.
			applicationVersion1.Text = "16.0000";

			// The Append order here is the order in which the elements appear in the saved XML.
			properties1.Append(template1);
			properties1.Append(totalTime1);
			properties1.Append(pages1);
			properties1.Append(words1);
			properties1.Append(characters1);
			properties1.Append(application1);
			properties1.Append(documentSecurity1);
			properties1.Append(lines1);
			properties1.Append(paragraphs1);
			properties1.Append(scaleCrop1);
			properties1.Append(headingPairs1);
			properties1.Append(titlesOfParts1);
			properties1.Append(company1);
			properties1.Append(linksUpToDate1);
			properties1.Append(charactersWithSpaces1);
			properties1.Append(sharedDocument1);
			properties1.Append(hyperlinksChanged1);
			properties1.Append(applicationVersion1);

			// Assigning the root element is what attaches this content to the part; the elements
			// built above are not in the part until this line runs.
			extendedFilePropertiesPart1.Properties = properties1;
		}
	}
}
