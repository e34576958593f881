/*
 * Reads addresses and address-type lists from the database unit of work and formats one address as
 * plain multi-line text. The list and lookup methods pass straight to the matching repositories,
 * and GetPaged hands its criteria over unchanged, so paging and filtering are decided there.
 * FormatMultiline reads its layout switches from the Organisation record rather than a
 * configuration object. It always uses newlines, never HTML-encodes, and has no option to show a
 * country on its own.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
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
    public class AddressService : IAddressService
    {        
        private readonly IDatabaseUnitOfWork _db;
        

        private IContactsService _ContactsService { get; set; }

        public AddressService(IDatabaseUnitOfWork db, IContactsService contactService)
        {
            _db = db;
            _ContactsService = contactService;
        }

        public IPagingList<Address> GetPaged(AddressListCriteria criteria)
        {
            return _db.Addresses.GetPagedAddresses(criteria);
        }

        public Address GetbyId(long OrganisationId, long AddressId)
        {
            return _db.Addresses.GetAddressById(OrganisationId,AddressId);
        }

        public List<Bralario.Models.AddressType> GetAllAddressTypes()
        {
            return _db.AddressTypes.GetAll();
        }

        public List<ContactAddressType> GetAllContactAddressTypes()
        {
            return _db.ContactAddressTypes.GetAll();
        }

        /// <summary>
        /// For example, with AddCommaAfterSuburbTown on and ShowTownOnSepearteLine off, Address1 "1
        /// Main St", Town "Ayr", State "QLD", ZipCode "4807" and Country "Australia" give three
        /// lines. They are "1 Main St", then "Ayr,  QLD  4807" with two spaces at each gap, then
        /// "Australia". A null address returns an empty string after the organisation is loaded.
        /// </summary>
        public string FormatMultiline(long organisationId, Address address)
        {
            Organisation organisation = _db.Organisations.GetById(organisationId);

            System.Text.StringBuilder formattedAddress = new System.Text.StringBuilder();
            string DelimLines = Environment.NewLine;

            string spaceDelim = " ";

            if (organisation.UseDoubleSpacing == true)
            {
                spaceDelim = "  ";
            }
            else
            {
                spaceDelim = "  ";
            }

            if (address != null)
            {
                if (!string.IsNullOrWhiteSpace(address.Address1))
                {
                    formattedAddress.AppendFormat("{0}{1}", address.Address1, DelimLines);
                }

                if (!string.IsNullOrWhiteSpace(address.Address2))
                {
                    formattedAddress.AppendFormat("{0}{1}", address.Address2, DelimLines);
                }

                // The town is followed by the space separator. With ShowTownOnSepearteLine on it
                // is also followed by a newline, so state and zip start on the next line.
                if (!string.IsNullOrWhiteSpace(address.Town))
                {
                    if (organisation.AddCommaAfterSuburbTown == true)
                    {
                        formattedAddress.AppendFormat("{0},{1}", address.Town, spaceDelim);
                    }
                    else
                    {
                        formattedAddress.AppendFormat("{0}{1}", address.Town, spaceDelim);
                    }

                    if (organisation.ShowTownOnSepearteLine)
                    {
                        formattedAddress.AppendFormat("{0}", DelimLines);
                    }
                }

                // StateZip holds both parts joined by the separator, or whichever one is present.
                // If it stays empty, no state/zip line is written.
                string StateZip = string.Empty;

                if (!string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}{1}{2}", address.State, spaceDelim, address.ZipCode);
                }
                else if (string.IsNullOrWhiteSpace(address.State) && !string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}", address.ZipCode);
                }
                else if (!string.IsNullOrWhiteSpace(address.State) && string.IsNullOrWhiteSpace(address.ZipCode))
                {
                    StateZip = string.Format("{0}", address.State);
                }

                if (!string.IsNullOrWhiteSpace(StateZip))
                {
                    formattedAddress.Append(StateZip);
                    formattedAddress.AppendFormat("{0}", DelimLines);
                }

                // The country is added without a trailing newline, and only when another part was
                // already written. An address holding only a country therefore formats to an empty
                // string.
                if (!string.IsNullOrEmpty(address.Country) && !string.IsNullOrWhiteSpace(formattedAddress.ToString()))
                {
                    formattedAddress = formattedAddress.Append(address.Country);
                }
                    
                
            }

            return formattedAddress.ToString();
        }
    }
}
