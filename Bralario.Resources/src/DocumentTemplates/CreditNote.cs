/*
 * Builds the web-settings part of the credit-note Word template as an Open XML element tree and
 * attaches it to the part passed in. The single method creates a WebSettings root that declares
 * its namespaces, then assembles four division entries, each with a body flag, zero margins and a
 * border set whose four sides are all None, followed by the optimize-for-browser and allow-PNG
 * flags. Elements are built bottom up: leaves first, then appended into their parents, and the
 * finished root is assigned to the part only at the end. Child order follows the WordprocessingML
 * schema sequence, so reordering the appends can produce markup that validating consumers reject.
 */
#pragma warning disable DOC4Z1001, DOC4Z1002, DOC4Z1003, DOC4Z1004, DOC4Z1005
namespace Bralario.Resources.DocumentTemplates
{
    public partial class CreditNote
    {
        // Generates content of webSettingsPart1.
        private void GenerateWebSettingsPart1Content(DocumentFormat.OpenXml.Packaging.WebSettingsPart webSettingsPart1)
        {
            // The Ignorable list tells consumers that do not understand the w14, w15 and w16se
            // namespaces that they may skip markup in them. Every prefix named there must also be
            // declared on this element, which the calls below do; otherwise the list would name
            // undeclared prefixes.
            DocumentFormat.OpenXml.Wordprocessing.WebSettings webSettings1 = new DocumentFormat.OpenXml.Wordprocessing.WebSettings() { MCAttributes = new DocumentFormat.OpenXml.MarkupCompatibilityAttributes() { Ignorable = "w14 w15 w16se" } };
            // The mc prefix is the markup-compatibility namespace that defines the Ignorable
            // attribute set above, so it has to be declared alongside the prefixes it lists.
            webSettings1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            webSettings1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            webSettings1.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            webSettings1.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            webSettings1.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            webSettings1.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");
            // Divs collects the HTML division entries; each of the four Div elements built below
            // is added to it only after it is fully assembled.
            DocumentFormat.OpenXml.Wordprocessing.Divs divs1 = new DocumentFormat.OpenXml.Wordprocessing.Divs();

            // Each Div carries a numeric Id that tells it apart from its siblings. The four divs
            // in this method are identical except for this value, so any layout change has to be
            // repeated in all four blocks.
            DocumentFormat.OpenXml.Wordprocessing.Div div1 = new DocumentFormat.OpenXml.Wordprocessing.Div() { Id = "84152874" };

            // BodyDiv set to true marks the division as part of the document body.
            DocumentFormat.OpenXml.Wordprocessing.BodyDiv bodyDiv1 = new DocumentFormat.OpenXml.Wordprocessing.BodyDiv() { Val = true };
            // The margin values are signed measures in twentieths of a point, so "0" leaves each
            // side of the division without indentation.
            DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv leftMarginDiv1 = new DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv rightMarginDiv1 = new DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv topMarginDiv1 = new DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv bottomMarginDiv1 = new DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv() { Val = "0" };

            DocumentFormat.OpenXml.Wordprocessing.DivBorder divBorder1 = new DocumentFormat.OpenXml.Wordprocessing.DivBorder();
            // Each border side gets Val None, Size 0 and Space 0, so no line is drawn and no gap
            // is reserved; Color "auto" leaves the colour to the consumer.
            DocumentFormat.OpenXml.Wordprocessing.TopBorder topBorder1 = new DocumentFormat.OpenXml.Wordprocessing.TopBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.LeftBorder leftBorder1 = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.BottomBorder bottomBorder1 = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.RightBorder rightBorder1 = new DocumentFormat.OpenXml.Wordprocessing.RightBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };

            // The div border schema fixes the side order as top, left, bottom, right, which these
            // appends follow.
            divBorder1.Append(topBorder1);
            divBorder1.Append(leftBorder1);
            divBorder1.Append(bottomBorder1);
            divBorder1.Append(rightBorder1);

            // Div children must appear as body flag, then the left, right, top and bottom margins,
            // then the border. Appending them in another order yields markup that schema
            // validation flags.
            div1.Append(bodyDiv1);
            div1.Append(leftMarginDiv1);
            div1.Append(rightMarginDiv1);
            div1.Append(topMarginDiv1);
            div1.Append(bottomMarginDiv1);
            div1.Append(divBorder1);

            // The second division repeats the first with fresh instances of every element. An Open
            // XML element can have only one parent, and appending one that is already attached
            // throws, so the first div's children cannot be shared.
            DocumentFormat.OpenXml.Wordprocessing.Div div2 = new DocumentFormat.OpenXml.Wordprocessing.Div() { Id = "619607386" };

            DocumentFormat.OpenXml.Wordprocessing.BodyDiv bodyDiv2 = new DocumentFormat.OpenXml.Wordprocessing.BodyDiv() { Val = true };
            DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv leftMarginDiv2 = new DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv rightMarginDiv2 = new DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv topMarginDiv2 = new DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv bottomMarginDiv2 = new DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv() { Val = "0" };

            DocumentFormat.OpenXml.Wordprocessing.DivBorder divBorder2 = new DocumentFormat.OpenXml.Wordprocessing.DivBorder();
            // Same all-None, zero-width border as the first division, built as new objects for the
            // single-parent reason above.
            DocumentFormat.OpenXml.Wordprocessing.TopBorder topBorder2 = new DocumentFormat.OpenXml.Wordprocessing.TopBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.LeftBorder leftBorder2 = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.BottomBorder bottomBorder2 = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.RightBorder rightBorder2 = new DocumentFormat.OpenXml.Wordprocessing.RightBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };

