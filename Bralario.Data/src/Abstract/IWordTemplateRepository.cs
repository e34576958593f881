/*
 * Declares the management of Word document templates and their bookmarks per organisation:
 * onboarding, create, update, delete, lookups, paging, usage and uniqueness checks, and the
 * building of bookmark values and table layouts. A SecurityMatrix is passed to each member that
 * builds bookmark values or tables.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IWordTemplateRepository
	{
		void OnBoardTemplate(long organisationId, string documentType);
		void Onboard(long organisationId, long industryId, string country);
		WordTemplate Create(long organisationId, WordTemplate wordTemplate);
		WordTemplate Update(long organisationId, WordTemplate wordTemplate);
		WordTemplate UpdateBookmarks(long organisationId, WordTemplate wordTemplate, IList<WordTemplateBookmark> bookmarks);
		void Delete(long organisationId, long id);
		WordTemplate GetById(long organisationId, long id);
		/// <summary>
		/// A separate lookup from GetById, named as read-only.
		/// </summary>
		WordTemplate GetByIdReadOnly(long organisationId, long id);
		WordTemplateBookmark GetBookmarkById(long organisationId, long id);
		/// <summary>
		/// This overload adds criteria and productLevelId; the next returns every template for the
		/// organisation.
		/// </summary>
		IList<WordTemplate> GetAll(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId);
		IList<WordTemplate> GetAll(long organisationId);
		IList<TemplateInfo> GetTemplateInfo(long organisationId, bool activeOnly);
		IPagingList<WordTemplate> GetPaged(long organisationId, DocumentTemplateListCriteria criteria, long productLevelId);
		bool IsUsed(long organisationId, long id);
		/// <summary>
		/// Uniqueness is checked against the name and document type together, with the id of the
		/// record being edited.
		/// </summary>
		bool IsUnique(long organisationId, long id, string name, string documentType);
		IList<WordTemplateBookmark> AvailableBookmarksByType(long organisationId, string documentType, bool customFieldsRead);
		WordTable WordTableLayout(string documentType, string tableName, string source, SecurityMatrix securityMatrix);
		IList<WordTemplate> GetAllActiveByDocumentTemplateType(long organisationId, string type);
		int GetCountByDocumentTemplateType(long organisationId, string type);
		/// <summary>
		/// Returns a pair: a string-to-string map and a list of WordTable; the sender and
		/// attention-to contact ids are optional and default to null.
		/// </summary>
		Tuple<IDictionary<string, string>, List<WordTable>> GetBookmarkValuesAndTables(long organisationId, long wordTemplateId, long parentId, IDictionary<string, string> bookmarks, SecurityMatrix securityMatrix, long? senderContactId = null, long? attnToContactId = null);
		IList<string> GetDefaultNamesByDocumentTemplateType(string templateType);
		void UpdateLastUsed(long organisationId, long id);
		/// <summary>
		/// Takes an existing WordTable layout and returns a WordTable.
		/// </summary>
		WordTable PreviewTable(WordTable tableLayout, string templateType, long organisationId, SecurityMatrix securityMatrix, WordTemplateBookmark wordTemplateBookmark);
		WordTemplate GetDefaultByType(long organisationId, string templateType);
	}
}
