/*
 * Lists and fills the Word template bookmarks that describe an office. Available starts from the
 * base list, adds a fixed set of "Office|section" sources with localized labels, and can merge in
 * the office's custom-field bookmarks. GetBookmarkValue first asks the base resolver using only
 * the organisation, and looks at the office only when that finds nothing. It then sends
 * custom-field sources to bookmarksForCustomFields and matches plain sources on the text after the
 * first '|'. Both methods depend on the Prefix set in the constructor.
 */
using System;
using System.Collections.Generic;
using Bralario.L10n;
using Bralario.Models;
using CustomFieldFormObjectType = Bralario.Infrastructure.CustomFieldParentType;

namespace Bralario.Data.Concrete

{
    using Office = Bralario.Models.Office;

    internal class bookmarksForOffice : bookmarksBase
    {
        #region Properties & Constructor
        public bookmarksForOffice()
        {
            // Every source this class adds starts with this prefix, and GetBookmarkValue matches
            // on it too, so changing it affects both the offered bookmarks and how they resolve.
            Prefix = "Office";
        }
        #endregion

        #region Methods

        public override List<WordTemplateBookmark> Available(long organisationId, bool customFieldsRead, bool includeTables = false)
        {
            // The base is always called with false for includeTables, whatever the caller passed.
            List<WordTemplateBookmark> result = base.Available(organisationId, customFieldsRead, false);

            // Each section name after the pipe must equal a case label in GetBookmarkValue
            // exactly, spaces included, as in "Office|Operating As".
            AddBookmark(result, $"{Prefix}|Name", Strings.BookmarkOfficeName);
            AddBookmark(result, $"{Prefix}|Operating As", Strings.BookmarkOfficeOperatingAs);
            AddBookmark(result, $"{Prefix}|ABN", Strings.BookmarkOfficeABN);
            AddBookmark(result, $"{Prefix}|ACN", Strings.BookmarkOfficeACN);

            AddBookmark(result, $"{Prefix}|AddressLine1", Strings.BookmarkOfficeAddressLine1);
            AddBookmark(result, $"{Prefix}|AddressLine2", Strings.BookmarkOfficeAddressLine2);
            AddBookmark(result, $"{Prefix}|Town", Strings.BookmarkOfficeTown);
            AddBookmark(result, $"{Prefix}|State", Strings.BookmarkOfficeState);
            AddBookmark(result, $"{Prefix}|PostCode", Strings.BookmarkOfficePostCode);
            AddBookmark(result, $"{Prefix}|Country", Strings.BookmarkOfficeCountry);

            AddBookmark(result, $"{Prefix}|Mobile", Strings.BookmarkOfficeMobile);
            AddBookmark(result, $"{Prefix}|Phone", Strings.BookmarkOfficePhone);
            AddBookmark(result, $"{Prefix}|Work", Strings.BookmarkOfficeWork);
            AddBookmark(result, $"{Prefix}|OtherPhone", Strings.BookmarkOfficeOtherPhone);
            AddBookmark(result, $"{Prefix}|Website", Strings.BookmarkOfficeWebsite);

            AddBookmark(result, $"{Prefix}|Email", Strings.BookmarkOfficeEmail);
            AddBookmark(result, $"{Prefix}|Twitter", Strings.BookmarkOfficeTwitter);
            AddBookmark(result, $"{Prefix}|LinkedIn", Strings.BookmarkOfficeLinkedIn);
            AddBookmark(result, $"{Prefix}|Skype", Strings.BookmarkOfficeSkype);
            AddBookmark(result, $"{Prefix}|OtherComments", Strings.BookmarkOfficeOtherComments);

            // Custom-field bookmarks are offered only when the caller may read custom fields.
            if (customFieldsRead)
            {
                var customFields = new bookmarksForCustomFields();
                // This gives the prefix "Office Custom Fields", which is the text GetBookmarkValue
                // searches for to pick the custom-field path.
                customFields.Prefix = Prefix + " Custom Fields";
                // The parent type is cast to byte so that only custom fields attached to offices
                // are listed.
                Merge(result, customFields.Available(organisationId, (byte)CustomFieldFormObjectType.Office));
            }

            return result;
        }

