/*
 * Builds one postal address string, either plain text with newlines or HTML with "<br />" and
 * "&nbsp;" separators. The spacing, comma and town-line switches come from the organisation's
 * configuration. FormatAddress loads that configuration and then appends the non-blank parts in a
 * fixed order: address lines, town, state and zip, then country. In HTML mode every field value
 * goes through EncodeField, so only the separators the method adds itself remain as markup.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Common;
using Bralario.Business.Common.Concrete;
using Bralario.Infrastructure;
using Bralario.Identity;
using Bralario.Resources;

namespace Bralario.Business.Practice.Concrete
{
    public class AddressFormatterService : BasePracticeService, IAddressFormatterService
    {
        private IDatabaseUnitOfWork _db;
        private ITableUnitOfWork _table;

        public AddressFormatterService(
            ITableUnitOfWork table,
            IDatabaseUnitOfWork db,
            IPracticeDbContext context,
            ICurrentUser currentUser)
            : base(context, currentUser)
        {
            _db = db;
            _table = table;
        }

        /// <summary>
        /// Returns an empty string for a null address, though the configuration is still loaded
        /// first. For example, in HTML with the comma on and double spacing off, Town "Ayr", State
        /// "QLD" and ZipCode "4807" give "Ayr,&amp;nbsp;QLD&amp;nbsp;4807&lt;br /&gt;".
        /// </summary>
        public string FormatAddress(long organisationId, Address address, bool isHTML = false, bool showCountryOnBlank = false)
        {
            string sp = "&nbsp;";
            string doubleSpace = "&nbsp;&nbsp;";
            string br = "<br />";

            // Line breaks end each address line and the state/zip line. spaceDelim separates the
            // items within the town and state/zip run.
            string DelimLines = isHTML ? br : Environment.NewLine;

            Bralario.Models.Configuration cc = _db.Organisations.GetConfigurationById(organisationId);

            System.Text.StringBuilder formattedAddress = new System.Text.StringBuilder();
            string spaceDelim = isHTML ? sp : " ";

            bool useDoubleSpacing = cc.UseDoubleSpacing;
            bool showTownOnSeperateLine = cc.ShowTownOnSepearteLine;
            bool addCommaAfterTownAndSuburb = cc.AddCommaAfterSuburbTown;

            // In plain text both branches give two spaces. Only in HTML does the setting switch
            // between one "&nbsp;" and two.
            if (useDoubleSpacing)
            {
                spaceDelim = isHTML ? doubleSpace : "  ";
            }
            else
            {
                spaceDelim = isHTML ? sp : "  ";
            }

            if (address != null)
            {
                if (!string.IsNullOrWhiteSpace(address.Address1))
                {
                    formattedAddress.AppendFormat("{0}{1}", EncodeField(address.Address1, isHTML), DelimLines);
                }

                if (!string.IsNullOrWhiteSpace(address.Address2))
                {
                    formattedAddress.AppendFormat("{0}{1}", EncodeField(address.Address2, isHTML), DelimLines);
                }

                // The town is always followed by spaceDelim. With ShowTownOnSepearteLine on, a
                // line break also follows, so state and zip start on their own line.
                if (!string.IsNullOrWhiteSpace(address.Town))
                {
                    if (addCommaAfterTownAndSuburb)
                    {
                        formattedAddress.AppendFormat("{0},{1}", EncodeField(address.Town, isHTML), spaceDelim);
                    }
                    else
                    {
                        formattedAddress.AppendFormat("{0}{1}", EncodeField(address.Town, isHTML), spaceDelim);
                    }

                    if (showTownOnSeperateLine)
                    {
                        formattedAddress.AppendFormat("{0}", DelimLines);
                    }
                }

                string StateZip = string.Empty;

                // StateZip takes one of three forms: both parts joined by spaceDelim, or whichever
                // one is present. When both are blank it stays empty and no line is added.
                if (!string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}{1}{2}", EncodeField(address.State, isHTML), spaceDelim, EncodeField(address.ZipCode, isHTML));
                }
                else if (string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}", EncodeField(address.ZipCode, isHTML));
                }
                else if (!string.IsNullOrWhiteSpace(address.State) && string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}", EncodeField(address.State, isHTML));
                }

                if (!string.IsNullOrWhiteSpace(StateZip))
                {
                    formattedAddress.AppendFormat(StateZip);
                    formattedAddress.AppendFormat("{0}", DelimLines);
                }

                // The country ends the address with no trailing delimiter. If nothing else was
                // written, it appears only when showCountryOnBlank is true.
                if (!string.IsNullOrEmpty(address.Country))
                {
                    if (string.IsNullOrWhiteSpace(formattedAddress.ToString()) & showCountryOnBlank)
                    {
                        formattedAddress = formattedAddress.Append(EncodeField(address.Country, isHTML));
                    }
                    else if (!string.IsNullOrWhiteSpace(formattedAddress.ToString()))
                    {
                        formattedAddress = formattedAddress.Append(EncodeField(address.Country, isHTML));
                    }
                }
                        
                    
                
            }

            return formattedAddress.ToString();
        }

        /// <summary>
        /// In HTML mode, characters such as "&lt;" or "&amp;" in stored data become entities
        /// instead of markup. Plain text passes through unchanged.
        /// </summary>
        private static string EncodeField(string value, bool isHTML)
        {
            return isHTML ? WebUtility.HtmlEncode(value) : value;
        }
    }
}
