/*
 * Serves a fixed, in-memory list of nine document template types, each with a lowercase id and a
 * localized name and description. The constructor builds the list once per instance, and every
 * lookup reads that list.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.L10n;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class DocumentTemplateTypeRepository : IDocumentTemplateTypeRepository
    {
        List<DocumentTemplateType> _data;

        public DocumentTemplateTypeRepository()
        {
            // Names and descriptions are read from Strings only here, so they keep the values they
            // had at construction.
            _data = new List<DocumentTemplateType>()
            {
                new DocumentTemplateType() { Id ="contact"	, Name = Strings.Contact, Description = Strings.ContactDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="invoice"	, Name = Strings.Invoice, Description = Strings.InvoiceDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="project"	, Name = Strings.Project, Description = Strings.ProjectDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="staff"	, Name = Strings.Staff, Description = Strings.StaffDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="proposal"	, Name = Strings.Proposal, Description = Strings.ProposalDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="credit"	, Name = Strings.Credit, Description = Strings.CreditDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="letter"	, Name = Strings.ProjectLetter, Description = Strings.LetterDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="contactletter"	, Name = Strings.ContactLetter, Description = Strings.ContactLetterDocumentTemplateTypeDescription},
                new DocumentTemplateType() { Id ="transmittal"	, Name = Strings.Transmittal, Description = Strings.TransmittalTemplateType},
            };
        }

        public IList<Models.DocumentTemplateType> GetAll()
        {
            // Returns the stored list itself, so a caller that changes it changes what later
            // lookups on this instance see.
            return _data;
        }

        public DocumentTemplateType GetById(string id)
        {
            // Ids match exactly and case-sensitively, so "Project" finds nothing and Single
            // throws.
            return _data.Single(x => x.Id == id);
        }

        public DocumentTemplateType GetByName(string name)
        {
            // The name must match the localized text held in the list, or Single throws.
            return _data.Single(x => x.Name == name);
        }

        public DocumentTemplateType GetDefault()
        {
            // "project" is always in the fixed list, so First cannot fail.
            return _data.First(x => x.Id == "project");
        }
    }
}
