/*
 * Reads and writes an organisation's email templates through the database unit of work. Reads go
 * straight to the repository. Create and Update also keep at most one default template per type:
 * after saving a template flagged as default, any other default of the same type is cleared. A
 * single SaveChanges then stores both changes together.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Each query and write is scoped by organisation id, taken from the parameter or from the
    /// template's OrganisationId.
    /// </summary>
    public class EmailTemplatesService : BaseService, IEmailTemplatesService
    {
        private readonly IDatabaseUnitOfWork _db;
        private readonly ICurrentUser _currentUser;

        public EmailTemplatesService(IDatabaseUnitOfWork db, ICurrentUser currentUser) : base(currentUser)
        {
            _db = db;
            _currentUser = currentUser;
        }

        public IList<EmailTemplate> GetTemplates(long organisationId, EmailTemplatesCriteria criteria)
        {
            return _db.EmailTemplates.GetTemplates(organisationId, criteria).ToList();
        }

        public EmailTemplate GetTemplate(long organisationId, long id)
        {
            return _db.EmailTemplates.GetById(organisationId, id);
        }

        public EmailTemplate Create(EmailTemplate template)
        {
            // The callback sets only these five fields on the new entity. Anything else on the
            // incoming template depends on how the repository uses the object passed to it.
            var created = _db.EmailTemplates.Create(template.OrganisationId, template, (newEmailTemplate) =>
            {
                newEmailTemplate.IsDefault = template.IsDefault;
                newEmailTemplate.TypeId = template.TypeId;
                newEmailTemplate.OrganisationId = template.OrganisationId;
                newEmailTemplate.Subject = template.Subject;
                newEmailTemplate.From = template.From;
            });

            if (created.IsDefault)
            {
                // Excluding the created id stops the new template from demoting itself.
                // SingleOrDefault throws if two or more other defaults of this type exist, so this
                // relies on there being at most one.
                var previousDefault = _db.EmailTemplates.GetTemplates(template.OrganisationId, new EmailTemplatesCriteria() {IsDefault = true, TypeId = created.TypeId}).Where(t => t.Id != created.Id).SingleOrDefault();
                if (previousDefault != null)
                    previousDefault.IsDefault = false;
            }

            // Saving once after the demotion stores the new template and the cleared flag in the
            // same call.
            _db.SaveChanges();
            return created;
        }

        public EmailTemplate Update(EmailTemplate template)
        {
            // Only Subject and From are changed, so the default check below uses whatever
            // IsDefault and TypeId the returned entity already carries, not the incoming values.
            var updated = _db.EmailTemplates.Update(template.OrganisationId, template, (updateEmailTemplate) =>
            {
                updateEmailTemplate.Subject = template.Subject;
                updateEmailTemplate.From = template.From;
            });

            if (updated.IsDefault)
            {
                var previousDefault = _db.EmailTemplates.GetTemplates(template.OrganisationId, new EmailTemplatesCriteria() {IsDefault = true, TypeId = updated.TypeId}).Where(t => t.Id != updated.Id).SingleOrDefault();
                if (previousDefault != null)
                    previousDefault.IsDefault = false;
            }

            _db.SaveChanges();
            return updated;
        }

        public EmailTemplate Delete(long organisationId, long id)
        {
            // The repository's result is captured before saving and returned as it is.
            var result = _db.EmailTemplates.Delete(organisationId, id);
            _db.SaveChanges();
            return result;
        }    
    }
}
