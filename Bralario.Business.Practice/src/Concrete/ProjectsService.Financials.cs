/*
 * Recalculates stored project financials, either for one project or for every project in an
 * organisation, and runs the batch jobs that process EVM updates and organisations flagged for
 * recalculation. Invoice statuses are refreshed and saved first, then the project calculation runs
 * and is saved. The shared _db context carries the SuppressAPITasks and SuppressTimestampUpdate
 * flags, which are switched on around saves and switched back afterwards. Reset is called between
 * units of work, and each recalculation ends by clearing every cached entry whose key starts with
 * the organisation's prefix. The remaining methods are thin lookups that pass straight to
 * repositories.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Data.Abstract;
using System.Linq;
using Bralario.Data.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Abstract;
using Newtonsoft.Json;
using Bralario.Business.Practice.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public partial class ProjectsService : BaseSecurityService, IProjectsService
    {
        /// <summary>
        /// Invoice statuses are refreshed only when includeInvoices or includeDrafts is set; the
        /// project calculation and cache clear always run.
        /// </summary>
        public void RecalculateFinancials(long organisationId, long projectId, bool includeInvoices, bool calculateForecastingAndResourcing = true, bool includeDrafts = false)
        {
            if (includeInvoices || includeDrafts)
            {
                List<Invoice> invoices = null;
                // includeInvoices takes precedence. With includeInvoices false and includeDrafts
                // true, only type "I" invoices that are not finalised are refreshed; with
                // includeInvoices true, finalised ones are included too.
                if (includeInvoices)
                {
                    invoices = _db.Invoices.GetByProjectId(organisationId, projectId).Where(i => i.InvoiceType == "I").ToList();
                }
                else
                {
                    invoices = _db.Invoices.GetByProjectId(organisationId, projectId).Where(i => i.InvoiceType == "I" && !i.IsFinalised).ToList();
                }

                // Each invoice is saved on its own with both suppression flags set, and the flags
                // are switched off again after every save.
                invoices.ForEach(x =>
                {
                    _db.SuppressAPITasks = true;
                    _db.SuppressTimestampUpdate = true;
                    _db.Invoices.UpdateInvoiceStatus(x);
                    _db.SaveChanges();
                    _db.SuppressAPITasks = false;
                    _db.SuppressTimestampUpdate = false;
                });
            }


            // This runs only after the invoice status changes above have been saved.
            _db.Projects.CalculateFinancials(organisationId, projectId);
            _db.SuppressAPITasks = true;
            _db.SaveChanges();
            _db.SuppressAPITasks = false;
            // The prefix matches the whole organisation, so cached data for its other projects is
            // cleared as well.
            ApplicationDataCache.ClearStartsWith($"auto_organisationid_{organisationId}");
        }

        public void RecalculateAllFinancials(long organisationId, bool onlyActiveProjects = false, bool skipResourceRecalc = false, bool skipForecastRecalc = false)
        {
            TraceLogger.LogTrace($"Start -> RecalculateAllFinancials {organisationId}");
            var statusList = new List<long>();
            // When onlyActiveProjects is set, only projects whose StatusTypeId is one of these
            // four values are kept; otherwise statusList stays empty and is not applied.
            if (onlyActiveProjects)
            {
                statusList.Add(10L);
                statusList.Add(20L);
                statusList.Add(30L);
                statusList.Add(40L);
            }

            // Projects numbered "<office>" or "internal" are excluded; lowering Number makes the
            // match case-insensitive, so "Internal" is skipped too.
            var projects = _db.Projects.All(organisationId)
                .Where(p => p.Number.ToLower() != "<office>" && p.Number.ToLower() != "internal");

            if (onlyActiveProjects)
            {
                projects = projects.Where(p => statusList.Contains(p.StatusTypeId));
            }

            // The query is materialised before the loop, so the Reset calls inside it do not
            // affect the project list being iterated.
            projects.ToList().ForEach(project =>
                {
                    // Each project has its own try block, so one failing project is logged and the
                    // loop continues with the next.
                    try
                    {
                        TraceLogger.LogTrace($"Start -> RecalculateFinancials OrgId: {organisationId} ProjectId: {project.Id}");

                        _db.SuppressAPITasks = true;

                        var invoices = _db.Invoices.GetByProjectId(organisationId, project.Id);

                        // Type "I" invoices are refreshed and saved one at a time while API tasks
                        // are suppressed.
                        invoices.Where(i => i.InvoiceType == "I").ToList().ForEach(i =>
                        {
                            _db.SuppressTimestampUpdate = true;
                            _db.Invoices.UpdateInvoiceStatus(i);
                            _db.SaveChanges();
                        });

                        // Invoices of every other type have their owing amount set to zero; the
                        // save below persists it.
                        invoices.Where(i => i.InvoiceType != "I").ToList().ForEach(i =>
                        {
                            i.OwingIncTax = 0;
                        });

                        _db.SaveChanges();

                        // API tasks are switched back on before queueing, so the save of the
                        // queued recalculations runs without suppression.
                        _db.SuppressAPITasks = false;

                        if (!skipResourceRecalc)
                        {
                            _db.QueueStageResourcingRecalculationByProjectId(project.OrganisationId, project.Id);
                        }

                        if (!skipForecastRecalc)
                        {
                            _db.QueueStageForecastRecalculationByProjectId(project.OrganisationId, project.Id);
                        }

                        // This save runs only if at least one of the two queue calls above ran.
                        if (!skipForecastRecalc || !skipResourceRecalc)
                        {
                            _db.SaveChanges();
                        }

                        // Suppression is switched on again for the financial calculation and its
                        // save, and stays on until the next project or the catch block changes it.
                        _db.SuppressAPITasks = true;
                        _db.Projects.CalculateFinancials(project.OrganisationId, project.Id);
                        _db.SaveChanges();
                        // Reset runs after each project so tracked entities don't build up across
                        // a whole organisation. A failing project also resets the context below.
                        _db.Reset();

                        TraceLogger.LogTrace($"End -> RecalculateFinancials OrgId: {organisationId} ProjectId: {project.Id}");
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.LogTrace($"Error -> RecalculateFinancials OrgId: {organisationId} ProjectId: {project.Id} Message: {ex.Message}");
                        // Resetting the context and switching API tasks back on leaves the next
                        // project with a fresh context and the flag off.
                        _db.Reset();
                        _db.SuppressAPITasks = false;
                    }

                });

            ApplicationDataCache.ClearStartsWith($"auto_organisationid_{organisationId}");
            TraceLogger.LogTrace($"End-> RecalculateAllFinancials {organisationId}");
        }

        /// <summary>
        /// For each non-expired organisation, updates EVM figures for its projects, using the
        /// current UTC time converted to that organisation's time zone.
        /// </summary>
        public void ProcessProjectEVMInWorkRole()
        {
            foreach (var org in _db.Organisations.GetNonExpiredOrganisations())
            {
                var projects = _db.Projects.EVMCalculationProjects(org.Id).ToList();

                projects.ForEach(p =>
                {
                    var data = new ProjectFinancialsCalculatorData
                    {
                        Project = p,
                        CurrentDate = DateTime.UtcNow.AsLocalTime(org.TimeZoneId)
                    };
                    new ProjectFinancialsCalculator().UpdateProjectEVMForWorkRole(data);
                });

                // Changes are saved once per organisation, and only when it had projects to
                // update.
                if (projects.Count > 0)
                {
                    // The caller's flag value is kept so it can be restored after the suppressed
                    // save.
                    var whatIf = _db.SuppressAPITasks;

                    _db.SuppressAPITasks = true;
                    _db.SaveChanges();
                    _db.Reset();

                    _db.SuppressAPITasks = whatIf;
                }
            }
        }

        /// <summary>
        /// Each flagged organisation is fully recalculated before its request flag is cleared and
        /// saved, so an organisation whose recalculation throws keeps its flag.
        /// </summary>
        public void ProcessProjectFinancialsRecalculationRequests()
        {
            var organisations = _db.Organisations.GetOrganisationsForProjectFinancialRecalculation().ToList();

            organisations.ForEach(org =>
            {
                RecalculateAllFinancials(org.Id);
                _db.Organisations.UpdateById(org.Id, updatedOrg =>
                {
                    updatedOrg.RequestProjectFinancialsRecalculation = false;
                });
                _db.SaveChanges();
                _db.Reset();
            });
        }

        /// <summary>
        /// Repeats until the query returns no organisations, so organisations flagged while a pass
        /// runs are picked up by the next pass.
        /// </summary>
        public void ProcessProjectFinancialsRecalculationRequestsDev()
        {
            var organisations = new List<Organisation>();
            do
            {
                organisations = _db.Organisations.GetOrganisationsForProjectFinancialRecalculation().ToList();

                organisations.ForEach(org =>
                {
                    RecalculateAllFinancials(org.Id);
                    _db.Organisations.UpdateById(org.Id, updatedOrg =>
                    {
                        updatedOrg.RequestProjectFinancialsRecalculation = false;
                    });
                    _db.SaveChanges();
                    _db.Reset();
                });
            } while (organisations.Count > 0);
        }

        public void ProvisionProjectsAfterImport(long organisationId, List<long> projectIds)
        {
            // A null or empty list returns without touching statistics or saving.
            if (projectIds == null || projectIds.Count == 0)
            {
                return;
            }

            // For each project, documents are copied from templates, the folder structure is
            // created and a recalculation is queued rather than run immediately.
            projectIds.ForEach(eachProjectId =>
            {
                _documentsService.CopyDocumentsFromTemplates(organisationId, projectId: eachProjectId);
                _documentsAndFoldersService.CreateProjectFolderStructure(organisationId, eachProjectId);
                _db.QueueProjectFinancialsReCalculation(organisationId, eachProjectId);
            });

            // Statistics are reset once for the organisation, and a single save persists the
            // queued recalculations.
            _db.Organisations.ResetStatistics(organisationId);
            _db.SaveChanges();
        }

        public bool HasDraftCredit(long organisationId, long projectId)
        {
            return _db.Projects.HasDraftCredit(organisationId, projectId);
        }

        public ProjectSummary GetInfo(long projectId)
        {
            // Only TotalContacts is filled; the other ProjectSummary members are left at their
            // defaults.
            var result = new ProjectSummary
            {
                TotalContacts = _db.ProjectContacts.GetTotal(projectId: projectId)
            };

            return result;
        }

        public Project GetProjectById(long projectId)
        {
            return _db.Projects.GetById(projectId);
        }

        public IList<ListItem> GetProjectTypeItems(long organisationId)
        {
            return _db.ProjectTypes.GetActiveItems(organisationId);
        }

        public IList<ProjectType> GetProjectTypes(long organisationId)
        {
            return _db.ProjectTypes.GetActive(organisationId);
        }

        public long GetActiveTotalForContact(long organisationId, long contactId)
        {
            return _db.Projects.GetActiveTotal(organisationId, contactId);
        }

        public IPagingList<ProjectHeader> GetPagedActiveAllOfContact(long contactId, ProjectCriteria criteria)
        {
            // Passing active: true limits the page to active projects in which the contact is a
            // member.
            return _db.Projects.GetPaged(criteria: criteria, memberContactId: contactId, active: true);
        }

        public IList<ProjectForecastHeader> GetForecastProjectsByStaffResource(long organisationId, DateTime firstDate, DateTime lastDate, long staffId)
        {
            return _db.Projects.GetForecastProjectsByStaffResource(organisationId: organisationId, firstDate: firstDate, lastDate: lastDate, staffId: staffId);
        }
    }
}