            divBorder2.Append(topBorder2);
            divBorder2.Append(leftBorder2);
            divBorder2.Append(bottomBorder2);
            divBorder2.Append(rightBorder2);

            div2.Append(bodyDiv2);
            div2.Append(leftMarginDiv2);
            div2.Append(rightMarginDiv2);
            div2.Append(topMarginDiv2);
            div2.Append(bottomMarginDiv2);
            div2.Append(divBorder2);

            // The third division follows the same pattern and differs only in its Id.
            DocumentFormat.OpenXml.Wordprocessing.Div div3 = new DocumentFormat.OpenXml.Wordprocessing.Div() { Id = "1592884595" };

            DocumentFormat.OpenXml.Wordprocessing.BodyDiv bodyDiv3 = new DocumentFormat.OpenXml.Wordprocessing.BodyDiv() { Val = true };
            DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv leftMarginDiv3 = new DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv rightMarginDiv3 = new DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv topMarginDiv3 = new DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv bottomMarginDiv3 = new DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv() { Val = "0" };

            DocumentFormat.OpenXml.Wordprocessing.DivBorder divBorder3 = new DocumentFormat.OpenXml.Wordprocessing.DivBorder();
            DocumentFormat.OpenXml.Wordprocessing.TopBorder topBorder3 = new DocumentFormat.OpenXml.Wordprocessing.TopBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.LeftBorder leftBorder3 = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.BottomBorder bottomBorder3 = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.RightBorder rightBorder3 = new DocumentFormat.OpenXml.Wordprocessing.RightBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };

            divBorder3.Append(topBorder3);
            divBorder3.Append(leftBorder3);
            divBorder3.Append(bottomBorder3);
            divBorder3.Append(rightBorder3);

            div3.Append(bodyDiv3);
            div3.Append(leftMarginDiv3);
            div3.Append(rightMarginDiv3);
            div3.Append(topMarginDiv3);
            div3.Append(bottomMarginDiv3);
            div3.Append(divBorder3);

            // The fourth and last division also differs only in its Id.
            DocumentFormat.OpenXml.Wordprocessing.Div div4 = new DocumentFormat.OpenXml.Wordprocessing.Div() { Id = "1929193392" };

            DocumentFormat.OpenXml.Wordprocessing.BodyDiv bodyDiv4 = new DocumentFormat.OpenXml.Wordprocessing.BodyDiv() { Val = true };
            DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv leftMarginDiv4 = new DocumentFormat.OpenXml.Wordprocessing.LeftMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv rightMarginDiv4 = new DocumentFormat.OpenXml.Wordprocessing.RightMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv topMarginDiv4 = new DocumentFormat.OpenXml.Wordprocessing.TopMarginDiv() { Val = "0" };
            DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv bottomMarginDiv4 = new DocumentFormat.OpenXml.Wordprocessing.BottomMarginDiv() { Val = "0" };

            DocumentFormat.OpenXml.Wordprocessing.DivBorder divBorder4 = new DocumentFormat.OpenXml.Wordprocessing.DivBorder();
            DocumentFormat.OpenXml.Wordprocessing.TopBorder topBorder4 = new DocumentFormat.OpenXml.Wordprocessing.TopBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.LeftBorder leftBorder4 = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.BottomBorder bottomBorder4 = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };
            DocumentFormat.OpenXml.Wordprocessing.RightBorder rightBorder4 = new DocumentFormat.OpenXml.Wordprocessing.RightBorder() { Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None, Color = "auto", Size = (DocumentFormat.OpenXml.UInt32Value)0U, Space = (DocumentFormat.OpenXml.UInt32Value)0U };

            divBorder4.Append(topBorder4);
            divBorder4.Append(leftBorder4);
            divBorder4.Append(bottomBorder4);
            divBorder4.Append(rightBorder4);

            div4.Append(bodyDiv4);
            div4.Append(leftMarginDiv4);
            div4.Append(rightMarginDiv4);
            div4.Append(topMarginDiv4);
            div4.Append(bottomMarginDiv4);
            div4.Append(divBorder4);

            // The divisions are added in the order they were built, so the written XML lists them
            // in this sequence.
            divs1.Append(div1);
            divs1.Append(div2);
            divs1.Append(div3);
            divs1.Append(div4);
            // OptimizeForBrowser and AllowPNG are on/off elements written without a Val attribute,
            // which the standard reads as on.
            DocumentFormat.OpenXml.Wordprocessing.OptimizeForBrowser optimizeForBrowser1 = new DocumentFormat.OpenXml.Wordprocessing.OptimizeForBrowser();
            DocumentFormat.OpenXml.Wordprocessing.AllowPNG allowPNG1 = new DocumentFormat.OpenXml.Wordprocessing.AllowPNG();

            // In the web-settings schema sequence, divs must precede optimizeForBrowser, which
            // must precede allowPNG, so these three appends keep that order.
            webSettings1.Append(divs1);
            webSettings1.Append(optimizeForBrowser1);
            webSettings1.Append(allowPNG1);

            // Assigning the finished tree makes it the part's root element. The XML reaches the
            // package when the document is saved, so this assignment has to come after every
            // append above.
            webSettingsPart1.WebSettings = webSettings1;
        }
    }
}
