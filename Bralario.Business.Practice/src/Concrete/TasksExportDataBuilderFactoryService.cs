/*
 * Builds a one-table export of an organisation's tasks, flattening each task with its project,
 * stage, first assigned staff member and tags into a row. It follows the same sequence as the
 * stage export: load, project, sort by project name, convert, name and log. On a failure inside
 * the try it calls AppendErrors with the table name instead of adding a table.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class TasksExportDataBuilderFactoryService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public TasksExportDataBuilderFactoryService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var tables = new List<DataTable>();
            var tags = _db.Tags.AllForOrganisation(organisationId);
            // Tags and tasks are read before the try, so errors while loading them reach the
            // caller rather than the catch below.
            var data = _db.Tasks.GetAll(organisationId);

            try
            {
                // Staff name, email and code come only from the first TaskRateStaffs entry, and
                // they become empty strings when the task has no entry or that entry has no Staff.
                // Tags joins with ", " the texts of tags whose ParentId equals the task Id. Start
                // and end dates are exported as ToString() text.
                var table = data.Select(x => new
                {
                    ProjectName = x.Project.Name,
                    ProjectNumber = x.Project.Number,

                    TaskName = x.Name,
                    TaskNote = x.Note,
                    TaskColor = x.Color,
                    StageName = x.Stage.Name,
                    TaskSort = x.Sort,
                    TaskPosition = x.Position,
                    StageSort = x.Stage.Sort,
                    StagePosition = x.Stage.Position,
                    StaffName = x.TaskRateStaffs.FirstOrDefault() == null || x.TaskRateStaffs.FirstOrDefault().Staff == null ? "" : x.TaskRateStaffs.FirstOrDefault().Staff.Name,
                    StaffEmail = x.TaskRateStaffs.FirstOrDefault() == null || x.TaskRateStaffs.FirstOrDefault().Staff == null ? "" : x.TaskRateStaffs.FirstOrDefault().Staff.Email,
                    StaffCode = x.TaskRateStaffs.FirstOrDefault() == null || x.TaskRateStaffs.FirstOrDefault().Staff == null ? "" : x.TaskRateStaffs.FirstOrDefault().Staff.StaffId,
                    TaskCompletePercent = x.CompletePercent,
                    TaskBudgetEstimate = x.BudgetEstimate,
                    TaskStartDate = x.StartDate.ToString(),
                    TaskEndDate = x.EndDate.ToString(),
                    
                    Tags = string.Join(", ", tags.Where(t => t.ParentId == x.Id).Select(t => t.Text))

                }).OrderBy(x => x.ProjectName).ToDataTable();

                table.TableName = tableName;

                TraceLogger.LogTrace($"Generated {table.Rows.Count} rows for {table.TableName}");
                tables.Add(table);
            }
            catch (Exception ex)
            {
                // No task table is added here; the failure is recorded under tableName and then
                // logged with the organisation Id.
                tables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }

            return tables;
        }
    }
}
