/*
 * Handles organisation-scoped lookup, creation, update, deletion and paged search of transaction
 * notes through the practice database context. Every query filters by organisation id as well as
 * record id, so a note belonging to another organisation is treated as not found. Create, Update
 * and Delete only change entities held by the context and nothing here saves, so persisting is
 * left to the caller.
 */
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class TransactionNoteRepository  : ITransactionNoteRepository

    {
        #region Private Members
        private IDatabaseUnitOfWork _unitOfWork;
        private IPracticeDbContext _context;
        #endregion

        #region "Constructor"
        public TransactionNoteRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _context = context;
        }
        #endregion

        #region "Public"
        public TransactionNote GetById(long organisationId, long id)
        {

            return (_context.TransactionNotes.Where(p => p.OrganisationId == organisationId && p.Id == id).FirstOrDefault());
        }

        public TransactionNote Create(long organisationId, Action<TransactionNote> onCreated)
        {
            Organisation organisation = _context.Organisations.AsQueryable().Where(o => o.Id == organisationId).FirstOrDefault();

            TransactionNote item = new TransactionNote() { OrganisationId = organisationId };
            // The callback runs after OrganisationId is set and before Add, so it can fill the
            // remaining fields but could also overwrite OrganisationId.
            onCreated(item);
            _context.TransactionNotes.Add(item);
            
            return item;
        }

        public TransactionNote CreateForMigration(long organisationId, Action<TransactionNote> onCreated)
        {

            TransactionNote item = new TransactionNote() { OrganisationId = organisationId };
            onCreated(item);
            _context.TransactionNotes.Add(item);

            return item;
        }

        public TransactionNote Update(long organisationId, long id, Action<TransactionNote> onUpdate) 
        {
 
            // Reusing GetById applies the same organisation check, and onUpdate edits the loaded
            // entity in place.
            var item = GetById(organisationId, id);
            if (item == null)
                throw new ValidationException(Strings.RecordNotFound);

            onUpdate(item);
        
            return item;
        }

        public TransactionNote Delete(long organisationId, long Id)
        {
            // SingleOrDefault throws if two rows match; a missing note returns null without
            // removing anything, unlike Update, which throws.
            TransactionNote Result = _context.TransactionNotes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == Id);

            if (Result != null)
            {
                _context.TransactionNotes.Remove(Result);
            }

            return Result;
        }

        public IPagingList<TransactionNote> GetPaged(long organisationId, TransactionNoteCriteria criteria)
        {
            IQueryable<TransactionNote> query = _context.TransactionNotes.AsQueryable()
                  .Where(c => c.OrganisationId == organisationId);

            if (criteria.TransactionId.HasValue)
                query = query.Where(q => q.TransactionId == criteria.TransactionId.Value);

            // A null or blank search term skips the comment filter entirely.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Comment.Contains(criteria.Search));
            }


            // Id breaks ties between notes with equal CreatedDate, keeping page boundaries stable
            // across requests.
            query = query.OrderByDescending(x => x.CreatedDate).ThenByDescending(x => x.Id);


            return query.ToPagingList(criteria, true);


        }
        #endregion

    }
}
