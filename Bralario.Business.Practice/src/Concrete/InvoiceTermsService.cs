/*
 * Manages an organisation's invoice terms. Reads go straight to the InvoiceTerms repository.
 * Create, Update and Delete check their input first and then commit with SaveChanges.
 * CalculateDueDate moves an invoice date forward by a term's number of days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;

namespace Bralario.Business.Practice.Concrete
{
    public class InvoiceTermsService : IInvoiceTermsService
    {
        /// <summary>
        /// Shared by every method. Writes are staged on it and take effect only through the
        /// SaveChanges call made by Create, Update and Delete.
        /// </summary>
        IDatabaseUnitOfWork db;

        public InvoiceTermsService(IDatabaseUnitOfWork db)
        {
            this.db = db;
        }

        public IList<InvoiceTerm> All(long organisationId)
        {
            return db.InvoiceTerms.All(organisationId);
        }

        public IPagingList<InvoiceTerm> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return db.InvoiceTerms.GetPaged(organisationId, criteria);
        }

        public IList<ListItem> GetItems(long organisationId)
        {
            return db.InvoiceTerms.GetActiveItems(organisationId);
        }

        public InvoiceTerm GetById(long organisationId, long id)
        {
            return db.InvoiceTerms.GetById(organisationId, id);
        }

        public InvoiceTerm Create(InvoiceTerm term)
        {
            validate(term);
            var created = db.InvoiceTerms.Create(term);
            db.SaveChanges();
            return created;
        }

        public InvoiceTerm Update(InvoiceTerm term)
        {
            // An inactive term cannot stay the default, so the flag is cleared before validation
            // and the save.
            if (!term.IsActive)
            {
                term.IsDefault = false;
            }
            validate(term);
            db.InvoiceTerms.Update(term);
            db.SaveChanges();
            return term;
        }

        public void Delete(long organisationId, long id)
        {
            // A term that is in use is refused with a plain Exception, and nothing is deleted or
            // saved.
            if (db.InvoiceTerms.IsUsed(organisationId, id))
            {
                throw new Exception(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, Strings.Term));
            }
            db.InvoiceTerms.Delete(organisationId, id);
            db.SaveChanges();
        }

        private void validate(InvoiceTerm term)
        {
            if (term.OrganisationId <= 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }
            if (string.IsNullOrEmpty(term.Description))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Term));
            }
            // The organisation, the term's own Id and its day value all go to the uniqueness
            // check. A clash throws before anything is written.
            if (!db.InvoiceTerms.IsUnique(term.OrganisationId, term.Id, term.Term))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Term));
            }
        }

        public DateTime CalculateDueDate(long organisationId, DateTime invoiceDate, long invoiceTermId)
        {
            var invoiceTerm = db.InvoiceTerms.GetById(organisationId, invoiceTermId);
            
            // If no term comes back for the id, the invoice date itself is the due date. Otherwise
            // Term is added as days, so a term of 14 gives a due date 14 days after the invoice
            // date.
            if(invoiceTerm == null)
            {
                return invoiceDate;
            }

            return invoiceDate.AddDays(invoiceTerm.Term);
        }
    }
}
