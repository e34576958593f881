using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Bralario.Data.Excel.Concrete
{
    /// <summary>
    /// Repairs a package whose relationships hold external targets that are not valid URIs (for
    /// example a malformed mailto hyperlink), which stops the package from opening.
    /// </summary>
    internal static class HandleInvalidUri
    {
        private static readonly XNamespace relationshipsNamespace = "http://schemas.openxmlformats.org/package/2006/relationships";

        /// <summary>
        /// Every external relationship target that does not parse as a URI is replaced, in place
        /// in the stream, by what invalidUriHandler returns for it. The stream stays open.
        /// </summary>
        public static void FixInvalidUri(Stream fs, Func<string, string> invalidUriHandler)
        {
            using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Update, true))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.FullName.EndsWith(".rels", StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    XDocument relationships;
                    using (Stream entryStream = entry.Open())
                    {
                        relationships = XDocument.Load(entryStream);
                    }

                    bool changed = false;
                    foreach (XElement relationship in relationships.Descendants(relationshipsNamespace + "Relationship"))
                    {
                        XAttribute target = relationship.Attribute("Target");
                        Uri uri;
                        if ((string)relationship.Attribute("TargetMode") == "External" && target != null && !Uri.TryCreate(target.Value, UriKind.RelativeOrAbsolute, out uri))
                        {
                            target.Value = invalidUriHandler(target.Value);
                            changed = true;
                        }
                    }

                    if (changed)
                    {
                        string name = entry.FullName;
                        entry.Delete();
                        using (Stream entryStream = archive.CreateEntry(name).Open())
                        {
                            relationships.Save(entryStream);
                        }
                    }
                }
            }
        }
    }
}
