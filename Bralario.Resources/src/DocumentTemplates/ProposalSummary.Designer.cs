#pragma warning disable 1591

namespace Bralario.Resources.DocumentTemplates {
    
    
    /// <summary>
    ///   Represents a strongly typed in-memory package.
    /// </summary>
    public partial class ProposalSummary {
        
        public byte[] CreatePackage()
        {
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream()) {
                using (DocumentFormat.OpenXml.Packaging.WordprocessingDocument document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(mem, DocumentFormat.OpenXml.WordprocessingDocumentType.Document)) {
                    CreateParts(document);
                    document.Close();
                    return mem.ToArray();
                }
            }
        }
        
        private void CreateParts(DocumentFormat.OpenXml.Packaging.WordprocessingDocument document) {
            DocumentFormat.OpenXml.Packaging.ExtendedFilePropertiesPart extendedFilePropertiesPart1 = document.AddNewPart<DocumentFormat.OpenXml.Packaging.ExtendedFilePropertiesPart>("rId3");
            GenerateExtendedFilePropertiesPart1Content(extendedFilePropertiesPart1);

            DocumentFormat.OpenXml.Packaging.MainDocumentPart mainDocumentPart1 = document.AddMainDocumentPart();
            GenerateMainDocumentPart1Content(mainDocumentPart1);

            DocumentFormat.OpenXml.Packaging.HeaderPart headerPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.HeaderPart>("rId8");
            GenerateHeaderPart1Content(headerPart1);

            DocumentFormat.OpenXml.Packaging.ImagePart imagePart1 = headerPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.ImagePart>("image/png", "rId1");
            GenerateImagePart1Content(imagePart1);

            DocumentFormat.OpenXml.Packaging.FontTablePart fontTablePart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.FontTablePart>("rId13");
            GenerateFontTablePart1Content(fontTablePart1);

            DocumentFormat.OpenXml.Packaging.DocumentSettingsPart documentSettingsPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.DocumentSettingsPart>("rId3");
            GenerateDocumentSettingsPart1Content(documentSettingsPart1);

            DocumentFormat.OpenXml.Packaging.HeaderPart headerPart2 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.HeaderPart>("rId7");
            GenerateHeaderPart2Content(headerPart2);

            DocumentFormat.OpenXml.Packaging.FooterPart footerPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.FooterPart>("rId12");
            GenerateFooterPart1Content(footerPart1);

            DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart styleDefinitionsPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.StyleDefinitionsPart>("rId2");
            GenerateStyleDefinitionsPart1Content(styleDefinitionsPart1);

            DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart numberingDefinitionsPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart>("rId1");
            GenerateNumberingDefinitionsPart1Content(numberingDefinitionsPart1);

            DocumentFormat.OpenXml.Packaging.EndnotesPart endnotesPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.EndnotesPart>("rId6");
            GenerateEndnotesPart1Content(endnotesPart1);

            DocumentFormat.OpenXml.Packaging.HeaderPart headerPart3 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.HeaderPart>("rId11");
            GenerateHeaderPart3Content(headerPart3);

            DocumentFormat.OpenXml.Packaging.FootnotesPart footnotesPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.FootnotesPart>("rId5");
            GenerateFootnotesPart1Content(footnotesPart1);

            DocumentFormat.OpenXml.Packaging.FooterPart footerPart2 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.FooterPart>("rId10");
            GenerateFooterPart2Content(footerPart2);

            DocumentFormat.OpenXml.Packaging.WebSettingsPart webSettingsPart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.WebSettingsPart>("rId4");
            GenerateWebSettingsPart1Content(webSettingsPart1);

            DocumentFormat.OpenXml.Packaging.FooterPart footerPart3 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.FooterPart>("rId9");
            GenerateFooterPart3Content(footerPart3);

            DocumentFormat.OpenXml.Packaging.ThemePart themePart1 = mainDocumentPart1.AddNewPart<DocumentFormat.OpenXml.Packaging.ThemePart>("rId14");
            GenerateThemePart1Content(themePart1);

            SetPackageProperties(document);
        }
        
