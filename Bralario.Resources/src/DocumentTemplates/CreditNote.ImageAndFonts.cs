/*
 * Fills two parts of a WordprocessingML package for a credit-note document: an image part whose
 * bytes come from a stream over the class's stored image data, and the font table part, which is
 * built in memory and attached as that part's root element. Both methods take a part the caller
 * has already created and only write its content. The font table declares eight fonts, each
 * described by the same five child properties in the same order. It also carries
 * markup-compatibility settings so that readers lacking the newer Word extension namespaces can
 * still process it.
 */
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace Bralario.Resources.DocumentTemplates
{
    public partial class CreditNote
    {
        // imagePart1 Image
        private void GenerateImagePart1Content(ImagePart imagePart1)
        {
            // The stored image data is turned into a readable stream here; FeedData reads it from
            // the stream's current position, so the stream must start at the first image byte.
            Stream stream = GetBinaryDataStream(imagePart1Data);
            // FeedData truncates whatever the part already held before copying, so calling this
            // method again replaces the image rather than appending to it.
            imagePart1.FeedData(stream);
            // Closing comes only after FeedData has copied the bytes into the part; the part keeps
            // its own data, so the stream is no longer needed.
            stream.Close();
        }

        // ====================FontDefinition - fontTablePart1 ====================
        private void GenerateFontTablePart1Content(FontTablePart fontTablePart1)
        {
            // Ignorable lists prefixes whose elements and attributes a consumer may skip when it
            // does not understand them; each listed prefix must be declared as a namespace on this
            // element, which the w14, w15 and w16se declarations below do.
            DocumentFormat.OpenXml.Wordprocessing.Fonts fonts1 = new DocumentFormat.OpenXml.Wordprocessing.Fonts() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "w14 w15 w16se" } };
            // add namespaces ...
            fonts1.AddNamespaceDeclaration("mc", "http://schemas.openxmlformats.org/markup-compatibility/2006");
            fonts1.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            // w is the main WordprocessingML namespace, which the Font elements built below belong
            // to.
            fonts1.AddNamespaceDeclaration("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            // These three prefixes must match the Ignorable string exactly; renaming one here
            // without changing that string leaves Ignorable naming an undeclared prefix.
            fonts1.AddNamespaceDeclaration("w14", "http://schemas.microsoft.com/office/word/2010/wordml");
            fonts1.AddNamespaceDeclaration("w15", "http://schemas.microsoft.com/office/word/2012/wordml");
            fonts1.AddNamespaceDeclaration("w16se", "http://schemas.microsoft.com/office/word/2015/wordml/symex");

            // Fonts in the table are matched by Name against the font names the document uses, so
            // the string must match exactly, spaces included. The child properties describe the
            // font so a consumer can pick a substitute when that font is not installed.
            DocumentFormat.OpenXml.Wordprocessing.Font font1 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Calibri" };
            // Each Panose value in this table is twenty hex digits, the ten bytes the schema
            // requires for this element.
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number37 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "020F0502020204030204" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet37 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily37 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Swiss };
            // Every font in this table, Wingdings included, is given a variable pitch.
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch37 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            // The four Unicode fields and two code-page fields are each eight hex digits of bit
            // mask, stored as text; nothing here checks them against the actual font file.
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature37 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "E00002FF", UnicodeSignature1 = "4000ACFF", UnicodeSignature2 = "00000001", UnicodeSignature3 = "00000000", CodePageSignature0 = "0000019F", CodePageSignature1 = "00000000" };

            // The children are appended in the order the schema for a font element requires
            // (Panose, character set, family, pitch, signature); reordering them yields markup
            // that fails validation even though each value is unchanged.
            font1.Append(panose1Number37);
            font1.Append(fontCharSet37);
            font1.Append(fontFamily37);
            font1.Append(pitch37);
            font1.Append(fontSignature37);

            // Times New Roman and Arial further down carry identical FontSignature values; only
            // their names, Panose numbers and families set them apart.
            DocumentFormat.OpenXml.Wordprocessing.Font font2 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Times New Roman" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number38 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "02020603050405020304" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet38 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily38 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Roman };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch38 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature38 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "E0002EFF", UnicodeSignature1 = "C0007843", UnicodeSignature2 = "00000009", UnicodeSignature3 = "00000000", CodePageSignature0 = "000001FF", CodePageSignature1 = "00000000" };

            font2.Append(panose1Number38);
            font2.Append(fontCharSet38);
            font2.Append(fontFamily38);
            font2.Append(pitch38);
            font2.Append(fontSignature38);

            DocumentFormat.OpenXml.Wordprocessing.Font font3 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Arial Narrow" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number39 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "020B0606020202030204" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet39 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily39 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Swiss };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch39 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature39 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "00000287", UnicodeSignature1 = "00000800", UnicodeSignature2 = "00000000", UnicodeSignature3 = "00000000", CodePageSignature0 = "0000009F", CodePageSignature1 = "00000000" };

            font3.Append(panose1Number39);
            font3.Append(fontCharSet39);
            font3.Append(fontFamily39);
            font3.Append(pitch39);
            font3.Append(fontSignature39);

            // Palatino Linotype and Times New Roman are the only entries given the Roman family;
            // the other text fonts are Swiss.
            DocumentFormat.OpenXml.Wordprocessing.Font font4 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Palatino Linotype" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number40 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "02040502050505030304" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet40 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily40 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Roman };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch40 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature40 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "E0000287", UnicodeSignature1 = "40000013", UnicodeSignature2 = "00000000", UnicodeSignature3 = "00000000", CodePageSignature0 = "0000019F", CodePageSignature1 = "00000000" };

            font4.Append(panose1Number40);
            font4.Append(fontCharSet40);
            font4.Append(fontFamily40);
            font4.Append(pitch40);
            font4.Append(fontSignature40);

            DocumentFormat.OpenXml.Wordprocessing.Font font5 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Segoe UI" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number41 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "020B0502040204020203" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet41 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily41 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Swiss };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch41 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature41 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "E4002EFF", UnicodeSignature1 = "C000E47F", UnicodeSignature2 = "00000009", UnicodeSignature3 = "00000000", CodePageSignature0 = "000001FF", CodePageSignature1 = "00000000" };

            font5.Append(panose1Number41);
            font5.Append(fontCharSet41);
            font5.Append(fontFamily41);
            font5.Append(pitch41);
            font5.Append(fontSignature41);

            DocumentFormat.OpenXml.Wordprocessing.Font font6 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Arial" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number42 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "020B0604020202020204" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet42 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily42 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Swiss };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch42 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature42 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "E0002EFF", UnicodeSignature1 = "C0007843", UnicodeSignature2 = "00000009", UnicodeSignature3 = "00000000", CodePageSignature0 = "000001FF", CodePageSignature1 = "00000000" };

            font6.Append(panose1Number42);
            font6.Append(fontCharSet42);
            font6.Append(fontFamily42);
            font6.Append(pitch42);
            font6.Append(fontSignature42);

            // Wingdings is the only entry whose character set is "02" instead of "00" and whose
            // family is Auto rather than Swiss or Roman.
            DocumentFormat.OpenXml.Wordprocessing.Font font7 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Wingdings" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number43 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "05000000000000000000" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet43 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "02" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily43 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Auto };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch43 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature43 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "00000000", UnicodeSignature1 = "10000000", UnicodeSignature2 = "00000000", UnicodeSignature3 = "00000000", CodePageSignature0 = "80000000", CodePageSignature1 = "00000000" };

            font7.Append(panose1Number43);
            font7.Append(fontCharSet43);
            font7.Append(fontFamily43);
            font7.Append(pitch43);
            font7.Append(fontSignature43);

            // Calibri Light is a separate entry from Calibri, with its own Panose number and
            // signature, so each name resolves to its own description.
            DocumentFormat.OpenXml.Wordprocessing.Font font8 = new DocumentFormat.OpenXml.Wordprocessing.Font() { Name = "Calibri Light" };
            DocumentFormat.OpenXml.Wordprocessing.Panose1Number panose1Number44 = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = "020F0302020204030204" };
            DocumentFormat.OpenXml.Wordprocessing.FontCharSet fontCharSet44 = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet() { Val = "00" };
            DocumentFormat.OpenXml.Wordprocessing.FontFamily fontFamily44 = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues.Swiss };
            DocumentFormat.OpenXml.Wordprocessing.Pitch pitch44 = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = DocumentFormat.OpenXml.Wordprocessing.FontPitchValues.Variable };
            DocumentFormat.OpenXml.Wordprocessing.FontSignature fontSignature44 = new DocumentFormat.OpenXml.Wordprocessing.FontSignature() { UnicodeSignature0 = "A00002EF", UnicodeSignature1 = "4000207B", UnicodeSignature2 = "00000000", UnicodeSignature3 = "00000000", CodePageSignature0 = "0000019F", CodePageSignature1 = "00000000" };

            font8.Append(panose1Number44);
            font8.Append(fontCharSet44);
            font8.Append(fontFamily44);
            font8.Append(pitch44);
            font8.Append(fontSignature44);

            // Each font element can belong to only one parent; appending the same instance a
            // second time throws because it is already part of a tree, so a new entry needs newly
            // constructed elements.
            fonts1.Append(font1);
            fonts1.Append(font2);
            fonts1.Append(font3);
            fonts1.Append(font4);
            fonts1.Append(font5);
            fonts1.Append(font6);
            fonts1.Append(font7);
            fonts1.Append(font8);

            // Assigning Fonts makes fonts1 the part's root element, replacing any font table
            // content the part held; it is written out when the package is saved.
            fontTablePart1.Fonts = fonts1;
        }
    }
}
