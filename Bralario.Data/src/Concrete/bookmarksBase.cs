/*
 * Builds the catalogue of Word template bookmarks, resolves bookmark values for a document, and
 * offers helpers for assembling repeating table sections. Available lists the date and
 * organisation bookmarks, and subclasses can override it to add their own, using AddBookmark with
 * Prefix or Merge. GetBookmarkValue resolves only the Source keys that Available registers here,
 * so both lists must change together. The table helpers copy a section and its cells out of a
 * layout under a new name, then add both to an output table. GetBookmarkTableCell turns cell text
 * with angle-bracket placeholders into a format string plus the ordered list of bookmark names.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public abstract class bookmarksBase
    {
        /// <summary>
        /// Label put in front of bookmark descriptions by AddBookmark; it must be set before that
        /// method is called, because it is used with Replace.
        /// </summary>
        public string Prefix { get; set; }

        public virtual List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables=false)
        {
            // Common bookmarks use Source as Name, so these names carry no prefix.
            var bookmarks = new List<WordTemplateBookmark>();

            // Common Bookmarks
            AddBookmarkNoPrefix(bookmarks, "Current_Date", Strings.BookmarkCommonCurrentDate);
            AddBookmarkNoPrefix(bookmarks, "Current_Long_Date", Strings.BookmarkCommonCurrentLongDate);
            AddBookmarkNoPrefix(bookmarks, "Current_Date_d_MMM_yyyy", Strings.BookmarkCommonCurrentDatedMMMyyyy);

            // Common Organisation Bookmarks
            AddBookmarkNoPrefix(bookmarks, "Organisation_Name", Strings.BookmarkCommonName);
            AddBookmarkNoPrefix(bookmarks, "Organisation_ABN", Strings.BookmarkCommonABN);
            AddBookmarkNoPrefix(bookmarks, "Organisation_Address", Strings.BookmarkCommonAddress);
            AddBookmarkNoPrefix(bookmarks, "Organisation_Phone", Strings.BookmarkCommonPhone);
            AddBookmarkNoPrefix(bookmarks, "Organisation_Fax", Strings.BookmarkCommonFax);
            AddBookmarkNoPrefix(bookmarks, "Organisation_Website", Strings.BookmarkCommonWebsite);
            AddBookmarkNoPrefix(bookmarks, "Organisation_Email", Strings.BookmarkCommonEmail);
          
            return bookmarks;
        }

        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation,WordTemplateBookmark wordTemplateBookmark, SecurityMatrix securityMatrix, Contact attnTo = null)
        {
            // Unknown sources and a null organisation both return the result as first constructed,
            // with WasFound not set.
            var result = new WordTemplateBookmarkResult();

            if (organisation == null)
                return result;

            // Uses the local machine date, with the time dropped, for all three date bookmarks.
            DateTime currentDate = DateTime.Now.Date;

            switch (wordTemplateBookmark.Source)
            {
                // Common 
                case "Current_Date": result.WasFound = true; result.Value = currentDate.ToShortDateString(); break;
                case "Current_Long_Date": result.WasFound = true; result.Value = currentDate.Date.ToLongDateString(); break;
                case "Current_Date_d_MMM_yyyy": result.WasFound = true; result.Value = currentDate.ToString("d MMM yyyy"); break;

                // Organisation 
                case "Organisation_Name": result.WasFound = true; result.Value = organisation.Name; break;
                case "Organisation_ABN": result.WasFound = true; result.Value = organisation.ABN; break;
                // Address and Phones are dereferenced without checks, so an organisation missing
                // either makes these cases throw.
                case "Organisation_Address": result.WasFound = true; result.Value = organisation.Address.Formatted; break;
                case "Organisation_Phone": result.WasFound = true; result.Value = organisation.Phones.Phone; break;
                case "Organisation_Fax": result.WasFound = true; result.Value = organisation.Phones.Phone2; break;
                case "Organisation_Website": result.WasFound = true; result.Value = organisation.Website; break;
                case "Organisation_Email": result.WasFound = true; result.Value = organisation.Email; break;
                default:
                    break;
            }


            return result;
        }

        public virtual WordTable GetTableLayout(string tableName,string source, SecurityMatrix securityMatrix)
        {
            // Has no layout here, so the table helpers get null unless a subclass overrides this.
            return null;
        }
       
        public WordTableSection GetWordTableSection(string sectionType, string sectionName, WordTable tableLayout)
        {          
            WordTableSection section = null;

            try
            {
                // FirstOrDefault yields null when no section has this type, or tableLayout is
                // null; the exception this raises is caught below, so the method returns null.
                section = tableLayout.Sections.Where(s => s.SectionType == sectionType).FirstOrDefault().CopyToNew();
                section.SectionName = sectionName;
            }
            catch(Exception)
            {
                //the section type was not found
            }

            return section;
        }

        public List<WordTableCell> GetSectionCells(string sectionType, string sectionName, WordTable tableLayout)
        {
            var sectionCells = new List<WordTableCell>();
            // Unlike the section lookup, a null tableLayout throws here; each matching cell is
            // copied so the layout's cells keep their original section.
            tableLayout.Cells.Where(c=> c.Section == sectionType).ToList().ForEach(c =>
            {
                var cell = c.CopyToNew();
                cell.Section = sectionName;
                sectionCells.Add(cell);
            });
            return sectionCells;
        }

        public void AddSectionToTable(WordTableSection section,List<WordTableCell> cells,WordTable table)
        {
            // Section and cells are added together or not at all, so the table never gets a
            // section without cells or cells without a section.
            if (section != null && section.Rows.Count > 0 && cells.Count > 0)
            {
                table.Sections.Add(section);
                table.Cells.AddRange(cells);
            }
        }

        #region utility methods

        protected void Merge(List<WordTemplateBookmark> bookmarks, List<WordTemplateBookmark> with)
        {
            with.ForEach(w =>
            {
                // Keeps the first bookmark with a given Name; later entries from with that share
                // that name are skipped.
                if (bookmarks.Where(b => b.Name == w.Name).FirstOrDefault() == null)
                    bookmarks.Add(w);
            });
        }

        protected void AddBookmark(List<WordTemplateBookmark> bookmarks, string source, string description)
        {
            // With Prefix "Bill To" and description "Name", Description becomes "Bill To Name" and
            // Name "Bill_To_Name".
            bookmarks.Add(new WordTemplateBookmark() { Description = string.Format("{0} {1}", Prefix, description), Source = source, Name = string.Format("{0}_{1}", Prefix.Replace(" ", "_"), description), Prefix = Prefix });
        }

        protected void AddBookmarkNoPrefix(List<WordTemplateBookmark> bookmarks, string source, string description)
        {
            bookmarks.Add(new WordTemplateBookmark() { Description = description, Source = source, Name = source});
        }


        public BookmarkTableCell GetBookmarkTableCell(string cellText)
        {
            var bookmarkTableCell = new BookmarkTableCell();
            try
            {
                var newCellText = string.Empty;
                var bookmarkName = string.Empty;
                var bookmarkText = string.Empty;

                var currentPosition = 0;
                var placeHolderStart = cellText.IndexOf("<", currentPosition);
                var placeHolderEnd = 9999;
                while (placeHolderStart >= 0)
                {
                    // A '<' with no later '>' gives -1 here, so the Substring below throws and the
                    // catch restores the original text.
                    placeHolderEnd = cellText.IndexOf(">", placeHolderStart);
                    // Copies the literal text before the placeholder, then replaces the
                    // placeholder with its index; "Dear <Name>, ref <Ref>" becomes "Dear {0}, ref
                    // {1}" with names Name then Ref.
                    newCellText = string.Format("{0}{1}", newCellText, cellText.Substring(currentPosition, placeHolderStart - currentPosition));
                    bookmarkText = cellText.Substring(placeHolderStart + 1, placeHolderEnd - (placeHolderStart + 1));
                    bookmarkTableCell.BookmarkNames.Add(bookmarkText);
                    newCellText = string.Format("{0}{1}", newCellText, string.Format("{{{0}}}", bookmarkTableCell.BookmarkNames.Count - 1));
                    currentPosition = placeHolderEnd + 1;
                    placeHolderStart = cellText.IndexOf("<", currentPosition);
                }
                // Appends any text after the last placeholder; text with no '<' passes through
                // unchanged with no names.
                newCellText = string.Format("{0}{1}", newCellText, cellText.Substring(currentPosition, cellText.Length - currentPosition));
                bookmarkTableCell.CellText = newCellText;
            }
            catch
            {
                bookmarkTableCell.CellText = cellText;
            }
            // Runs on the fallback text too, turning line feeds into the platform newline.
            bookmarkTableCell.CellText = bookmarkTableCell.CellText.Replace("\n", Environment.NewLine);
            return bookmarkTableCell;
        }

        #endregion

    }

    /// <summary>
    /// Holds the placeholder-free format text and the bookmark names whose positions match the {n}
    /// indexes in it.
    /// </summary>
    public class BookmarkTableCell
    {
        public BookmarkTableCell()
        {
            // Starts with an empty list so GetBookmarkTableCell can add names straight away.
            this.BookmarkNames = new List<string>();
        }
        public string CellText { get; set; }
        public List<string> BookmarkNames { get; set; }
    }
}