        public WordTemplateBookmarkResult GetBookmarkValue(Organisation organisation, Office office, WordTemplateBookmark wordTemplateBookmark, SecurityMatrix securityMatrix, Contact currentUser, Dictionary<long, WordTable> tables)
        {
            // Any match from the base is returned unchanged, so the office is not consulted for
            // it.
            WordTemplateBookmarkResult result = GetBookmarkValue(organisation, wordTemplateBookmark, securityMatrix, null);
            if (result.WasFound) return result;


            // With a null office, the result stays as the base left it, which is not found.
            if (office != null)
            {
                // The custom-field resolver gets the office Id so that it reads values belonging
                // to this office.
                if (wordTemplateBookmark.Source.Contains("Office Custom Fields"))
                {
                    var cf = new bookmarksForCustomFields();
                    result = cf.GetBookmarkValue(organisation, wordTemplateBookmark, currentUser, office.Id);
                }

                // Custom-field sources also pass this test, because "Office Custom Fields"
                // contains "Office". Their section changes the result only when it equals one of
                // the case labels.
                if (wordTemplateBookmark.Source.Split('|')[0].Contains(Prefix))
                {
                    // For "Office|PostCode", the first '|' is at index 6, so the section is
                    // "PostCode". If there is no '|', IndexOf gives -1 and the whole source
                    // becomes the section.
                    string section = wordTemplateBookmark.Source.Substring(wordTemplateBookmark.Source.IndexOf('|') + 1);
                    // The match is exact and case-sensitive. A section that matches no label
                    // leaves the result as it already was.
                    switch (section)
                    {
                        case "Name":
                            result.WasFound = true;
                            result.Value = office.Name;
                            break;

                        // An office holds no trading name of its own, so it operates as its
                        // organisation.
                        case "Operating As":
                            result.WasFound = true;
                            result.Value = organisation.TradingAs;
                            break;

                        case "ABN":
                            result.WasFound = true;
                            result.Value = office.ABN;
                            break;

                        case "ACN":
                            result.WasFound = true;
                            result.Value = office.ACN;
                            break;

                        case "AddressLine1":
                            result.WasFound = true;
                            // Address parts are read through office.Address, so that object must
                            // be present for any address section.
                            result.Value = office.Address.Address1;
                            break;

                        case "AddressLine2":
                            result.WasFound = true;
                            result.Value = office.Address.Address2;
                            break;

                        case "Town":
                            result.WasFound = true;
                            result.Value = office.Address.Town;
                            break;

                        case "State":
                            result.WasFound = true;
                            result.Value = office.Address.State;
                            break;

                        case "PostCode":
                            result.WasFound = true;
                            result.Value = office.Address.ZipCode;
                            break;

                        case "Country":
                            result.WasFound = true;
                            result.Value = office.Address.Country;
                            break;

                        case "Mobile":
                            result.WasFound = true;
                            // Phone-style values are read through office.Phones, so that object
                            // must be present for these sections.
                            result.Value = office.Phones.Mobile;
                            break;

                        case "Phone":
                            result.WasFound = true;
                            result.Value = office.Phones.Phone;
                            break;

                        case "Work":
                            result.WasFound = true;
                            // "Work" maps to the second phone field and "OtherPhone" to the third.
                            result.Value = office.Phones.Phone2;
                            break;

                        case "OtherPhone":
                            result.WasFound = true;
                            result.Value = office.Phones.Phone3;
                            break;

                        case "Website":
                            result.WasFound = true;
                            result.Value = office.Website;
                            break;

                        case "Email":
                            result.WasFound = true;
                            result.Value = office.Email;
                            break;

                        case "Twitter":
                            result.WasFound = true;
                            // Twitter, LinkedIn and Skype values are held on the Phones object,
                            // not on the office itself.
                            result.Value = office.Phones.Twitter;
                            break;

                        case "LinkedIn":
                            result.WasFound = true;
                            result.Value = office.Phones.LinkedIn;
                            break;

                        case "Skype":
                            result.WasFound = true;
                            result.Value = office.Phones.SkypeName;
                            break;

                        case "OtherComments":
                            result.WasFound = true;
                            result.Value = office.Comment;
                            break;
                    }
                }

            }

            // This is the base result, the custom-field result, or the one filled by the switch,
            // whichever was set last.
            return result;
        }
        #endregion
    }
}
