/*
 * Lists, reads, creates and updates templates, and turns a stored template body into Razor syntax.
 * Templates are table rows partitioned by organisation, and each carries a CurrentVersion. The
 * body for each version lives in a file managed by the template file service. GetTemplate joins a
 * row with its current file. Create and Update write rows and, when the body is new or changed,
 * add a file under the matching version. ConvertTemplateToRazor reads a template and rewrites its
 * button placeholders into Razor model expressions.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Business.Practice.Models;
using System.Linq;
using Bralario.Resources.EmailTemplates;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Bralario.Business.Practice.Concrete
{
    public class TemplateService : BaseService, ITemplateService
    {
        private IPracticeTableContext _table;
        private ITemplateFileService _templateFileService;

        public TemplateService(
            ICurrentUser currentUser,
            IPracticeTableContext table,
            ITemplateFileService templateFileService
        )
            : base(currentUser)
        {
            _table = table;
            _templateFileService = templateFileService;
        }

        public IList<ListItemString> GetTemplatesList(TemplatesCriteria criteria)
        {
            var result =
                    from x in GetTemplates(criteria).ToList()
                    select new ListItemString()
                    {
                        Value = x.Id,
                        Text = x.Name
                    };
            return result.ToList();
        }

        public IList<Template> GetTemplates(TemplatesCriteria criteria)
        {
            // Templates are partitioned by organisation id, and the search and type filters are
            // applied lazily in memory. The Name match uses string.Contains, so it is
            // case-sensitive.
            IEnumerable<TemplateRow> templates = _table.TemplateSet.GetAllOfPartition(criteria.OrganisationId.ToString());

            if (!string.IsNullOrEmpty(criteria.Search))
            {
                templates = templates.Where(a => a.Name.Contains(criteria.Search));
            }
            if (criteria.TemplateTypeId.HasValue)
            {
                templates = templates.Where(a => a.TemplateTypeId == criteria.TemplateTypeId);
            }

            return Template.Map(templates);
        }

        public Template GetTemplate(string id)
        {
            Template template = Template.Map(_table.TemplateSet.FindByUniqueId(id));

            template.CurrentTemplateFile = _templateFileService.GetTemplateFileVersion(template);

            return template;
        }

        /// <summary>
        /// Only the "Staff" type yields fields, read from the public properties of NewStaff. Any
        /// other type returns an empty list.
        /// </summary>
        public IList<ListItemString> GetTemplateFields(long templateTypeId)
        {
            object myObj = null;
            List<ListItemString> fields = new List<ListItemString>();
            string templateType = WellKnownData.GetTemplateByTypeId(templateTypeId).Text;
            switch (templateType)
            {
                case "Staff":
                    myObj = new NewStaff();
                    break;
            }

            if (myObj == null)
            {
                return fields;
            }

            foreach (var property in myObj.GetType().GetProperties())
            {
                fields.Add(new ListItemString()
                {
                    Value = property.Name,
                    Text = string.IsNullOrEmpty(L10n.Strings.ResourceManager.GetString(property.Name))?  property.Name: L10n.Strings.ResourceManager.GetString(property.Name)
                });
            }
            return fields;
        }

        public Template ConvertTemplateToRazor(string id)
        {
            var template = GetTemplate(id);
            template.RazorSyntax = ConvertTemplateBodyToRazor(template);
            return template;
        }

        private string ConvertTemplateBodyToRazor(Template template)
        {
            // Matches buttons whose attributes appear exactly in this order with single quotes.
            // Group 1 is the data type, group 2 is the model field and group 3 is the inner text.
            var pattern = "<button contenteditable='false' data-type='(\\w+)' data-synergy='(\\w+)'>([a-zA-Z0-9_ ]*)</button>";
            string types = string.Empty;
            var razorBody = template.CurrentTemplateFile.TemplateBody;
            switch (template.TemplateType)
            {
                case "Email":
                case "Staff":
                case "Project":
                    types = "@model Bralario.Resources.EmailTemplates.NewStaff";
                    break;
            }
            // Email, Staff and Project types get the NewStaff model directive. Any other type gets
            // only a blank first line.
            razorBody = types + Environment.NewLine + razorBody;
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            // Matches come from the original input even as razorBody is rewritten. Because Replace
            // swaps every identical occurrence, a repeated button is converted on its first match
            // and is simply not found again later.
            for (var match = regex.Match(razorBody); match.Success; match = match.NextMatch())
            {
                var typeToConvert = match.Groups[1].Captures[0];
                var synergy = match.Groups[2].Captures[0];
                // IgnoreCase applies to the regex only. A type such as 'LINK' falls through to
                // default and becomes a plain expression rather than an anchor.
                switch (typeToConvert.ToString())
                {

                    case "text":
                        razorBody = razorBody.Replace(match.Value, string.Format("@Model.{0}", synergy.ToString().Replace("'", "")));
                        break;
                    case "link":
                        var text = match.Groups[3].Captures[0];
                        // For example, data-type='link', data-synergy='Url' and the text "Open"
                        // give <a href='@Model.Url'>Open</a>.
                        razorBody = razorBody.Replace(match.Value, string.Format("<a href='@Model.{0}'>{1}</a>"
                            , synergy.ToString().Replace("'", "")
                            , text.ToString()));
                        break;
                    default:
                        razorBody = razorBody.Replace(match.Value, string.Format("@Model.{0}", synergy.ToString().Replace("'", "")));
                        break;
                }

            }

            return razorBody;
        }

        public Template Create(Template template)
        {
            // The body is captured first because template is replaced by the mapping of the new
            // row, whose fields set here do not include the body.
            var templateBodyVersion = template.CurrentTemplateFile.TemplateBody.ToString();
            var templateRow = _table.TemplateSet.Create(entity =>
            {
                entity.OrganisationId = template.OrganisationId;
                entity.Description = template.Description;
                entity.Name = template.Name;
                entity.TemplateType = template.TemplateType;
                entity.TemplateTypeId = template.TemplateTypeId;
                entity.UserName = UserName;
                // New templates start at version 1, so the file added below is stored as version 1
                // and found by GetTemplate.
                entity.CurrentVersion = 1;
            });

            template = Template.Map(templateRow);
            template.CurrentTemplateFile.TemplateBody = templateBodyVersion;
            _templateFileService.Add(template);

            // Re-reads the template so the result includes the stored file and its body as
            // GetTemplateFileVersion loads them.
            return GetTemplate(templateRow.UniqueID);
        }

        public void Update(Template template)
        {
            var templateRow = _table.TemplateSet.FindByUniqueId(template.Id);
            // Loads the stored body for comparison. Name and description are saved whatever the
            // body comparison finds, while type fields are never changed here.
            Template oldTemplate = GetTemplate(template.Id);
            templateRow.Description = template.Description;
            templateRow.Name = template.Name;
            _table.TemplateSet.Update(templateRow);
            // A new file version is added only when the body text differs. Older file rows are
            // left in place.
            if (template.CurrentTemplateFile.TemplateBody != oldTemplate.CurrentTemplateFile.TemplateBody)
            {
                var newVersion = templateRow.CurrentVersion + 1;
                template.CurrentTemplateFile.Version = newVersion;
                template.CurrentTemplateFile.UserName = CurrentUser.UserName;
                // Add reads template.CurrentVersion, so it must be set first. For example, version
                // 3 becomes 4 and the file is stored as version 4.
                template.CurrentVersion = newVersion;
                _templateFileService.Add(template);
                // The row's version is raised only after Add returns. If the upload or row
                // creation throws, the template still points at the previous file.
                templateRow.CurrentVersion = newVersion;
                _table.TemplateSet.Update(templateRow);
            }
        }
    }
}
