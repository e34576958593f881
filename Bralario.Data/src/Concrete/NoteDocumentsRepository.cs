/*
 * Keeps note documents for an organisation in the practice database context. Create timestamps the
 * record and trims its name and extension fields before adding it. Delete and lookup return null
 * when no record matches the organisation and id. Update instead throws a validation error when
 * nothing matches, and otherwise lets the caller's delegate change the loaded entity.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.IO;

namespace Bralario.Data.Concrete
{
    public class NoteDocumentsRepository : EfRepository<IPracticeDbContext, NoteDocument>, INoteDocumentsRepository
    {
        private IPracticeDbContext _context;

        public NoteDocumentsRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }

        public NoteDocument Create(long organisationId, NoteDocument noteDocument)
        {
            noteDocument.LatestVersion = DateTime.UtcNow;
            // The directory and extension are stripped, e.g. a Name of "notes/report.pdf" becomes
            // "report".
            noteDocument.Name = Path.GetFileNameWithoutExtension(noteDocument.Name);
            // Extension is cut from its own value: "report.pdf" or ".pdf" both give ".pdf", while
            // "pdf" with no dot gives an empty string.
            noteDocument.Extension = Path.GetExtension(noteDocument.Extension);
            return _context.NoteDocuments.Add(noteDocument);
        }

        public NoteDocument Delete(long organisationId, long Id)
        {
            var noteDocument = _context.NoteDocuments.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);
            if (noteDocument != null)
                _context.NoteDocuments.Remove(noteDocument);
            return noteDocument;
        }

        public NoteDocument Update(long organisationId, long id, Action<NoteDocument> onUpdate)
        {
            var noteDocument = _context.NoteDocuments.Where(o => o.OrganisationId == organisationId && o.Id == id).SingleOrDefault();
            // Unlike Delete and GetById, a missing record here is an error rather than a null
            // result.
            if (noteDocument == null)
                throw new ValidationException(Strings.RecordNotFound);
            onUpdate(noteDocument);
            return noteDocument;
        }

        public NoteDocument GetById(long organisationId, long id)
        {
            return _context.NoteDocuments.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();
        }
    }
}
