/*
 * Declares Note storage with two styles of write: callback-based Create and Update scoped by
 * organisationId, and overloads taking a built Note. Reads include paging and counting by
 * NoteCriteria, id lookups with or without organisationId, and chat lists.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface INotesRepository
    {
        IPagingList<Note> GetPaged( long organisationId, NoteCriteria criteria );
        Dictionary<long, int> GetTasksNoteCountByProjectId(long organisationId, long projectId);
        Note Create(long organisationId, Action<Note> onCreated);
        Note GetById(long organisationId, long id);
        /// <summary>
        /// This GetById and Delete(long id) take no organisationId.
        /// </summary>
        Note GetById(long id);
        Note Update(long organisationId, long id, Action<Note> onUpdate);
        Note Delete(long organisationId, long Id);
        Note Create(Note note);
        Note GetNoteById(long organisationId, long id, string userName);
        /// <summary>
        /// updateNoteTextOnly defaults to false when omitted.
        /// </summary>
        void Update(Note note, bool updateNoteTextOnly = false);
        void Delete(long id);
        long GetNotesCount(NoteCriteria criteria );
        IList<Note> GetNotes(NoteCriteria criteria );
        void ShowHideNote( long id );
        Note GetMostRecentNote(long organisationId, NoteCriteria criteria);
        IList<Note> GetRecentChats( long organisationId );
        List<Note> GetAllChats(long organisationId, long projectId);
    }
}
