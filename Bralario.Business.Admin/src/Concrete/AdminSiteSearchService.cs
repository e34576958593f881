/*
 * Runs an admin search over organisation accounts and subscription payments and returns one page
 * of matches per category. GetAll first sets a page size from the search type. For each category
 * it asks GetMeta for paging state, either a matching caller-supplied SearchMeta or a fresh one.
 * It then queries the database unit of work, writes the total back onto that meta, advances its
 * page and adds the mapped items to the result.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Admin.Concrete
{

    public class AdminSiteSearchService : IAdminSiteSearchService
    {

        #region Private Variables

        /// <summary>
        /// Page size for the current GetAll call, overwritten at the start of each call.
        /// </summary>
        private Int32 _itemsLimitTotal;

        private readonly IDatabaseUnitOfWork _db;

        private readonly IPracticeDbContext _context;
        private readonly IAdminTableContext _admintable;

        #endregion


        public AdminSiteSearchService(IDatabaseUnitOfWork db, IPracticeDbContext context, IAdminTableContext admintable)
        {
            _db = db;
            _context = context;
            _admintable = admintable;
        }


        /// <summary>
        /// Matches a supplied meta by comparing its Template string to the enum name. When there is
        /// no list or no match, it builds a new meta: a database one carrying the given limit, or a
        /// token one with a null token.
        /// </summary>
        private SearchMeta GetMeta(IList<SearchMeta> metaItems, SearchTemplate template, Int32 limit, Boolean forDb)
        {

            SearchMeta result = null;

            if (metaItems != null)
            {
                result = metaItems.FirstOrDefault(x => x.Template == template.ToString());
            }

            if (result == null)
            {
                if (forDb)
                {
                    result = SearchMeta.ForDb(template, 0, 0, limit);
                }
                else
                {
                    result = SearchMeta.ForToken(template, null);
                }
            }

            return result;
        }


        public SiteSearchResult GetAll(SearchType type, String search, IList<SearchMeta> metaItems = null)
        {

            // For example, SearchType.All asks for 5 items per category, so up to 10 across both,
            // while Organisations alone asks for 15.
            _itemsLimitTotal = (type == SearchType.All) ? 5 : 15;

            // search
            SiteSearchResult result = new SiteSearchResult() { Query = search, Type = type };
            // A blank or whitespace query returns an empty result that still carries the query and
            // type, and no database call is made.
            if (String.IsNullOrWhiteSpace(search))
            {
                return result;
            }


            // Organisation Accounts
            if (type == SearchType.Organisations || type == SearchType.All)
            {
                SearchMeta meta = GetMeta(metaItems, SearchTemplate.Organisation, _itemsLimitTotal, true);
                OrganisationAccountCriteria accCriteria = new OrganisationAccountCriteria();
                accCriteria.Search = search;
                accCriteria.Page = (Int32)meta.NextPage;
                accCriteria.PageSize = (Int32)meta.PageSize;

                IPagingList<Organisation> orgList = _db.Subscriptions.GetPaged(accCriteria);
                // A meta taken from the caller's list is a reference, so its Total and Page change
                // in the caller's list too.
                meta.Total = orgList.TotalItems;
                meta.Page++;
                IEnumerable<SearchItem> orgItems = orgList.Items.Select(x => new SearchItem(SearchTemplate.Organisation.ToString(), x.Name, x));
                result.AddRange(meta, orgItems);
            }


            // Payments
            if (type == SearchType.Payments || type == SearchType.All)
            {
                SearchMeta meta = GetMeta(metaItems, SearchTemplate.Payment, _itemsLimitTotal, true);

                IPagingList<SubscriptionPayment> invoiceList = _db.SubscriptionPayments.GetPaged(0, new FilterCriteria { Search = search, Page = (Int32)meta.NextPage, PageSize = (Int32)meta.PageSize });
                meta.Total = invoiceList.TotalItems;
                meta.Page++;

                // Payments are shown by invoice number, with the payment itself attached to the
                // item.
                IEnumerable<SearchItem> invoiceItems = invoiceList.Items.Select(x => new SearchItem(SearchTemplate.Payment.ToString(), x.InvoiceNumber, x));
                result.AddRange(meta, invoiceItems);
            }


            return result;
        }


    }

}
