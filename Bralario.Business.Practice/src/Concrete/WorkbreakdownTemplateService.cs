/*
 * Passes an organisation's work breakdown template reads and writes through to the
 * WorkbreakdownTemplates repository of one shared unit of work. Reads return the repository's
 * result unchanged. Each write calls the repository first and then SaveChanges, so the change is
 * committed before the method returns. Child items are removed by a type name that DeleteChildItem
 * matches, and copying to a project is refused with an exception.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Service for an organisation's work breakdown templates (the older form of project
    /// templates); every write is saved at once with SaveChanges.
    /// </summary>
    public class WorkbreakdownTemplateService : IWorkbreakdownTemplateService
    {
        /// <summary>
        /// The one unit of work every method shares; its SaveChanges commits whatever the
        /// repository call just before it staged.
        /// </summary>
        private readonly IDatabaseUnitOfWork _db;

        public WorkbreakdownTemplateService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        public IPagingList<WorkbreakdownTemplate> GetPaged(long organisationId, FilterCriteria criteria)
        {
            return _db.WorkbreakdownTemplates.GetPaged(organisationId, criteria);
        }

        public IList<WorkbreakdownTemplate> GetAll(long organisationId)
        {
            return _db.WorkbreakdownTemplates.GetAll(organisationId);
        }

        public WorkbreakdownTemplate GetById(long organisationId, long id)
        {
            return _db.WorkbreakdownTemplates.GetById(organisationId, id);
        }

        public WorkbreakdownTemplate Create(WorkbreakdownTemplate template)
        {
            var created = _db.WorkbreakdownTemplates.Create(template);
            // Without this, the repository's create stays pending in the unit of work.
            _db.SaveChanges();
            return created;
        }

        public WorkbreakdownTemplate Update(long organisationId, WorkbreakdownTemplate template)
        {
            var updated = _db.WorkbreakdownTemplates.Update(organisationId, template);
            _db.SaveChanges();
            return updated;
        }

        public void Delete(long organisationId, long id)
        {
            _db.WorkbreakdownTemplates.DeleteTemplate(organisationId, id);
            _db.SaveChanges();
        }

        /// <summary>
        /// templateType is "phase", "stage", "task" or "milestone" (any case); a phase's stages
        /// stay, unlinked from it.
        /// </summary>
        public void DeleteChildItem(long organisationId, long id, string templateType)
        {
            // A null type becomes empty and matching ignores case, so "Task" and "TASK" both reach
            // DeleteTask; a type that matches no case deletes nothing.
            switch ((templateType ?? string.Empty).ToLowerInvariant())
            {
                case "phase":
                    _db.WorkbreakdownTemplates.DeletePhase(organisationId, id);
                    break;
                case "stage":
                    _db.WorkbreakdownTemplates.DeleteStage(organisationId, id);
                    break;
                case "task":
                    _db.WorkbreakdownTemplates.DeleteTask(organisationId, id);
                    break;
                case "milestone":
                    _db.WorkbreakdownTemplates.DeleteMilestone(organisationId, id);
                    break;
            }
            // Runs even when no case matched, which then commits only changes already pending in
            // the unit of work.
            _db.SaveChanges();
        }

        /// <summary>
        /// Work breakdown templates reach projects as project templates now
        /// (IProjectTemplateService.MigrateWBTemplateToProjectTemplate, then ApplyTemplate), so
        /// there is no direct copy.
        /// </summary>
        public void CopyToProject(long organisationId, long projectId)
        {
            // Thrown before any data is read or written.
            throw new NotSupportedException("Work breakdown templates are applied to projects through project templates (IProjectTemplateService.ApplyTemplate).");
        }
    }
}
