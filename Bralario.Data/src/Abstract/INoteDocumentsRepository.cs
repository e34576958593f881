/*
 * Declares NoteDocument storage by organisationId. Create takes a built NoteDocument, while Update
 * takes an Action<NoteDocument> callback.
 */
using System;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface INoteDocumentsRepository
    {
        NoteDocument Create(long organisationId, NoteDocument noteDocument );
        NoteDocument Update(long organisationId, long id, Action<NoteDocument> onUpdate);
        NoteDocument Delete(long organisationId, long Id);
        NoteDocument GetById(long organisationId, long id);
    }
}
