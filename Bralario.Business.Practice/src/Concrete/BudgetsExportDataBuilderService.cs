/*
 * Builds the staff budget export for one organisation. Each staff task rate record from
 * GetAllForExport becomes one flat row of project, staff, stage, task and budget figures, and the
 * rows are turned into a DataTable named tableName. On success the returned list holds that one
 * table. On an exception during projection the error is logged with the organisation id and
 * AppendErrors is called with the table name, so the caller still gets a list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class BudgetsExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public BudgetsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var dataTables = new List<DataTable>();
            var staffTasks = _db.TaskRateStaff.GetAllForExport(organisationId);
            try
            {
                // A null Stage, Staff or Task yields empty strings, not "<UNKNOWN>" as in the
                // other exports. Once Stage is present, Stage.Project is read without a check.
                var myDataTable = staffTasks.Select(x => new
                {
                    ProjectName = x.Stage == null ? "" : x.Stage.Project.Name,
                    StaffName = x.Staff == null ? "" : x.Staff.Name, 
                    StaffCode = x.Staff == null ? "" : x.Staff.StaffId,
                    StaffEmail = x.Staff == null ? "" : x.Staff.Email,
                    x.EstimatedProgress,
                    x.BudgetAmount,
                    x.BudgetUnits,
                    x.Total,
                    x.Note,
                    StageName = x.Stage == null ? "" : x.Stage.Name,
                    TaskName = x.Task == null ? "" : x.Task.Name,
                    RateName = x.RateNameDisplay 
                }).ToDataTable();
                myDataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {myDataTable.Rows.Count} rows for {myDataTable.TableName}");
                dataTables.Add(myDataTable);
            }
            catch (Exception ex)
            {
                dataTables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(ex);
            }
            return dataTables;
        }
    }
}
