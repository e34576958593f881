/*
 * Declares NoteComment storage scoped by organisationId. Create and Update take
 * Action<NoteComment> callbacks, and Delete returns the NoteComment.
 */
using System.Collections.Generic;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface INoteCommentRepository
    {
        NoteComment GetById(long organisationId, long id);
        NoteComment Update(long organisationId, long id, Action<NoteComment> onUpdate);
        NoteComment Delete(long organisationId, long Id);
        NoteComment Create(long organisationId, Action<NoteComment> onCreated);
        IEnumerable<NoteComment> AllForOrganisation(long organisationId);
    }
}
