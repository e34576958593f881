/*
 * Reads and maintains Word templates for one organisation and fills template bookmarks with values
 * for printing. Every query filters on organisationId, and records loaded without that filter are
 * checked against it afterwards. GetBookmarkValuesAndTables loads the template's saved bookmarks,
 * loads the record named by parentId (or sample data when parentId is 0) for the template's
 * document type, and prepares it for printing. It then builds any table bookmarks and resolves
 * every requested bookmark through the matching bookmarksFor helper. Unmatched or failing
 * bookmarks become empty strings, and tables are returned in a separate list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using System.Data.Entity;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;
using Document = Bralario.Models.Document;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Removes the template and its bookmarks from the context without calling SaveChanges, so
        /// the caller must save. If the deleted template was the default for its document type, the
        /// default moves to another template of that type.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            // Bookmarks are removed first and are matched by organisation and template id, so they
            // are removed even when no template row matches.
            context.WordTemplateBookmarks.Where(b => b.OrganisationId == organisationId && b.WordTemplateId == id).ToList().ForEach(b => context.WordTemplateBookmarks.Remove(b));
            WordTemplate entity = context.WordTemplates.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (entity != null)
            {
                context.WordTemplates.Remove(entity);
                // Every other template of the same type is cleared, then the first active one by
                // Name becomes the default. For example, with active templates "B" and "A" and an
                // inactive "0", "A" is chosen.
                if (entity.IsDefault)
                {
                    var otherTemplates = context.WordTemplates.Where(t => t.OrganisationId == organisationId && t.Id != id && t.DocumentType == entity.DocumentType).ToList();
                    otherTemplates.ForEach(t => t.IsDefault = false);
                    var allActiveTemplates = otherTemplates.OrderBy(t => t.Name).Where(t => t.Active);
                    var firstActiveTemplate = allActiveTemplates.FirstOrDefault();
                    if (firstActiveTemplate != null)
                    {
                        firstActiveTemplate.IsDefault = true;
                    } else
                    {
                        // Thrown when no other active template of the same type exists. The
                        // removals above are already staged in the context at that point.
                        throw new ValidationException(Strings.DeleteTemplateAtleastOneOfTypeRequired);
                    }
                }
            }
        }

        /// <summary>
        /// Tracked query, so changes made to the returned template are saved by a later
        /// SaveChanges. Returns null when the id does not belong to the organisation.
        /// </summary>
        public WordTemplate GetById(long organisationId, long id)
        {
            return context.WordTemplates
                .Where(c => c.OrganisationId == organisationId && c.Id == id)
                .Include(c => c.WordTemplateBookmarks)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same lookup as GetById but untracked, so edits to the result are not persisted through
        /// this context.
        /// </summary>
        public WordTemplate GetByIdReadOnly(long organisationId, long id)
        {
            return context.WordTemplates
                .Where(c => c.OrganisationId == organisationId && c.Id == id)
                .Include(c => c.WordTemplateBookmarks)
                .AsNoTracking()
                .FirstOrDefault();
        }

        /// <summary>
        /// Loads the bookmark together with its owning template, scoped to the organisation.
        /// </summary>
        public WordTemplateBookmark GetBookmarkById(long organisationId, long id)
        {
            return context.WordTemplateBookmarks.Where(c => c.OrganisationId == organisationId && c.Id == id)
                .Include(c => c.WordTemplate)
                .FirstOrDefault();
        }

        /// <summary>
        /// Applies the organisation, product-level and criteria filters from FilterQuery and
        /// returns the whole result unpaged.
        /// </summary>
        public IList<WordTemplate> GetAll(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId)
        {
            var query = context.WordTemplates.AsQueryable();

            return FilterQuery(query, organisationId, criteria, productLevelId).ToList();
        }

        /// <summary>
        /// Returns every template of the organisation, with no active, type or ordering filter.
        /// </summary>
        public IList<WordTemplate> GetAll(long organisationId)
        {
            var query = context.WordTemplates.AsQueryable();

            return query.Where(w => w.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// The stored DocumentType is lowercased before it is compared with templateType, and only
        /// templates flagged IsDefault are considered.
        /// </summary>
        public WordTemplate GetDefaultByType(long organisationId, string templateType)
        {
            var query = context.WordTemplates.AsQueryable();

            return query.Where(w => w.OrganisationId == organisationId && w.DocumentType.ToLower() == templateType && w.IsDefault == true).FirstOrDefault();
        }

        /// <summary>
        /// Builds the shared filter for GetAll and GetPaged. When criteria is null, only the
        /// organisation and product-level filters apply and no ordering is added.
        /// </summary>
        private IQueryable<WordTemplate> FilterQuery(IQueryable<WordTemplate> query, long organisationId, DocumentTemplateListCriteria criteria, long productLevelId)
        {
            query = query.Where(x => x.OrganisationId == organisationId);
            // For product levels 300 and 350, only default templates are listed.
            if (productLevelId == 300L || productLevelId == 350L)
            {
                query = query.Where(x => x.IsDefault == true);
            }

            if (criteria != null)
            {
                if (criteria.Search != null)
                {
                    query = query.Where(d => d.Name.Contains(criteria.Search));
                }
                // A null ActiveId counts as 1 and lists active templates only, while 0 lists
                // inactive ones only. Any other value, such as 2, applies no active filter, so
                // both kinds are listed.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    query = query.Where(x => x.Active == true);
                } else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    query = query.Where(x => x.Active == false);
                }
                if (!string.IsNullOrEmpty(criteria.DocumentTemplateType))
                {
                    query = query.Where(x => x.DocumentType == criteria.DocumentTemplateType);
                }

                // Sorts by the named field through the OrderByField extension; otherwise the list
                // is sorted by Name ascending.
                if (!string.IsNullOrEmpty(criteria.OrderByField))
                {
                    query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                }
                else
                {
                    query = query.OrderBy(x => x.Name);
                }
            }
            return query;
        }

        /// <summary>
        /// Same filtering as GetAll, but the result is paged by ToPagingList using the same
        /// criteria.
        /// </summary>
        public IPagingList<WordTemplate> GetPaged(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId)
        {
            var query = context.WordTemplates.AsQueryable();

            return FilterQuery(query, organisationId, criteria, productLevelId).ToPagingList(criteria, true);
        }

        /// <summary>
        /// Returns true when no other template in the organisation has the same name and document
        /// type. The id argument excludes the template being checked, so it does not clash with
        /// itself.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string name, string documentType)
        {
            return context.WordTemplates.Where(c => c.OrganisationId == organisationId && c.Name == name && c.DocumentType == documentType && c.Id != id).FirstOrDefault() == null;
        }

        /// <summary>
        /// Picks the bookmark catalogue for a document type, matched case-insensitively. An unknown
        /// type yields an empty list, and a null documentType throws when ToLower is called.
        /// </summary>
        public IList<WordTemplateBookmark> AvailableBookmarksByType(long organisationId, string documentType, bool customFieldsRead)
        {
            switch (documentType.ToLower())
            {
                case "office":
                    return new bookmarksForOffice().Available(organisationId, customFieldsRead);
                // Contact letters use the contact catalogue without its table bookmarks.
                case "contactletter":
                    return new bookmarksForContact().Available(organisationId, customFieldsRead, includeTables: false);
                case "contact":
                    return new bookmarksForContact().Available(organisationId, customFieldsRead);
                case "invoice":
                    return new bookmarksForInvoice().Available(organisationId, customFieldsRead);
                case "credit":
                    return new bookmarksForCredit().Available(organisationId, customFieldsRead);
                case "proposal":
                    return new bookmarksForProposal().Available(organisationId, customFieldsRead);
                // Letters combine project bookmarks, without tables, with the attention-to
                // bookmarks that the contact helper adds.
                case "letter":
                    var bookmarks = new bookmarksForProject().Available(organisationId, customFieldsRead, includeTables: false);
                    bookmarks = new bookmarksForContact().AddAttentionToBookmarks(organisationId, bookmarks);
                    return bookmarks;
                case "project":
                    return new bookmarksForProject().Available(organisationId, customFieldsRead);
                case "staff":
                    return new bookmarksForStaff().Available(organisationId, customFieldsRead);
                case "transmittal":
                    return new bookmarksForTransmittal().Available(organisationId, customFieldsRead);
                default:
                    return new List<WordTemplateBookmark>();
            }
        }

        /// <summary>
        /// Fills the caller's bookmarks dictionary in place and returns it with the tables that
        /// were built. The keys are bookmark names, matched case-insensitively against the
        /// template's saved bookmarks. parentId 0 means preview, so sample data stands in for the
        /// real record.
        /// </summary>
        public Tuple<IDictionary<string, string>, List<WordTable>> GetBookmarkValuesAndTables(long organisationId, long wordTemplateId, long parentId, IDictionary<string, string> bookmarks, SecurityMatrix securityMatrix, long? senderContactId, long? attnToContactId)
        {
            List<WordTable> tables = new List<WordTable>();

            var wordTemplate = GetById(organisationId, wordTemplateId);

            // An unknown template returns the caller's dictionary unchanged and an empty table
            // list.
            if (wordTemplate == null)
            {
                return new Tuple<IDictionary<string, string>, List<WordTable>>(bookmarks, tables);
            }

            List<WordTemplateBookmark> selectedBookmarks = wordTemplate.WordTemplateBookmarks.ToList();
            var organisation = unitOfWork.Organisations.GetById(organisationId);
            Contact currentUser = unitOfWork.Contacts.GetContactByUserName(organisationId, unitOfWork.CurrentUser.UserName);
            var defaultCurrency = unitOfWork.Currency.Default(organisationId);
            // The sender defaults to the current user. A sender id belonging to another
            // organisation is dropped, leaving sendUser null.
            var sendUser = !senderContactId.HasValue ? currentUser : unitOfWork.Contacts.GetById(senderContactId.Value);
            if (sendUser != null && sendUser.OrganisationId != organisationId)
            {
                sendUser = null;
            }

            // One helper instance per document type is created here and reused for every bookmark
            // in the loop below.
            var contactBookmarks = new bookmarksForContact();
            var invoiceBookmarks = new bookmarksForInvoice();
            var transmittalBookmarks = new bookmarksForTransmittal();
            var proposalBookmarks = new bookmarksForProposal();
            var projectBookmarks = new bookmarksForProject();
            var staffBookmarks = new bookmarksForStaff();
            var creditBookmarks = new bookmarksForCredit();

            // Each record starts as an empty instance and is replaced only when the template's
            // type matches. A lookup that finds nothing leaves it null, and the loop then skips
            // that bookmark.
            Proposal proposal = new Proposal();
            if (wordTemplate.DocumentType.ToLower() == "proposal")
            {
                if (parentId != 0)
                {
                    proposal = unitOfWork.Proposals.GetById(organisationId, parentId);
                }
                else
                {
                    proposal = unitOfWork.SampleData.GetSampleProposal(organisationId);
                }

                if (proposal != null && organisation != null)
                {
                    InitialiseProposalForPrinting(ref proposal, ref organisation, securityMatrix);
                }
            }

            Invoice invoice = new Invoice();
            if (wordTemplate.DocumentType.ToLower() == "invoice")
            {
                if (parentId != 0)
                {
                    invoice = unitOfWork.Invoices.GetById(organisationId, parentId);
                }
                else
                {
                    invoice = unitOfWork.SampleData.GetSampleInvoice(organisationId);
                }

                if (invoice != null && organisation != null)
                {
                    InitialiseInvoiceForPrinting(ref invoice, ref organisation);
                }
            }

            Transmittal transmittal = new Transmittal();
            if (wordTemplate.DocumentType.ToLower() == "transmittal")
            {
                if (parentId != 0)
                {
                    transmittal = unitOfWork.Transmittals.GetById(organisationId, parentId);
                }
                else
                {
                    transmittal = unitOfWork.SampleData.GetSampleTransmittal(organisationId);
                }

                if (transmittal != null && organisation != null)
                {
                    InitialiseTransmittalForPrinting(ref transmittal, ref organisation);
                }
            }

            // Credits are stored as invoices, so they load through the Invoices repository and are
            // prepared by the invoice initialiser.
            Invoice credit = new Invoice();
            if (wordTemplate.DocumentType.ToLower() == "credit")
            {
                if (parentId != 0)
                {
                    credit = unitOfWork.Invoices.GetById(organisationId, parentId);
                }
                else
                {
                    credit = unitOfWork.SampleData.GetSampleCredit(organisationId);
                }

                if (credit != null && organisation != null)
                {
                    InitialiseInvoiceForPrinting(ref credit, ref organisation);
                }
            }

            Project project = new Project();

            Contact attnTo = new Contact();
            // Projects serve both project templates and letters. A letter also needs an
            // attention-to contact.
            if (wordTemplate.DocumentType.ToLower() == "project" || wordTemplate.DocumentType.ToLower() == "letter")
            {
                if (parentId != 0)
                {
                    // Projects.GetById takes no organisation argument, so a project from another
                    // organisation is discarded on the next line.
                    project = unitOfWork.Projects.GetById(parentId);
                    if (project != null && project.OrganisationId != organisationId)
                    {
                        project = null;
                    }
                    if (project != null)
                    {
                        // Stages are sorted by their Sort value, so bookmark values and tables
                        // list them in that order.
                        project.Stages = project.Stages.OrderBy(s => s.Sort).ToList();
                    }
                    if (wordTemplate.DocumentType.ToLower() == "letter")
                    {
                        // When no attention-to contact is given, the letter is addressed to the
                        // project's primary contact.
                        if (!attnToContactId.HasValue && project != null)
                        {
                            attnToContactId = project.PrimaryContact.Id;
                        }

                        if (attnToContactId.HasValue)
                        {
                            // The contact is read untracked together with its parent contact. If
                            // the contact is missing or belongs to another organisation, an empty
                            // Contact is used instead.
                            attnTo = context.Contacts.AsNoTracking().Where(c => c.OrganisationId == organisationId && c.Id == attnToContactId.Value).Include(c => c.ParentContact).AsNoTracking().FirstOrDefault() ?? new Contact();
                        }
                    }
                }
                else
                {
                    project = unitOfWork.SampleData.GetSampleProject(organisationId);
                    if (wordTemplate.DocumentType.ToLower() == "letter")
                    {
                        attnTo = unitOfWork.SampleData.GetSampleContact(organisationId);
                    }
                }
                // A contact without a parent uses a copy of itself as the parent. Both are passed
                // by ref to the initialiser, so the parent link is set again after initialisation.
                if (wordTemplate.DocumentType.ToLower() == "letter")
                {
                    var parentContact = attnTo.ParentContact;
                    if (parentContact == null)
                    {
                        parentContact = attnTo.CopyToNew();
                    }
                    InitialiseContactForPrinting(ref attnTo, ref organisation, true);
                    InitialiseContactForPrinting(ref parentContact, ref organisation, false);
                    attnTo.ParentContact = parentContact;
                }
                if (project != null)
                {
                    InitialiseProjectForPrinting(ref project, ref organisation);
                }
            }

            Contact contact = new Contact();
            Contact attentionTo = null;

            // Loads the contact for contact templates and contact letters and checks it against
            // the organisation. The attention-to contact is derived from it before either one is
            // initialised.
            if (wordTemplate.DocumentType.ToLower() == "contact" || wordTemplate.DocumentType.ToLower() == "contactletter")
            {
                if (parentId != 0)
                {
                    contact = unitOfWork.Contacts.GetById(parentId);
                    if (contact != null && contact.OrganisationId != organisationId)
                    {
                        contact = null;
                    }
                }
                else
                {
                    contact = unitOfWork.SampleData.GetSampleContact(organisationId);
                }

                if (contact != null)
                {
                    attentionTo = GetAttenToContactForContactLetter(ref contact);

                    InitialiseContactForPrinting(ref contact, ref organisation, false);
                    InitialiseContactForPrinting(ref attentionTo, ref organisation, false);
                }
            }

            // Staff are looked up with the organisation id, so no separate ownership check
            // follows.
            Contact staff = new Contact();
            if (wordTemplate.DocumentType.ToLower() == "staff")
            {
                if (parentId != 0)
                {
                    staff = unitOfWork.Staff.GetById(organisationId, parentId);
                }
                else
                {
                    staff = unitOfWork.SampleData.GetSampleStaff(organisationId);
                }

                if (staff != null)
                {
                    InitialiseContactForPrinting(ref staff, ref organisation, false);
                }
            }

            // In preview, the current user becomes the subscription owner, found by email. Failing
            // that, the first staff member at the admin security level is used.
            if (parentId == 0 && organisation.Subscription != null)
            {
                currentUser = unitOfWork.Contacts.GetByEmail(organisationId, organisation.Subscription.OwnerEmail);
                if (currentUser == null)
                {
                    var adminSecurityLevel = unitOfWork.SecurityLevels.GetAdminSecurityLevel(organisationId);
                    currentUser = unitOfWork.Contacts.GetAllStaff(organisationId).Where(c => c.SecurityLevelId == adminSecurityLevel.Id).FirstOrDefault();
                }
            }

            // A user with no time zone takes the session user's time zone.
            if (currentUser != null && String.IsNullOrWhiteSpace(currentUser.TimezoneId))
            {
                currentUser.TimezoneId = unitOfWork.CurrentUser.TimezoneId;
            }

            // Maps a template bookmark Id to its table layout. Each bookmark helper receives this
            // lookup and reads tables from it.
            var tablesLookup = new Dictionary<Int64, WordTable>();

            //Build any tables which are required
            selectedBookmarks.Where(b => b.Source.ToUpper().EndsWith("_TABLE")).ToList().ForEach(b =>
            {
                try
                {
                    // The lookup takes the first saved bookmark with the same name. If two table
                    // bookmarks share a name, both resolve to one Id, so Add throws for the second
                    // one and the catch skips it.
                    var selectedBookmark = selectedBookmarks.Where(t => t.Name.ToLower() == b.Name.ToLower()).FirstOrDefault();
                    if (selectedBookmark != null)
                    {
                        tablesLookup.Add(selectedBookmark.Id, BuildTableLayout(selectedBookmark, securityMatrix));
                        // A table bookmark the caller did not request is added with its Source as
                        // a placeholder value, so the second pass still resolves it.
                        if (!bookmarks.ContainsKey(b.Name))
                        {
                            bookmarks.Add(b.Name, b.Source);
                        }
                    }
                }
                catch
                {
                    //Bookmark isn't valid so discard it.
                }
            });

            // Iterates over a copy because the loop writes values back into the dictionary, and
            // changing a dictionary while enumerating it directly throws.
            bookmarks.ToList().ForEach(b =>
            {
                try
                {
                    // Names match case-insensitively, but results are written under the caller's
                    // key. For example, a requested key "clientname" takes the value of the saved
                    // bookmark "ClientName".
                    var selectedBookmark = selectedBookmarks.Where(t => t.Name.ToLower() == b.Key.ToLower()).FirstOrDefault();
                    if (selectedBookmark != null)
                    {
                        WordTemplateBookmarkResult bookmarkResult = null;
                        switch (wordTemplate.DocumentType.ToLower())
                        {
                            case "contactletter":
                                if (contact != null && organisation != null)
                                {
                                    // A source mentioning "Current User" takes its values from the
                                    // chosen sender. Other sources take them from the current
                                    // user.
                                    var keyContact = selectedBookmark.Source.Contains("Current User") ? sendUser : currentUser;
                                    bookmarkResult = contactBookmarks.GetBookmarkValue(organisation, contact, selectedBookmark, securityMatrix, keyContact, tablesLookup, attentionTo);
                                }
                                break;
                            case "contact":
                                if (contact != null && organisation != null)
                                {
                                    bookmarkResult = contactBookmarks.GetBookmarkValue(organisation, contact, selectedBookmark, securityMatrix, currentUser, tablesLookup, attentionTo);
                                }
                                break;
                            case "credit":
                                if (credit != null && organisation != null)
                                {
                                    bookmarkResult = creditBookmarks.GetBookmarkValue(organisation, credit, selectedBookmark, currentUser, securityMatrix, tablesLookup, defaultCurrency);
                                }
                                break;
                            case "invoice":
                                if (invoice != null && organisation != null)
                                {
                                    bookmarkResult = invoiceBookmarks.GetBookmarkValue(organisation, invoice, selectedBookmark, currentUser, securityMatrix, tablesLookup, defaultCurrency);
                                }
                                break;
                            case "proposal":
                                if (proposal != null && organisation != null)
                                {
                                    bookmarkResult = proposalBookmarks.GetBookmarkValue(organisation, proposal, selectedBookmark, currentUser, securityMatrix, tablesLookup, defaultCurrency);
                                }
                                break;
                            case "letter":
                                if (project != null && organisation != null)
                                {
                                    var keyContact = selectedBookmark.Source.Contains("Current User") ? sendUser : currentUser;
                                    bookmarkResult = projectBookmarks.GetBookmarkValue(organisation, project, selectedBookmark, keyContact, securityMatrix, tablesLookup, attnTo, defaultCurrency);
                                }
                                break;
                            case "project":
                                if (project != null && organisation != null)
                                {
                                    bookmarkResult = projectBookmarks.GetBookmarkValue(organisation, project, selectedBookmark, currentUser, securityMatrix, tablesLookup, null, defaultCurrency);
                                }
                                break;
                            case "staff":
                                if (staff != null && organisation != null)
                                {
                                    bookmarkResult = staffBookmarks.GetBookmarkValue(organisation, staff, selectedBookmark, securityMatrix, currentUser, tablesLookup);
                                }
                                break;
                            case "transmittal":
                                if (transmittal != null && organisation != null)
                                {
                                    bookmarkResult = transmittalBookmarks.GetBookmarkValue(organisation, transmittal, selectedBookmark, currentUser, securityMatrix, tablesLookup, defaultCurrency);
                                }
                                break;
                        }

                        if (bookmarkResult != null && bookmarkResult.WasFound)
                        {
                            // A table result is added to the table list and leaves the dictionary
                            // entry as it was, which for table bookmarks added above is its
                            // Source.
                            if (!bookmarkResult.IsTable)
                            {
                                bookmarks[b.Key] = bookmarkResult.Value;
                            }
                            else
                            {
                                tables.Add(bookmarkResult.Table);
                            }
                        }
                        else
                        {
                            // A bookmark with no result, or with no value found, is blanked so no
                            // placeholder text is printed.
                            bookmarks[b.Key] = "";
                        }
                    }
                    else
                    {
                        // A requested key with no matching saved bookmark is blanked as well.
                        bookmarks[b.Key] = "";
                    }
                }
                catch (Exception)
                {
                    // Any exception while resolving one bookmark blanks only that bookmark, and
                    // the loop continues with the rest.
                    bookmarks[b.Key] = ""; //Bookmark isn't valid so discard it.
                }
            });

            return new Tuple<IDictionary<string, string>, List<WordTable>>(bookmarks, tables);
        }

        /// <summary>
        /// Returns the table layout from the helper for the given type. Other types, such as
        /// office, letter or contactletter, keep the plain table built from tableName and source.
        /// </summary>
        public WordTable WordTableLayout(string documentType, string tableName, string source, SecurityMatrix securityMatrix)
        {
            var table = new WordTable(tableName, source);
            switch (documentType.ToLower())
            {
                case "contact":
                    table = new bookmarksForContact().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "credit":
                    table = new bookmarksForCredit().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "invoice":
                    table = new bookmarksForInvoice().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "proposal":
                    table = new bookmarksForProposal().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "project":
                    table = new bookmarksForProject().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "staff":
                    table = new bookmarksForStaff().GetTableLayout(tableName, source, securityMatrix);
                    break;
                case "transmittal":
                    table = new bookmarksForTransmittal().GetTableLayout(tableName, source, securityMatrix);
                    break;
            }

            return table;
        }

        public bool IsUsed(long organisationId, long id)
        {
            return false;
        }

        /// <summary>
        /// Stamps the template with the UTC time and the user that used it, then saves at once.
        /// GetById returns a tracked entity, which is why SaveChanges persists the change.
        /// </summary>
        public void UpdateLastUsed(long organisationId, long id)
        {
            try
            {
                // A missing template makes the next line throw. The empty catch then swallows it,
                // so nothing is saved and no error reaches the caller.
                WordTemplate wordTemplate = GetById(organisationId, id);
                wordTemplate.LastUsed = DateTime.UtcNow;
                string by = "System";
                // The name "System" is used when there is no current user or the user has no user
                // name.
                if (context.CurrentUser != null && !string.IsNullOrEmpty(context.CurrentUser.UserName))
                {
                    by = context.CurrentUser.UserName;
                }
                wordTemplate.LastUsedBy = by;
                context.SaveChanges();
            }
            catch (Exception)
            {
            }
        }
    }
}
