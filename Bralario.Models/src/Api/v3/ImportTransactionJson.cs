/*
 * Carries one row of a transaction import to and from API clients. The raw text names read from
 * the import (staff, project, phase, stage, task, rate, expense type, tax rule) sit beside
 * matching numeric ids, along with quantity, value, and error and skip status. CopyToViewModel
 * builds an instance from an ImportTransactionRow, carrying over the text, amounts and status but
 * none of the id fields or ParsedDate.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class ImportTransactionJson
    {
        public long Id { get; set; }
        public long? ParentId { get; set; }
        public long DatabaseId { get; set; }

        public string ImportJobId { get; set; }
        public string ImportJobTag { get; set; }
        public string TransactionType { get; set; }
        public long TransactionTypeId { get; set; }

        public string Date { get; set; }
        public DateTime? ParsedDate { get; set; }

        public string StaffName { get; set; }
        public long ContactId { get; set; }

        public string ProjectName { get; set; }
        public long ProjectId { get; set; }

        public string PhaseName { get; set; }
        public long PhaseId { get; set; }

        public string StageName { get; set; }
        public long StageId { get; set; }

        public string TaskName { get; set; }
        public long TaskId { get; set; }

        public bool CreateFromTimesheetTasks { get; set; }
        public long TimesheetTaskId { get; set; }

        public string RateName { get; set; }
        public long RateId { get; set; }

        public string OvertimeRateName { get; set; }
        public long OvertimeId { get; set; }

        public decimal? Quantity { get; set; }

        public string Note { get; set; }

        public string ExpenseTypeName { get; set; }
        public long ExpenseTypeId { get; set; }

        public string TaxRule { get; set; }
        public long TaxRuleId { get; set; }

        public decimal? Value { get; set; }

        public bool HasError { get; set; }
        public List<string> Errors { get; set; }
        public bool Skipped { get; set; }

        /// <summary>
        /// Copies field by field from the row. TransactionTypeId, ContactId, ProjectId, PhaseId,
        /// StageId, TaskId, RateId, OvertimeId, ExpenseTypeId, TaxRuleId, TimesheetTaskId,
        /// ParsedDate and CreateFromTimesheetTasks are never set here, so they keep their defaults
        /// of 0, null and false. A null row throws NullReferenceException at the first read.
        /// </summary>
        public static ImportTransactionJson CopyToViewModel(ImportTransactionRow row)
        {
            var result = new ImportTransactionJson();
            result.Id = row.Id;
            result.ParentId = row.ParentId;
            result.DatabaseId = row.DatabaseId;

            result.ImportJobId = row.ImportJobId;
            result.ImportJobTag = row.ImportJobTag;
            result.TransactionType = row.TransactionType;

            result.Date = row.Date;

            result.StaffName = row.StaffName;

            result.ProjectName = row.ProjectName;

            result.PhaseName = row.PhaseName;

            result.StageName = row.StageName;

            result.TaskName = row.TaskName;
            
            result.RateName = row.RateName;
            
            result.OvertimeRateName = row.OvertimeRateName;

            result.Quantity = row.Quantity;

            result.Note = row.Note;

            result.ExpenseTypeName = row.ExpenseTypeName;

            result.TaxRule = row.TaxRule;

            result.Value = row.Value;

            result.HasError = row.HasError;

            // The list reference is assigned, not duplicated, so the result and the row share one
            // Errors list and changes made through either are seen by both.
            result.Errors = row.Errors;

            result.Skipped = row.Skipped;

            return result;
        }
    }
}
