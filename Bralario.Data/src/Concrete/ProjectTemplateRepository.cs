/*
 * Keeps project templates in an Azure storage table through the TableStorageRepository base,
 * listed per organisation and read or written by string id. The default flag is managed here: one
 * method clears it for a whole organisation, another sets it on one template and clears it on the
 * rest. Each template change is written back with its own Set call.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Extensions;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Concrete
{
    public class ProjectTemplateRepository : TableStorageRepository<ProjectTemplate>, IProjectTemplateRepository
    {
        public ProjectTemplateRepository(CloudTable table) : base(table) { }

        public IList<ProjectTemplate> GetProjectTemplates(long organisationId)
        {
            return Query(organisationId).ToList();
        }

        public ProjectTemplate GetProjectTemplate(string id)
        {
            return FindByUniqueId(id);
        }

        public void Create(ProjectTemplate template)
        {
            Add(template);
        }

        public void UpdateAllAsNoDefault(long organisationId)
        {
            var templates = Query(organisationId).ToList();
            // Every template is written back, including those already not default.
            foreach (var template in templates)
            {
                template.IsDefault = false;
                Set(template);
            }
        }

        public void UpdateAsDefault(string id, bool isDefault)
        {
            var template = FindByUniqueId(id);
            // Turning a template on rewrites all templates of its organisation so that at most one
            // stays default.
            if (isDefault)
            {
                var templates = Query(template.OrganisationId).ToList();
                foreach (var t in templates)
                {
                    // For templates A, B and C with B's id passed in, B becomes true and A and C
                    // false.
                    t.IsDefault = t.Id == id ? true : false;
                    Set(t);
                }
            }
            else
            {
                // Turning a template off touches only that template, which can leave the
                // organisation with no default.
                template.IsDefault = false;
                Set(template);
            }
        }

        public void Update(ProjectTemplate template)
        {
            // Looks up the stored copy by id, then writes the passed template over it.
            var databaseTemplate = FindByUniqueId(template.Id);

            // The template passed in is what Set stores.
            Set(template);
        }
    }
}
