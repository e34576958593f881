/*
 * Declares reading legacy notes, note links and note comments over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyNotesRepository
	{
		List<Note> FindAll(AccountConnection connection);
		List<NoteLink> FindAllNoteLinks(AccountConnection connection);
		List<NoteComment> FindAllNoteComments(AccountConnection connection);
	}
}
