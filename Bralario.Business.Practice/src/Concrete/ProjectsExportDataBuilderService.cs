/*
 * Builds one export table of an organisation's projects, one row per project, with fields
 * flattened into text and with tag and rate-group lookups resolved from lists loaded up front.
 * Projects, tags and rate groups are fetched before the try. The projection and DataTable build
 * run inside it, and any exception there is logged and reported through AppendErrors rather than
 * thrown.
 */
using System;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete.ExportExtensions;
using System.Collections.Generic;
using System.Data;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class ProjectsExportDataBuilderService : IExportDataBuilderService
    {
        private readonly IDatabaseUnitOfWork _db;

        public ProjectsExportDataBuilderService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IList<DataTable> GenerateData(long organisationId, string tableName)
        {
            var list = _db.Projects.All(organisationId);
            var tags = _db.Tags.AllForOrganisation(organisationId);
            // Loaded once, so each project's default rate group is found in memory instead of by a
            // query per row.
            var rateGroups = _db.RateGroups.GetAllRateGroups(organisationId, false);
            var errorTables = new List<DataTable>();
            try
            {
                // The projection is deferred and runs when ToDataTable enumerates it, inside the
                // try. Each project's DefaultRateGroupId must match a loaded rate group: First
                // throws otherwise, and the catch below reports the whole table as failed. Tags
                // joins the text of tags whose ParentId equals the project Id, e.g. "A, B"; a
                // project with no tags gets an empty string.
                var dblist = list.Select(x => new
                {
                    Organisation = x.Organisation == null ? "<UNKNOWN>" : x.Organisation.Name,
                    Number = x.Number,
                    x.Name,
                    x.ReferenceName,
                    x.ClientRefNumber,
                    IsOfficeProject = x.IsOfficeProject ? "Yes" : "No",
                    x.Scope,
                    DefaultRateGroup = rateGroups.Where(r => r.Id == x.DefaultRateGroupId).First().Description,
                    StartDate = !x.StartDate.HasValue ? "" : x.StartDate.ToString(),
                    EndDate = !x.EndDate.HasValue ? "" : x.EndDate.ToString(),
                    PrimaryContact = x.PrimaryContactNameDisplay,
                    TypeColumnDisplay = x.ProjectTypeDisplay,
                    ManagerContact = x.ManagerContactNameDisplay,
                    ManagerContactEmail = x.ManagerContact?.Email,
                    Status = x.StatusDisplay,
                    Address1 = x.Address1Address1Display,
                    Address2 = x.Address1Address2Display,
                    Address1Town = x.Address1TownDisplay,
                    Address1State = x.Address1StateDisplay,
                    Address1Postcode = x.Address1ZipCodeDisplay,
                    Address1Country = x.Address1CountryDisplay,
                    Address1Longitude = x.Address?.Longitude,
                    Address1Latitude = x.Address?.Latitude,
                    Tags = string.Join(", ", tags.Where(t => t.ParentId == x.Id).Select(t => t.Text)),
                    x.IsActive,
                    x.EnablePhases,

                });
                var dataTable = dblist.ToDataTable();
                dataTable.TableName = tableName;
                TraceLogger.LogTrace($"Generated {dataTable.Rows.Count} rows for {dataTable.TableName}");
                // Added only after the table is built and named, so the list holds either this
                // table or the error output.
                errorTables.Add(dataTable);
            }
            catch (Exception e)
            {

                errorTables.AppendErrors(tableName);
                TraceLogger.LogError($"Failed to export data for {tableName}. OrganisationId = {organisationId}");
                TraceLogger.LogException(e);
            }


            return errorTables;
        }
    }
}
