/*
 * Keeps each user's per-organisation lists of recently opened projects and contacts, and reads
 * them back. AddProject and AddContact share one pattern: load the user's history, give the item
 * the next sequence number, then either re-sequence an existing entry or add a new one and trim
 * older entries, and save. After an add, at most ten entries remain. Reads come through the
 * repositories, newest UpdatedDate first, or for contacts through a raw SQL query that merges role
 * rows per contact.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using System;

namespace Bralario.Business.Practice.Concrete
{
	public class UserHistoryService : IUserHistoryService
	{
		private IDatabaseUnitOfWork _db;

		public UserHistoryService(IDatabaseUnitOfWork db)
		{
			_db = db;
		}

		/// <summary>
		/// The sequence is one above the current maximum, or 1 for an empty history. With sequences
		/// 3, 4 and 5 stored, the item gets 6, whether it is new or already listed.
		/// </summary>
		public void AddProject(
			Project project,
			long organisationId,
			long SynergyLoginId,
			string UserName
		)
		{
			RecentProject item = new RecentProject();
			item.SynergyLoginId = SynergyLoginId;
			item.UserName = UserName;
			item.ProjectId = project.Id;
			item.OrganisationId = organisationId;

			var history = _db.RecentProject.FindForCurrentUser(organisationId, SynergyLoginId);
			var itemEntry = history.Where(p => p.ProjectId == item.ProjectId).FirstOrDefault();
			var newSequnce = 1L;

			if (history.Count > 0)
			{
				newSequnce = history.Max(s => s.Sequence) + 1;
			}

			if (itemEntry == null)
			{
				item.Sequence = newSequnce;
				item.UpdatedDate = DateTime.UtcNow;

				_db.RecentProject.AddHistory(item);

				// history was read before the add, so it excludes the new item. With ten stored
				// entries at sequences 1 to 10, the newest nine (2 to 10) are skipped and sequence
				// 1 is deleted, leaving ten entries once sequence 11 is added.
				if (history.Count > 9)
				{
					history
						.OrderByDescending(s => s.Sequence)
						.Skip(9)
						.ToList()
						.ForEach(h => {
							_db.RecentProject.Delete(organisationId, h.Id);
						});
				}
			}
			else
			{
				// An item that is already listed is only moved to the top by re-sequencing;
				// nothing is trimmed because the count does not change.
				itemEntry.Sequence = newSequnce;
				itemEntry.UpdatedDate = DateTime.UtcNow;
				_db.RecentProject.Update(itemEntry);
			}

			_db.SaveChanges();
		}

		/// <summary>
		/// Same steps as AddProject, applied to RecentContact rows matched by ContactId.
		/// </summary>
		public void AddContact(
			Contact contact,
			long organisationId,
			long SynergyLoginId,
			string UserName
		)
		{
			RecentContact item = new RecentContact();
			item.SynergyLoginId = SynergyLoginId;
			item.UserName = UserName;
			item.ContactId = contact.Id;
			item.OrganisationId = organisationId;

			var history = _db.RecentContact.FindForCurrentUser(organisationId, SynergyLoginId);
			var itemEntry = history.Where(p => p.ContactId == item.ContactId).FirstOrDefault();
			var newSequnce = 1L;

			if (history.Count > 0)
			{
				newSequnce = history.Max(s => s.Sequence) + 1;
			}

			if (itemEntry == null)
			{
				item.Sequence = newSequnce;
				item.UpdatedDate = DateTime.UtcNow;

				_db.RecentContact.AddHistory(item);

				if (history.Count > 9)
				{
					history
						.OrderByDescending(s => s.Sequence)
						.Skip(9)
						.ToList()
						.ForEach(h => {
							_db.RecentContact.Delete(organisationId, h.Id);
						});
				}
			}
			else
			{
				itemEntry.Sequence = newSequnce;
				itemEntry.UpdatedDate = DateTime.UtcNow;
				_db.RecentContact.Update(itemEntry);
			}

			_db.SaveChanges();
		}

		public void ClearContactHistory(long organisationId, long SynergyLoginId)
		{
			_db.RecentContact.ClearHistoryForOrganisation(organisationId, SynergyLoginId);
			_db.SaveChanges();
		}

		public void ClearProjectHistory(long organisationId, long SynergyLoginId)
		{
			_db.RecentProject.ClearHistoryForOrganisation(organisationId, SynergyLoginId);
			_db.SaveChanges();
		}

		public IList<RecentContact> FindRecentContactsForCurrentUser(
			long organisationId,
			long SynergyLoginId
		)
		{
			return _db.RecentContact
				.FindForCurrentUser(organisationId, SynergyLoginId)
				.OrderByDescending(a => a.UpdatedDate)
				.ToList();
		}

		public List<RecentContactSummary> FindRecentContactsForCurrentUserFast(
			long organisationId,
			long SynergyLoginId
		)
		{
			var result = new List<RecentContactSummary>();

			// The left joins to ContactRoles and Roles give one row per role, so a contact with
			// two roles appears twice. A contact with no role or no parent still appears, with
			// nulls in those columns. Rows are ordered by Sequence ascending.
			var query = @"
                select 
	                RecentContacts.Id,
	                RecentContacts.OrganisationId,
	                RecentContacts.ContactId,
	                RecentContacts.UserName,
	                RecentContacts.SynergyLoginId,
	                RecentContacts.[Sequence],
	                Contacts.[Name],
	                Contacts.ContactTypeId,
	                parentContact.[Name] [ParentContactName],
	                Roles.[Name] as [Roles],
	                Contacts.Phone,
	                Contacts.Mobile,
	                Contacts.Phone2,
	                Contacts.Phone3,
	                Contacts.SkypeName,
	                Contacts.Twitter,
	                Contacts.LinkedIn,
	                Contacts.Email,
	                Contacts.Website,
	                Contacts.Position
                from
	                RecentContacts
	                INNER JOIN Contacts ON RecentContacts.ContactId = Contacts.Id
	                LEFT OUTER JOIN Contacts parentContact ON Contacts.ParentContactId = parentContact.Id
	                LEFT OUTER JOIN ContactRoles on ContactRoles.ContactId = Contacts.Id
	                LEFT OUTER JOIN Roles on ContactRoles.RoleId = Roles.Id
                where
                    RecentContacts.OrganisationId = @1
                    AND RecentContacts.SynergyLoginId = @2  
                order by 
                    RecentContacts.Sequence
            ";

			// These keys must match the @1 and @2 placeholders in the query text.
			var parameters = new Dictionary<string, object>();
			parameters.Add("@1", organisationId);
			parameters.Add("@2", SynergyLoginId);

			_db
				.QueryToEntityWithoutTracking<RecentContactSummary>(query, parameters)
				.ForEach(s => {
					// Once eleven distinct contacts are collected, every later row is ignored,
					// including further roles of contacts already listed. Before that, a row whose
					// ContactId is already present goes to AddToCSVList on that entry's Roles, and
					// a new ContactId is added as its own entry.
					if (result.Count < 11)
					{
						result.Where(r => r.ContactId == s.ContactId).IfFirstExistsThenElse(
							item => {
								item.Roles.AddToCSVList(s.Roles);
							},
							() => {
								result.Add(s);
							}
						);
					}
				});

			return result;
		}

		public IList<RecentProject> FindRecentProjectsForCurrentUser(
			long organisationId,
			long SynergyLoginId
		)
		{
			return _db.RecentProject
				.FindForCurrentUser(organisationId, SynergyLoginId)
				.OrderByDescending(a => a.UpdatedDate)
				.ToList();
		}

		/// <summary>
		/// ContextType is compared with the type names Contact and Project; any other value matches
		/// no case and nothing is deleted.
		/// </summary>
		public void DeleteHistoryByIdAndType(
			long OrganisationId,
			long ContextId,
			string ContextType
		)
		{
			switch (ContextType)
			{
				case nameof(Contact):
					_db.RecentContact.DeleteHistoryByContactId(OrganisationId, ContextId);
					break;

				case nameof(Project):
					_db.RecentProject.DeleteHistoryByProjectId(OrganisationId, ContextId);
					break;
			}
		}
	}
}
