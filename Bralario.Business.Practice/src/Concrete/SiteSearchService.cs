/*
 * Searches an organisation's projects, contacts, documents and invoices by text in two steps. The
 * Get...Ids methods match the text case-insensitively against entity fields, and for projects,
 * contacts and documents also against tag text through GetTagIds. They return a map from
 * organisation id to matching ids. The Get...SearchResults methods then take one organisation's
 * ids and return one page, newest first, with comma-separated tags split into arrays. GetAll is a
 * separate path: it queries the unit-of-work repositories by user name and keeps paging state in
 * SearchMeta objects, sizing new ones from _itemsLimitTotal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Models.Search;
using DocumentSearchResult = Bralario.Models.Search.DocumentSearchResult;

namespace Bralario.Business.Practice.Concrete
{
    public class SiteSearchService : ISiteSearchService
    {
        /// <summary>
        /// Default page size for metas that GetAll creates. It is reset at the start of every
        /// GetAll call: 5 when searching all categories, 15 for a single one.
        /// </summary>
        private int _itemsLimitTotal;

        #region Dependencies

        /// <summary>
        /// Repositories used only by GetAll; the id and result methods query _context directly.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;
        private readonly ITableUnitOfWork _table;
        private readonly IPracticeDbContext _context;
        private readonly IPracticeTableContext _tableContext;
        private readonly ITagService _tagService;

        public SiteSearchService(IDatabaseUnitOfWork db, ITableUnitOfWork table,
            IPracticeDbContext context, IPracticeTableContext tableContext,
            ITagService tagService)
        {
            _db = db;
            _table = table;
            _context = context;
            _tableContext = tableContext;
            _tagService = tagService;
        }

        #endregion


        #region Search GLobal

        /// <summary>
        /// For each organisation, collects ids of projects whose tag text, name or number contains
        /// the search text, leaving out projects numbered "Internal". Tag matches come first, so a
        /// project matched both ways appears twice. Passing the same organisation id twice makes
        /// Dictionary.Add throw.
        /// </summary>
        public Dictionary<long, List<long>> GetProjectIds(List<long> organisationIds, string searchText)
        {
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            List<long> tagProjectIds = new List<long>();
            List<long> projectIds = new List<long>();

            organisationIds.ForEach(orgId =>
            {
                // GetTagIds returns each matching tag's ParentId, which here is a project id.
                tagProjectIds = GetTagIds(orgId, searchText, (int)WellKnownConstants.TagParentType.Project);

                projectIds = _context.Projects.Where(project => 
                    project.OrganisationId == orgId
                    && (project.Name.ToUpper().Contains(searchText.ToUpper()) ||
                        project.Number.ToUpper().Contains(searchText.ToUpper()))
                    && project.Number != "Internal") // exclude internal project
                    .Select(item => item.Id).ToList();

                // Duplicates are kept; the results methods filter with Contains, so a repeated id
                // still yields one row.
                result.Add(orgId,tagProjectIds.Concat(projectIds).ToList());
            });

            return result;
        }

        /// <summary>
        /// Returns the zero-based page of the given projects that belong to the organisation; ids
        /// from other organisations are ignored. For example, pageSize 10 and page 2 skips 20 rows
        /// and returns rows 21 to 30 by newest CreatedDate.
        /// </summary>
        public List<ProjectSearchResult> GetProjectSearchResults(long organisationId, List<long> projectIds, int pageSize, int page)
        {
            var resultsQuery = _context.Projects.Where(project => projectIds.Contains(project.Id) && project.OrganisationId == organisationId)
                                    .OrderByDescending(project => project.CreatedDate)
                                    .Skip(pageSize * page)
                                    .Take(pageSize);

            var result = resultsQuery.Select(item =>
                new ProjectSearchResult
                {
                    Id = item.Id,
                    OrganisationId = item.OrganisationId,
                    Number = item.Number,
                    Name = item.Name,
                    IsOfficeProject = item.IsOfficeProject
                }).ToList();

            List<long> ProjectIds = result.Select(eachProject => { return eachProject.Id; }).ToList();

            // Tags are fetched only for the projects on this page.
            Dictionary<long, string> tagsForProjects = _tagService.GetTagsForParentsGlobal((int)WellKnownConstants.TagParentType.Project, ProjectIds);

            result.ForEach(project =>
            {
                if (tagsForProjects.ContainsKey(project.Id))
                {
                    string[] tags = tagsForProjects[project.Id].Split(',');
                    // Splitting an empty string gives one empty element, so an empty tag string
                    // adds nothing instead of a blank tag.
                    if (tags.Length == 1 && tags[0] == "") { } // do nothing for empty list
                    else { project.TagArray.AddRange(tags); }
                }
            });

            return result;
        }

        /// <summary>
        /// Same shape as GetProjectIds, but contacts match on name, website, phone (through
        /// Phones.Phone) or email, with no exclusions.
        /// </summary>
        public Dictionary<long, List<long>> GetContactIds(List<long> organisationIds, string searchText)
        {
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            List<long> tagContactIds = new List<long>();
            List<long> contactIds = new List<long>();

            organisationIds.ForEach(orgId =>
            {
                tagContactIds = GetTagIds(orgId, searchText, (int)WellKnownConstants.TagParentType.Contact);

                contactIds = _context.Contacts.Where(contact => 
                                contact.OrganisationId == orgId 
                                && (contact.Name.ToUpper().Contains(searchText.ToUpper()) ||
                                    contact.Website.ToUpper().Contains(searchText.ToUpper()) ||
                                    contact.Phones.Phone.ToUpper().Contains(searchText.ToUpper()) ||
                                    contact.Email.ToUpper().Contains(searchText.ToUpper())))
                                .Select(item => item.Id).ToList();

                result.Add(orgId, tagContactIds.Concat(contactIds).ToList());
            });

            return result;
        }

        public List<ContactSearchResult> GetContactSearchResults(long organisationId, List<long> contactIds, int pageSize, int page)
        {
            // Entities are loaded with ToList before the projection, so display properties such as
            // RolesDisplay and PhoneDisplay are read from loaded objects rather than inside the
            // query.
            List<Contact> resultList = _context.Contacts.Where(contact => contactIds.Contains(contact.Id) && contact.OrganisationId == organisationId)
                                    .OrderByDescending(contact => contact.CreatedDate)
                                    .Skip(pageSize * page)
                                    .Take(pageSize).ToList();

            var result = resultList.Select(item =>
                new ContactSearchResult
                {
                    Id = item.Id,
                    OrganisationId = item.OrganisationId,
                    Name = item.Name,
                    ParentName = item.ParentContactId == null ? "" : item.ParentContactNameDisplay,
                    Roles = item.RolesDisplay,
                    Email = item.Email,
                    Phone = item.PhoneDisplay,
                    Address = item.AddressHome.GoogleAddress,
                    WebSite = item.Website,
                    ContactTypeId = item.ContactTypeId,
                }).ToList();

            List<long> ContactIds = resultList.Select(eachContact => { return eachContact.Id; }).ToList();

            Dictionary<long, string> tagsForContacts = _tagService.GetTagsForParentsGlobal((int)WellKnownConstants.TagParentType.Contact, ContactIds);

            result.ForEach(contact =>
            {
                if (tagsForContacts.ContainsKey(contact.Id))
                {
                    string[] tags = tagsForContacts[contact.Id].Split(',');
                    if (tags.Length == 1 && tags[0] == "") { } // do nothing for empty list
                    else { contact.TagArray.AddRange(tags); }
                }
            });

            return result;
        }

        /// <summary>
        /// Matches documents by name plus document tags. Any failure is rethrown with the method
        /// name prefixed to the message and the original kept as the inner exception.
        /// </summary>
        public Dictionary<long, List<long>> GetDocumentIds(List<long> organisationIds, string searchText)
        {
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();
            List<long> tagDocumentIds = new List<long>();
            List<long> documentIds = new List<long>();

            try
            {
                organisationIds.ForEach(orgId =>
                {
                    tagDocumentIds = GetTagIds(orgId, searchText, (int)WellKnownConstants.TagParentType.Document);

                    // The nullable cast with ?? 0 and the following filter together drop any id of
                    // 0 from the list.
                    documentIds = _context.Documents.Where(document => document.OrganisationId == orgId
                                && document.Name.ToUpper().Contains(searchText.ToUpper()))
                                .Select(item => (long?)item.Id ?? 0).Where(id => id != 0).ToList();

                    result.Add(orgId, tagDocumentIds.Concat(documentIds).ToList());
                });
            }
            catch (Exception e)
            {
                throw new Exception("SiteSearchService->GetDocumentIds" + e.Message, e);
            }
            return result;
        }

        /// <summary>
        /// Pages documents like the other result methods, then fills in the project name, the file
        /// name and the tags.
        /// </summary>
        public List<DocumentSearchResult> GetDocumentSearchResults(long organisationId, List<long> documentIds, int pageSize, int page)
        {
            var resultsQuery = _context.Documents.Where(document => documentIds.Contains(document.Id) && document.OrganisationId == organisationId)
                                   .OrderByDescending(document => document.CreatedDate)
                                   .Skip(pageSize * page)
                                   .Take(pageSize);

            var result = resultsQuery.Select(item =>
                new DocumentSearchResult
                {
                    Id = item.Id,
                    OrganisationId = item.OrganisationId,
                    Name = item.Name,
                    ContactId = item.ContactId ?? 0,
                    StaffId = item.StaffId ?? 0,
                    ProjectId = item.ProjectId ?? 0,
                    Extension = item.Extension
                }).ToList();

            // Documents with no project carry ProjectId 0. All project names for the page are
            // loaded in one query instead of one query per document.
            List<long> projectIds = result.Select(document => { return document.ProjectId; }).ToList();
            var projects = _context.Projects.Where(project => projectIds.Contains(project.Id)).ToList();

            result.ForEach(document =>
            {
                var documentProject = projects.FirstOrDefault(project => project.Id == document.ProjectId);
                // No matching project, as for ProjectId 0, leaves ProjectName empty rather than
                // null.
                if (documentProject != null)
                {
                    document.ProjectName = documentProject.Name;
                }
                else
                {
                    document.ProjectName = "";
                }
                // FileName joins Name and Extension directly, so "plan" and ".pdf" give "plan.pdf"
                // only if Extension holds the dot.
                document.FileName = $"{document.Name}{document.Extension}";
            });

            // Tags are requested for every id passed in, not only this page; only those of
            // documents on the page are used below.
            Dictionary<long, string> tagsForDocuments = _tagService.GetTagsForParentsGlobal((int)WellKnownConstants.TagParentType.Document, documentIds);

            // tags - we store csvs - make an array
            result.ForEach(document =>
            {
                if (tagsForDocuments.ContainsKey(document.Id))
                {
                    string[] tags = tagsForDocuments[document.Id].Split(',');
                    if (tags.Length == 1 && tags[0] == "") { } // do nothing for empty list
                    else { document.TagArray.AddRange(tags); }
                }
            });

            return result;
        }

        /// <summary>
        /// Returns invoice entities unchanged, with no projection or tags, paged and ordered like
        /// the other result methods.
        /// </summary>
        public List<Invoice> GetInvoiceSearchResults(long organisationId, List<long> invoiceIds, int pageSize, int page)
        {           
            var resultsQuery = _context.Invoices.Where(invoice => invoiceIds.Contains(invoice.Id) && invoice.OrganisationId == organisationId)
                                    .OrderByDescending(invoice => invoice.CreatedDate)
                                    .Skip(pageSize * page)
                                    .Take(pageSize);

            var result = resultsQuery.ToList();

            return result;
        }

        /// <summary>
        /// Invoices match only on InvoiceNumber; no tag search is done for them.
        /// </summary>
        public Dictionary<long, List<long>> GetInvoiceIds(List<long> organisationIds, string searchText)
        {
            Dictionary<long, List<long>> result = new Dictionary<long, List<long>>();          
            List<long> invoiceIds = new List<long>();          

            organisationIds.ForEach(orgId =>
            {               
                invoiceIds = _context.Invoices.Where(invoice => invoice.OrganisationId == orgId
                                && invoice.InvoiceNumber.ToUpper().Contains(searchText.ToUpper())).Select(item => item.Id).ToList();

                // ToList copies the list, so each organisation's entry holds its own list.
                result.Add(orgId, invoiceIds.ToList());
            });
            return result;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Upper-cases both the tag text and the search text, which makes Contains
        /// case-insensitive. Tags are limited to one organisation and one parent type so that a
        /// ParentId is read against the right entity kind.
        /// </summary>
        private List<long> GetTagIds(long OrganisationId, string searchText, int TagParentTypeId)
        {
            return _context.Tags.Where(tag => tag.OrganisationId == OrganisationId
                    && tag.ParentTypeId == TagParentTypeId
                    && tag.Text.ToUpper().Contains(searchText.ToUpper())).Select(item => item.ParentId).ToList();
        }

        /// <summary>
        /// Picks the meta whose Template string equals template.ToString(). If there is none, or
        /// metaItems is null, it creates one: a database meta with 0, 0 and the limit, or a token
        /// meta with null.
        /// </summary>
        private SearchMeta GetMeta(IList<SearchMeta> metaItems,
            SearchTemplate template, int limit, bool forDb)
        {
            SearchMeta meta = null;
            if (metaItems != null)
            {
                meta = metaItems.FirstOrDefault(x => x.Template == template.ToString());
            }

            if (meta == null)
            {
                if (forDb)
                {
                    meta = SearchMeta.ForDb(template, 0, 0, limit);
                }
                else
                {
                    meta = SearchMeta.ForToken(template, null);
                }
            }

            return meta;
        }

        /// <summary>
        /// Get all results
        /// </summary>
        public SiteSearchResult GetAll(string userName, IList<string> loginEmails,
            SearchType type, string search, IList<SearchMeta> metaItems = null)
        {
            // Must run before any GetMeta call, because new metas take their page size from this
            // value.
            _itemsLimitTotal = type == SearchType.All ? 5 : 15;

            // A blank or whitespace search returns this result with Query and Type set and no
            // items.
            SiteSearchResult result = new SiteSearchResult { Query = search, Type = type};

            if (string.IsNullOrWhiteSpace(search))
            {
                return result;
            }
            
            // Each category follows the same order. It gets or creates its meta, fetches the next
            // page, records the total, advances Page, then adds the meta and items to the result.
            // A later call can continue from a meta passed back in metaItems.
            if (type == SearchType.Projects || type == SearchType.All)
            {
                SearchMeta meta = GetMeta(metaItems, SearchTemplate.Projects, _itemsLimitTotal, forDb: true);

                // NextPage and PageSize are passed as they are here, while the document and
                // contact calls cast them to int.
                var collection = _db.Projects.GetSiteSearchUserProjects(userName, search,
                    meta.NextPage, meta.PageSize);

                meta.Total = collection.TotalItems;
                meta.Page++;

                // Each item is tagged with its template name so the result can tell categories
                // apart; project and contact items are titled by Name.
                var items = collection.Items.Select(x => new SearchItem(SearchTemplate.Projects.ToString(), x.Name, x));
                result.AddRange(meta, items);
            }            
            
            if (type == SearchType.Documents || type == SearchType.All)
            {
                SearchMeta meta = GetMeta(metaItems, SearchTemplate.Documents, _itemsLimitTotal, forDb: true);

                // Documents are fetched through a criteria object rather than separate arguments
                // and are titled by FileName.
                var collection = _db.Documents.GetAllUserDocumentsByUserName(new DocumentsCriteria { UserName = userName, Search = search, Page = (int)meta.NextPage, PageSize = (int)meta.PageSize });

                meta.Total = collection.TotalItems;
                meta.Page++;

                var items = collection.Items.Select(x => new SearchItem(SearchTemplate.Documents.ToString(), x.FileName, x));
                result.AddRange(meta, items);
            }

            if (type == SearchType.Contacts || type == SearchType.All)
            {
                // Uses the same default limit as the other categories, so with SearchType.All each
                // of the three gets 5 items on a new search.
                SearchMeta meta = GetMeta(metaItems, SearchTemplate.Contacts, _itemsLimitTotal, forDb: true);
                var collection = _db.Contacts.GetPagedContactsForSearch(userName, search, (int)meta.NextPage, (int)meta.PageSize);

                meta.Total = collection.TotalItems;
                meta.Page++;

                var items = collection.Items.Select(x => new SearchItem(SearchTemplate.Contacts.ToString(), x.Name, x));
                result.AddRange(meta, items);
            }

            return result;
        }
        #endregion
    }
}
