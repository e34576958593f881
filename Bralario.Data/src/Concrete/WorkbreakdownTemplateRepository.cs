/*
 * Stores and edits an organisation's work-breakdown templates through an Entity Framework context.
 * A template owns phase templates and stage templates, and each stage owns task templates. Every
 * query and delete filters by organisation id. Create, Update and the Delete methods only change
 * what the context tracks (adding entities, copying values, or marking entries Deleted) and leave
 * saving to the caller. OnBoard is the exception: it builds two sample templates and saves each
 * one itself. Update merges an incoming template graph into the stored one, matching children by
 * id and linking stages to phases created in the same call through a shared map.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Linq;
using System.Data.Entity;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for WorkbreakdownTemplate roots. It adds template-specific queries and graph
    /// edits on top of the generic EfRepository base, which exposes the context as Context.
    /// </summary>
    public class WorkbreakdownTemplateRepository : EfRepository<IPracticeDbContext, WorkbreakdownTemplate>, IWorkbreakdownTemplateRepository
    {
        private IPracticeDbContext _db;
        /// <summary>
        /// Supplies the fee types, project statuses, cost centres and disciplines that Update and
        /// the sample-template builders look up.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;

        /// <summary>
        /// The same context instance goes to the base class, so Context and _db refer to one change
        /// tracker.
        /// </summary>
        public WorkbreakdownTemplateRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
        {
            this._unitOfWork = unitOfWork;
            _db = context;
        }

        /// <summary>
        /// Returns one page of the organisation's templates. The optional criteria filter by active
        /// flag and by a search on name or description, and the results are always ordered by name.
        /// </summary>
        public IPagingList<WorkbreakdownTemplate> GetPaged(long organisationId,FilterCriteria criteria)
        {
            // Stage templates are eager-loaded so that callers of the page can read each
            // template's stages.
            IQueryable<WorkbreakdownTemplate> queryable = Context.WorkbreakdownTemplates.AsQueryable().Where(t => t.OrganisationId == organisationId).Include(t => t.StageTemplates);

            // Apply filters.
            if (criteria != null)
            {
                // ActiveId defaults to 1 when null, so an unset filter shows active templates
                // only. A value of 0 shows only inactive ones, and any other value, for example 2,
                // applies no active filter at all.
                if (criteria.ActiveId.GetValueOrDefault(1) == 1)
                {
                    queryable = queryable.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
                {
                    queryable = queryable.Where(x => x.IsActive == false);
                }
                // The search text is matched as a substring of either Name or Description, so
                // "des" matches a template whose description contains "design".
                if (!String.IsNullOrEmpty(criteria.Search))
                {
                    queryable = queryable.Where(a => a.Name.Contains(criteria.Search) || a.Description.Contains(criteria.Search));
                }
            }

            // Always sort on name property
            queryable = queryable.OrderBy(w => w.Name);

            // The same criteria object also carries the paging settings, and it is passed through
            // even when null.
            return queryable.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Returns every template of the organisation, active or not, unordered and without any
        /// related collections eager-loaded.
        /// </summary>
        public IList<WorkbreakdownTemplate> GetAll(long OrganisationId)
        {
            return Context.WorkbreakdownTemplates
                .Where(t => t.OrganisationId == OrganisationId)
                .ToList();
        }

        /// <summary>
        /// Returns null when the id does not exist or belongs to another organisation, so one
        /// organisation cannot read another's template by id.
        /// </summary>
        public WorkbreakdownTemplate GetById(long OrganisationId, long id)
        {
            return Context.WorkbreakdownTemplates
                .Where(t => (t.OrganisationId == OrganisationId) && t.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Adds a new template to the context without saving it. When the new template is the
        /// default, every existing default of the same organisation is cleared first, so at most
        /// one default remains once the caller saves.
        /// </summary>
        public WorkbreakdownTemplate Create(WorkbreakdownTemplate template)
        {
            // if just saved as default, we need to clear all other templates that are set as default
            if (template.IsDefault)
            {
                // The list is materialised before the flags are changed, so the loaded entities
                // are tracked and their IsDefault changes are saved with the new template.
                var oldDefault = Context.WorkbreakdownTemplates.Where(t => (t.OrganisationId == template.OrganisationId) && t.IsDefault == true).ToList();
                oldDefault.ForEach(t => t.IsDefault = false);
            }

            return Context.WorkbreakdownTemplates.Add(template);
        }

        /// <summary>
        /// Merges the incoming template graph into the stored template of the organisation and
        /// returns the tracked entity. Phases, stages and tasks found by id are updated, those not
        /// found are added, and stored children missing from the input are left untouched. Removals
        /// go through the Delete methods instead. Nothing is saved here.
        /// </summary>
        public WorkbreakdownTemplate Update(long organisationId, WorkbreakdownTemplate template)
        {
            // Both the organisation id and the template id must match, so a template id from
            // another organisation is treated as not found.
            WorkbreakdownTemplate entity = Context.WorkbreakdownTemplates.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == template.Id);
            // Maps the incoming id of each newly added phase to the new entity created for it.
            // Stages later in this call use these ids to attach themselves to phases that have no
            // database id yet.
            Dictionary<long, WorkbreakdownPhaseTemplate> newPhases = new Dictionary<long, WorkbreakdownPhaseTemplate>();

            // The first fee type flagged as fixed fee is used as the fallback whenever a stage
            // arrives with FeeTypeId 0.
            FeeType fixedFee = _unitOfWork.FeeTypes.GetAll().Where(i => i.IsFixedFee).FirstOrDefault();

            if (entity == null) { throw new KeyNotFoundException(Strings.RecordNotFound); }
            else
            {
                //update the values
                template.CopyPropertiesToExcept(entity, new string[] { "Id", "OrganisationId", "StageTemplates", "PhaseTemplates", "CreatedBy", "CreatedDate", "UpdatedBy", "UpdatedDate", "IsDefault" });

                // Phases are merged before stages so that newPhases is complete by the time a
                // stage refers to a new phase.
                template.PhaseTemplates.ForEach(a =>
                {
                    // An incoming id that does not match any stored phase, such as a negative
                    // placeholder, means the phase is new.
                    var existingPhase = entity.PhaseTemplates.SingleOrDefault(b => b.Id == a.Id);

                    if (existingPhase == null)
                    {
                        existingPhase = new WorkbreakdownPhaseTemplate();
                        // A fresh entity is filled from a list of allowed properties, so the
                        // incoming id is not copied. OrganisationId is then overwritten with the
                        // organisation id passed to Update.
                        a.CopyPropertiesTo(existingPhase, new List<string> { "OrganisationId", "Name", "Description", "IsActive", "Color", "Sort" });
                        existingPhase.OrganisationId = organisationId;
                        entity.PhaseTemplates.Add(existingPhase);
                        // The incoming id is the key, for example -1 maps to the new phase entity.
                        // Two new phases with the same incoming id would make Add throw.
                        newPhases.Add(a.Id, existingPhase);
                    }
                    else
                    {
                        // Existing phases only take over their editable values. Their id and
                        // organisation stay as stored.
                        a.CopyPropertiesTo(existingPhase, new List<string> { "Name", "Description", "IsActive", "Color", "Sort" });
                    }
                });

                // Each incoming stage is matched by id. New stages are built with all their tasks,
                // and existing stages have their tasks merged one by one.
                template.StageTemplates.ForEach(a =>
                {
                    var existingStage = entity.StageTemplates.SingleOrDefault(b => b.Id == a.Id);

                    if (existingStage == null)
                    {
                        existingStage = new WorkbreakdownStageTemplate();
                        // The phase id is copied too; if it is a negative placeholder it is
                        // resolved further down, after the add-or-update branch.
                        a.CopyPropertiesTo(existingStage, new List<string> { "OrganisationId", "Name", "Description", "Fee", "Color", "IsActive", "WorkBreakdownPhaseTemplateId", "ProjectStatusId", "FeeTypeId", "Sort",  "CostCentreId", "DisciplineId" });
                        existingStage.OrganisationId = organisationId;
                        
                        // A FeeTypeId of 0 means none was chosen, so the fixed-fee type found
                        // above is used instead.
                        if (existingStage.FeeTypeId == 0) existingStage.FeeTypeId = fixedFee.Id;
                        // 0 is read as "no project status" and is stored as null rather than as a
                        // key.
                        if (existingStage.ProjectStatusId == 0)
                        {
                            existingStage.ProjectStatusId = null;
                        }
                        entity.StageTemplates.Add(existingStage);

                        // Every task of a new stage is new, so the tasks are created without
                        // looking for matches.
                        a.TaskTemplates.ForEach(c =>
                        {
                            WorkbreakdownTaskTemplate newTask = new WorkbreakdownTaskTemplate();

                            // The milestone id is not in this copy list, so tasks created under a
                            // new stage start without a milestone.
                            c.CopyPropertiesTo(newTask, new List<string> { "OrganisationId", "Name", "Description", "RateId","Color", "IsActive", "Sort", "BudgetUnits" });

                            // The task records the template's own id, while its stage owns it
                            // through the TaskTemplates collection.
                            newTask.WorkBreakdownTemplateId = template.Id;
                            newTask.OrganisationId = organisationId;

                            if (existingStage.TaskTemplates == null) existingStage.TaskTemplates = new List<WorkbreakdownTaskTemplate>();

                            // A RateId of 0 means no rate and is stored as null.
                            if (newTask.RateId == 0) newTask.RateId = null;

                            existingStage.TaskTemplates.Add(newTask);
                        });
                    }
                    else
                    {
                        // Same editable fields as for a new stage, minus OrganisationId, which
                        // stays as stored.
                        a.CopyPropertiesTo(existingStage, new List<string> { "Name", "Description", "Fee", "Color", "IsActive", "WorkBreakdownPhaseTemplateId", "ProjectStatusId", "FeeTypeId", "Sort",  "CostCentreId", "DisciplineId" });

                        if (existingStage.FeeTypeId == 0) existingStage.FeeTypeId = fixedFee.Id;
                        if (existingStage.ProjectStatusId == 0)
                        {
                            existingStage.ProjectStatusId = null;
                        }


                        // Tasks are matched inside the stored stage only, so a task id belonging
                        // to another stage counts as new here.
                        a.TaskTemplates.ForEach(c =>
                        {
                            // check if task exists in the entity sent
                            var existingTask = existingStage.TaskTemplates.SingleOrDefault(d => d.Id == c.Id);

                            // if new task, add
                            if (existingTask == null)
                            {
                                WorkbreakdownTaskTemplate newTask = new WorkbreakdownTaskTemplate();

                                c.CopyPropertiesTo(newTask, new List<string> { "OrganisationId", "Name", "Description", "RateId", "Color", "IsActive", "Sort","BudgetUnits" });

                                if (newTask.RateId == 0) newTask.RateId = null;

                                newTask.WorkBreakdownTemplateId = template.Id;
                                newTask.OrganisationId = organisationId;

                                existingStage.TaskTemplates.Add(newTask);
                            }
                            //if task already exists, update it
                            else
                            {
                                // Unlike new tasks, existing ones also take over the milestone id,
                                // and 0 is then turned into null for both milestone and rate.
                                c.CopyPropertiesTo(existingTask, new List<string> { "Name", "Description", "RateId", "Color", "IsActive", "WorkBreakdownMilestoneTemplateId", "Sort","BudgetUnits" });

                                if (existingTask.WorkBreakdownMilestoneTemplateId == 0) existingTask.WorkBreakdownMilestoneTemplateId = null;
                                if (existingTask.RateId == 0) existingTask.RateId = null;
                            }
                        });
                    }


                    // This check runs for both new and existing stages. A missing or 0 phase id
                    // detaches the stage from any phase.
                    if (existingStage.WorkBreakdownPhaseTemplateId.GetValueOrDefault(0) == 0)
                    {
                        existingStage.WorkBreakdownPhaseTemplateId = null;
                    }
                    else
                    {
                        // A negative phase id refers to a phase added earlier in this call and
                        // must be a key in newPhases. A negative id with no matching new phase
                        // throws KeyNotFoundException.
                        if (a.WorkBreakdownPhaseTemplateId < 0)
                        {
                            // The incoming stage is pointed at the new phase as well. The stored
                            // stage gets linked through the phase's stage collection below.
                            a.WorkbreakdownPhaseTemplate = newPhases[(long)a.WorkBreakdownPhaseTemplateId];

                            if (newPhases[(long)a.WorkBreakdownPhaseTemplateId].WorkbreakdownStageTemplates == null)
                            {
                                newPhases[(long)a.WorkBreakdownPhaseTemplateId].WorkbreakdownStageTemplates = new List<WorkbreakdownStageTemplate>();
                            }

                            // Adding the stage to the new phase's collection lets Entity Framework
                            // set the real foreign key once the phase has been inserted.
                            newPhases[(long)a.WorkBreakdownPhaseTemplateId].WorkbreakdownStageTemplates.Add(existingStage);
                            // The placeholder, for example -1, is cleared to 0 so that it is not
                            // kept as a key value. The relationship is carried by the collection
                            // added above.
                            existingStage.WorkBreakdownPhaseTemplateId = 0;
                        }
                    }



                });

                // The default flag only changes when the incoming value differs from the stored
                // one. Turning the flag on clears it on all other templates of the organisation,
                // and turning it off leaves no default for the organisation.
                if (!template.IsDefault && entity.IsDefault)
                {
                    entity.IsDefault = false;
                }
                else if (template.IsDefault && !entity.IsDefault)
                {
                    entity.IsDefault = true;
                    // if just saved as default, we need to clear all other templates that are set as default
                    {
                        // The template being updated is excluded by id so that the flag just set
                        // on it stays set.
                        var oldDefault = Context.WorkbreakdownTemplates.Where(t => (t.OrganisationId == organisationId) && (t.Id != template.Id) && t.IsDefault == true).ToList();
                        oldDefault.ForEach(t => t.IsDefault = false);
                    }
                }
                // IsActive was already copied above, and this assignment sets it again explicitly
                // from the input.
                entity.IsActive = template.IsActive;
                return entity;
            }
        }

        /// <summary>
        /// Removes a template together with its whole graph: the tasks of each stage, the stages
        /// and the phases are marked Deleted before the template itself is removed. The template
        /// must exist for the organisation, because GetById returns null otherwise. The changes are
        /// applied when the caller saves.
        /// </summary>
        public void DeleteTemplate(long organisationId, long id)
        {
            var template = GetById(organisationId, id);
            // Each collection is iterated over a copy made by ToList, so changes the context makes
            // to the navigation collections while entries are marked cannot disturb the loop.
            template.StageTemplates.ToList().ForEach(a =>
            {
                a.TaskTemplates.ToList().ForEach(b =>
                {
                    Context.Entry(b).State = System.Data.Entity.EntityState.Deleted;
                });

                Context.Entry(a).State = System.Data.Entity.EntityState.Deleted;
            });

            // Phases are marked after the stages, so none of the stages that pointed at them
            // remains in the context.
            template.PhaseTemplates.ToList().ForEach(a =>
            {
                Context.Entry(a).State = System.Data.Entity.EntityState.Deleted;
            });

            Context.WorkbreakdownTemplates.Remove(template);
        }

        /// <summary>
        /// Marks a stage and all of its tasks Deleted. The stage must exist for the organisation,
        /// and its tasks are iterated over a copy for the same reason as in DeleteTemplate.
        /// </summary>
        public void DeleteStage(long organisationId, long id)
        {

            var stage = Context.WorkbreakdownStageTemplates.Where(t => (t.OrganisationId == organisationId) && t.Id == id).FirstOrDefault();

            stage.TaskTemplates.ToList().ForEach(b =>
            {
                Context.Entry(b).State = System.Data.Entity.EntityState.Deleted;
            });

            Context.Entry(stage).State = System.Data.Entity.EntityState.Deleted;

        }

        /// <summary>
        /// Marks a single task template Deleted. It is looked up by organisation and id, so the id
        /// must exist for that organisation.
        /// </summary>
        public void DeleteTask(long organisationId, long id)
        {
            var task = Context.WorkbreakdownTaskTemplates.Where(t => (t.OrganisationId == organisationId) && t.Id == id).FirstOrDefault();

            Context.Entry(task).State = System.Data.Entity.EntityState.Deleted;
        }

        /// <summary>
        /// Deletes a phase but keeps its stages. Each stage's phase id is set to null first, so the
        /// stages become unassigned instead of keeping a reference to the deleted phase.
        /// </summary>
        public void DeletePhase(long organisationId, long id)
        {
            var phase = Context.WorkbreakdownPhaseTemplates.Where(t => (t.OrganisationId == organisationId) && t.Id == id).FirstOrDefault();

            phase.WorkbreakdownStageTemplates.ForEach(a =>
            {
                a.WorkBreakdownPhaseTemplateId = null;
            });

            Context.Entry(phase).State = System.Data.Entity.EntityState.Deleted;
        }

        /// <summary>
        /// Marks a milestone template Deleted after looking it up by organisation and id. The id
        /// must exist for that organisation.
        /// </summary>
        public void DeleteMilestone(long organisationId, long id)
        {
            var milestone = Context.WorkbreakdownMilestoneTemplates.Where(t => (t.OrganisationId == organisationId) && t.Id == id).FirstOrDefault();

            Context.Entry(milestone).State = System.Data.Entity.EntityState.Deleted;
        }

        /// <summary>
        /// Seeds a newly onboarded organisation with two sample templates, the architect one first
        /// and then the engineer one. Both builders read the organisation's default project status,
        /// cost centre and discipline, so those must exist before this runs.
        /// </summary>
        public void OnBoard(long organisationId)
        {
            Infrastructure.TraceLogger.LogTrace("OnBoarding - WorkbreakdownTemplateRepository.OnBoard - step 1");
            List<WorkbreakdownTemplate> templates = new List<WorkbreakdownTemplate>() { CreateSampleArchitectTemplate(organisationId) };

            Infrastructure.TraceLogger.LogTrace("OnBoarding - WorkbreakdownTemplateRepository.OnBoard - step 2");
            templates.Add(CreateSampleEngineerTemplate(organisationId));

            Infrastructure.TraceLogger.LogTrace("OnBoarding - WorkbreakdownTemplateRepository.OnBoard - step 3");
            // SaveChanges runs after each Add, so the first template is already stored before the
            // second is added, and any other pending changes in the context are saved along with
            // it.
            foreach (var item in templates)
            {
                Context.WorkbreakdownTemplates.Add(item);
                Context.SaveChanges();
            }
            Infrastructure.TraceLogger.LogTrace("OnBoarding - WorkbreakdownTemplateRepository.OnBoard - step 4");
        }

        /// <summary>
        /// Builds, without adding it to the context, an active non-default architect template with
        /// eight stages. Six stages carry tasks, and the last two have none.
        /// </summary>
        private WorkbreakdownTemplate CreateSampleArchitectTemplate(long organisationId)
        {
            // Each stage gets the same default status, cost centre and discipline. The status is
            // set through the navigation property, the other two through their ids.
            var toStatus = _unitOfWork.ProjectStatus.GetDefault(organisationId);
            var toCC = _unitOfWork.CostCentres.GetDefault(organisationId);
            var toDiscipline = _unitOfWork.Disciplines.GetDefault(organisationId);

            WorkbreakdownTemplate returnItem = new WorkbreakdownTemplate() { Name = Strings.ArchitectTemplate, OrganisationId = organisationId, Description = Strings.ArchitectTemplate, IsActive = true, IsDefault = false };


            // Despite the name, this list holds the stage templates. The task templates sit inside
            // each stage.
            List<WorkbreakdownStageTemplate> tasks = new List<WorkbreakdownStageTemplate>();
            // Sort values step by 10 and keep rising across stages and their tasks, so one
            // ordering puts each stage right before its own tasks. Here the stage has 1010 and its
            // tasks 1020 to 1040, and the next stage starts at 1050.
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Proposal, OrganisationId = organisationId, Color = "#eb672f", FeeTypeId = 30, TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.ClientMeeting, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1020},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Report, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1030 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.SiteVisit, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1040 } },
                                                                                    IsActive = true, Sort=1010, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.ConceptDesign,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 50,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Design, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1060 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Drafting, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1070},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.CAD, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1080},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1090 } },
                IsActive = true, Sort=1050, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.SchematicDesign,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Design, OrganisationId = organisationId, Color = "#4c257c", IsActive = true ,Sort=1110},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Drafting, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1120},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.CAD, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1130},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1140},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Sketches, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1150 } },
                IsActive = true, Sort=1100, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.DetailedDesign,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 50,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Design, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1170},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Drafting, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1180},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.CAD, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1190},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1200 } },
                IsActive = true, Sort=1160, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.ContractDocumentation,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Documentation, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1220},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1230},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Reports, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1240 } },
                IsActive = true, Sort=1210, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.ContractAdministration,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Emails, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1260},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.ProgressPayments, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1270},
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Administration, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1280 }  },
                IsActive = true, Sort=1250, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            // The last two stages set no TaskTemplates, so they start with no tasks.
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Variation1, OrganisationId = organisationId, Color = "#0062a2", FeeTypeId = 20, IsActive = true, Sort=1290, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id });
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Disbursements, OrganisationId = organisationId, Color = "#bd3820", FeeTypeId = 20, IsActive = true, Sort = 1300, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id });
            

            // The stages are attached only through the collection, and adding the returned
            // template to the context also adds every stage and task in it.
            returnItem.StageTemplates = tasks;
            return returnItem;
        }
        /// <summary>
        /// Builds the engineer sample the same way: one active template with eight stages, the last
        /// two without tasks. IsDefault is not set here and keeps its default value.
        /// </summary>
        private WorkbreakdownTemplate CreateSampleEngineerTemplate(long organisationId)
        {
            var toStatus = _unitOfWork.ProjectStatus.GetDefault(organisationId);
            var toCC = _unitOfWork.CostCentres.GetDefault(organisationId);
            var toDiscipline = _unitOfWork.Disciplines.GetDefault(organisationId);

            // Name and description both use the same localised string, as in the architect sample.
            WorkbreakdownTemplate returnItem = new WorkbreakdownTemplate() { Name = Strings.EngineerTemplate, OrganisationId = organisationId, Description = Strings.EngineerTemplate, IsActive = true };

            List<WorkbreakdownStageTemplate> tasks = new List<WorkbreakdownStageTemplate>();
            // The stage and task Sort values follow the same interleaved numbering as the
            // architect sample, with the stage at 1010 and its tasks at 1020 to 1040.
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Proposal, OrganisationId = organisationId, Color = "#eb672f", FeeTypeId = 30, TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.ClientMeeting, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1020 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Report, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1030 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.SiteVisit, OrganisationId = organisationId, Color = "#eb672f", IsActive = true, Sort=1040 } },
                IsActive = true, Sort=1010, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });

            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.SchematicDesign,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 50,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Design, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1060 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.CAD, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1070 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1080 } },
                IsActive = true, Sort=1050, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.DesignDevelopment,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 50,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Design, OrganisationId = organisationId, Color = "#4c257c", IsActive = true,Sort=1100 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.CAD, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1110 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Specifications, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1120 } },
                IsActive = true, Sort=1090, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.ContractDocumentation,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Emails, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1140 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.ProgressPayments, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1150 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Administration, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1160 } },
                IsActive = true, Sort=1130, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.Tendering,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.Documentation, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1180 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Meetings, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1190 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.ReviewChecking, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1200 } },
                IsActive = true, Sort=1170, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.ConstructionServices,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.SiteInspection, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1220 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.SafetyInduction, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1230 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Meetings, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1240 } },
                IsActive = true, Sort=1210, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            tasks.Add(new WorkbreakdownStageTemplate()
            {
                Name = Strings.PostConstructionServices,
                OrganisationId = organisationId,
                Color = "#4c257c",
                FeeTypeId = 20,
                TaskTemplates = new List<WorkbreakdownTaskTemplate>() { new WorkbreakdownTaskTemplate() { Name = Strings.SiteInspection, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1260 },
                                                                                    new WorkbreakdownTaskTemplate() { Name = Strings.Meetings, OrganisationId = organisationId, Color = "#4c257c", IsActive = true, Sort=1270 } },
                IsActive = true, Sort=1250, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id
            });
            // The closing stages continue the numbering at 1280 and 1290 because this template has
            // fewer tasks before them than the architect one.
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Variation1, OrganisationId = organisationId, Color = "#0062a2", FeeTypeId = 20, IsActive = true, Sort = 1280, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id });
            tasks.Add(new WorkbreakdownStageTemplate() { Name = Strings.Disbursements, OrganisationId = organisationId, Color = "#bd3820", FeeTypeId = 20, IsActive = true, Sort = 1290, ProjectStatus = toStatus, CostCentreId = toCC.Id, DisciplineId = toDiscipline.Id });

            returnItem.StageTemplates = tasks;
            return returnItem;
        }

    }
}
