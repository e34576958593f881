/*
 * Creates, edits, copies and lists report templates through the unit of work's ReportTemplates
 * repository, and each change method ends with one SaveChanges call. A design change never edits
 * an existing ReportTemplateLayout; it appends a new one, so the layouts collection builds up as a
 * history, and RollbackToLayout restores an older design by appending a copy of it. A title must
 * be unique within an organisation: Publish and Copy check this before creating, and Update checks
 * after applying its changes but before saving. Popular status survives only on templates whose
 * organisation is null (or 0 where that value is checked).
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Reports
{
    public class ReportTemplatesService : IReportTemplatesService
    {
        /// <summary>
        /// The methods below stage their changes on this unit of work and then commit them with its
        /// SaveChanges.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;
        private ISecurityService securityService;

        public ReportTemplatesService(
            IDatabaseUnitOfWork unitOfWork,
            ISecurityService securityService)
        {
            this.unitOfWork = unitOfWork;
            this.securityService = securityService;
        }

        #region Delete(long id)

        /// <summary>
        /// The repository's result is passed through to the caller once the save has been
        /// committed.
        /// </summary>
        public ReportTemplate Delete(long id)
        {
            var result = unitOfWork.ReportTemplates.Delete(id);

            unitOfWork.SaveChanges();
            return result;
        }

        #endregion Delete(long id)

        #region GetById(long id)

        public ReportTemplate GetById(long id)
        {
            return unitOfWork.ReportTemplates.GetById(id);
        }

        #endregion GetById(long id)

        #region Get(ReportTemplateCriteria criteria)

        /// <summary>
        /// Filtering and paging depend only on the criteria handed to the repository's GetPaged.
        /// </summary>
        public IPagingList<ReportTemplate> Get(ReportTemplateCriteria criteria)
        {
            return unitOfWork.ReportTemplates.GetPaged(criteria);
        }

        #endregion Get(ReportTemplateCriteria criteria)

        #region Publish(ReportTemplate reportTemplate, ReportDesign design)

        public ReportTemplate Publish(ReportTemplate reportTemplate, ReportDesign design)
        {
            // This call passes 0 as the id, whereas Update passes the template's own id.
            if (!unitOfWork.ReportTemplates.IsUnique(0, reportTemplate.Title, reportTemplate.OrganisationId))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("Combination of Title and Organisation must be unique");
            }

            var result = unitOfWork.ReportTemplates.Create(t =>
            {
                t.Title = reportTemplate.Title;
                t.Description = reportTemplate.Description;
                t.IsActive = reportTemplate.IsActive;
                // For example, IsPopular true with OrganisationId null or 0 stays true, but with
                // OrganisationId 5 it is stored as false.
                t.IsPopular = reportTemplate.IsPopular && reportTemplate.OrganisationId.GetValueOrDefault(0) == 0;
                t.OrganisationId = reportTemplate.OrganisationId;
                t.Tags = reportTemplate.Tags;
            });

            // The design passed in becomes the new template's first layout.
            result.ReportTemplateLayouts.Add(new ReportTemplateLayout() { Design = design, ReportTemplate = result });

            // Each incoming share contributes only its BaseSecurityLevelId to a new share row
            // linked to the new template.
            reportTemplate.ReportTemplateShares.ToList().ForEach(s =>
            {
                result.ReportTemplateShares.Add(new ReportTemplateShare { BaseSecurityLevelId = s.BaseSecurityLevelId, ReportTemplate = result });
            });

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion Publish(ReportTemplate reportTemplate, ReportDesign design)

        #region RollbackToLayout(long id, long reportTemplateLayoutId)

        /// <summary>
        /// Nothing is removed here. A new layout that carries the chosen layout's design is
        /// appended, so the rollback itself becomes part of the history. If the template has no
        /// layout with that id, nothing is added, but SaveChanges still runs and the template is
        /// returned.
        /// </summary>
        public ReportTemplate RollbackToLayout(long id, long reportTemplateLayoutId)
        {
            var result = unitOfWork.ReportTemplates.Update(id, update =>
            {
                var findLayout = update.ReportTemplateLayouts.Where(l => l.Id == reportTemplateLayoutId).FirstOrDefault();
                if (findLayout != null)
                {
                    update.ReportTemplateLayouts.Add(new ReportTemplateLayout { Design = findLayout.Design, ReportTemplate = update });
                }
            });

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion RollbackToLayout(long id, long reportTemplateLayoutId)

        #region Copy(long id, long destinationOrganisationId)

        public ReportTemplate Copy(long id, long destinationOrganisationId)
        {
            // When the source id is not found, the method returns null before it checks or writes
            // anything.
            var sourceReport = unitOfWork.ReportTemplates.GetById(id);

            if (sourceReport == null)
            {
                return null;
            }

            // The source title is checked in the destination organisation, where the copy will
            // live.
            if (!unitOfWork.ReportTemplates.IsUnique(0, sourceReport.Title, destinationOrganisationId))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("Combination of Title and Organisation must be unique");
            }

            var result = unitOfWork.ReportTemplates.Create(t =>
            {
                t.Title = sourceReport.Title;
                t.Description = sourceReport.Description;
                t.IsActive = sourceReport.IsActive;
                // A copy is never popular, whatever the source says.
                t.IsPopular = false;
                t.OrganisationId = destinationOrganisationId;
                t.Tags = sourceReport.Tags;
            });

            // A destination of 0 is stored as null, which is the "no organisation" state that
            // SetPopular tests with HasValue.
            if (result.OrganisationId == 0)
            {
                result.OrganisationId = null;
            }

            // Only the source's CurrentDesign is taken, so the copy starts with a single layout
            // and none of the source's history.
            result.ReportTemplateLayouts.Add(new ReportTemplateLayout() { Design = sourceReport.CurrentDesign, ReportTemplate = result });

            // Shares are copied only when the source has a share collection, and each copy keeps
            // just its security level.
            if (sourceReport.ReportTemplateShares != null)
            {
                sourceReport.ReportTemplateShares.ToList().ForEach(s =>
                {
                    result.ReportTemplateShares.Add(new ReportTemplateShare { BaseSecurityLevelId = s.BaseSecurityLevelId, ReportTemplate = result });
                });
            }

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion Copy(long id, long destinationOrganisationId)

        #region SetActive(long id, bool active)

        public ReportTemplate SetActive(long id, bool active)
        {
            var result = unitOfWork.ReportTemplates.Update(id, template =>
            {
                template.IsActive = active;
            });

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion SetActive(long id, bool active)

        #region SetPopular(long id, bool popular)

        public ReportTemplate SetPopular(long id, bool popular)
        {
            var result = unitOfWork.ReportTemplates.Update(id, template =>
            {
                // This reads the stored OrganisationId. For example, popular=true on a template
                // with OrganisationId 5 is saved as false.
                template.IsPopular = popular && !template.OrganisationId.HasValue;
            });

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion SetPopular(long id, bool popular)

        #region Update(long id, ReportTemplate reportTemplate, ReportDesign design)

        public ReportTemplate Update(long id, ReportTemplate reportTemplate, ReportDesign design)
        {
            // OrganisationId is never changed by an update. The popular rule here reads
            // OrganisationId from the template passed in, not from the stored one.
            var result = unitOfWork.ReportTemplates.Update(id, t =>
            {
                t.Title = reportTemplate.Title;
                t.Description = reportTemplate.Description;
                t.IsActive = reportTemplate.IsActive;
                t.IsPopular = reportTemplate.IsPopular && reportTemplate.OrganisationId.GetValueOrDefault(0) == 0;
                t.Tags = reportTemplate.Tags;
            });

            // This check runs after the callback, so it tests the new title against the stored
            // organisation and passes this template's id. If it throws, SaveChanges is never
            // reached in this method.
            if (!unitOfWork.ReportTemplates.IsUnique(id, reportTemplate.Title, result.OrganisationId))
            {
                throw new System.ComponentModel.DataAnnotations.ValidationException("Combination of Title and Organisation must be unique");
            }

            // Every update appends a new layout, even when the design is unchanged.
            result.ReportTemplateLayouts.Add(new ReportTemplateLayout() { Design = design, ReportTemplate = result });

            // Shares are replaced as a whole: the existing ones are removed, then one share per
            // incoming security level is added.
            unitOfWork.ReportTemplates.RemoveShares(result);

            reportTemplate.ReportTemplateShares.ToList().ForEach(s =>
            {
                result.ReportTemplateShares.Add(new ReportTemplateShare { BaseSecurityLevelId = s.BaseSecurityLevelId, ReportTemplate = result });
            });

            unitOfWork.SaveChanges();

            return result;
        }

        #endregion Update(long id, ReportTemplate reportTemplate, ReportDesign design)
    }
}
