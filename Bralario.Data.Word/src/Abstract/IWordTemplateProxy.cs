/*
 * Declares the operations for building Word templates with named bookmarks and tables, filling
 * them into documents, and inspecting files. Most operations come in a file form that works with
 * folder and name paths and a byte-array form that works in memory. Template methods take
 * TableBookmark lists, while document methods take Table entities.
 */
using System.Collections.Generic;
using Bralario.Data.Word.Entities;
using System.IO;

namespace Bralario.Data.Word.Abstract
{
    public interface IWordTemplateProxy
    {
        string CreateTemplate(string folder, string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables);
        byte[] CreateTemplateAsByteArray(string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables);
        string UpdateTemplate(string folder, string name, IDictionary<string, string> bookmarks, IList<TableBookmark> tables);
        byte[] UpdateTemplateAsByteArray(byte[] template, IDictionary<string, string> bookmarks, IList<TableBookmark> tables);
        IDictionary<string, string> ReadBookmarks(string folder, string name);
        IDictionary<string, string> ReadBookmarks(byte[] template);       
        string CreateDocument(string destinationFolder, string destinationName, string templateFolder, string templateName, IDictionary<string, string> bookmarks, IList<Table> tables, bool keepBookmarks);
        /// <summary>
        /// Only this document method takes a logo stream; the implementation hands it to the
        /// document factory as ReportLogo.
        /// </summary>
        byte[] CreateDocumentAsByteArray(byte[] template, IDictionary<string, string> bookmarks, IList<Table> tables, MemoryStream logo, bool keepBookmarks);
        bool TestCanOpen(byte[] file);
        bool AreDocumentContentsEqual(byte[] document1, byte[] document2);
    }
}
