/*
 * Implements the Word proxy by turning folder and name pairs into .docx paths and handing the work
 * to a fresh templateFactory, for building or updating templates, or a fresh documentFactory, for
 * reading and filling bookmarks, comparing and open tests. No state carries over between calls
 * apart from the extension constant. File methods change files on disk and return the path, and
 * byte-array methods return new bytes. CreateDocument first places a copy of the template at the
 * destination and then fills the bookmarks in that copy.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Bralario.Data.Word.Abstract;
using System;
using System.Collections.Generic;
using Bralario.Data.Word.Entities;
using System.IO;
using Table = Bralario.Data.Word.Entities.Table;

namespace Bralario.Data.Word.Concrete
{
    public class WordTemplateProxy : IWordTemplateProxy
    {
        /// <summary>
        /// Appended to every name argument, so callers pass names without an extension; folder
        /// "C:\data" and name "Invoice" give "C:\data\Invoice.docx".
        /// </summary>
        private const string templateExtension = ".docx";



        public string CreateTemplate(string folder, string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            templateFactory factory = new templateFactory();
            string result = Path.Combine(folder, name + templateExtension);
            if (File.Exists(result))
            {
                File.Delete(result);
            }
            factory.CreatePackage(result, bookmarks, tables);
            return result;
        }

        public byte[] CreateTemplateAsByteArray(string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            templateFactory factory = new templateFactory();
            return factory.CreatePackageAsBytes(name, bookmarks, tables);

        }

        public string UpdateTemplate(string folder, string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            templateFactory factory = new templateFactory();
            string result = Path.Combine(folder, name + templateExtension);
            // A missing template is built from scratch through CreateTemplate, so this method acts
            // as create-or-update and returns the same path either way.
            if(!File.Exists(result))
            {
                return CreateTemplate(folder, name, bookmarks, tables);
            }
            factory.UpdatePackage(result, bookmarks, tables);
            return result;
        }

        public byte[] UpdateTemplateAsByteArray(byte[] template, IDictionary<string, string> bookmarks, IList<TableBookmark> tables)
        {
            templateFactory factory = new templateFactory();
            return factory.UpdatePackageAsByteArray(template, bookmarks, tables);
        }

        public IDictionary<string, string> ReadBookmarks(string folder, string name)
        {
            documentFactory factory = new documentFactory();
            string result = Path.Combine(folder, name + templateExtension);
            return factory.ReadBookmarks(result);
        }

        public IDictionary<string, string> ReadBookmarks(byte[] template)
        {
            documentFactory factory = new documentFactory();
            return factory.ReadBookmarks(template);
        }

        public byte[] CreateDocumentAsByteArray(byte[] template, IDictionary<string, string> bookmarks, IList<Table> tables,
            MemoryStream logo, bool keepBookmarks)
        {
            // Only this path sets ReportLogo; CreateDocument builds its factory without a logo.
            documentFactory factory = new documentFactory() { ReportLogo = logo };
            return factory.UpdateBookmarks(template, bookmarks, tables, keepBookmarks);
        }

        public string CreateDocument(string destinationFolder, string destinationName, string templateFolder, string templateName,
            IDictionary<string, string> bookmarks, IList<Table> tables, bool keepBookmarks)
        {
            string destinationfilename = Path.Combine(destinationFolder, destinationName + templateExtension);
            string templatefilename = Path.Combine(templateFolder, templateName + templateExtension);
            // Deleting first is needed because File.Copy without the overwrite flag throws when
            // the destination already exists.
            if (File.Exists(destinationfilename))
            {
                File.Delete(destinationfilename);
            }
            if(templatefilename.EndsWith(".dotx"))
            {
                convertDotxToDocx(templatefilename, destinationfilename);
            }
            else
            {
                File.Copy(templatefilename, destinationfilename);
            }
            documentFactory factory = new documentFactory();
            factory.UpdateBookmarks(destinationfilename, bookmarks, tables, keepBookmarks);
            return destinationfilename;
        }

        public bool TestCanOpen(byte[] file)
        {
            documentFactory factory = new documentFactory();
            return factory.CanOpen(file);
        }

        /// <summary>
        /// Loads the whole template into memory, switches the package type to Document, links the
        /// source path as the attached template, and writes the result to filename, so the template
        /// file itself is only read.
        /// </summary>
        private void convertDotxToDocx(string templatename, string filename)
        {
            // Path.Combine returns templatename unchanged when it is already absolute; otherwise
            // it is resolved against the current directory.
            var path = Path.Combine(Environment.CurrentDirectory, templatename);
            MemoryStream vestedOpenXmlStream;
            using (var openXmlTemplateStream = File.OpenRead(path))
            {
                // Created with a capacity rather than wrapped around a byte array, so the stream
                // can grow when the package is rewritten.
                vestedOpenXmlStream = new MemoryStream((int)openXmlTemplateStream.Length);
                CopyStream(openXmlTemplateStream, vestedOpenXmlStream);
        
                // CopyStream leaves the position at the end; rewinding lets the package be read
                // from the start.
                vestedOpenXmlStream.Position = 0;
            }
        
            // Disposing the package at the end of this block writes its changes into the stream,
            // which must happen before ToArray runs.
            using (var wordDocument = WordprocessingDocument.Open(vestedOpenXmlStream, true))
            {
                wordDocument.ChangeDocumentType(WordprocessingDocumentType.Document);
                var mainPart = wordDocument.MainDocumentPart;
                mainPart.DocumentSettingsPart
                    .AddExternalRelationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/attachedTemplate",
                            new Uri(path, UriKind.Absolute));
                mainPart.Document.Save();
            }

            File.WriteAllBytes(filename, vestedOpenXmlStream.ToArray());

        }
        /// <summary>
        /// A MemoryStream source is written whole with WriteTo, ignoring its current position; any
        /// other stream is read in 2048-byte chunks until Read returns 0, and a null source copies
        /// nothing.
        /// </summary>
        private void CopyStream(Stream source, Stream target)
        {
            if (source != null)
            {
                if (source is MemoryStream ms)
                    ms.WriteTo(target);
                else
                {
                    var buffer = new byte[2048];
                    var count = buffer.Length;
                    int n;
                    while ((n = source.Read(buffer, 0, count)) != 0)
                        target.Write(buffer, 0, n);
                }
            }
        }

        public bool AreDocumentContentsEqual(byte[] document1, byte[] document2)
        {
            documentFactory factory = new documentFactory();
            return factory.AreDocumentContentsEqual(document1, document2);
        }
    }
}