        // Generates content of extendedFilePropertiesPart1.
        private void GenerateExtendedFilePropertiesPart1Content(DocumentFormat.OpenXml.Packaging.ExtendedFilePropertiesPart extendedFilePropertiesPart1) {
            DocumentFormat.OpenXml.ExtendedProperties.Properties properties1 = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
            properties1.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            DocumentFormat.OpenXml.ExtendedProperties.Template template1 = new DocumentFormat.OpenXml.ExtendedProperties.Template();
            template1.Text = "Normal.dotm";
            DocumentFormat.OpenXml.ExtendedProperties.TotalTime totalTime1 = new DocumentFormat.OpenXml.ExtendedProperties.TotalTime();
            totalTime1.Text = "6";
            DocumentFormat.OpenXml.ExtendedProperties.Pages pages1 = new DocumentFormat.OpenXml.ExtendedProperties.Pages();
            pages1.Text = "4";
            DocumentFormat.OpenXml.ExtendedProperties.Words words1 = new DocumentFormat.OpenXml.ExtendedProperties.Words();
            words1.Text = "601";
            DocumentFormat.OpenXml.ExtendedProperties.Characters characters1 = new DocumentFormat.OpenXml.ExtendedProperties.Characters();
            characters1.Text = "3427";
            DocumentFormat.OpenXml.ExtendedProperties.Application application1 = new DocumentFormat.OpenXml.ExtendedProperties.Application();
            application1.Text = "Microsoft Office Word";
            DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity documentSecurity1 = new DocumentFormat.OpenXml.ExtendedProperties.DocumentSecurity();
            documentSecurity1.Text = "0";
            DocumentFormat.OpenXml.ExtendedProperties.Lines lines1 = new DocumentFormat.OpenXml.ExtendedProperties.Lines();
            lines1.Text = "28";
            DocumentFormat.OpenXml.ExtendedProperties.Paragraphs paragraphs1 = new DocumentFormat.OpenXml.ExtendedProperties.Paragraphs();
            paragraphs1.Text = "8";
            DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop scaleCrop1 = new DocumentFormat.OpenXml.ExtendedProperties.ScaleCrop();
            scaleCrop1.Text = "false";

            DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs headingPairs1 = new DocumentFormat.OpenXml.ExtendedProperties.HeadingPairs();

            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector1 = new DocumentFormat.OpenXml.VariantTypes.VTVector(){ BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Variant, Size = (DocumentFormat.OpenXml.UInt32Value)2U };

            DocumentFormat.OpenXml.VariantTypes.Variant variant1 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR1 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR1.Text = "Title";

            variant1.Append(vTLPSTR1);

            DocumentFormat.OpenXml.VariantTypes.Variant variant2 = new DocumentFormat.OpenXml.VariantTypes.Variant();
            DocumentFormat.OpenXml.VariantTypes.VTInt32 vTInt321 = new DocumentFormat.OpenXml.VariantTypes.VTInt32();
            vTInt321.Text = "1";

            variant2.Append(vTInt321);

            vTVector1.Append(variant1);
            vTVector1.Append(variant2);

            headingPairs1.Append(vTVector1);

            DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts titlesOfParts1 = new DocumentFormat.OpenXml.ExtendedProperties.TitlesOfParts();

            DocumentFormat.OpenXml.VariantTypes.VTVector vTVector2 = new DocumentFormat.OpenXml.VariantTypes.VTVector(){ BaseType = DocumentFormat.OpenXml.VariantTypes.VectorBaseValues.Lpstr, Size = (DocumentFormat.OpenXml.UInt32Value)1U };
            DocumentFormat.OpenXml.VariantTypes.VTLPSTR vTLPSTR2 = new DocumentFormat.OpenXml.VariantTypes.VTLPSTR();
            vTLPSTR2.Text = "";

            vTVector2.Append(vTLPSTR2);

            titlesOfParts1.Append(vTVector2);
            DocumentFormat.OpenXml.ExtendedProperties.Company company1 = new DocumentFormat.OpenXml.ExtendedProperties.Company();
            company1.Text = "";
            DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate linksUpToDate1 = new DocumentFormat.OpenXml.ExtendedProperties.LinksUpToDate();
            linksUpToDate1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces charactersWithSpaces1 = new DocumentFormat.OpenXml.ExtendedProperties.CharactersWithSpaces();
            charactersWithSpaces1.Text = "4020";
            DocumentFormat.OpenXml.ExtendedProperties.SharedDocument sharedDocument1 = new DocumentFormat.OpenXml.ExtendedProperties.SharedDocument();
            sharedDocument1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged hyperlinksChanged1 = new DocumentFormat.OpenXml.ExtendedProperties.HyperlinksChanged();
            hyperlinksChanged1.Text = "false";
            DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion applicationVersion1 = new DocumentFormat.OpenXml.ExtendedProperties.ApplicationVersion();
            applicationVersion1.Text = "16.0000";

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

            extendedFilePropertiesPart1.Properties = properties1;
        }
    }
}

#pragma warning restore 1591
