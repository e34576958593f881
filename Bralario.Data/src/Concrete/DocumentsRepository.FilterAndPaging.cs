/*
 * Builds the filtered, sorted and paged document list for one organisation, and separately lists
 * its share sets. GetPaged starts from the organisation's documents with versions, shares and
 * share contacts included. It passes them through ApplyFilter, then an optional folder-security
 * restriction, then ordering, and finally ToPagingList. ApplyFilter narrows the query one
 * criterion at a time. Only the tag step runs the query against the database, so any filters after
 * it, and the rest of GetPaged, work on objects already in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity; //will be using Entity framework impelemnetation of QueryOver and others
using Bralario.Infrastructure;
using System.Resources;

using Bralario.Resources;
using Bralario.L10n;
using ParentTypeEnum = Bralario.Infrastructure.WellKnownConstants.TagParentType;

namespace Bralario.Data.Concrete
{
	public partial class DocumentsRepository : EfRepository<IPracticeDbContext, Document>, IDocumentsRepository
	{
		/// <summary>
		/// Each criterion that is set adds one Where clause, and null or empty criteria add
		/// nothing. The order of steps matters only around the tag step, which loads the results so
		/// far.
		/// </summary>
		private IQueryable<Document> ApplyFilter(IQueryable<Document> list, DocumentsCriteria criteria)
		{
			if (!string.IsNullOrEmpty(criteria.SetName))
				list = list.Where(o => o.DocumentShares.Any(p => p.Title == criteria.SetName));

			if (criteria.ViewName == "checkedOutDocumentsView")
			{
				list = list.Where(o => o.IsCheckedOut == true);
			}

			// A null ActiveId counts as 1, so only active documents are returned by default. With
			// 0 only inactive ones are returned, and any other value, such as 2, keeps both.
			if ((criteria.ActiveId ?? 1) == 1)
			{
				list = list.Where(x => x.IsActive == true);
			}
			else if ((criteria.ActiveId ?? 1) == 0)
			{
				list = list.Where(x => x.IsActive == false);
			}

			// Only one owner filter applies, checked project first, then contact, then staff. With
			// none set, only documents attached to no project, contact or staff member remain.
			if (criteria.ProjectId == null && criteria.ContactId == null && criteria.StaffId == null) // base workspace call
				list = list.Where(o => o.ProjectId == null && o.ContactId == null && o.StaffId == null);
			else if (criteria.ProjectId != null)
				list = list.Where(o => o.ProjectId == criteria.ProjectId);
			else if (criteria.ContactId != null)
				list = list.Where(o => o.ContactId == criteria.ContactId);
			else if (criteria.StaffId != null)
				list = list.Where(o => o.StaffId == criteria.StaffId);
			else // base workspace call
				list = list.Where(o => o.ProjectId == null && o.ContactId == null);

			if (!string.IsNullOrWhiteSpace(criteria.Extension))
			{
				// ".email" is a special value that selects email header documents instead of
				// matching extension text.
				if (criteria.Extension == ".email")
				{
					list = list.Where(r => r.EmailHeader == true);
				}
				else
				{
					// The match is a case-insensitive substring test, so ".doc" also matches
					// ".docx".
					list = list.Where(r => r.Extension.ToLower().Contains(criteria.Extension.ToLower()));
				}
			}

			// A search term overrides FolderId and looks across every folder except transmittals
			// folders.
			if (!string.IsNullOrWhiteSpace(criteria.Search))
			{
				list = list.Where(r => (r.Name.ToLower().Contains(criteria.Search.ToLower()) || r.Description.ToLower().Contains(criteria.Search.ToLower())
					|| r.Extension.ToLower().Contains(criteria.Search.ToLower())));

				// Don't include transmittals in search results
				list = list.Where(eachDoc => eachDoc.FolderId == null || (eachDoc.FolderId != null && eachDoc.Folder.IsTransmittalsFolder == false));
			}
			else if (criteria.FolderId != null)
			{
				list = list.Where(r => r.FolderId == criteria.FolderId && r.Folder.IsTransmittalsFolder == false);
			}
			else if (!criteria.SearchAll)  // search all folders unless asked otherwise
				list = list.Where(r => r.FolderId == null);

			if (criteria.StartDate != null)
			{
				list = list.Where(d => d.UpdatedDate >= criteria.StartDate);
			}

			if (criteria.EndDate != null)
			{
				list = list.Where(d => d.UpdatedDate <= criteria.EndDate);
			}

			if (!string.IsNullOrEmpty(criteria.Tags))
			{
				string[] tagCol = criteria.Tags.Split(',');

				// The query runs here, and later Where calls filter the in-memory list. For
				// example, Tags "draft, final" becomes two terms, each trimmed, lowercased and
				// tested as a substring of every document tag's text.
				var documents = list.ToList();
				var documentIDs = documents.Select(a => a.Id).ToArray();

				var documentIDsWithTag = _context.Tags.Where(a => a.ParentTypeId == (long)ParentTypeEnum.Document
					&& documentIDs.Contains(a.ParentId) && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))).Select(a => a.ParentId).ToArray();

				list = documents.Where(a => documentIDsWithTag.Contains(a.Id)).AsQueryable();
			}

			if (criteria.HasComments != null)
			{
				if ((bool)criteria.HasComments)
				{
					list = list.Where(c => c.DocumentComments.Count > 0);
				}
				else
				{
					list = list.Where(c => c.DocumentComments.Count == 0);
				}
			}


			//Adding Filter for Include Attachements
			if (!criteria.IncludeAttachments)
			{
				// This drops attachments, meaning documents with a non-blank EmailId that are not
				// email headers. It keeps email headers and documents with no email id.
				list = list.Where(x => x.EmailId != null && x.EmailId.Trim() != "" && x.EmailHeader == true || (x.EmailId == null || x.EmailId.Trim() == ""));

			}
			return list;
		}

		public IPagingList<Document> GetPaged(DocumentsCriteria criteria)
		{
			var documentsQuery = Context
			   .Documents
			   .Include(o => o.DocumentVersions)
			   .Include(o => o.DocumentShares)
			   .Include(o => o.DocumentShares.Select(s => s.Contact))
			   .Where(o => o.OrganisationId == criteria.OrganisationId);


			documentsQuery = ApplyFilter(documentsQuery, criteria);

			// Only documents in folders tied to this staff member, before paging so the total counts them alone.
			if (criteria.SecurityStaffId != null)
				documentsQuery = documentsQuery.Where(d => d.Folder != null && d.Folder.SecurityStaffId == criteria.SecurityStaffId);


			// OrderByField is honoured only when it is one of the known document order fields. Any
			// other value falls back to ordering by name in ascending order.
			if (!string.IsNullOrEmpty(criteria.OrderByField) && WellKnownConstants.DocumentOrderByFields.Contains(criteria.OrderByField))
			{
				documentsQuery = documentsQuery.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
			}
			else
				documentsQuery = documentsQuery.OrderBy(c => c.Name);


			return documentsQuery.ToPagingList(criteria, true);
		}


		/// <summary>
		/// Get a list of recently viewed ShareSets
		/// Also filters by organisation id
		/// </summary>
		public IList<ShareSet> GetAllRecentlyViewed(long organisationId, long staffId)
		{
			// Share sets are matched when a linked project contact's Contact.Id equals staffId.
			// They are listed most recently updated first, with ties broken by ascending Id.
			return Context.ShareSets.Include(share => share.ShareSetDocuments)
				.Where(share => share.OrganisationId == organisationId
				&& share.ShareSetProjectContacts.Any(contact => contact.ProjectContact.Contact.Id == staffId))
				.OrderByDescending(share => share.UpdatedDate).ThenBy(share => share.Id)
				.ToList();
		}


	}
}
