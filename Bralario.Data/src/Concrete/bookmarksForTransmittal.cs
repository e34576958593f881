/*
 * Builds the bookmark catalogue for transmittal Word templates and resolves each bookmark to a
 * value for one transmittal. Available lists organisation bookmarks from the base class, then
 * transmittal fields, then project bookmarks, and optionally two table bookmarks. GetBookmarkValue
 * resolves values in the same order: base lookup, transmittal switch, then a fresh
 * bookmarksForProject fed with the transmittal's project. Table bookmarks go through
 * GetTableLayout, which defines each template, and then BuildTable, which expands a saved template
 * into header, repeated detail sections and footer. Cell placeholders in those sections are
 * replaced through UpdateTableBookmarks and GetTableBookmarkValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class bookmarksForTransmittal : bookmarksBase
    {
        /// <summary>
        /// Sets Prefix before any other call, so every inherited member that reads it sees the
        /// transmittal value.
        /// </summary>
        public bookmarksForTransmittal()
        {
            Prefix = "Transmittal";
        }
        
        /// <summary>
        /// The includeTables argument is not forwarded. Both base and project lookups get false, so
        /// only this class's two table bookmarks can appear.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            // Starts from the organisation-level list so transmittal bookmarks come after the
            // shared ones.
            var bookmarks = base.Available(organisationId, customFieldsRead, false);
           
            // These source keys must match the case labels in GetBookmarkValue exactly, or a
            // listed bookmark never resolves.
            AddBookmark(bookmarks, "Transmittal_Display_Number", Strings.BookmarkTransmittalDisplayNumber);
            AddBookmark(bookmarks, "Transmittal_Subject", Strings.BookmarkTransmittalSubject); 
            AddBookmark(bookmarks, "Transmittal_Sender", Strings.BookmarkTransmittalSender);
            AddBookmark(bookmarks, "Transmittal_SentDate", Strings.BookmarkTransmittalSentDate); 
            AddBookmark(bookmarks, "Transmittal_Reason", Strings.BookmarkTransmittalReason); 
            AddBookmark(bookmarks, "Transmittal_Delivered_By", Strings.BookmarkTransmittalDeliveredBy); 
            AddBookmark(bookmarks, "Transmittal_Message", Strings.BookmarkTransmittalMessage); 
            
            // A fresh project helper supplies the project bookmarks, so a transmittal template can
            // also use any project field.
            bookmarksForProject bfProject = new bookmarksForProject();
            var projectBookmarks = bfProject.Available(organisationId, customFieldsRead, false);
            Merge(bookmarks, projectBookmarks);

            if (includeTables)
            {
                // Added without the prefix because their keys are matched verbatim in
                // GetBookmarkValue and GetTableLayout.
                AddBookmarkNoPrefix(bookmarks, "DISTRIBUTION_LIST_TABLE", Strings.DistributionList);
                AddBookmarkNoPrefix(bookmarks, "TRANSMITTAL_FILES_TABLE", Strings.TransmittalFiles);
            }
            
            return bookmarks;
        }

        /// <summary>
        /// Resolves one bookmark in three stages, and the first stage that sets WasFound wins. For
        /// example, "Transmittal_Subject" misses in the base lookup, hits the switch and returns
        /// the subject. A project-only key misses both and falls through to the project helper.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Bralario.Models.Organisation organisation, Transmittal transmittal, WordTemplateBookmark wordTemplateBookmark, Contact currentUser, SecurityMatrix securityMatrix, Dictionary<long, WordTable> tables, Currency defaultCurrency)
        {
            // The base lookup gets null for its last argument, so only organisation-level values
            // are resolved here.
            var result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix, null);

            if (result.WasFound)
            {
                return result;
            }

            // Without a transmittal, the unfound base result is returned as is, and the project
            // fallback is skipped because it reads transmittal.Project.
            if (transmittal == null)
            {
                return result;
            }

            switch (wordTemplateBookmark.Source)
            {
                case "Transmittal_Display_Number":
                    result.WasFound = true;
                    result.Value = transmittal.DisplayNumber;
                    break;
                case "Transmittal_Subject":
                    result.WasFound = true;
                    result.Value = transmittal.Subject;
                    break;
                case "Transmittal_Sender":
                    result.WasFound = true;
                    // Fills the localized XYZAtABC pattern with the sender contact's name and that
                    // contact's organisation name, in that order.
                    result.Value = string.Format(Strings.XYZAtABC, transmittal.Contact.Name, transmittal.Contact.Organisation.Name);
                    break;
                case "Transmittal_SentDate":
                    result.WasFound = true;
                    // A null SentDate gives an empty string, but WasFound stays true, so an unsent
                    // transmittal never falls through to the project lookup.
                    if (transmittal.SentDate.HasValue)
                    {
                        try
                        {
                            // Converts the stored date into the organisation's time zone before
                            // formatting it as a short date. Any exception thrown while doing this
                            // leaves the value empty and does not fail the document.
                            result.Value = transmittal.SentDate.Value.AsLocalTime(transmittal.Organisation.TimeZoneId).ToShortDateString();
                        }
                        catch (Exception)
                        {
                            result.Value = string.Empty;
                        }
                    }
                    else
                    {
                        result.Value = string.Empty;
                    }
                    
                    break;
                case "Transmittal_Reason":
                    result.WasFound = true;
                    result.Value = transmittal.TransmittalReason.Description;
                    break;
                case "Transmittal_Delivered_By":
                    result.WasFound = true;
                    // Known method codes are translated into localized labels. Any other code is
                    // passed through raw. The pieces are then joined by ToCVSList in the order of
                    // DeliveryMethods.
                    result.Value = transmittal.DeliveryMethods
                        .Select(dm => 
                        {
                            switch (dm.Method)
                            {
                                case "EMAIL":
                                    return Strings.Email;
                                case "SYNERGY":
                                    return Strings.Synergy;
                                default:
                                    return dm.Method;
                            }
                        })
                        .ToCVSList();
                    break;
                case "Transmittal_Message":
                    result.WasFound = true;
                    result.Value = transmittal.FeedItem.Message;
                    break;
                // Table bookmarks flag IsTable and attach a built table instead of a text value.
                case "DISTRIBUTION_LIST_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    // Picks the saved layout keyed by this bookmark's Id, or null when the
                    // dictionary has no entry for it.
                    var dlTable = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(dlTable, transmittal, currentUser, securityMatrix);
                    break;
                case "TRANSMITTAL_FILES_TABLE":
                    result.WasFound = true;
                    result.IsTable = true;
                    var tFilesTable = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                    result.Table = BuildTable(tFilesTable, transmittal, currentUser, securityMatrix);
                    break;
            }

            // Only keys the switch did not match reach the project lookup below.
            if (result.WasFound)
            {
                return result;
            }

            bookmarksForProject bfProject = new bookmarksForProject();
            // Passes null for the argument this class never fills and passes defaultCurrency on
            // unchanged.
            result = bfProject.GetBookmarkValue(organisation, transmittal.Project, wordTemplateBookmark, currentUser, securityMatrix, tables, null, defaultCurrency);
            return result;
        }

        /// <summary>
        /// Layouts defined by the base class take precedence. Of this class's sources, only the two
        /// table keys get a real layout, and any other source gets an empty WordTable, so this
        /// method does not return null.
        /// </summary>
        public override WordTable GetTableLayout(string tableName, string source, SecurityMatrix securityMatrix)
        {
            WordTable table = null;

            table = base.GetTableLayout(tableName, source, securityMatrix);
            
            if (table == null)
            {
                switch (source)
                {
                    case "DISTRIBUTION_LIST_TABLE":
                        table = distributionListTable(tableName, securityMatrix);
                        break;
                    case "TRANSMITTAL_FILES_TABLE":
                        table = transmittalFilesTable(tableName, securityMatrix);
                        break;
                    default:
                        table = new WordTable();
                        break;
                }
            }
 
            return table;
        }

        /// <summary>
        /// Defines the editable template for the distribution list: three columns with top and
        /// bottom borders, one bold header row, and one detail row of placeholders. The detail
        /// section's Bookmarks list names the placeholders offered for that section.
        /// </summary>
        private WordTable distributionListTable(string tableName, SecurityMatrix securityMatrix)
        {
            WordTable tableResult = new WordTable(tableName, "DISTRIBUTION_LIST_TABLE", 3);
            tableResult.Border.Top = true;
            tableResult.Border.Bottom = true;

            #region Header

            WordTableSection section = new WordTableSection();

            // Each section gets a localized display title and a fixed key. The cells refer back to
            // the section only through the key string in their Section property.
            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());

            // Header cells are plain text with no angle brackets, so UpdateTableBookmarks leaves
            // them untouched when the table is built.
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 1,
                Row = 1,
                Text = "Contact name",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 2,
                Row = 1,
                Text = "Personnel name",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 3,
                Row = 1,
                Text = "Email address",
                BackgroundColour = 14540253,
                IsBold = true
            });

            tableResult.Sections.Add(section);

            #endregion

            #region Details

            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());

            // Angle-bracket text marks these cells as placeholders, which the build step replaces
            // for each contact.
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 1,
                Row = 1,
                Text = "<Contact Name>",
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 2,
                Row = 1,
                Text = "<Personnel Name>"
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 3,
                Row = 1,
                Text = "<Email>"
            });

            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<CONTACT_NAME>", Text = Strings.BookmarkProjectContactsContactName },
                new WordTableBookmark { Id = "<CONTACT_EMAIL>", Text = Strings.BookmarkProjectContactsContactEmail },
                new WordTableBookmark { Id = "<PERSONNEL_NAME>", Text = Strings.BookmarkProjectContactsPersonnelName }
            };

            tableResult.Sections.Add(section);

            #endregion

            return tableResult;
        }

        /// <summary>
        /// Defines the files template in the same way as the distribution list, but with five
        /// columns. Its detail row is filled with localized bookmark captions instead of
        /// angle-bracket placeholders.
        /// </summary>
        private WordTable transmittalFilesTable(string tableName, SecurityMatrix securityMatrix)
        {
            WordTable tableResult = new WordTable(tableName, "TRANSMITTAL_FILES_TABLE", 5);
            tableResult.Border.Top = true;
            tableResult.Border.Bottom = true;

            #region Header

            WordTableSection section = new WordTableSection();

            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());

            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 1,
                Row = 1,
                Text = "File",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 2,
                Row = 1,
                Text = "File name",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 3,
                Row = 1,
                Text = "Revision",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 4,
                Row = 1,
                Text = "Revision date",
                BackgroundColour = 14540253,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "HEADER",
                Column = 5,
                Row = 1,
                Text = "Type",
                BackgroundColour = 14540253,
                IsBold = true
            });

            tableResult.Sections.Add(section);

            #endregion

            #region Details

            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());

            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 1,
                Row = 1,
                Text = Strings.BookmarkTransmittalFilesFiles,
                IsBold = true
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 2,
                Row = 1,
                Text = Strings.BookmarkTransmittalFilesFileName
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 3,
                Row = 1,
                Text = Strings.BookmarkTransmittalFilesRevision
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 4,
                Row = 1,
                Text = Strings.BookmarkTransmittalFilesRevisionDate
            });
            tableResult.Cells.Add(new WordTableCell
            {
                Section = "DETAILS",
                Column = 5,
                Row = 1,
                Text = Strings.BookmarkTransmittalFilesType
            });

            // The same six placeholder IDs appear in the GetTableBookmarkValue switch, where the
            // words are matched in upper case.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<FILES>", Text = Strings.BookmarkTransmittalFilesFiles },
                new WordTableBookmark { Id = "<DOCUMENT NAME>", Text = Strings.BookmarkTransmittalFilesDocumentName },
                new WordTableBookmark { Id = "<FILE NAME>", Text = Strings.BookmarkTransmittalFilesFileName },
                new WordTableBookmark { Id = "<REVISION>", Text = Strings.BookmarkTransmittalFilesRevision },
                new WordTableBookmark { Id = "<REVISION_DATE>", Text = Strings.BookmarkTransmittalFilesRevisionDate },
                new WordTableBookmark { Id = "<TYPE>", Text = Strings.BookmarkTransmittalFilesType }
            };

            tableResult.Sections.Add(section);

            #endregion

            return tableResult;
        }

        /// <summary>
        /// Dispatches on the saved layout's Source, so table must not be null. An unknown source
        /// yields null, which becomes the result's Table.
        /// </summary>
        private WordTable BuildTable(WordTable table, Transmittal transmittal, Contact currentUser, SecurityMatrix securityMatrix)
        {
            switch (table.Source)
            {
                case "DISTRIBUTION_LIST_TABLE":
                    return BuildDistributionListDetailsTable(table, transmittal, securityMatrix, currentUser);
                case "TRANSMITTAL_FILES_TABLE":
                    return BuildTransmittalFilesTable(table, transmittal, securityMatrix, currentUser);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds a distribution table from its saved layout. It copies the border and columns,
        /// then appends the header once, one detail section for each recipient, and then the
        /// footer, in that order.
        /// </summary>
        private WordTable BuildDistributionListDetailsTable(WordTable table, Transmittal transmittal, SecurityMatrix securityMatrix, Contact currentUser)
        {
            // Build the Table
            WordTable tableResult = new WordTable();
            // Copies are used so the saved layout's border and column objects are not shared with
            // the output table.
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();

            table.Columns.ForEach(col =>
            {
                tableResult.Columns.Add(col.CopyToNew<WordTableColumn>());
            });

            tableResult.Source = table.Source;

            tableResult.TableName = table.TableName;

            try
            {
                #region Do Header

                string section = "HEADER";

                WordTableSection sectionTemplate = GetWordTableSection("HEADER", section, table);
                var templateCells = GetSectionCells("HEADER", section, table);

                // Header and footer get null transmittal, contact and document, so only
                // placeholders that need none of these can resolve there.
                UpdateTableBookmarks(templateCells, null, null, null, securityMatrix, currentUser);

                AddSectionToTable(sectionTemplate, templateCells, tableResult);

                #endregion

                #region Do contacts in Transmittal

                // Drops the feed contact whose personnel contact is the transmittal's own contact,
                // so the sender is not listed as a recipient.
                var loadedContacts = transmittal
                .FeedItem
                .FeedContacts
                .Where(c => c.ProjectContact.PersonnelContact.Id != transmittal.ContactId)
                .ToList();

                loadedContacts.ForEach(feedContact =>
                {
                    // The number comes from the unfiltered FeedContacts list, so numbering can
                    // skip. With the feed [sender, A, B], the sections are DETAILS1 and DETAILS2.
                    section = "DETAILS" + transmittal.FeedItem.FeedContacts.ToList().IndexOf(feedContact).ToString();

                    sectionTemplate = GetWordTableSection("DETAILS", section, table);
                    templateCells = GetSectionCells("DETAILS", section, table);

                    // Passes the recipient's project contact so that the contact placeholders
                    // resolve for this row.
                    UpdateTableBookmarks(templateCells, transmittal, feedContact.ProjectContact, null, securityMatrix, currentUser);

                    AddSectionToTable(sectionTemplate, templateCells, tableResult);
                });

                #endregion

                #region Do Footer

                section = "FOOTER";

                sectionTemplate = GetWordTableSection("FOOTER", section, table);
                templateCells = GetSectionCells("FOOTER", section, table);

                UpdateTableBookmarks(templateCells, null, null, null, securityMatrix, currentUser);

                AddSectionToTable(sectionTemplate, templateCells, tableResult);
                #endregion
            }
            catch (Exception)
            {
                // The rethrow lets any exception reach the caller unchanged, and no partial table
                // is returned.
                throw;
            }

            return tableResult;
        }

        /// <summary>
        /// Works like the distribution build, but repeats the detail section once for each document
        /// in the feed item, in list order.
        /// </summary>
        private WordTable BuildTransmittalFilesTable(WordTable table, Transmittal transmittal, SecurityMatrix securityMatrix, Contact currentUser)
        {
            // Build the Table
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();

            table.Columns.ForEach(col =>
            {
                tableResult.Columns.Add(col.CopyToNew<WordTableColumn>());
            });

            tableResult.Source = table.Source;

            tableResult.TableName = table.TableName;

            try
            {
                #region Do Header

                string section = "HEADER";

                WordTableSection sectionTemplate = GetWordTableSection("HEADER", section, table);
                var templateCells = GetSectionCells("HEADER", section, table);

                UpdateTableBookmarks(templateCells, null, null, null, securityMatrix, currentUser);

                AddSectionToTable(sectionTemplate, templateCells, tableResult);

                #endregion

                #region Do Documents in Transmittal

                transmittal
                .FeedItem
                .Documents
                .ToList()
                .ForEach(document =>
                {
                    // Sections are numbered from zero. For the first document, the section is
                    // DETAILS0, while its FILES placeholder shows 1.
                    section = "DETAILS" + transmittal.FeedItem.Documents.ToList().IndexOf(document).ToString();

                    sectionTemplate = GetWordTableSection("DETAILS", section, table);
                    templateCells = GetSectionCells("DETAILS", section, table);

                    // Only the document is supplied here, so the files placeholders resolve and
                    // the contact ones do not.
                    UpdateTableBookmarks(templateCells, transmittal, null, document, securityMatrix, currentUser);

                    AddSectionToTable(sectionTemplate, templateCells, tableResult);
                });

                #endregion

                #region Do Footer

                section = "FOOTER";

                sectionTemplate = GetWordTableSection("FOOTER", section, table);
                templateCells = GetSectionCells("FOOTER", section, table);

                UpdateTableBookmarks(templateCells, null, null, null, securityMatrix, currentUser);

                AddSectionToTable(sectionTemplate, templateCells, tableResult);
                #endregion
            }
            catch (Exception)
            {
                throw;
            }

            return tableResult;
        }

        /// <summary>
        /// Rewrites each cell's text in place. Only non-null text containing "&lt;" is treated as
        /// holding placeholders, and all other cells keep their template text.
        /// </summary>
        private void UpdateTableBookmarks(List<WordTableCell> cells, Transmittal transmittal, ProjectContact contact, FeedDocument document, SecurityMatrix securityMatrix, Contact currentUser)
        {
            cells.ForEach(c =>
            {
                if (c.Text != null)
                {
                    if (c.Text.Contains("<"))
                    {
                        c.Text = GetTableBookmarkValue(c.Text, transmittal, contact, document, currentUser, securityMatrix);
                    }
                }
            });
        }

        /// <summary>
        /// GetBookmarkTableCell splits the cell text into a format string and an ordered list of
        /// bookmark names. Each name is turned into a value in the same order, so positional slots
        /// line up. For example, with format "{0} ({1})" and names "CONTACT NAME" and "EMAIL", the
        /// cell becomes the contact's display name followed by the email in parentheses.
        /// </summary>
        private string GetTableBookmarkValue(string cellString, Transmittal transmittal, ProjectContact contact, FeedDocument document, Contact currentUser, SecurityMatrix securityMatrix)
        {
            BookmarkTableCell memoTableCell = new BookmarkTableCell();

            memoTableCell = GetBookmarkTableCell(cellString);

            var bookmarkValues = new List<String>();

            // When no names are found, the values array is empty and the format string is returned
            // with nothing substituted.
            if (memoTableCell.BookmarkNames.Count > 0)
            {
                memoTableCell.BookmarkNames.ForEach(b =>
                {
                    string value = string.Empty;

                    // For a project contact whose underlying contact is neither a company nor
                    // staff, every name beginning with CONTACT resolves to an empty string instead
                    // of a value.
                    if (contact != null && !contact.Contact.IsCompany && !contact.Contact.IsStaff && b.ToUpper().StartsWith("CONTACT"))
                    {
                        value = string.Empty;
                    }
                    else
                    {
                        // Upper-casing makes the match insensitive to how the template author
                        // cased the placeholder.
                        switch (b.ToUpper())
                        {
                            case "CONTACT NAME":
                                value = contact.ContactNameDisplay;
                                break;
                            case "EMAIL":
                                value = contact.ContactEmail;
                                break;
                            case "PERSONNEL NAME":
                                value = contact.PersonnelNameDisplay;
                                break;
                            case "FILES":
                                // Gives a 1-based position in the feed item's document list. The
                                // third document shows "3".
                                value = (transmittal.FeedItem.Documents.ToList().IndexOf(document) + 1).ToString();
                                break;
                            case "DOCUMENT NAME":
                                value = document.Document.Name;
                                break;
                            case "FILE NAME":
                                value = document.DocumentVersion.FileWithExtension;
                                break;
                            case "REVISION":
                                value = document.DocumentVersion.Revision.ToString();
                                break;
                            case "REVISION DATE":
                                // Reads the last entry of the document's DocumentVersions, not the
                                // feed's DocumentVersion. It takes CheckInDate when present and
                                // UpdatedDate otherwise, marks the result as UTC without shifting
                                // it, and then converts it to the organisation's time zone as a
                                // short date.
                                value = System.DateTime.SpecifyKind((document.Document.DocumentVersions.Last().CheckInDate.HasValue ? document.Document.DocumentVersions.Last().CheckInDate.Value : document.Document.DocumentVersions.Last().UpdatedDate), DateTimeKind.Utc).AsLocalTime(transmittal.Organisation.TimeZoneId).ToShortDateString();
                                break;
                            case "TYPE":
                                value = document.Document.Extension;
                                break;
                            default:
                                // An unrecognised name is written back as it stands, so the reader
                                // can see which placeholder did not resolve.
                                value = b;
                                break;
                        }
                    }

                    bookmarkValues.Add(value);
                });
            }

            // Fills the parsed format with the collected values. The format's slots and the value
            // count must agree, or string.Format throws.
            return string.Format(memoTableCell.CellText, bookmarkValues.ToArray());
        }
    }
}
