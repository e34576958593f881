/*
 * Builds the list of merge bookmarks a Word template can offer for a contact record, and resolves
 * each bookmark's value for a given contact, including a statement table of that contact's
 * invoices. Available assembles the list from the contact's own fields and from nested instances
 * of this class and of the staff and custom-field bookmark classes, each given its own Prefix, so
 * every source reads as group, a '|', then field. GetBookmarkValue splits a source at the first
 * '|' and tries lookups in a fixed order, returning at the first hit. The statement table's layout
 * comes from GetTableLayout, and BuildTable fills it per invoice when its bookmark is resolved.
 */
using Bralario.Models;
using System.Collections.Generic;
using Bralario.L10n;
using Bralario.Resources;
using System;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Utilities;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Prefix is the only state that decides which bookmark group an instance lists and answers
    /// for, so nested instances differ only in Prefix and IncludeParentContactDetails.
    /// </summary>
    public class bookmarksForContact : bookmarksBase
    {
        /// <summary>
        /// Read only by Available: with a Personnel prefix it adds a nested Contact group, and with
        /// the Attention To prefix it adds an Attention To Parent Contact group. The nested
        /// Attention To instances built in Available set it false so they add no further parent
        /// group.
        /// </summary>
        public bool IncludeParentContactDetails { get; set; }

        public bookmarksForContact()
        {
            // Default group; the Attention To branch in Available runs only while Prefix equals
            // Contact, ignoring case, so callers changing Prefix also switch that branch off.
            Prefix = "Contact";

            IncludeParentContactDetails = true;
        }

        #region Public

        /// <summary>
        /// Nested calls here pass no includeTables, so they default to false and the statement
        /// table bookmark is listed only by the outermost call. The base list is always requested
        /// without tables.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            //Contact Details
            List<WordTemplateBookmark> bookmarks = base.Available(organisationId, customFieldsRead, false);
            // Each source is Prefix, a '|', then the key that GetBookmarkValue switches on; for
            // example with Prefix Attention To this adds Attention To|Name, and the text after the
            // '|' must stay equal to the matching case label.
            AddBookmark(bookmarks, $"{Prefix}|Name", Strings.BookmarkContactName);
            AddBookmark(bookmarks, $"{Prefix}|Title", Strings.BookmarkContactTitle);
            AddBookmark(bookmarks, $"{Prefix}|First_Name", Strings.BookmarkContactFirstName);
            AddBookmark(bookmarks, $"{Prefix}|Last_Name", Strings.BookmarkContactLastName);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Address", Strings.BookmarkContactPostalAddress);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Address_1", Strings.BookmarkContactPostalAddress1);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Address_2", Strings.BookmarkContactPostalAddress2);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Town", Strings.BookmarkContactPostalTown);
            AddBookmark(bookmarks, $"{Prefix}|Postal_State", Strings.BookmarkContactPostalState);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Post_Code", Strings.BookmarkContactPostalPostCode);
            AddBookmark(bookmarks, $"{Prefix}|Postal_Country", Strings.BookmarkContactPostalCountry);
            AddBookmark(bookmarks, $"{Prefix}|Street_Address", Strings.BookmarkContactStreetAddress);
            AddBookmark(bookmarks, $"{Prefix}|Street_Address_1", Strings.BookmarkContactStreetAddress1);
            AddBookmark(bookmarks, $"{Prefix}|Street_Address_2", Strings.BookmarkContactStreetAddress2);
            AddBookmark(bookmarks, $"{Prefix}|Street_Town", Strings.BookmarkContactStreetTown);
            AddBookmark(bookmarks, $"{Prefix}|Street_State", Strings.BookmarkContactStreetState);
            AddBookmark(bookmarks, $"{Prefix}|Street_Post_Code", Strings.BookmarkContactStreetPostCode);
            AddBookmark(bookmarks, $"{Prefix}|Street_Country", Strings.BookmarkContactStreetCountry);
            AddBookmark(bookmarks, $"{Prefix}|Other", Strings.BookmarkContactOther);
            AddBookmark(bookmarks, $"{Prefix}|Mobile", Strings.BookmarkContactMobile);
            AddBookmark(bookmarks, $"{Prefix}|Phone", Strings.BookmarkContactPhone);
            AddBookmark(bookmarks, $"{Prefix}|Work", Strings.BookmarkContactWork);
            AddBookmark(bookmarks, $"{Prefix}|Email", Strings.BookmarkContactEmail);
            AddBookmark(bookmarks, $"{Prefix}|Website", Strings.BookmarkContactWebsite);
            AddBookmark(bookmarks, $"{Prefix}|Unique_ID", Strings.BookmarkContactUniqueID);
            AddBookmark(bookmarks, $"{Prefix}|Job_Title", Strings.BookmarkContactJobTitle);
            AddBookmark(bookmarks, $"{Prefix}|Twitter", Strings.BookmarkContactTwitter);
            AddBookmark(bookmarks, $"{Prefix}|LinkedIn", Strings.BookmarkContactLinkedIn);
            AddBookmark(bookmarks, $"{Prefix}|Skype_Name", Strings.BookmarkContactSkypeName);
            AddBookmark(bookmarks, $"{Prefix}|Account_Code", Strings.BookmarkContactAccountCode);

            // Current User details
            bookmarksForStaff currentUserDetails = new bookmarksForStaff()
            {
                Prefix = "Current User",
                ShowRemuneration = false
            };
            // Staff bookmarks under the Current User group, with ShowRemuneration off, are merged
            // into every contact list whatever this instance's Prefix is.
            Merge(bookmarks, currentUserDetails.Available(organisationId, customFieldsRead));

            // Attention To bookmarks (only available on Contact records)
            if (Prefix.ToUpper().CompareTo("CONTACT") == 0)
            {
                // The nested instance has Prefix Attention To, so its own call skips this branch
                // and the recursion stops after one level. Because its flag is false, it also
                // skips the parent group further down.
                bookmarksForContact attentionToContactBookmarks = new bookmarksForContact()
                {
                    IncludeParentContactDetails = false,
                    Prefix = "Attention To"
                };
                Merge(bookmarks, attentionToContactBookmarks.Available(organisationId, customFieldsRead));
            }

            // Prefixes that do not contain the localized Personnel text, compared in upper case,
            // get ABN and ACN. Personnel prefixes instead get the parent contact group when
            // IncludeParentContactDetails is true.
            if (Prefix.ToUpper().IndexOf(Strings.Personnel.ToUpper()) == -1)
            {
                AddBookmark(bookmarks, $"{Prefix}|ABN", Strings.BookmarkContactABN);
                AddBookmark(bookmarks, $"{Prefix}|ACN", Strings.BookmarkContactACN);
            }
            else
            {
                if (IncludeParentContactDetails)
                {
                    // This nested instance keeps the default flag and Prefix Contact, so its
                    // Available runs the full contact path, including the Current User and
                    // Attention To groups, before merging.
                    bookmarksForContact parentContactBookmarks = new bookmarksForContact()
                    {
                        Prefix = "Contact"
                    };
                    Merge(bookmarks, parentContactBookmarks.Available(organisationId, customFieldsRead));
                }
            }

            // Reached only by an Attention To instance whose flag is still true, such as the one
            // AddAttentionToBookmarks builds. The Available branch above sets the flag false, so
            // its Attention To group has no parent group.
            if (Prefix.ToUpper().Equals("Attention To".ToUpper()) && IncludeParentContactDetails)
            {
                bookmarksForContact parentContactBookmarks = new bookmarksForContact()
                {
                    IncludeParentContactDetails = false,
                    Prefix = $"{Prefix} {"Parent Contact"}"
                };
                // The nested prefix becomes Attention To Parent Contact. That is neither Contact
                // nor exactly Attention To, and its flag is false, so this call adds only its own
                // fields and the standard groups.
                Merge(bookmarks, parentContactBookmarks.Available(organisationId, customFieldsRead));
            }

            // Account Manager
            bookmarksForStaff accountManagerDetails = new bookmarksForStaff()
            {
                ShowRemuneration = false,
                Prefix = $"{Prefix} Account Manager",
            };
            // The account manager group is named after this instance, for example Contact Account
            // Manager or Attention To Account Manager. GetBookmarkValue builds the same string
            // when it resolves these sources.
            Merge(bookmarks, accountManagerDetails.Available(organisationId, customFieldsRead));


            // Custom Fields
            if (customFieldsRead)
            {
                bookmarksForCustomFields customFieldsBookmarks = new bookmarksForCustomFields();
                // the module id doesn't have a type, and is hard-coded to the value that corresponds to this class
                if (Prefix.ToUpper().IndexOf(Strings.Personnel.ToUpper()) == -1)
                {
                    customFieldsBookmarks.Prefix = Prefix + " Custom Fields";
                    // Both branches use the same prefix, for example Contact Custom Fields. They
                    // differ only in the module number handed to the custom-field lookup: 2 when
                    // Prefix lacks the Personnel text, 3 when it has it.
                    Merge(bookmarks, customFieldsBookmarks.Available(organisationId, 2));
                }
                else
                {
                    customFieldsBookmarks.Prefix = Prefix + " Custom Fields";
                    Merge(bookmarks, customFieldsBookmarks.Available(organisationId, 3));
                }
            }


            // Advanced
            if (includeTables)
            {
                // Added without a prefix, so the source is just CONTACT_STATEMENT_TABLE.
                // GetBookmarkValue lets it past its prefix check through the _TABLE test.
                AddBookmarkNoPrefix(bookmarks, "CONTACT_STATEMENT_TABLE", "Contact statement");
            }

            return bookmarks;
        }

        /// <summary>
        /// Merges into the caller's list and returns that same list. The nested instance keeps
        /// IncludeParentContactDetails true, so unlike the Attention To group inside Available it
        /// also adds the Attention To Parent Contact group. Custom fields are never included.
        /// </summary>
        public List<WordTemplateBookmark> AddAttentionToBookmarks(long organisationId, List<WordTemplateBookmark> bookmarks)
        {
            // Attention To
            bookmarksForContact attentionToContacts = new bookmarksForContact()
            {
                Prefix = "Attention To"
            };
            Merge(bookmarks, attentionToContacts.Available(organisationId, false));

            return bookmarks;
        }

        /// <summary>
        /// Tries, in order: organisation bookmarks, Attention To contacts, the current user, this
        /// contact's fields, the account manager, the organisation lookup again when a parent
        /// exists, and custom fields. The first result with WasFound set is returned. attnTo and
        /// currentUser may be null; each step that needs them is then skipped.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Contact contact, WordTemplateBookmark wordTemplateBookmark, SecurityMatrix securityMatrix, Contact currentUser, Dictionary<long, WordTable> tables, Contact attnTo = null)
        {
            // Organisation Bookmarks
            WordTemplateBookmarkResult result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix);

            // Organisation bookmarks are checked first, so an organisation match wins over any
            // contact field with the same source.
            if (result.WasFound)
            {
                return result;
            }

            // With no contact, the caller gets the organisation lookup's result, which is not
            // found at this point.
            if (contact == null)
            {
                return result;
            }


            // Element 0 is the group, for example Attention To Parent Contact from Attention To
            // Parent Contact|Email. A source with no '|', such as CONTACT_STATEMENT_TABLE, gives
            // the whole string as element 0.
            var bookMarkSource = wordTemplateBookmark.Source.Split('|');

            // Attention To fields are resolved against the attnTo contact, or its parent for
            // Attention To Parent Contact fields, with a fresh instance. That instance receives no
            // attnTo, so it cannot recurse again. Without an attnTo contact, resolution continues
            // with the main contact.
            if (bookMarkSource[0].Contains("Attention To") && attnTo != null)
            {
                // Every parent source also contains Attention To, so the longer name must be
                // tested to tell the two apart. If attnTo has no ParentContact, the nested call
                // receives a null contact and returns after the organisation lookup.
                bool isAttnToParent = bookMarkSource[0].Contains("Attention To Parent Contact");
                bookmarksForContact attentionToContactBookmarks = new bookmarksForContact    
                {                                                                            
                    Prefix = isAttnToParent ? "Attention To Parent Contact" : "Attention To"
                };                                                                           

                result = attentionToContactBookmarks.GetBookmarkValue(organisation, isAttnToParent ? attnTo.ParentContact : attnTo, wordTemplateBookmark, securityMatrix, currentUser, tables);

                return result;
            }

            // Current User Details
            bookmarksForStaff currentUserDetails = new bookmarksForStaff()
            {
                Prefix = "Current User"
            };

            // The staff instance is created before this test because the account manager step
            // below reuses it with another prefix. If the staff lookup misses, control falls
            // through to the prefix check, which rejects a Current User group under the Contact
            // prefix.
            if (bookMarkSource[0].Contains("Current User"))
            {
                if (currentUser != null)
                {
                    result = currentUserDetails.GetBookmarkValue(organisation, currentUser, wordTemplateBookmark, securityMatrix, currentUser, tables);

                    if (result.WasFound)
                    {
                        return result;
                    }
                }
            }
            
            
            // Contains rather than equality is used. With Prefix Contact, groups such as Contact
            // Account Manager and Contact Custom Fields pass, and so does Attention To Parent
            // Contact when no attnTo was given, which then resolves against this contact.
            if (!bookMarkSource[0].Contains(Prefix) && bookMarkSource[0].IndexOf("_TABLE") == -1)
            {
                return result;
            }

            // The key is everything after the first '|'. With no '|', IndexOf gives -1, plus 1 is
            // 0, and the whole source is kept, so CONTACT_STATEMENT_TABLE reaches the switch
            // unchanged.
            string bookmark = wordTemplateBookmark.Source.Substring(wordTemplateBookmark.Source.IndexOf('|') + 1);

            // Account manager and current user sources share keys such as Email with contact
            // fields, so they skip this switch and are left to the staff lookups below.
            if (!bookMarkSource[0].Contains("Account Manager") && !bookMarkSource[0].Contains("Current User"))
            {
                // The case labels must match the keys Available adds after the '|'. An unknown key
                // leaves WasFound as the earlier lookups left it and moves on.
                switch (bookmark)
                {
                    case "Name":
                        result.WasFound = true;
                        result.Value = contact.Name;
                        break;
                    case "Title":
                        result.WasFound = true;
                        // A contact with no salutation yields an empty string rather than null.
                        result.Value = contact.Salutation == null ? "" : contact.Salutation.Name;
                        break;
                    case "First_Name":
                        result.WasFound = true;
                        result.Value = contact.FirstName;
                        break;
                    case "Last_Name":
                        result.WasFound = true;
                        result.Value = contact.LastName;
                        break;
                    case "Postal_Address":
                        result.WasFound = true;
                        // Postal keys read AddressPostal, and the Formatted value stands for the
                        // whole address.
                        result.Value = contact.AddressPostal.Formatted;
                        break;
                    case "Postal_Address_1":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.Address1;
                        break;
                    case "Postal_Address_2":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.Address2;
                        break;
                    case "Postal_Town":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.Town;
                        break;
                    case "Postal_State":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.State;
                        break;
                    case "Postal_Post_Code":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.ZipCode;
                        break;
                    case "Postal_Country":
                        result.WasFound = true;
                        result.Value = contact.AddressPostal.Country;
                        break;
                    // The Street keys read AddressHome, not a separate street address object.
                    case "Street_Address":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.Formatted;
                        break;
                    case "Street_Address_1":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.Address1;
                        break;
                    case "Street_Address_2":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.Address2;
                        break;
                    case "Street_Town":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.Town;
                        break;
                    case "Street_State":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.State;
                        break;
                    case "Street_Post_Code":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.ZipCode;
                        break;
                    case "Street_Country":
                        result.WasFound = true;
                        result.Value = contact.AddressHome.Country;
                        break;
                    case "ABN":
                        result.WasFound = true;
                        result.Value = contact.ABN;
                        break;
                    case "ACN":
                        result.WasFound = true;
                        result.Value = contact.ACN;
                        break;
                    // Other maps to Phone3 and Work maps to Phone2; Phone and Mobile map to the
                    // fields of the same names.
                    case "Other":
                        result.WasFound = true;
                        result.Value = contact.Phones.Phone3;
                        break;
                    case "Mobile":
                        result.WasFound = true;
                        result.Value = contact.Phones.Mobile;
                        break;
                    case "Phone":
                        result.WasFound = true;
                        result.Value = contact.Phones.Phone;
                        break;
                    case "Work":
                        result.WasFound = true;
                        result.Value = contact.Phones.Phone2;
                        break;
                    case "Email":
                        result.WasFound = true;
                        result.Value = contact.Email;
                        break;
                    case "Website":
                        result.WasFound = true;
                        result.Value = contact.Website;
                        break;
                    case "Unique_ID":
                        result.WasFound = true;
                        // Unique_ID reads CardId and Job_Title reads Position.
                        result.Value = contact.CardId;
                        break;
                    case "Job_Title":
                        result.WasFound = true;
                        result.Value = contact.Position;
                        break;
                    case "Twitter":
                        result.WasFound = true;
                        result.Value = contact.Phones.Twitter;
                        break;
                    case "LinkedIn":
                        result.WasFound = true;
                        result.Value = contact.Phones.LinkedIn;
                        break;
                    case "Skype_Name":
                        result.WasFound = true;
                        result.Value = contact.Phones.SkypeName;
                        break;
                    case "Account_Code":
                        result.WasFound = true;
                        result.Value = contact.AccountCode;
                        break;
                    // The layout is chosen from the tables dictionary by this bookmark's Id.
                    // BuildTable then fills a fresh copy from the contact's invoices and the
                    // current user's time zone.
                    case "CONTACT_STATEMENT_TABLE":
                        result.WasFound = true;
                        result.IsTable = true;
                        WordTable contactStatementTableLayout = tables.Where(t => t.Key == wordTemplateBookmark.Id).Select(t => t.Value).FirstOrDefault();
                        result.Table = BuildTable(contactStatementTableLayout, contact, currentUser, securityMatrix);
                        break;
                    case "CONTACT_INVOICES_TABLE":
                        result.WasFound = true;
                        result.IsTable = true;
                        break;
                    default:
                        break;
                }

                // A hit on a contact field ends the lookup. Otherwise the account manager and
                // custom field steps still run.
                if (result.WasFound)
                {
                    return result;
                }
            }
            // This instance serves only the parent contact step below, where its Prefix is set to
            // Contact before it is used.
            bookmarksForContact accountManager = new bookmarksForContact();
            // Account Manager
            currentUserDetails.Prefix = $"{Prefix} {"Account Manager"}";

            // The staff instance now carries a prefix such as Contact Account Manager. Only
            // contacts with an AccountManager are tried, and a miss falls through.
            if (contact.AccountManager != null)
            {
                result = currentUserDetails.GetBookmarkValue(organisation, contact.AccountManager, wordTemplateBookmark, securityMatrix, currentUser, tables);

                if (result.WasFound)
                {
                    return result;
                }
            }

            accountManager.Prefix = "Contact";
            // The ParentContact is tested but not passed on. The call made is the
            // organisation-level overload, the same lookup made at the start of this method, here
            // on an instance with Prefix Contact.
            if (contact.ParentContact != null)
            {
                result = accountManager.GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix);

                if (result.WasFound)
                {
                    return result;
                }
                // Don't return - the subsequent custom fields check will retry in case this fails.
            }

            // Custom Fields
            if (wordTemplateBookmark.Source.Contains("Contact Custom Fields") || wordTemplateBookmark.Source.Contains("Personnel Custom Fields") || wordTemplateBookmark.Source.Contains($"{Prefix} Custom Fields"))
            {
                // Reached for any source mentioning Contact Custom Fields, Personnel Custom Fields
                // or this Prefix's custom fields group. Its result replaces the earlier one, and
                // the lookup uses this contact's Id.
                bookmarksForCustomFields customFields = new bookmarksForCustomFields();
                result = customFields.GetBookmarkValue(organisation, wordTemplateBookmark, currentUser, contact.Id);
            }


            // If nothing matched, this is the last result tried, with WasFound false.
            return result;
        }

        /// <summary>
        /// The base layouts take priority. Only when the base returns null is the statement table
        /// offered, and any other source gets an empty WordTable rather than null.
        /// </summary>
        public override WordTable GetTableLayout(string tableName, string source, SecurityMatrix securityMatrix)
        {
            WordTable table = null;

            table = base.GetTableLayout(tableName, source, securityMatrix);

            if (table == null)
            {
                switch (source)
                {
                    case "CONTACT_STATEMENT_TABLE":
                        table = contactStatementTable(tableName, securityMatrix);
                        break;
                    default:
                        table = new WordTable();
                        break;
                }
            }
            return table;
        }
        #endregion

        #region Private

        private WordTable contactStatementTable(string tableName, SecurityMatrix securityMatrix)
        {
            // Six columns to match the six header, detail and footer cells below. Cells are added
            // to the table itself, and each names its section by key string rather than being
            // stored inside a section.
            WordTable table = new WordTable(tableName, "CONTACT_STATEMENT_TABLE", 6);
            table.Border.Top = true;

            WordTableSection section = new WordTableSection();
            // The header is a single row of fixed column titles holding no placeholders.
            section = new WordTableSection(Strings.WordTableSectionHeader, "HEADER");
            section.Rows.Add(new WordTableRow());
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 1, Row = 1, Text = "Invoice Date", BackgroundColour = 14540253L, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 2, Row = 1, Text = "Invoice Number", BackgroundColour = 14540253L, IsBold = true });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 3, Row = 1, Text = "Total (inc tax)", BackgroundColour = 14540253L, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 4, Row = 1, Text = "Credit (inc tax)", BackgroundColour = 14540253L, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 5, Row = 1, Text = "Payments (inc tax)", BackgroundColour = 14540253L, IsBold = true, TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "HEADER", Column = 6, Row = 1, Text = "Owing (inc tax)", BackgroundColour = 14540253L, IsBold = true, TextAlignment = WordTableCellJustification.Right });

            table.Sections.Add(section);

            // A single template row: BuildContactStatementTable copies it once per invoice under
            // keys DETAILS0, DETAILS1 and so on.
            section = new WordTableSection(Strings.WordTableSectionDetails, "DETAILS");
            section.Rows.Add(new WordTableRow());
            // Text in angle brackets is a bookmark name that GetTableBookmarkValue matches in
            // upper case, so Invoice Date meets the INVOICE DATE case. A cell can hold several
            // names, as column 3 does with the currency symbol followed by the total.
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 1, Row = 1, Text = $"<{"Invoice Date"}>" });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 2, Row = 1, Text = $"<{"Invoice Number"}>" });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 3, Row = 1, Text = $"<{"Currency Symbol"}><{"Invoice Total (inc tax)"}>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 4, Row = 1, Text = $"<{"Currency Symbol"}><{"Invoice Credit (inc tax)"}>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 5, Row = 1, Text = $"<{"Currency Symbol"}><{"Invoice Payments (inc tax)"}>", TextAlignment = WordTableCellJustification.Right });
            table.Cells.Add(new WordTableCell { Section = "DETAILS", Column = 6, Row = 1, Text = $"<{"Currency Symbol"}><{"Invoice Owing (inc tax)"}>", TextAlignment = WordTableCellJustification.Right });

            // This list pairs the underscore-style ids with localized descriptions for the details
            // section. The cells above use the spoken names in angle brackets instead.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkContactStatementCurrencySymbol },
                new WordTableBookmark { Id = "<CURRENCY_CODE>", Text = Strings.BookmarkContactStatementCurrencyCode },
                new WordTableBookmark { Id = "<INVOICE_NUMBER>", Text = Strings.BookmarkContactStatementInvoiceNumber },
                new WordTableBookmark { Id = "<INVOICE_DATE>", Text = Strings.BookmarkContactStatementInvoiceDate },
                new WordTableBookmark { Id = "<INVOICE_STATUS>", Text = Strings.BookmarkContactStatementInvoiceStatus },
                new WordTableBookmark { Id = "<INVOICE_TOTAL_EXTAX>", Text = Strings.BookmarkContactStatementInvoiceTotalExTax },
                new WordTableBookmark { Id = "<INVOICE_TOTAL_INCTAX>", Text = Strings.BookmarkContactStatementInvoiceTotalIncTax },
                new WordTableBookmark { Id = "<INVOICE_TOTAL_TAX>", Text = Strings.BookmarkContactStatementInvoiceTotalTax },
                new WordTableBookmark { Id = "<INVOICE_CREDIT_EXTAX>", Text = Strings.BookmarkContactStatementInvoiceCreditExTax },
                new WordTableBookmark { Id = "<INVOICE_CREDIT_INCTAX>", Text = Strings.BookmarkContactStatementInvoiceCreditIncTax },
                new WordTableBookmark { Id = "<INVOICE_CREDIT_TAX>", Text = Strings.BookmarkContactStatementInvoiceCreditTax },
                new WordTableBookmark { Id = "<INVOICE_PAYMENTS_INCTAX>", Text = Strings.BookmarkContactStatementInvoicePaymentsIncTax },
                new WordTableBookmark { Id = "<INVOICE_OWING_INCTAX>", Text = Strings.BookmarkContactStatementInvoiceOwingIncTax },
                new WordTableBookmark { Id = "<PROJECT_NAME>", Text = Strings.BookmarkContactStatementProjectName },
                new WordTableBookmark { Id = "<PROJECT_NUMBER>", Text = Strings.BookmarkContactStatementProjectNumber },
            };
            table.Sections.Add(section);

            // The footer holds one summary row. Only column 6 carries placeholders, the statement
            // owing total, which becomes NA when the invoices span more than one currency.
            section = new WordTableSection(Strings.WordTableSectionFooter, "FOOTER");
            section.Border.Top = true;
            section.Rows.Add(new WordTableRow());
            // The label cell starts at column 1 with Columns set to 2. The next four cells are
            // left empty.
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 1, Columns = 2, Row = 1, Text = "TOTAL OUTSTANDING", TextAlignment = WordTableCellJustification.Center, IsBold = true, BackgroundColour = 14540253L });
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 2, Columns = 0, Row = 1, Text = "", TextAlignment = WordTableCellJustification.Center, IsBold = true, BackgroundColour = 14540253L });
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 3, Columns = 1, Row = 1, Text = "", TextAlignment = WordTableCellJustification.Center, IsBold = true, BackgroundColour = 14540253L });
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 4, Columns = 1, Row = 1, Text = "", TextAlignment = WordTableCellJustification.Center, IsBold = true, BackgroundColour = 14540253L });
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 5, Columns = 1, Row = 1, Text = "", TextAlignment = WordTableCellJustification.Center, IsBold = true, BackgroundColour = 14540253L });
            table.Cells.Add(new WordTableCell { Section = "FOOTER", Column = 6, Row = 1, Text = $"<{"Currency Symbol"}><{"Statement Owing (inc tax)"}>", IsBold = true, TextAlignment = WordTableCellJustification.Right, BackgroundColour = 14540253L });

            // These descriptions list the statement-wide totals that GetTableBookmarkValue
            // computes by summing all invoices, plus the currency placeholders.
            section.Bookmarks = new List<WordTableBookmark>
            {
                new WordTableBookmark { Id = "<CURRENCY_SYMBOL>", Text = Strings.BookmarkContactStatementCurrencySymbol },
                new WordTableBookmark { Id = "<CURRENCY_CODE>", Text = Strings.BookmarkContactStatementCurrencyCode },
                new WordTableBookmark { Id = "<STATEMENT_TOTAL_EXTAX>", Text = Strings.BookmarkContactStatementTotalExTax },
                new WordTableBookmark { Id = "<STATEMENT_TOTAL_INCTAX>", Text = Strings.BookmarkContactStatementTotalIncTax },
                new WordTableBookmark { Id = "<STATEMENT_TOTAL_TAX>", Text = Strings.BookmarkContactStatementTotalTax },
                new WordTableBookmark { Id = "<STATEMENT_CREDIT_EXTAX>", Text = Strings.BookmarkContactStatementCreditExTax },
                new WordTableBookmark { Id = "<STATEMENT_CREDIT_INCTAX>", Text = Strings.BookmarkContactStatementCreditIncTax },
                new WordTableBookmark { Id = "<STATEMENT_CREDIT_TAX>", Text = Strings.BookmarkContactStatementCreditTax },
                new WordTableBookmark { Id = "<STATEMENT_PAYMENTS_INCTAX>", Text = Strings.BookmarkContactStatementPaymentsIncTax },
                new WordTableBookmark { Id = "<STATEMENT_OWING_INCTAX>", Text = Strings.BookmarkContactStatementOwingIncTax },
            };
            table.Sections.Add(section);
            
            return table;
        }

        /// <summary>
        /// Dispatches on the layout's Source. Any source other than the statement table gives null,
        /// which GetBookmarkValue stores as the result's Table.
        /// </summary>
        private WordTable BuildTable(WordTable table, Contact contact, Contact currentUser, SecurityMatrix securityMatrix)
        {
            string source = table.Source;

            switch (source)
            {
                case "CONTACT_STATEMENT_TABLE":
                    return BuildContactStatementTable(table, contact, currentUser, securityMatrix);    
                default:
                    break; 
            }

            return null;
        }

        /// <summary>
        /// Copies only border, columns, source and name from the layout. Sections and cells are
        /// added one at a time, so an exception anywhere in the try block leaves a partial table,
        /// returned without error.
        /// </summary>
        private WordTable BuildContactStatementTable(WordTable table, Contact contact, Contact currentUser, SecurityMatrix securityMatrix)
        {
            WordTable tableResult = new WordTable();
            tableResult.Border = table.Border.CopyToNew<WordTableBorder>();
            table.Columns.ForEach(col => tableResult.Columns.Add(col.CopyToNew<WordTableColumn>()));
            tableResult.Source = table.Source;
            tableResult.TableName = table.TableName;

            try
            {
                #region Header section
                // The header gets a null invoice, so only placeholders that do not read an invoice
                // resolve there, and the header layout holds none.
                var sectionString = "HEADER";
                WordTableSection section = GetWordTableSection(sectionString, sectionString, table);
                List<WordTableCell> cells = GetSectionCells(sectionString, sectionString, table);
                UpdateTableBookmarks(cells, contact, null, currentUser, securityMatrix);
                AddSectionToTable(section, cells, tableResult);
                #endregion

                #region Details section
                // This is true only when the invoices span more than one currency code. A null
                // invoice list gives a null count, and the comparison with 1 is then false. An
                // invoice with no Currency of its own counts under its project's currency.
                bool isMultiCurrencyUsed = contact.ContactInvoices?.Select(x => x.Currency != null ? x.Currency.Code : x.Project.Currency.Code).Distinct().Count() > 1;

                // Each invoice gets its own copy of the DETAILS template under a numbered key; for
                // example the third invoice becomes DETAILS2. IndexOf returns the first entry that
                // Equals the invoice, so a repeated entry would reuse the earlier entry's key.
                contact.ContactInvoices.ToList().ForEach(invoice =>
                {
                    sectionString = "DETAILS" + contact.ContactInvoices.ToList().IndexOf(invoice).ToString();
                    section = GetWordTableSection("DETAILS", sectionString, table);
                    cells = GetSectionCells("DETAILS", sectionString, table);
                    UpdateTableBookmarks(cells, contact, invoice, currentUser, securityMatrix, isMultiCurrencyUsed);
                    AddSectionToTable(section, cells, tableResult);
                });
                #endregion

                #region Footer section
                // The footer gets a null invoice and the currency flag, so statement totals are
                // summed from every invoice, or shown as NA when currencies are mixed.
                sectionString = "FOOTER";
                section = GetWordTableSection("FOOTER", sectionString, table);
                cells = GetSectionCells("FOOTER", sectionString, table);
                UpdateTableBookmarks(cells, contact, null, currentUser, securityMatrix, isMultiCurrencyUsed);
                AddSectionToTable(section, cells, tableResult);
                #endregion
            }
            catch (Exception)
            {
            }

            return tableResult;
        }

        /// <summary>
        /// Only cells whose Text contains '&lt;' are rewritten. The Text of each cell object in the
        /// list is replaced in place, and cells with null text are left alone.
        /// </summary>
        private void UpdateTableBookmarks(List<WordTableCell> cells, Contact contact, Invoice invoice, Contact currentUser, SecurityMatrix securityMatrix, bool isMultiCurrencyUsed = false)
        {
            cells.ForEach(c =>
            {
                if (c.Text != null && c.Text.Contains("<"))
                {
                    c.Text = GetTableBookmarkValue(c.Text, contact, invoice, currentUser, securityMatrix, isMultiCurrencyUsed);
                }
            });
        }

        /// <summary>
        /// Each bookmark name found in the cell is resolved to a string, and the values are passed
        /// to string.Format with CellText in BookmarkNames order, so the first name fills the {0}
        /// slot. With no names, CellText is formatted with no arguments.
        /// </summary>
        private string GetTableBookmarkValue(string cellString, Contact contact, Invoice invoice, Contact currentUser, SecurityMatrix securityMatrix, bool isMultiCurrencyUsed)
        {
            BookmarkTableCell bookmarkTableCell = new BookmarkTableCell();

            bookmarkTableCell = GetBookmarkTableCell(cellString);

            List<string> bookmarkValues = new List<string>();

            if (bookmarkTableCell.BookmarkNames.Count > 0)
            {
                bookmarkTableCell.BookmarkNames.ForEach(b =>
                {
                    var bookmarkValue = string.Empty;

                    // Names are compared in upper case, so the layout's mixed-case text matches
                    // these labels. An unmatched name is written back as its own text.
                    switch (b.ToUpper())
                    {
                        case "PROJECT NAME":
                            bookmarkValue = invoice.Project.Name;
                            break;
                        case "PROJECT NUMBER":
                            bookmarkValue = invoice.Project.Number;
                            break;
                        case "CURRENCY SYMBOL":
                            // On a detail row the invoice's own currency wins over its project's.
                            // In the header or footer the first invoice's symbol is used only when
                            // there is at least one invoice and a single currency code; for
                            // example invoices in two codes leave the symbol empty.
                            if (invoice != null)
                                bookmarkValue = invoice.Currency != null ? invoice.Currency.Symbol : invoice.Project.Currency.Symbol;
                            else if (contact.ContactInvoices != null && contact.ContactInvoices.Count > 0 && !isMultiCurrencyUsed)
                                bookmarkValue = contact.ContactInvoices[0].Currency != null ? contact.ContactInvoices[0].Currency.Symbol : contact.ContactInvoices[0].Project.Currency.Symbol;
                            break;
                        // The currency code follows the same choice as the symbol: the invoice's
                        // own currency, else its project's, and in the header or footer only for a
                        // single-currency list.
                        case "CURRENCY CODE":
                            if (invoice != null)
                                bookmarkValue = invoice.Currency != null ? invoice.Currency.Code : invoice.Project.Currency.Code;
                            else if (contact.ContactInvoices != null && contact.ContactInvoices.Count > 0 && !isMultiCurrencyUsed)
                                bookmarkValue = contact.ContactInvoices[0].Currency != null ? contact.ContactInvoices[0].Currency.Code : contact.ContactInvoices[0].Project.Currency.Code;
                            break;
                        case "INVOICE NUMBER":
                            bookmarkValue = invoice.InvoiceNumberDisplay;
                            break;
                        case "INVOICE DATE":
                            try
                            {
                                // Shown in the current user's time zone when conversion succeeds.
                                // If it throws for any reason, for example with no current user,
                                // the stored date is shown as is.
                                bookmarkValue = invoice.Date.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                            }
                            catch (Exception)
                            {
                                bookmarkValue = invoice.Date.ToShortDateString();
                            }
                            break;
                        case "INVOICE STATUS":
                            bookmarkValue = invoice.StatusDisplay;
                            break;
                        case "INVOICE TOTAL (EX TAX)":
                            // Each invoice amount is converted with that invoice's own
                            // ExchangeRate and formatted N2, which gives two decimals and group
                            // separators in the current culture; for example 1234.5 shows as
                            // 1,234.50 in English cultures.
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.TotalExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TOTAL (INC TAX)":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.TotalIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE TOTAL TAX":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.TotalTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT (EX TAX)":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsExTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT (INC TAX)":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE CREDIT TAX":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.CreditsTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE OWING (INC TAX)":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.OwingIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "INVOICE PAYMENTS (INC TAX)":
                            bookmarkValue = ForeignCurrencyConverter.BaseToForeign(invoice.PaymentsIncTax, invoice.ExchangeRate).ToString("N2");
                            break;
                        case "STATEMENT TOTAL (EX TAX)":
                            // Statement totals add the converted amounts of every invoice, and an
                            // empty list sums to 0, giving 0.00. When invoices span currencies the
                            // result is NA, so amounts in different currencies are never added
                            // together.
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalExTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT TOTAL (INC TAX)":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalIncTax,i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT TOTAL TAX":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.TotalTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (EX TAX)":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsExTax,i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT (INC TAX)":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT CREDIT TAX":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.CreditsTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT OWING (INC TAX)":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.OwingIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        case "STATEMENT PAYMENTS (INC TAX)":
                            bookmarkValue = (isMultiCurrencyUsed) ? "NA" : contact.ContactInvoices.Sum(i => ForeignCurrencyConverter.BaseToForeign(i.PaymentsIncTax, i.ExchangeRate)).ToString("N2");
                            break;
                        default:
                            bookmarkValue = b;
                            break;
                    }

                    // Each name contributes exactly one entry, an empty string when nothing was
                    // set, so the value positions stay aligned with the format slots.
                    bookmarkValues.Add(bookmarkValue);
                });
            }
            return string.Format(bookmarkTableCell.CellText,bookmarkValues.ToArray());
        }
        #endregion
    }
}
