/*
 * Turns office expense entries into project transactions and turns those transactions back into
 * OfficeExpense objects. Create and Update validate the incoming object and resolve a rate
 * variation from the rate, date, project, stage and the stage's rate group. They then write
 * through the shared unit of work and call SaveChanges once, at the end. Reads fetch transactions
 * and pass each one through convertTransactionToOfficeExpense, which also shapes what Update and
 * Delete return. Update and Delete refuse a transaction whose status counts as invoiced or written
 * off, and every repository call is scoped by organisationId.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
#endregion

namespace Bralario.Business.Practice.Concrete
{
	public class OfficeExpenseService : IOfficeExpenseService
	{
		/// <summary>
		/// Shared unit of work; repository calls here only stage changes until SaveChanges is
		/// called on it.
		/// </summary>
		private readonly IDatabaseUnitOfWork db;

		public OfficeExpenseService(IDatabaseUnitOfWork db)
		{
			this.db = db;
		}

		/// <summary>
		/// Creates an office expenses
		/// </summary> 
		/// <param name="officeExpense"></param>
		/// <returns></returns>
		public OfficeExpense Create(long organisationId, OfficeExpense officeExpense)
		{ 
			// A zero id means the field was not chosen. The checks run in a fixed order (project,
			// stage, rate, units), so only the first missing field is reported.
			if (officeExpense.ProjectId == 0)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Project));

			if (officeExpense.StageId == 0)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Stage));

		    // The stage may be null, and then the rate lookup below is given a rate group of 0.
		    Stage stage = db.Stages.GetById(organisationId, officeExpense.StageId);

		    // When a RateId is given, the variation in force on the expense date replaces any
		    // RateVariationId the caller sent. If no variation is found, the caller's value stays
		    // and the checks below decide. For example, RateId 7 with RateVariationId 0 and no
		    // match reaches the rate-required error.
		    if (officeExpense.RateId != 0)
		    {
                RateVariation rateVariation = db.RateVariations.FindVariationForRateOnDate(organisationId, officeExpense.RateId, officeExpense.Date,
                                                                                                officeExpense.ProjectId, officeExpense.StageId, 0, 0, stage?.RateGroupId ?? 0);
                if (rateVariation != null)
                    officeExpense.RateVariationId = rateVariation.Id;
            }

			if (officeExpense.RateVariationId == 0)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Rate));

			// Only exactly zero units are rejected; negative amounts pass.
			if (officeExpense.Units == 0.0M)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Units));

			// Null notes become an empty string, so the transaction note written below is never
			// null.
			if (string.IsNullOrEmpty(officeExpense.Notes))
				officeExpense.Notes = "";

		    // Confirms that the chosen variation exists in this organisation, whether it was
		    // looked up or supplied. A missing one gives the same message as no rate.
		    if (db.RateVariations.GetById(organisationId, officeExpense.RateVariationId) == null)
		    {
		        throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Rate));
		    }

            // Create the entry
		    db.Transactions.Create(organisationId, created =>
		    {
		        // The lambda fills in the new transaction that Create makes; only the fields set
		        // here come from the expense.
		        created.ProjectId = officeExpense.ProjectId; 
                // Transaction type 400 is the same type GetPaged filters on, so entries created
                // here appear in that list.
                created.TransactionTypeId = 400;
                created.Date = officeExpense.Date;
                created.Note = officeExpense.Notes; 
                created.StageId = officeExpense.StageId;
                // A TaskId of 0 is stored as null; the conversion back maps null to 0 again.
                if (officeExpense.TaskId != 0)
                    created.TaskId = officeExpense.TaskId;
                else
                    created.TaskId = null;
                // With RateId 0 the created transaction's RateId keeps whatever value Create gives
                // it.
                if (officeExpense.RateId != 0)
                    created.RateId = officeExpense.RateId;

				created.Units = officeExpense.Units;
				created.SourceApplication = officeExpense.SourceApplication;
			});

			// One SaveChanges persists the new transaction. The passed-in object is returned with
			// the notes and RateVariationId set above.
			db.SaveChanges();

			// return the created item
			return officeExpense;
		}
        
		/// <summary>
		/// Updates an existing  office expenses
		/// </summary>
		/// <param name="officeExpense"></param>
		/// <returns></returns> 
		public OfficeExpense Update(long organisationId, OfficeExpense officeExpense)
		{
		    // Same stage and rate-variation resolution as Create. Project and stage are used only
		    // for this lookup and are not written to the transaction below.
		    Stage stage = db.Stages.GetById(organisationId, officeExpense.StageId);

		    if (officeExpense.RateId != 0)
            {
                RateVariation variationOnDate = db.RateVariations.FindVariationForRateOnDate(organisationId, officeExpense.RateId, officeExpense.Date,
                                                                                                officeExpense.ProjectId, officeExpense.StageId, 0, 0, stage?.RateGroupId ?? 0);
                if (variationOnDate != null)
                    officeExpense.RateVariationId = variationOnDate.Id;
            }

            if (officeExpense.RateVariationId == 0)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Rate));

			if (officeExpense.Units == 0.0M)
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Units));

			if (string.IsNullOrEmpty(officeExpense.Notes))
				officeExpense.Notes = "";

			// The stored transaction is loaded by the expense Id after the input checks pass.
			var transaction = db.Transactions.GetById(organisationId, officeExpense.Id);

			if (transaction == null)
                throw new ValidationException(Strings.RecordNotFound);

            // Check it can be edited
            if (WellKnownData.IsInvoicedOrWrittenOffStatus(transaction.StatusId))
                throw new ValidationException(Strings.InvoicedTransactionsCannotBeModified);
            
            // Check rate
            var rateVariation = db.RateVariations.GetById(organisationId, officeExpense.RateVariationId);
		    // The variation must exist in this organisation, because its cost and value feed the
		    // totals below.
		    if (rateVariation == null)
		    {
		        throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Rate));
		    }
            
			// Update transaction
			transaction = db.Transactions.Update(organisationId, transaction.Id, false, editItem => {
				// The same variation is used for the charge and cost rates.
				editItem.RateVariationId = officeExpense.RateVariationId;
                editItem.CostRateVariationId = rateVariation.Id;
                editItem.Note = officeExpense.Notes;
                editItem.Units = officeExpense.Units;
                editItem.Cost = rateVariation.Cost;
                // Totals use editItem.Units, so Units must be assigned first. For example, 3 units
                // with Cost 20 and Value 35 give CostTotal 60 and ChargeTotal 105.
                editItem.CostTotal = editItem.Units * rateVariation.Cost;
                editItem.Value = rateVariation.Value;
                editItem.ChargeTotal = editItem.Units * rateVariation.Value;
                editItem.Date = officeExpense.Date;
			});
            
			db.SaveChanges();

			// The result is mapped from the transaction that Update returns, not from the input
			// object.
			return convertTransactionToOfficeExpense(transaction);
		}

        public IPagingList<OfficeExpense> GetPaged(long organisationId, long projectId, TransactionsCriteria criteria)
        {
            // Whatever the caller put in these criteria fields is overwritten: the list is always
            // this project's type-400 entries, newest first.
            criteria.TransactionTypeId = 400;
            criteria.ProjectId = projectId;
            criteria.DateDescending = true;
            criteria.OrderByField = "Date";
            criteria.OrderByFieldAscending = false;

            IPagingList<Transaction> page = db.Transactions.GetPaged(organisationId, criteria);

            // CanChange is set on each transaction before conversion, so CanChange and
            // CanChangeMessage are filled in the returned items.
            foreach (Transaction transaction in page.Items)
            {
                db.Transactions.SetTransactionCanChange(transaction);
            }

            List<OfficeExpense> pageItemsConverted = page.Items.Select(transaction => convertTransactionToOfficeExpense(transaction)).ToList();

            // Paging totals and position come from the transaction page; only the items are
            // converted.
            return new PagingList<OfficeExpense>(page.TotalItems, page.CurrentPage, page.PageSize, pageItemsConverted);
        }

        public OfficeExpense GetById(long organisationId, long id)
        {
            Transaction transaction = db.Transactions.GetById(organisationId, id);
            // A missing record gives null here, while Update and Delete throw instead.
            if (transaction == null)
                return null;
			return convertTransactionToOfficeExpense(transaction);
        }

        public OfficeExpense Delete(long organisationId, long id)
        {
			Transaction transaction = db.Transactions.GetById(organisationId, id);

            if (transaction == null)
                throw new ValidationException(Strings.RecordNotFound);

            // The transaction is converted before deletion, so the returned object describes the
            // removed record.
            OfficeExpense officeExpense = convertTransactionToOfficeExpense(transaction);
            
            // Check it can be deleted
            if (WellKnownData.IsInvoicedOrWrittenOffStatus(transaction.StatusId))
                throw new ValidationException(Strings.InvoicedTransactionsCannotBeDeleted);

            // Delete is staged, then persisted by SaveChanges.
            db.Transactions.Delete(organisationId, id);
            db.SaveChanges();
            return officeExpense;
        }

		private OfficeExpense convertTransactionToOfficeExpense(Transaction transaction)
		{
			// Missing navigation properties become empty strings and nullable ids become 0.
			// Project combines number and name as "number - name". CanDelete mirrors IsOpen,
			// TotalValue comes from ValueTotal and Value comes from Charge.
			var officeExpense = new OfficeExpense
			{
				Id = transaction.Id,
				ProjectId = transaction.ProjectId, 
				ProjectName = transaction.Project != null ? transaction.Project.Name : "",
				ProjectNumber = transaction.Project != null ? transaction.Project.Number : "",
				Project = transaction.Project != null ? string.Format("{0} - {1}", transaction.Project.Number, transaction.Project.Name) : "",
				PhaseId = transaction.PhaseId ?? 0,
				Phase = transaction.Phase != null ? transaction.Phase.Name: "", 
				StageId = transaction.StageId,
				Stage = transaction.Stage != null ? transaction.Stage.Name : "", 
				Date = transaction.Date,
				RateVariationId = transaction.RateVariationId,
				RateId = (long)transaction.RateVariation.RateId,
				Rate = transaction.RateVariation != null && transaction.RateVariation.Rate != null ? transaction.RateVariation.Rate.Name : "",
				Notes = transaction.Note,
				Units = transaction.Units,
				TotalValue = transaction.ValueTotal,
				Value = transaction.Charge,
				InvoiceNumber = transaction.InvoiceNumber,
				InvoiceId = transaction.InvoiceId ?? 0,
				CanChange = transaction.CanChange,
				CanChangeMessage = transaction.CanChangeMessage,
				CanDelete = transaction.IsOpen,
				Task = transaction.TaskDisplay,
				TaskId = transaction.TaskId ?? 0
			};

			var o = officeExpense;

			// When the status id is 55 and no invoice number is set, the localized Draft word in
			// upper case fills the invoice number.
			if (transaction.StatusId == 55 && string.IsNullOrEmpty(o.InvoiceNumber))
				o.InvoiceNumber = Strings.Draft.ToUpper();

			return o;
		}

		public IList<OfficeExpenseSummary> GetSummaryForTask(long organisationId, long taskId)
		{
			// The summary comes straight from the transaction repository; no mapping happens here.
			return db.Transactions.GetOfficeExpenseSummaryByTaskId(organisationId, taskId);
		}
	}
}
