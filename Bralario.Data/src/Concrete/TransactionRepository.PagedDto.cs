/*
 * Builds a paged, sorted list of transaction DTOs for one organisation. GetPagedDto takes the
 * filtered and ordered query from buildQueryFromCriteria, projects each row into a TransactionDTO
 * with a display description chosen by transaction type, and hands the projection to ToPagingList
 * together with a named decimal aggregate for "InvoiceMarkupTotal". buildQueryFromCriteria narrows
 * by organisation first, then applies each optional criterion, then an ordering, and last the date
 * ranges. The markup rule, where draft or approved rows count InvoiceValueTotal minus ValueTotal
 * and others count zero, appears both in the "InvoiceMarkupTotal" sort and in
 * InvoiceMarkupTotalConditionalSum.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using TransactionStatus = Bralario.Infrastructure.WellKnownConstants.TransactionStatus;
using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {

        /// <summary>
        /// The query stays an IQueryable until ToPagingList, so the filters, ordering and this
        /// projection are all composed before the call that receives paging and sort settings from
        /// the same criteria object.
        /// </summary>
        public IPagingList<TransactionDTO> GetPagedDto(long organisationId, TransactionsCriteria criteria)
        {
            // References to navigation properties such as Stage, Project and Task become part of
            // the projected query, so they do not depend on the eager Includes. DisplayDescription
            // picks a label by type. Time, Cash and Travel rows show the staff name, and Bill rows
            // show the contact name. Balance, OfficeExpense, InvoiceWriteOff and UnearnedIncome
            // rows show a fixed localized label, and any other type shows an empty string. This
            // chain must match the "DisplayDescription" sort in buildQueryFromCriteria, or sorting
            // and display would disagree.
            var query = buildQueryFromCriteria(organisationId, criteria).Select(t => new TransactionDTO
            {
                Id = t.Id,
                ExternalId = t.ExternalId,
                ProjectId = t.ProjectId,
                TransactionTypeId = t.TransactionTypeId,
                StatusId = t.StatusId,
                Status = t.Status,
                Date = t.Date,
                Note = t.Note,
                CostIncTax = t.CostIncTax,
                Cost = t.Cost,
                ActualCost = t.ActualCost,
                StandardCost = t.StandardCost,
                ActualCostTotal = t.ActualCostTotal,
                StandardCostTotal = t.StandardCostTotal,
                TargetCharge = t.TargetCharge,
                TargetChargeTotal = t.TargetChargeTotal,
                Units = t.Units,
                Value = t.Value,
                ValueTotal = t.ValueTotal,
                WipValueTotal = t.WipValueTotal,
                PotentialValue = t.PotentialValue,
                PotentialValueTotal = t.PotentialValueTotal,
                IsUtilised = t.IsUtilised,
                RevenueMarkupExTax = t.RevenueMarkupExTax,
                NetInvoiceExTax = t.NetInvoiceExTax,
                NetInvoiceTotalExTax = t.NetInvoiceTotalExTax,
                RevenueExTax = t.RevenueExTax,
                RevenueTotalExTax = t.RevenueTotalExTax,
                InvoiceNumber = t.InvoiceNumber,
                InvoiceDate = t.InvoiceDate,
                InvoiceValue = t.InvoiceValue,
                InvoiceValueTotal = t.InvoiceValueTotal,
                InvoiceOriginalValue = t.InvoiceOriginalValue,
                InvoiceOriginalValueTotal = t.InvoiceOriginalValueTotal,
                InvoiceUnits = t.InvoiceUnits,
                ReasonComment = t.ReasonComment,
                CreatedBy = t.CreatedBy,
                CreatedDate = t.CreatedDate,
                UpdatedBy = t.UpdatedBy,
                UpdatedDate = t.UpdatedDate,
                StageId = t.StageId,
                StageFeeTypeId = t.Stage != null ? (long?)t.Stage.FeeTypeId : null,
                TaskId = t.TaskId,
                StaffId = t.StaffId,
                WriteOffStaffId = t.WriteOffStaffId,
                WriteOffStaffName = t.WriteOffStaff != null ? t.WriteOffStaff.Name : null,
                RateId = t.RateId,
                Rate = t.Rate != null ? t.Rate.Name : "",
                RateTypeId = t.Rate.TypeId,
                OvertimeId = t.OvertimeId,
                StageName = t.Stage.Name,
                ProjectNumber = t.Project.Number,
                ProjectName = t.Project.Name,
                TaskName = t.Task.Name,
                DisplayDescription =
                    t.TransactionTypeId == TransactionType.Time || t.TransactionTypeId == TransactionType.Cash ||
                    t.TransactionTypeId == TransactionType.Travel
                        ? t.Staff.Name
                        : t.TransactionTypeId == TransactionType.Bill
                            ? t.Contact.Name
                            : t.TransactionTypeId == TransactionType.Balance
                                ? L10n.Strings.PrebillDescription
                                : t.TransactionTypeId == TransactionType.OfficeExpense
                                    ? L10n.Strings.OfficeExpense
                                    : t.TransactionTypeId == TransactionType.InvoiceWriteOff
                                        ? L10n.Strings.InvoiceWriteOffTransactionDisplayDescription
                                        : t.TransactionTypeId == TransactionType.UnearnedIncome
                                            ? L10n.Strings.UnearnedIncome
                                            : string.Empty,
            });
            // Keyed by field name; each value reduces the projected query to a single decimal,
            // here the DTO's conditional markup sum, so ToPagingList can handle a field that is
            // not a plain column.
            var customSortableFields = new Dictionary<string, Func<IQueryable<TransactionDTO>, decimal>>
            {
                { "InvoiceMarkupTotal", TransactionDTO.InvoiceMarkupTotalConditionalSum }
            };
            // Ordering was already applied in buildQueryFromCriteria before the projection, so the
            // projected query keeps that order.
            return query.ToPagingList(criteria, customSortableFields, true);
        }
        
        /// <summary>
        /// Steps run in a fixed order: organisation scope, optional eager loading, optional
        /// filters, exactly one ordering, then the date range filters. A Where placed after OrderBy
        /// still narrows the same composed query.
        /// </summary>
        private IQueryable<Transaction> buildQueryFromCriteria(long organisationId, TransactionsCriteria criteria)
        {
            // Every later filter builds on this one, so no criterion can reach transactions of
            // another organisation.
            IQueryable<Transaction> query = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId);
            // Includes are added only when requested. The DTO projection in GetPagedDto reads
            // related names without them.
            if (criteria.IncludeAllTables)
            {
                // Add navigation properties eagerly
                query = query.Include(t => t.Project)
                    .Include(t => t.Stage)
                    .Include(t => t.Contact)
                    .Include(t => t.Staff)
                    .Include(t => t.WriteOffStaff)
                    .Include(t => t.Rate)
                    .Include(t => t.ReasonCode);
            }

            // For project, staff, task, office and rate, both null and 0 mean no filter. For
            // example, ProjectId = 0 returns transactions from every project.
            if (criteria.ProjectId != null && criteria.ProjectId != 0)
                query = query.Where(t => t.ProjectId == criteria.ProjectId.Value);
            if (criteria.StaffId != null && criteria.StaffId != 0)
                query = query.Where(t => t.StaffId == criteria.StaffId.Value);
            if (criteria.TaskId != null && criteria.TaskId != 0)
            {
                query = query.Where(t => t.TaskId == criteria.TaskId.Value);

                // Staff exclusions apply only when a task filter is set, and reading Count means
                // StaffIdExclusions must not be null whenever TaskId is given.
                if (criteria.StaffIdExclusions.Count > 0)
                {
                    query = query.Where(t => !criteria.StaffIdExclusions.Contains(t.StaffId.Value));
                }
            }
            // Unlike the id filters above, only null skips this filter, so a TransactionTypeId of
            // 0 still filters on type 0.
            if (criteria.TransactionTypeId != null)
                query = query.Where(t => t.TransactionTypeId == criteria.TransactionTypeId.Value);
            // -1 (all statuses) and null both leave the status unfiltered.
            if (criteria.StatusId != -1 && criteria.StatusId != null)
                query = query.Where(t => t.StatusId == criteria.StatusId.Value);
            if (criteria.OfficeId != 0 && criteria.OfficeId != null)
                query = query.Where(t => t.OfficeId == criteria.OfficeId.Value);
            if (criteria.RateId != 0 && criteria.RateId != null)
                query = query.Where(t => t.RateId == criteria.RateId.Value);
            // A row matches if the search text appears in any one of the listed fields. For
            // example, "Smith" finds time entries by a staff member named Smith and bills from a
            // contact named Smith. The office expense clause tests the localized label itself, so
            // a search that is part of that label matches every office expense transaction.
            if (!string.IsNullOrEmpty(criteria.Search))
                //Only strict relationship properties (not of type string) are checked for null values
                query = query.Where(x => x.Note.Contains(criteria.Search) ||
                                          (x.Task != null && x.Task.Name.Contains(criteria.Search)) ||
                                          (x.Staff != null && x.Staff.Name.Contains(criteria.Search)) ||
                                          (x.TransactionTypeId == TransactionType.OfficeExpense && Strings.OfficeExpense.Contains(criteria.Search)) ||
                                          (x.TransactionTypeId == TransactionType.Bill && x.Contact != null && x.Contact.Name.Contains(criteria.Search)) ||
                                          x.InvoiceNumber.Contains(criteria.Search) ||
                                          x.RateVariation.Rate.Name.Contains(criteria.Search) ||
                                          (x.ExpenseType != null && x.ExpenseType.Name.Contains(criteria.Search)) ||
                                          x.Stage.Name.Contains(criteria.Search) ||
                                          (x.Project != null && x.Project.Name.Contains(criteria.Search)) ||
                                          x.ReasonCode.Code.Contains(criteria.Search));
            // A null or empty list leaves the external id unfiltered; otherwise only rows whose
            // ExternalId is in the list remain.
            if (criteria.ExternalIds != null && criteria.ExternalIds.Count > 0)
                query = query.Where(x => criteria.ExternalIds.Contains(x.ExternalId));

            // Named cases sort by computed or related values that are not a single Transaction
            // column; any other name goes to the generic OrderByField.
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {
                switch (criteria.OrderByField)
                {
                    // Stage sort order with date as tiebreak, the same keys as the default
                    // ordering used when no field is given.
                    case "StageDisplay":
                        if (criteria.OrderByFieldAscending)
                            query = query.OrderBy(s => s.Stage.Sort).ThenBy(s => s.Date);
                        else
                            query = query.OrderByDescending(s => s.Stage.Sort).ThenByDescending(s => s.Date);
                        break;
                    // Sorts by the same type-based description that GetPagedDto projects, so a
                    // Bill sorts by contact name and an OfficeExpense by its localized label.
                    case "DisplayDescription":
                        if (criteria.OrderByFieldAscending)
                            query = query.OrderBy(x => x.TransactionTypeId == TransactionType.Time || x.TransactionTypeId == TransactionType.Cash || x.TransactionTypeId == TransactionType.Travel
                            ? x.Staff.Name
                            : x.TransactionTypeId == TransactionType.Bill ? x.Contact.Name
                            : x.TransactionTypeId == TransactionType.Balance ? Strings.PrebillDescription
                            : x.TransactionTypeId == TransactionType.OfficeExpense ? Strings.OfficeExpense
                            : x.TransactionTypeId == TransactionType.InvoiceWriteOff ? Strings.InvoiceWriteOffTransactionDisplayDescription
                            : x.TransactionTypeId == TransactionType.UnearnedIncome ? Strings.UnearnedIncome
                            : String.Empty);
                        else
                            query = query.OrderByDescending(x => x.TransactionTypeId == TransactionType.Time || x.TransactionTypeId == TransactionType.Cash || x.TransactionTypeId == TransactionType.Travel
                            ? x.Staff.Name
                            : x.TransactionTypeId == TransactionType.Bill ? x.Contact.Name
                            : x.TransactionTypeId == TransactionType.Balance ? Strings.PrebillDescription
                            : x.TransactionTypeId == TransactionType.OfficeExpense ? Strings.OfficeExpense
                            : x.TransactionTypeId == TransactionType.InvoiceWriteOff ? Strings.InvoiceWriteOffTransactionDisplayDescription
                            : x.TransactionTypeId == TransactionType.UnearnedIncome ? Strings.UnearnedIncome
                            : String.Empty);
                        break;
                    // Uses the same rule as InvoiceMarkupTotalConditionalSum. For example, a draft
                    // row with InvoiceValueTotal 120 and ValueTotal 100 sorts as 20, and a row in
                    // any other status sorts as 0.
                    case "InvoiceMarkupTotal":
                        if (criteria.OrderByFieldAscending)
                            query = query.OrderBy(x => x.StatusId == TransactionStatus.Draft || x.StatusId == TransactionStatus.Approved ? x.InvoiceValueTotal - x.ValueTotal : 0);
                        else
                            query = query.OrderByDescending(x => x.StatusId == TransactionStatus.Draft || x.StatusId == TransactionStatus.Approved ? x.InvoiceValueTotal - x.ValueTotal : 0);
                        break;
                    // Sorts by the localized type label rather than the type id, so the resulting
                    // order depends on the language of Strings; types not listed sort as an empty
                    // string.
                    case "TransactionType":
                        if (criteria.OrderByFieldAscending)
                            query = query.OrderBy( x => x.TransactionTypeId == TransactionType.Travel ? Strings.Travel :
                                                        x.TransactionTypeId == TransactionType.Time ? Strings.Time :
                                                        x.TransactionTypeId == TransactionType.Cash ? Strings.Cash :
                                                        x.TransactionTypeId == TransactionType.OfficeExpense ? Strings.OfficeExpense :
                                                        x.TransactionTypeId == TransactionType.InvoicedMarkupTransaction ? Strings.InvoiceCustom :
                                                        x.TransactionTypeId == TransactionType.Bill ? Strings.Bill :
                                                        x.TransactionTypeId == TransactionType.Balance ? Strings.Balance :
                                                        x.TransactionTypeId == TransactionType.UnearnedIncome ? Strings.UnearnedIncome :
                                                        x.TransactionTypeId == TransactionType.InvoiceWriteOff ? Strings.WriteOffBalance :
                                                        String.Empty);
                        else
                            query = query.OrderByDescending(x => x.TransactionTypeId == TransactionType.Travel ? Strings.Travel :
                                                        x.TransactionTypeId == TransactionType.Time ? Strings.Time :
                                                        x.TransactionTypeId == TransactionType.Cash ? Strings.Cash :
                                                        x.TransactionTypeId == TransactionType.OfficeExpense ? Strings.OfficeExpense :
                                                        x.TransactionTypeId == TransactionType.InvoicedMarkupTransaction ? Strings.InvoiceCustom :
                                                        x.TransactionTypeId == TransactionType.Bill ? Strings.Bill :
                                                        x.TransactionTypeId == TransactionType.Balance ? Strings.Balance :
                                                        x.TransactionTypeId == TransactionType.UnearnedIncome ? Strings.UnearnedIncome :
                                                        x.TransactionTypeId == TransactionType.InvoiceWriteOff ? Strings.WriteOffBalance :
                                                        String.Empty);
                        break;
                    // A missing overtime name sorts as an empty string, so those rows come first
                    // when ascending.
                    case "DisplayOvertime":
                        if (criteria.OrderByFieldAscending)
                            query = query.OrderBy(x => x.Overtime.Name ?? string.Empty);
                        else
                            query = query.OrderByDescending(x => x.Overtime.Name ?? string.Empty);
                        break;
                    // Always ascending; OrderByFieldAscending is not consulted for this field.
                    case "TransactionId":
                        query = query.OrderBy(x => x.Id);
                        break;
                    // CreatedDate breaks ties between transactions that share the same Date.
                    case "TransactionDate":
                        if(criteria.OrderByFieldAscending)
                            query = query.OrderBy(x => x.Date).ThenBy(x => x.CreatedDate);
                        else
                            query = query.OrderByDescending(x => x.Date).ThenByDescending(x => x.CreatedDate);
                        break;
                    // Hands the field name and direction to OrderByField for columns without
                    // special handling.
                    default:
                        query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
                        break;
                }
            }
            else {
                // With no sort field given, rows are ordered by stage sort order, then by date,
                // both ascending.
                query = query.OrderBy(x => x.Stage.Sort).ThenBy(x => x.Date);
            }

            // Both ends are inclusive: a row whose Date equals From or To is kept.
            if(criteria.DateRange != null)
                query = query.Where(x => x.Date >= criteria.DateRange.From && x.Date <= criteria.DateRange.To);

            // Works like the Date range but on UpdatedDate; when both ranges are given, a row must
            // fall within both.
            if(criteria.UpdatedDateRange != null)
                query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDateRange.From && x.UpdatedDate <= criteria.UpdatedDateRange.To);

            return query;
        }

        /// <summary>
        /// Keeps only draft and approved rows and sums InvoiceValueTotal minus ValueTotal. For
        /// example, a draft row giving 120 − 100 = 20 and an approved row giving 50 − 60 = −10
        /// yield a total of 10.
        /// </summary>
        private decimal InvoiceMarkupTotalConditionalSum(IQueryable<Transaction> query)
        {
            return query.Where(t => t.StatusId == TransactionStatus.Draft || t.StatusId == TransactionStatus.Approved)
                        .Sum(t => t.InvoiceValueTotal - t.ValueTotal);
        }
    }
}
