/*
 * Reads, builds and changes invoices for one organisation through Entity Framework. Reads use
 * either the `_db.Invoices` set or `ReadQuery<Invoice>()`. List reads funnel their filters and
 * sort order through `BuildQuery`, driven by an `InvoicesCriteria`. `Create`, `Update` and
 * `Delete` change entities on the context and then call `ResetStatistics` on the organisation,
 * project and contact repositories reached through `unitOfWork`. None of these methods calls a
 * save itself, so their changes stay staged on the context. The last helpers check invoice-number
 * uniqueness and find the highest number used per numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
	/// <summary>
	/// Repository Class for Invoices
	/// </summary>
	public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Invoice>, IInvoicesRepository
	{
		#region Methods

		/// <summary>
		/// Returns invoices of type "I" with status "OWING" for the organisation. `projectIds` must
		/// not be null, because its `Count` is read.
		/// </summary>
		public IList<Invoice> GetOwingByProjectList(long organisationId, List<long> projectIds)
		{
			IQueryable<Invoice> query =
					 _db.Invoices
						.Where(i => i.OrganisationId == organisationId && i.InvoiceType == "I" && i.Status == "OWING");

			// An empty list does not mean "all projects". It narrows the result to invoices whose
			// ProjectId is 0.
			if (projectIds.Count > 0)
			{
				// `List.Contains` inside the expression becomes an SQL IN list over the given ids.
				query = query.Where(p => projectIds.Contains(p.ProjectId));
			}
			else
			{
				query = query.Where(p => p.ProjectId == 0);
			}

            return query.ToList();
		}

        /// <summary>
        /// Goes through `BuildQuery`, so the six navigation properties are included and, with no
        /// sort field set, rows come newest `Date` first. A ProjectId of 0 adds no project filter
        /// and returns every invoice of the organisation.
        /// </summary>
        public IList<Invoice> GetByProjectIdWithoutTracking(long organisationId, long ProjectId)
        {
            var criteria = new InvoicesCriteria
            {
                OrganisationId = organisationId,
                ProjectId = ProjectId
            };

            var result = BuildQuery(criteria, true);
            return result.ToList();
        }

        /// <summary>
        /// Get all invoices
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="projectId">Project id</param>
        /// <returns>List of invoices</returns>
        public IList<Invoice> GetByProjectId(long organisationId, long projectId)
		{
			// Uses the `_db.Invoices` set with no includes and no status or type filter, so draft
			// invoices are returned too.
			return _db.Invoices
						.Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId)
						.ToList();
        }

		/// <summary>
		/// Get invoices of a particular type for a projectid
		/// </summary>
		/// <param name="organisationId">Organisation id</param>
		/// <param name="projectId">Project id</param>
		/// <returns>List of invoices</returns>
		public IList<Invoice> GetInvoicesByTypeForProjectId(long organisationId, long projectId, string invoiceType = "I")
		{
			// Draft invoices are always left out; `invoiceType` defaults to "I" when the caller
			// omits it.
			return _db.Invoices
						.Where(i => i.OrganisationId == organisationId && i.ProjectId == projectId
									&& i.InvoiceType == invoiceType && i.Status != "DRAFT")
						.ToList();
		}

        /// <summary>
        /// Get all invoices
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="contactId">Contact id</param>
        /// <returns>List of invoices</returns>
        public IList<Invoice> GetByContactId(long organisationId, long contactId)
		{
            // The "agedDebtor" view name makes `BuildQuery` drop DRAFT invoices. A contactId of 0
            // adds no contact filter.
            var criteria = new InvoicesCriteria
            {
                OrganisationId = organisationId,
                ContactId = contactId,
                ViewName = "agedDebtor"
            };

            var result = BuildQuery(criteria, true);
            return result.ToList();
        }
        /// <summary>
        /// Starts from `ReadQuery&lt;Invoice&gt;()`, adds optional includes, then stacks one Where
        /// per set criterion, so all set criteria must hold together. Finally it applies a sort;
        /// two of the sorts load the rows into memory first.
        /// </summary>
        private IQueryable<Invoice> BuildQuery(InvoicesCriteria criteria, bool addIncludes = true)
        {

            IQueryable<Invoice> query = ReadQuery<Invoice>();

            if (addIncludes)
            {
                query = query
                            .Include(i => i.Contact)
                            .Include(i => i.Project)
                            .Include(i => i.Currency)
                            .Include(i => i.ParentInvoice)
                            .Include(i => i.InvoiceSharings)
                            .Include(i => i.Address);
            }

            if (criteria != null)
            {
                // Only the exact, case-sensitive view name "agedDebtor" triggers the draft
                // exclusion.
                if (!string.IsNullOrEmpty(criteria.ViewName) && criteria.ViewName.Equals("agedDebtor"))
                {
                    query = query.Where(x => !x.Status.Equals("DRAFT"));
                }
                // An InvoiceType of "A", like an empty one, adds no type filter, so every type is
                // returned.
                if (!string.IsNullOrEmpty(criteria.InvoiceType) && criteria.InvoiceType != "A")
                {
                    query = query.Where(x => x.InvoiceType == criteria.InvoiceType);
                }

                if (criteria.OrganisationId.HasValue)
                {
                    query = query.Where(x => x.OrganisationId == criteria.OrganisationId);
                }

                if (criteria.ProjectId.HasValue)
                {
                    // A ProjectId of 0 is treated the same as no value, so no project filter is
                    // added.
                    if (criteria.ProjectId.GetValueOrDefault() != 0)
                    {
                        query = query.Where(x => x.ProjectId == criteria.ProjectId);
                    }
                }

                if (criteria.ContactId.HasValue)
                {
                    // As with ProjectId, a ContactId of 0 leaves the contact filter out.
                    if (criteria.ContactId.GetValueOrDefault() != 0)
                    {
                        query = query.Where(x => x.ContactId == criteria.ContactId);
                    }
                }

                if (criteria.ActiveId.ToNullIfEmpty() != null)
                {
                    // Maps the selected ActiveId to a status code by finding the ActiveOptions
                    // entry whose Value equals it. An entry with that Value must exist, or
                    // `FirstOrDefault` yields null and reading `.Code` throws.
                    string sStatus = criteria.ActiveOptions.Where(a => a.Value == criteria.ActiveId).FirstOrDefault().Code;
                    query = query.Where(x => x.Status == sStatus);
                }

                if (!string.IsNullOrWhiteSpace(criteria.Search))
                {
                    // Substring match on invoice number, text, project name and project number.
                    // Any one of them matching keeps the row, and `Contains` becomes an SQL LIKE.
                    query = query.Where(x =>
                        x.InvoiceNumber.Contains(criteria.Search)
                        || x.Text.Contains(criteria.Search)
                        || x.Project.Name.Contains(criteria.Search)
                        || x.Project.Number.Contains(criteria.Search)
                    );
                }

                if (!string.IsNullOrWhiteSpace(criteria.ContactEmail))
                {
                    // Keeps an invoice when either its contact or its attention person has exactly
                    // the given email.
                    query = query.Where(x => x.Contact.Email == criteria.ContactEmail || x.Attention.Email == criteria.ContactEmail);
                }

                if (criteria.OfficeId.HasValue)
                {
                    query = query.Where(x => x.OfficeId == criteria.OfficeId);
                }
            }

            // `criteria` is dereferenced here even though the filter block above checks it for
            // null.
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {
                if (criteria.OrderByField == "StatusDisplay")
                {
                    // Sorting by StatusDisplay runs `ToList`, then sorts the loaded objects. The
                    // returned IQueryable wraps an in-memory list, so any operators callers add
                    // afterwards run in memory, not in the database.
                    List<Invoice> query1 = query.ToList();

                    if (criteria.OrderByFieldAscending)
                    {
                        return query1.OrderBy(s => s.StatusDisplay).AsQueryable();
                    }
                    else
                    {
                        return query1.OrderByDescending(s => s.StatusDisplay).AsQueryable();
                    }
                }

                if (criteria.OrderByField == "InvoiceNumber")
                {
                    // Also sorts in memory. It orders by ParentInvoiceNumber and breaks ties by
                    // Id, always ascending, even for a descending sort.
                    List<Invoice> query1 = query.ToList();

                    if (criteria.OrderByFieldAscending)
                    {
                        return query1.OrderBy(s => s.ParentInvoiceNumber).ThenBy(s => s.Id).AsQueryable();
                    }
                    else
                    {
                        return query1.OrderByDescending(s => s.ParentInvoiceNumber).ThenBy(s => s.Id).AsQueryable();
                    }
                }

                string orderByField = "";

                // Translates display column names into entity property paths. For example,
                // "Contact" becomes "Contact.Name" and "TotalIncTaxDisplay" becomes "TotalIncTax".
                // Any other name is passed through unchanged, so it must already name a sortable
                // path.
                switch (criteria.OrderByField)
                {
                    case "OwingIncTaxDisplay":
                        orderByField = "OwingIncTax";
                        break;
                    case "TotalIncTaxDisplay":
                        orderByField = "TotalIncTax";
                        break;
                    case "Contact":
                        orderByField = "Contact.Name";
                        break;
                    default:
                        orderByField = criteria.OrderByField;
                        break;
                }
                query = query.OrderByField(orderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                // With no sort field, the default order is newest `Date` first; `AsQueryable` here
                // leaves the query unchanged.
                return query.OrderByDescending(s => s.Date).AsQueryable();
            }

            return query;
        }

        /// <summary>
        /// Create invoice
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="onCreated">Event handler on created</param>
        /// <returns>Invoice</returns>
        public Invoice Create(long organisationId, Action<Invoice> onCreated)
		{
			// The collections start empty so the callback can add stages and payments without null
			// checks.
			var model = new Invoice
			{
				OrganisationId = organisationId,
				InvoiceStages = new List<InvoiceStage>(),
				Payments = new List<InvoicePayment>()
			};
			// `onCreated` fills in ProjectId, ContactId and the other values. It must run before
			// the steps below, because they read those values.
			onCreated(model);

			// Added to the context only, so the invoice is not yet saved and may not have a
			// database Id yet.
			Context.Invoices.Add(model);

			// Status is worked out after the callback and the Add, so it reflects the filled-in
			// invoice.
			UpdateInvoiceStatus(model);

			unitOfWork.Organisations.ResetStatistics(organisationId);
            unitOfWork.Projects.ResetStatistics(organisationId, model.ProjectId);
			
			//Update contact stats
			if (model.ContactId!=0)
			{
				// A ContactId of 0 means no contact, so no contact statistics are reset.
				unitOfWork.Contacts.ResetStatistics(organisationId, model.ContactId);
			}
			
			return model;
		}

        /// <summary>
        /// Update invoice
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="id">Invoice id</param>
        /// <param name="onUpdated">Event handler</param>
        public Invoice Update(long organisationId, long id, Action<Invoice> onUpdated)
        {
            // Public update that runs `onUpdated`, then recalculates status and resets statistics.
            return Update(organisationId, id, true, onUpdated);
        }

        public Invoice UpdateInvoiceWithoutRecalculation(long organisationId, long id, Action<Invoice> onUpdated)
        {
            // Same as `Update` but skips status recalculation and all statistics resets, so those
            // stay as they were until something else refreshes them.
            return Update(organisationId, id, false, onUpdated);
        }

        private Invoice Update(long organisationId, long id, bool recalculateInvoiceFinancials, Action<Invoice> onUpdated)
        {
            // Loads the invoice from the `_db`-backed `Context.Invoices` set with its stages. When
            // no invoice with that id belongs to the organisation, `FirstOrDefault` gives null and
            // that null is handed to `onUpdated`.
            var model = Context.Invoices
                                    .Where(i => i.OrganisationId == organisationId && i.Id == id)
                                    .Include(i => i.InvoiceStages)
                                    .FirstOrDefault();
            onUpdated(model);

            if (recalculateInvoiceFinancials)
            {
                // Recalculation follows the callback, so edits made in `onUpdated` feed into the
                // new status and statistics.
                UpdateInvoiceStatus(model);

                unitOfWork.Organisations.ResetStatistics(organisationId);
                unitOfWork.Projects.ResetStatistics(organisationId, model.ProjectId);

                //Update contact stats
                if (model.ContactId != 0)
                {
                    unitOfWork.Contacts.ResetStatistics(organisationId, model.ContactId);
                }
            }
            
            return model;
        }
        /// <summary>
        /// Get invoice by id with all dependencies
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="id">Invoice id</param>
        /// <returns>Invoice</returns>
        public Invoice GetById(long organisationId, long id)
		{
            // Loads the invoice through `ReadQuery` with its related data. The string include
            // pulls each stage's TaxRule, one level below InvoiceStages.
            var model = ReadQuery<Invoice>()
                            .Where(i => i.OrganisationId == organisationId && i.Id == id)
                            .Include(i => i.Project)
                            .Include(i => i.Contact)
                            .Include(i => i.Address)
                            .Include(i => i.Attention)
                            .Include(i => i.InvoiceTerm)
                            .Include(i => i.Currency)
                            .Include(i => i.InvoiceStages)
                            .Include("InvoiceStages.TaxRule")
                            .Include(i => i.Payments)
                            .FirstOrDefault();

            if (model != null && model.InvoiceStages != null)
            {
                // Stages are re-sorted by Sort in memory and replaced with a new list, because the
                // include brings them back in no set order.
                model.InvoiceStages = model.InvoiceStages.OrderBy(stg => stg.Sort).ToList();
            }            
            return model;
		}

		public Invoice GetByIdNoIncludes(long organisationId, long id)
		{
			// Same organisation-scoped lookup with no related data loaded; it returns null when
			// nothing matches.
			return ReadQuery<Invoice>()
							.Where(i => i.OrganisationId == organisationId && i.Id == id )
							.FirstOrDefault();
		}

        /// <summary>
        /// Get invoice by id with all dependencies, for Connect .Net the AutoMapper causes an error with
        /// the other navigation properties
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="id">Invoice id</param>
        /// <returns>Invoice</returns>
        public Invoice GetByIdForConnect(long organisationId, long id)
        {
            // Includes only Project, Contact and Currency, a narrower set than `GetById`.
            return ReadQuery<Invoice>()
                            .Where(i => i.OrganisationId == organisationId && i.Id == id)
                            .Include(i => i.Project)
                            .Include(i => i.Contact)
                            .Include(i => i.Currency)
                            .FirstOrDefault();
        }

        /// <summary>
        /// Get invoice by id with all dependencies
        /// </summary>
        /// <param name="organisationId">Organisation id</param>
        /// <param name="id">Invoice id</param>
        /// <returns>Invoice</returns>
        public Invoice GetByIdWithTracking(long organisationId, long id)
		{
			// Same includes and stage ordering as `GetById`, but read from the `_db.Invoices` set
			// rather than `ReadQuery`.
			var model = _db.Invoices
                            .Where(i => i.OrganisationId == organisationId && i.Id == id)
                            .Include(i => i.Project)
                            .Include(i => i.Contact)
                            .Include(i => i.Address)
                            .Include(i => i.Attention)
                            .Include(i => i.InvoiceTerm)
                            .Include(i => i.Currency)
                            .Include(i => i.InvoiceStages)
                            .Include("InvoiceStages.TaxRule")
                            .Include(i => i.Payments)
                            .FirstOrDefault();

            if (model != null && model.InvoiceStages != null)
            {
                model.InvoiceStages = model.InvoiceStages.OrderBy(stg => stg.Sort).ToList();
            }            
            return model;
		}

		/// <summary>
		/// Delete invoice
		/// </summary>
		/// <param name="organisationId">Organisation id</param>
		/// <param name="id">Invoice id</param>
		public void Delete(long organisationId, long id)
		{
			// Does nothing when no invoice with that id belongs to the organisation.
			var model = _db.Invoices
							.Where(i => i.OrganisationId == organisationId && i.Id == id)
							.Include(i=>i.InvoiceStages)
							.FirstOrDefault();

			if (model != null)
			{
				// Iterates a copied list of stages, so removing each stage inside the loop does
				// not change the collection being walked.
				model.InvoiceStages.ToList().ForEach(invoiceStage =>
				{
					// Before a stage is removed, every transaction linked to it is handed to
					// `ReturnToWipFromInvoice`. The transactions are listed first, then processed
					// one by one.
					_db.Transactions.Where(t => t.OrganisationId == organisationId && t.InvoiceStageId == invoiceStage.Id).ToList().ForEach(t =>
					{
						unitOfWork.Transactions.ReturnToWipFromInvoice(t.OrganisationId, t);
					});

					_db.InvoiceStages.Remove(invoiceStage);
				});

				// The invoice is removed after its stages. Statistics are reset afterwards using
				// the ProjectId and ContactId still held on the removed entity.
				_db.Invoices.Remove(model);

                unitOfWork.Organisations.ResetStatistics(organisationId);

                unitOfWork.Projects.ResetStatistics(organisationId, model.ProjectId);

				//Update contact stats
				if (model.ContactId != 0)
				{
					unitOfWork.Contacts.ResetStatistics(organisationId, model.ContactId);
				}
			}
		}


		public bool IsUniqueInvoiceNumber(long organisationId, long id, string invoiceNumber)
		{
			// Counts invoices in the organisation with this number, excluding the one with the
			// given id. For example, checking "INV-10" for invoice 5 returns false only if some
			// other invoice already has "INV-10".
			var retval = _db.Invoices
							.Where(invoice => invoice.OrganisationId == organisationId && 
											  invoice.Id != id && 
											  invoice.InvoiceNumber == invoiceNumber ).Count();
			if ( retval == 0)
			{
				return true;
			}
			return false;
		}

		public bool IsNumberUsed(long organisationId, long numberingId, string type)
		{
			// Returns true if any invoice in the organisation references this numbering id,
			// whatever its type.
			Invoice model = _db.Invoices
					.Where(p => p.OrganisationId == organisationId && p.NumberingId == numberingId )
					.FirstOrDefault();

			if (model != null)
			{
				return true;
			}
			return false;
		}

		public long GetLastUsedInvoiceNumber(long organisationId, long numberingId)
		{
            // Returns the highest Number among "I" invoices for this numbering. For numbers 3 and
            // 7 it returns 7. With no rows, `DefaultIfEmpty` makes `Max` return 0 instead of
            // throwing.
            return _db.Invoices
							.Where(x => x.OrganisationId == organisationId && x.InvoiceType == "I" && x.NumberingId == numberingId)
							.Select(x => x.Number)
							.DefaultIfEmpty()
							.Max();
		}

		public long GetLastUsedCreditNumber(long organisationId, long numberingId)
		{
            // Same as `GetLastUsedInvoiceNumber` but for type "C" rows, which returns 0 when that
            // numbering has none.
            return _db.Invoices
							.Where(x => x.OrganisationId == organisationId && x.InvoiceType == "C" && x.NumberingId == numberingId)
							.Select(x => x.Number)
							.DefaultIfEmpty()
							.Max();
		}
        #endregion
    }
}
