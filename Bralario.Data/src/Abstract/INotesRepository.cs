/*
 * Declares the note data operations over the practice context. They cover organisation-scoped
 * lookups, creates and updates driven by callbacks, deletes, filtered and paged queries, chat
 * listings and toggling a note's visibility.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
	public interface INotesRepository : IRepository<IPracticeDbContext, Note>
	{
		/// <summary>
		/// Keys are task IDs and values are counts of note links for that task within the project;
		/// tasks with no links are absent.
		/// </summary>
		Dictionary<long, int> GetTasksNoteCountByProjectId(long organisationId, long projectId);
		long GetNotesCount(NoteCriteria criteria);
		/// <summary>
		/// The callback receives the new note so the caller can fill its fields before it is added
		/// to the context.
		/// </summary>
		Note Create(long organisationId, System.Action<Note> onCreated);
		Note GetById(long organisationId, long id);
		/// <summary>
		/// The callback edits the loaded note in place; the implementation may reject the edit
		/// afterwards.
		/// </summary>
		Note Update(long organisationId, long id, System.Action<Note> onUpdate);
		Note Delete(long organisationId, long Id);

		Note GetNoteById(long organisationId, long id, string userName);
		Note GetMostRecentNote(long organisationId, NoteCriteria criteria);
		IList<Note> GetNotes(NoteCriteria criteria);

		List<Note> GetAllChats(long organisationId, long projectId);
		IList<Note> GetRecentChats(long organisationId);

		/// <summary>
		/// Lists notes using pagination.
		/// </summary>
		IPagingList<Note> GetPaged(long organisationId, NoteCriteria criteria);

		/// <summary>
		/// Creates a new note.
		/// </summary> 
		/// <param name="note">The note to create.</param>
		/// <returns>The created Note with it's ID set.</returns>
		Note Create(Note note);

		/// <summary>
		/// Updates an existing note.
		/// </summary>
		/// <param name="note">The note to update.</param>
		void Update(Note note, bool updateNoteTextOnly = false);

		void ShowHideNote(long id);

		void ProcessNoteChangeNotification();
		/// <summary>
		/// Unlike the two-argument overload, this looks up by Id alone.
		/// </summary>
		Note GetById(long id);
	}
}
