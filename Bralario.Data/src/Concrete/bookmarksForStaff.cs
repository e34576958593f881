/*
 * Lists and resolves the staff merge fields used in Word templates. Available builds the field
 * list: the base fields, then the staff contact fields, then custom fields when customFieldsRead
 * is true, then the pay fields when ShowRemuneration is true. GetBookmarkValue takes one field
 * from that list and turns it into text. Base fields are tried first, and custom fields go to
 * bookmarksForCustomFields. The rest are matched by the name after the first "|" and read from the
 * Contact and its current staff cost. Both methods depend on the Prefix set in the constructor, so
 * the sources Available emits are the ones GetBookmarkValue recognises.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Merge fields for a staff contact. Each source is "Staff|Field", for example
    /// "Staff|Post_Code".
    /// </summary>
    internal class bookmarksForStaff : bookmarksBase
    {
        /// <summary>
        /// Controls eight entries in Available: Type, Start_Date and the six cost fields. Nothing
        /// in GetBookmarkValue reads it.
        /// </summary>
        public bool ShowRemuneration { get; set; }

        public bookmarksForStaff()
        {
            // Every source built in Available starts with this value, and GetBookmarkValue tests
            // the part before the first "|" against it, so changing it changes which template
            // fields resolve.
            Prefix = "Staff";
            // Pay fields are offered by default. Set this to false to leave them out of the list
            // of available fields.
            ShowRemuneration = true; // default
        }

        /// <summary>
        /// Returns the list built from the base result. customFieldsRead decides whether custom
        /// fields are included, and organisationId is passed to both the base listing and the
        /// custom-field listing.
        /// </summary>
        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            // The base fields come first, and the staff fields are appended after them.
            var bookmarks = base.Available(organisationId, customFieldsRead);

            // Each source here is "Staff|" plus a name that must match a case label in
            // GetBookmarkValue exactly, including letter case; for example "Staff|Job_Title"
            // resolves to contact.FormalTitle. Adding a field needs both an entry here and a case
            // there.
            AddBookmark(bookmarks, Prefix + "|Name", Strings.BookmarkStaffName);
            AddBookmark(bookmarks, Prefix + "|Title", Strings.BookmarkStaffTitle);
            AddBookmark(bookmarks, Prefix + "|First_Name", Strings.BookmarkStaffFirstName);
            AddBookmark(bookmarks, Prefix + "|Last_Name", Strings.BookmarkStaffLastName);
            AddBookmark(bookmarks, Prefix + "|Job_Title", Strings.BookmarkStaffJobTitle);
            AddBookmark(bookmarks, Prefix + "|Phone", Strings.BookmarkStaffPhone);
            AddBookmark(bookmarks, Prefix + "|Mobile", Strings.BookmarkStaffMobile);
            AddBookmark(bookmarks, Prefix + "|Work", Strings.BookmarkStaffWork);
            AddBookmark(bookmarks, Prefix + "|Other", Strings.BookmarkStaffOther);
            AddBookmark(bookmarks, Prefix + "|Email", Strings.BookmarkStaffEmail);
            AddBookmark(bookmarks, Prefix + "|Address", Strings.BookmarkStaffAddress);
            AddBookmark(bookmarks, Prefix + "|Address_1", Strings.BookmarkStaffAddress1);
            AddBookmark(bookmarks, Prefix + "|Address_2", Strings.BookmarkStaffAddress2);
            AddBookmark(bookmarks, Prefix + "|Town", Strings.BookmarkStaffTown);
            AddBookmark(bookmarks, Prefix + "|State", Strings.BookmarkStaffState);
            AddBookmark(bookmarks, Prefix + "|Post_Code", Strings.BookmarkStaffPostCode);
            AddBookmark(bookmarks, Prefix + "|Country", Strings.BookmarkStaffCountry);

            // Postal fields are read from contact.AddressPostal, while the address fields above
            // are read from contact.AddressHome.
            AddBookmark(bookmarks, Prefix + "|Postal_Address", Strings.BookmarkStaffPostalAddress);
            AddBookmark(bookmarks, Prefix + "|Postal_Address_1", Strings.BookmarkStaffPostalAddress1);
            AddBookmark(bookmarks, Prefix + "|Postal_Address_2", Strings.BookmarkStaffPostalAddress2);
            AddBookmark(bookmarks, Prefix + "|Postal_Town", Strings.BookmarkStaffPostalTown);
            AddBookmark(bookmarks, Prefix + "|Postal_State", Strings.BookmarkStaffPostalState);
            AddBookmark(bookmarks, Prefix + "|Postal_Post_Code", Strings.BookmarkStaffPostalPostCode);
            AddBookmark(bookmarks, Prefix + "|Postal_Country", Strings.BookmarkStaffPostalCountry);

            // These three are read from contact.Phones in GetBookmarkValue, alongside the phone
            // numbers.
            AddBookmark(bookmarks, Prefix + "|Twitter", Strings.BookmarkStaffTwitter);
            AddBookmark(bookmarks, Prefix + "|LinkedIn", Strings.BookmarkStaffLinkedIn);
            AddBookmark(bookmarks, Prefix + "|Skype_Name", Strings.BookmarkStaffSkypeName);

            // Resolves to contact.StaffId.
            AddBookmark(bookmarks, Prefix + "|Unique_ID", Strings.BookmarkStaffUniqueId);

            // Custom fields get their own prefix, "Staff Custom Fields", which GetBookmarkValue
            // recognises to send those fields to the custom-field lookup.
            if(customFieldsRead)
            {
                var bookMarks = new bookmarksForCustomFields();
                // With Prefix "Staff" this gives "Staff Custom Fields", the same literal
                // GetBookmarkValue tests for. If Prefix changes, that literal must change with it
                // or custom fields stop resolving.
                bookMarks.Prefix = Prefix + " " + "Custom Fields";
                // The custom-field entries land after the staff fields and before the pay fields.
                Merge(bookmarks, bookMarks.Available(organisationId, 6));
            }


            // This only hides pay fields from the list. The values are still masked separately in
            // GetBookmarkValue, using the security matrix.
            if (ShowRemuneration)
            {
                // These eight entries are appended last, after any custom fields, so leaving them
                // out never shifts the position of the earlier entries.
                AddBookmark(bookmarks, Prefix + "|Type", Strings.BookmarkStaffType);
                AddBookmark(bookmarks, Prefix + "|Start_Date", Strings.BookmarkStaffStartDate);
                AddBookmark(bookmarks, Prefix + "|Annual_Salary", Strings.BookmarkStaffAnnualSalary);
                AddBookmark(bookmarks, Prefix + "|Pay_Rate_Per_Hour", Strings.BookmarkStaffPayRateHour);
                AddBookmark(bookmarks, Prefix + "|Superannuation", Strings.BookmarkStaffSuperannuation);
                AddBookmark(bookmarks, Prefix + "|Superannuation_Percentage", Strings.BookmarkStaffSuperannuationPercentage);
                AddBookmark(bookmarks, Prefix + "|Annual_Extras", Strings.BookmarkStaffAnnualExtras);
                AddBookmark(bookmarks, Prefix + "|Annual_Package", Strings.BookmarkStaffAnnualPackage);
            }


            // The order of the returned list follows the order of the calls above.
            return bookmarks;
        }

        /// <summary>
        /// Resolves one merge field for a staff contact. Base fields win first, and unmatched names
        /// return the result with WasFound left unset.
        /// </summary>
        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Contact contact, WordTemplateBookmark wordTemplateBookmark, SecurityMatrix securityMatrix, Contact currentUser, Dictionary<long, WordTable> tables)
        {
            // The base resolves shared fields from the organisation and security matrix alone. Its
            // result object is reused below and filled in when it finds nothing.
            WordTemplateBookmarkResult bookmarkResult = base.GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix);
            if (bookmarkResult.WasFound)
            {
                // Returning here keeps a base field from being overwritten by a staff field of the
                // same name.
                return bookmarkResult;
            }

            // With no contact, only base fields can be resolved.
            if (contact == null)
            {
                // Every staff case below reads from contact, so this check must come before them.
                return bookmarkResult;
            }

            // The custom-field value is kept and passes through the checks below unchanged,
            // because the switch has no case for custom-field names.
            if (wordTemplateBookmark.Source.Contains("Staff" + " " + "Custom Fields"))
            {
                var customFieldsBookMarks = new bookmarksForCustomFields();
                // The custom-field result replaces the base result. It is looked up by contact.Id,
                // with currentUser passed along.
                bookmarkResult = customFieldsBookMarks.GetBookmarkValue(organisation, wordTemplateBookmark, currentUser, contact.Id);
            }

            // The test is Contains on the part before the first "|", so any source whose prefix
            // includes "Staff" continues to the switch.
            if (!wordTemplateBookmark.Source.Split(new char[] { '|' })[0].Contains(Prefix))
            {
                return bookmarkResult;
            }

            // Takes everything after the first "|". For example, "Staff|Postal_Town" gives
            // "Postal_Town".
            var val = wordTemplateBookmark.Source.Substring(wordTemplateBookmark.Source.IndexOf('|') + 1);
            // Uses the first cost marked current. When there is none, the pay fields below render
            // as "0".
            var currentCost = contact.StaffCosts == null ? null : contact.StaffCosts.Where(sc => sc.IsCurrent).FirstOrDefault();

            // Cases compare val exactly and with letter case, so "post_code" matches nothing and
            // WasFound keeps its earlier value.
            switch (val)
            {
                case "Name":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Name;
                    break;
                case "Title":
                    bookmarkResult.WasFound = true;
                    // A missing salutation renders as an empty string instead of throwing.
                    bookmarkResult.Value = contact.Salutation == null ? "" : contact.Salutation.Name;
                    break;
                case "First_Name":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.FirstName;
                    break;
                case "Last_Name":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.LastName;
                    break;
                case "Job_Title":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.FormalTitle;
                    break;
                case "Phone":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.Phone;
                    break;
                case "Mobile":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.Mobile;
                    break;
                // Work maps to Phones.Phone2 and Other to Phones.Phone3.
                case "Work":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.Phone2;
                    break;
                case "Other":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.Phone3;
                    break;
                case "Email":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Email;
                    break;
                case "Address":
                    bookmarkResult.WasFound = true;
                    // Formatted gives the whole home address as one value, while the next six
                    // cases give its parts.
                    bookmarkResult.Value = contact.AddressHome.Formatted;
                    break;
                case "Address_1":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.Address1;
                    break;
                case "Address_2":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.Address2;
                    break;
                case "Town":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.Town;
                    break;
                case "State":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.State;
                    break;
                case "Post_Code":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.ZipCode;
                    break;
                case "Country":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressHome.Country;
                    break;

                case "Postal_Address":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.Formatted;
                    break;
                case "Postal_Address_1":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.Address1;
                    break;
                case "Postal_Address_2":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.Address2;
                    break;
                case "Postal_Town":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.Town;
                    break;
                case "Postal_State":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.State;
                    break;
                case "Postal_Post_Code":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.ZipCode;
                    break;
                case "Postal_Country":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.AddressPostal.Country;
                    break;

                case "Type":
                    bookmarkResult.WasFound = true;
                    // StaffTypeName is returned as stored and is not checked against the security
                    // matrix, unlike the cost fields below.
                    bookmarkResult.Value = contact.StaffTypeName;
                    break;
                case "Start_Date":
                    bookmarkResult.WasFound = true;
                    // A missing employment date renders as an empty string.
                    if (contact.DateEmployment == null)
                    {
                        bookmarkResult.Value = "";
                    }
                    else
                    {
                        // Converts to the current user's timezone. If the conversion throws, for
                        // example with no current user or a bad timezone id, the stored date is
                        // shown unconverted.
                        try
                        {
                            // The conversion happens before the time is dropped, so it can change
                            // which day is shown. ToShortDateString uses the current culture's
                            // short date pattern.
                            bookmarkResult.Value = contact.DateEmployment.Value.AsLocalTime(currentUser.TimezoneId).ToShortDateString();
                        }
                        catch (Exception)
                        {
                            // Any exception is caught, so a failed conversion never stops the
                            // merge.
                            bookmarkResult.Value = contact.DateEmployment.Value.ToShortDateString();
                        }
                    }
                    break;
                case "Annual_Salary":
                    bookmarkResult.WasFound = true;

                    // Pay values are shown only to users who can edit costs; everyone else gets
                    // the literal "Restricted". "N2" uses the current culture, so 85000 becomes
                    // "85,000.00" in en-AU.
                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.AnnualBase.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Pay_Rate_Per_Hour":
                    bookmarkResult.WasFound = true;

                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        // Same rule as Annual_Salary. A missing current cost gives "0", while a
                        // stored rate of zero gives "0.00", so the two cases print differently.
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.CostPerHour.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Superannuation":
                    bookmarkResult.WasFound = true;

                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        // This reads SuperTotal, and Superannuation_Percentage below reads
                        // SuperRate.
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.SuperTotal.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Superannuation_Percentage":
                    bookmarkResult.WasFound = true;

                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        // Printed with N2 and no percent sign, so a rate of 9.5 shows as "9.50".
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.SuperRate.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Annual_Extras":
                    bookmarkResult.WasFound = true;

                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.AnnualExtras.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Annual_Package":
                    bookmarkResult.WasFound = true;

                    if (securityMatrix.StaffCanEditCosts)
                    { 
                        // AnnualExtras and AnnualPackage are each read as stored on the cost, and
                        // nothing here adds them together.
                        bookmarkResult.Value = currentCost == null ? "0" : currentCost.AnnualPackage.ToString("N2");
                    }
                    else
                    { 
                        bookmarkResult.Value = "Restricted";
                    }

                    break;
                case "Twitter":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.Twitter;
                    break;
                case "LinkedIn":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.LinkedIn;
                    break;
                case "Skype_Name":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.Phones.SkypeName;
                    break;
                case "Unique_ID":
                    bookmarkResult.WasFound = true;
                    bookmarkResult.Value = contact.StaffId;
                    break;

            }


            // Only matched cases set WasFound to true. Every other path returns the base or
            // custom-field result as it stood.
            return bookmarkResult;
        }
        
       
    }




}
