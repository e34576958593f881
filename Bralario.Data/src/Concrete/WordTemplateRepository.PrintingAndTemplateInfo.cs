/*
 * Prepares proposal, project and contact object graphs for printing by filling their display-only
 * fields in place, and reads Word template records for an organisation. The proposal routine
 * formats every reachable address, hands the project to the project routine, then loads rates, fee
 * type names, tax, tags and budgets for each proposal stage through the shared unitOfWork. The
 * project and contact routines pick real records when the entity's id is positive and the
 * unitOfWork's sample data otherwise, so templates can be previewed without saved data. All three
 * change the passed objects directly rather than returning copies. The remaining methods query
 * context.WordTemplates or return fixed lists keyed by a document type string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bralario.Identity.Concrete;
using Bralario.L10n;
using Bralario.Infrastructure;
using System.Data.Entity.Infrastructure;
using Bralario.Infrastructure.Concrete;
using ContactTypeEnums = Bralario.Infrastructure.Models.ContactTypeEnum;

namespace Bralario.Data.Concrete
{
    public partial class WordTemplateRepository : IWordTemplateRepository
    {
        /// <summary>
        /// Fills the Formatted text of the organisation, proposal and contact addresses, then runs
        /// the project routine, then works through every proposal stage to total fee, tax and
        /// budget, and finally builds the project contacts' display fields. Only the passed objects
        /// are changed; nothing here is saved.
        /// </summary>
        private void InitialiseProposalForPrinting(ref Proposal proposal, ref Organisation organisation, SecurityMatrix securityMatrix)
        {
            // Copied into a local so the stage lambda below can capture it.
            var organisationId = organisation.Id;
            var defaultRGId = proposal.Project.DefaultRateGroupId;

            if (organisation.Address != null)
            {
                organisation.Address.Formatted = FormatAddress(organisation, organisation.Address);
            }
            if (proposal.Address != null)
            {
                proposal.Address.Formatted = FormatAddress(organisation, proposal.Address);

                if (proposal.Address.ContactAddresses != null && proposal.Address.ContactAddresses.Any())
                {
                    // Only the first linked contact address is checked. If it belongs to someone
                    // other than the recipient, the already formatted address gets a "C/- name"
                    // line in front, so a letter to contact 5 at an address held by contact 9
                    // prints in care of contact 9.
                    if (proposal.Address.ContactAddresses.FirstOrDefault().ContactId != proposal.ToContactId)
                    {
                        proposal.Address.Formatted = "C/- " + proposal.Address.ContactAddresses.FirstOrDefault().Contact.Name + Environment.NewLine + proposal.Address.Formatted;
                    }
                }
            }

            if (proposal.Project != null)
            {
                // The local copy exists because a property cannot be passed by ref; the project
                // object is the same instance, so changes made inside still show on
                // proposal.Project.
                var project = proposal.Project;
                InitialiseProjectForPrinting(ref project, ref organisation);
            }

            //we need to get the contact's addresses formatted
            if (proposal.ToContact != null)
            {
                if (proposal.ToContact.AddressPostal != null)
                {
                    proposal.ToContact.AddressPostal.Formatted = FormatAddress(organisation, proposal.ToContact.AddressPostal);
                }
                if (proposal.ToContact.AddressHome != null)
                {
                    proposal.ToContact.AddressHome.Formatted = FormatAddress(organisation, proposal.ToContact.AddressHome);
                }
                if (proposal.ToContact.AccountManager != null && proposal.ToContact.AccountManager.AddressHome != null)
                {
                    proposal.ToContact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, proposal.ToContact.AccountManager.AddressHome);
                }
            }

            if (proposal.DearContact != null)
            {
                if (proposal.DearContact.AddressPostal != null)
                {
                    proposal.DearContact.AddressPostal.Formatted = FormatAddress(organisation, proposal.DearContact.AddressPostal);
                }
                if (proposal.DearContact.AddressHome != null)
                {
                    proposal.DearContact.AddressHome.Formatted = FormatAddress(organisation, proposal.DearContact.AddressHome);
                }

                if (proposal.DearContact.AccountManager != null && proposal.DearContact.AccountManager.AddressHome != null)
                {
                    proposal.DearContact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, proposal.DearContact.AccountManager.AddressHome);
                }
            }

            if (proposal.AttentionContact != null)
            {
                if (proposal.AttentionContact.AddressPostal != null)
                {
                    proposal.AttentionContact.AddressPostal.Formatted = FormatAddress(organisation, proposal.AttentionContact.AddressPostal);
                }
                if (proposal.AttentionContact.AddressHome != null)
                {
                    proposal.AttentionContact.AddressHome.Formatted = FormatAddress(organisation, proposal.AttentionContact.AddressHome);
                }
                if (proposal.AttentionContact.AccountManager != null && proposal.AttentionContact.AccountManager.AddressHome != null)
                {
                    proposal.AttentionContact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, proposal.AttentionContact.AccountManager.AddressHome);
                }
            }

            if (proposal.ProposalStages != null)
            {
                // Fee is the plain sum of the stage fees before tax, e.g. stages of 1000 and 500
                // give 1500.
                proposal.Fee = proposal.ProposalStages.Sum(p => p.Stage.Fee);
                decimal taxTotal = 0;
                decimal feeIncTax = 0;
                //we need to get the rates for the proposal's project and contact
                long projectId = proposal.ProjectId;
                // These two ids are captured by the rate filters below to keep project and contact
                // variations that belong to this proposal.
                long contactId = proposal.ToContactId;

                //Resharper doesn't see that certain objects are being modified in the below line, 
                //but it is definitely the case that things are modified..
                proposal.ProposalStages.ToList().ForEach(proposalStage =>
                {
                    // A stage id of zero marks a sample or template run, so sample rate variations
                    // stand in for the stored rates.
                    if (proposalStage.StageId == 0)
                    {
                        proposalStage.Rates = unitOfWork.SampleData.GetSampleRateVariations(organisationId);
                    }
                    else
                    {
                        // Rates are looked up as at the current time, so printing the same
                        // proposal later can pick up different rates.
                        proposalStage.Rates = unitOfWork.RateVariations.GetRatesForStage(organisationId, proposalStage.Stage.ProjectId, proposalStage.Stage.Id, proposalStage.Stage.RateGroupId, new List<long>(new[] { 1L }), DateTime.Now);
                    }

                    // A ProjectId of zero marks a rate that is not a project variation. With rates
                    // for projects 0, 5 and 7 and projectId 5, the permitted case keeps 0 and 5
                    // and the other case keeps only 0.
                    if (!securityMatrix.RatesProjectVariations)
                    {
                        proposalStage.Rates = proposalStage.Rates.Where(r => r.ProjectId == 0).ToList();
                    }
                    else
                    {
                        proposalStage.Rates = proposalStage.Rates.Where(r => r.ProjectId == 0 || r.ProjectId == projectId).ToList();
                    }
                    // The same rule for contact variations: ContactId zero always stays, the
                    // proposal's recipient's variation stays only when the security matrix allows
                    // it.
                    if (!securityMatrix.RatesContactVariations)
                    {
                        proposalStage.Rates = proposalStage.Rates.Where(r => r.ContactId == 0).ToList();
                    }
                    else
                    {
                        proposalStage.Rates = proposalStage.Rates.Where(r => r.ContactId == 0 || r.ContactId == contactId).ToList();
                    }

                    //Note that the FeeType.Name also gets updated as a side effect
                    FeeType ft = this.unitOfWork.FeeTypes.GetById(proposalStage.Stage.FeeTypeId);
                    if (ft != null)
                    {
                        // Overwrites the stage's fee type text with the looked-up name; when no
                        // fee type is found the existing text is left as it was.
                        proposalStage.Stage.FeeType = ft.Name;
                    }

                    // Tax is worked out from the ex-tax stage fee per stage and then summed, so
                    // two stages with tax 10 and 15 give a proposal Tax of 25. The per-stage
                    // figures are also stored on each stage for the template.
                    var taxCalc = this.unitOfWork.TaxRules.CalculateFromValueExTax(organisationId, proposalStage.Stage.TaxRuleId, DateTime.Now, proposalStage.Stage.Fee);
                    taxTotal += taxCalc.ValueTax;
                    feeIncTax += taxCalc.ValueIncTax;

                    proposalStage.Stage.FeeTax = taxCalc.ValueTax;
                    proposalStage.Stage.FeeIncTax = taxCalc.ValueIncTax;

                    // Tags are joined with ", " (for example "Design, Review") only for stages
                    // already linked to a saved proposal.
                    var tags = unitOfWork.Tags.AllForParent(organisationId, (int)WellKnownConstants.TagParentType.Stage, proposalStage.StageId).Select(x => x.Text);
                    if (proposalStage.ProposalId > 0)
                    {
                        proposalStage.Stage.Tags = string.Join(", ", tags.ToArray());
                    }

                    //do the count for the tasks on that stage - this should be the same as what's on the stage
                    if (proposalStage.Id > 0)
                    {
                        // Budget figures come from the stage's task rate staff rows when the stage
                        // includes a budget; otherwise they are zeroed so the template prints
                        // nothing.
                        if (proposalStage.IncludeBudget)
                        {
                            proposalStage.BudgetAmount = proposalStage.Stage.TaskRateStaffs.Sum(trs => trs.BudgetAmount);
                            proposalStage.BudgetUnits = proposalStage.Stage.TaskRateStaffs.Sum(trs => trs.BudgetUnits);
                            proposalStage.Stage.TaskRateStaffs.ToList().ForEach(task =>
                            {
                                if (task.Rate != null)
                                {
                                    // Gives each task's rate the unit label of its rate type for
                                    // display.
                                    task.Rate.RateTypeUnitDisplay = unitOfWork.RateTypes.GetById(task.Rate.TypeId).UnitDisplay;
                                }
                            }
                            );

                        }
                        else
                        {
                            proposalStage.BudgetAmount = decimal.Zero;
                            proposalStage.BudgetUnits = decimal.Zero;
                        }
                    }
                });

                // The total is added to whatever BudgetTotal already held and uses the same filter
                // as the loop, saved stages that include a budget, so unsaved stages never
                // contribute.
                proposal.BudgetTotal += proposal.ProposalStages.Where(s => s.Id > 0 && s.IncludeBudget).Sum(s => s.BudgetAmount);

                proposal.Tax = taxTotal;
                proposal.FeeIncTax = feeIncTax;
            }

            // Repeats the same contact display rules as the project routine, on the proposal's
            // project contacts.
            if (proposal.Project.ProjectContacts.Count > 0)
            {
                foreach (var projectContact in proposal.Project.ProjectContacts)
                {
                    projectContact.ContactNameDisplay = projectContact.Contact.Name;
                    // A manager gets the localised project manager label; otherwise the role's
                    // name, or an empty string when there is no role.
                    projectContact.RoleNameDisplay = projectContact.IsManager ? Strings.ProjectManager : projectContact.ContactRole == null ? "" : projectContact.ContactRole.Name;

                    if (projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.ContactCompany)
                    {
                        // For a company contact, no personnel or personnel equal to the company
                        // itself both print the localised "the manager" text with the company's
                        // position. A different personnel contact prints that person's name and
                        // position. When the id is set but the contact is not loaded, nothing is
                        // set.
                        if (!projectContact.PersonnelContactId.HasValue)
                        {
                            projectContact.PersonnelNameDisplay = Strings.TheManager;
                            projectContact.Position = projectContact.Contact.Position;
                        }
                        else if (projectContact.PersonnelContactId == projectContact.ContactId)
                        {
                            projectContact.PersonnelNameDisplay = Strings.TheManager;
                            projectContact.Position = projectContact.Contact.Position;
                        }
                        else if (projectContact.PersonnelContact != null)
                        {
                            projectContact.PersonnelNameDisplay = projectContact.PersonnelContact.Name;
                            projectContact.Position = projectContact.PersonnelContact.Position;
                        }
                    }

                    // People print their own name and position as the personnel name.
                    if (projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.Personnel || projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.Individual)
                    {
                        projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                        projectContact.Position = projectContact.Contact.Position;
                    }

                    // Runs last so it overrides the earlier branches: staff contacts show their
                    // organisation's name as the contact and their own name as the personnel.
                    if (projectContact.Contact.IsStaff)
                    {
                        projectContact.ContactNameDisplay = projectContact.Contact.Organisation.Name;
                        projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Formats the organisation, project, manager and primary contact addresses, loads invoices
        /// and notes, names each stage's fee type and builds the project contacts' display fields.
        /// The organisation parameter is changed in place and neither ref argument is reassigned.
        /// </summary>
        private void InitialiseProjectForPrinting(ref Project project, ref Organisation organisation)
        {
            var organisationId = organisation.Id;
            var projectId = project.Id;
            if (organisation.Address != null)
            {
                organisation.Address.Formatted = FormatAddress(organisation, organisation.Address);
            }
            if (project.Address != null)
            {
                project.Address.Formatted = FormatAddress(organisation, project.Address);
            }
            if (project.ManagerContact != null && project.ManagerContact.AddressHome != null)
            {
                project.ManagerContact.AddressHome.Formatted = FormatAddress(organisation, project.ManagerContact.AddressHome);
            }
            if (project.PrimaryContact != null)
            {
                if (project.PrimaryContact.AddressPostal != null)
                {
                    project.PrimaryContact.AddressPostal.Formatted = FormatAddress(organisation, project.PrimaryContact.AddressPostal);
                }
                if (project.PrimaryContact.AddressHome != null)
                {
                    project.PrimaryContact.AddressHome.Formatted = FormatAddress(organisation, project.PrimaryContact.AddressHome);
                }
                if (project.PrimaryContact.AccountManager != null && project.PrimaryContact.AccountManager.AddressHome != null)
                {
                    project.PrimaryContact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, project.PrimaryContact.AccountManager.AddressHome);
                }
            }

            //Sample data is used when a sample or template is being run.
            IList<Invoice> invoiceList = null;
            IList<Note> noteList = null;
            // A positive project id reads saved invoices of type "I" and notes for the project;
            // any other id takes sample invoices and notes.
            if (projectId > 0)
            {
                invoiceList = unitOfWork.Invoices.GetInvoicesByTypeForProjectId(organisationId, projectId, "I");
                noteList = unitOfWork.Notes.GetNotes(new NoteCriteria() { ContextType = "project", ContextId = project.Id, OrganisationId = organisation.Id });
            }
            else
            {
                invoiceList = unitOfWork.SampleData.GetSampleInvoices(organisationId);
                noteList = unitOfWork.SampleData.GetSampleNotes(organisationId);
            }
            // The null-conditional leaves InvoiceList null if the lookup returned null; otherwise
            // invoices are in date order, oldest first.
            project.InvoiceList = invoiceList?.OrderBy(e => e.Date).ToList();

            //Project Notes
            project.ProjectNotes = noteList?.OrderBy(e => e.CreatedDate).ToList();


            //Retrieves and updates the fee type name attribute
            //make the fee type name from the fee type id
            project.Stages.ToList().ForEach(stage =>
            {

                // A fee type that cannot be found leaves the stage's fee type text unchanged.
                FeeType ft = this.unitOfWork.FeeTypes.GetById(stage.FeeTypeId);
                if (ft != null)
                {
                    stage.FeeType = ft.Name;
                }

            });




            if (project.ProjectContacts.Count > 0)
            {
                foreach (var projectContact in project.ProjectContacts)
                {
                    projectContact.ContactNameDisplay = projectContact.Contact.Name;
                    // Display rules match the proposal routine: manager label or role name,
                    // company personnel or "the manager", people's own name, and staff overriding
                    // both names with the organisation's name and the contact's name.
                    projectContact.RoleNameDisplay = projectContact.IsManager ? Strings.ProjectManager : projectContact.ContactRole == null ? "" : projectContact.ContactRole.Name;


                    // For a company with no personnel, or personnel equal to itself, the manager
                    // text and company position are used; a different loaded personnel contact
                    // supplies its own name and position.
                    if (projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.ContactCompany)
                    {
                        if (!projectContact.PersonnelContactId.HasValue)
                        {
                            projectContact.PersonnelNameDisplay = Strings.TheManager;
                            projectContact.Position = projectContact.Contact.Position;
                        }
                        else if (projectContact.PersonnelContactId == projectContact.ContactId)
                        {
                            projectContact.PersonnelNameDisplay = Strings.TheManager;
                            projectContact.Position = projectContact.Contact.Position;
                        }
                        else if (projectContact.PersonnelContact != null)
                        {
                            projectContact.PersonnelNameDisplay = projectContact.PersonnelContact.Name;
                            projectContact.Position = projectContact.PersonnelContact.Position;
                        }
                    }

                    if (projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.Personnel || projectContact.Contact.ContactTypeId == (long)ContactTypeEnums.Individual)
                    {
                        projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                        projectContact.Position = projectContact.Contact.Position;
                    }


                    // Applied after the type checks, so it wins over any value they set.
                    if (projectContact.Contact.IsStaff)
                    {
                        projectContact.ContactNameDisplay = projectContact.Contact.Organisation.Name;
                        projectContact.PersonnelNameDisplay = projectContact.Contact.Name;
                    }
                }

            }
        }

        /// <summary>
        /// Formats the organisation and contact addresses, loads the contact's invoices in date
        /// order, and can replace the contact's names with "the manager" text. The changes land on
        /// the passed objects.
        /// </summary>
        private void InitialiseContactForPrinting(ref Contact contact, ref Organisation organisation, bool showTheManager = false)
        {
            var organisationId = organisation.Id;
            var contactId = contact.Id;

            if (organisation.Address != null)
            {
                organisation.Address.Formatted = FormatAddress(organisation, organisation.Address);
            }
            if (contact.AddressHome != null)
            {
                contact.AddressHome.Formatted = FormatAddress(organisation, contact.AddressHome);
            }
            if (contact.AddressPostal != null)
            {
                contact.AddressPostal.Formatted = FormatAddress(organisation, contact.AddressPostal);
            }
            if (contact.AccountManager != null && contact.AccountManager.AddressHome != null)
            {
                contact.AccountManager.AddressHome.Formatted = FormatAddress(organisation, contact.AccountManager.AddressHome);
            }

            //we need to try to get the invoice list from the database
            //if we are generating a sample, we will use unit of work to get sample data

            if (contactId > 0)
            {
                // A positive contact id reads that contact's invoices; otherwise sample invoices
                // are used for a preview.
                contact.ContactInvoices = unitOfWork.Invoices.GetByContactId(organisationId, contactId).OrderBy(i => i.Date).ToList();
            }
            else
            {
                contact.ContactInvoices = unitOfWork.SampleData.GetSampleInvoices(organisationId).OrderBy(i => i.Date).ToList();
            }

            // This overwrites Name and FirstName on the contact object itself, so anything that
            // reads the contact afterwards sees the manager text.
            if (showTheManager && contact.ContactTypeId == (long)ContactTypeEnums.ContactCompany)
            {
                contact.Name = Strings.TheManager;
                contact.FirstName = Strings.TheManager;
            }
        }

        /// <summary>
        /// Chooses who a contact letter is addressed to and, through the ref parameter, which
        /// contact the letter goes to.
        /// </summary>
        private Contact GetAttenToContactForContactLetter(ref Contact contact)
        {
            if (contact.ContactTypeId == (long)ContactTypeEnums.ContactCompany)
            {
                // For a company, a new Contact from CopyToNew gets the manager text as its name,
                // and the caller's contact is left as it was.
                var attenTo = contact.CopyToNew<Contact>();
                attenTo.Name = Strings.TheManager;
                return attenTo;
            }
            else if (contact.ContactTypeId == (long)ContactTypeEnums.Personnel)
            {
                var attenTo = contact.CopyToNew<Contact>();
                // For personnel, the caller's variable is switched to the parent contact and the
                // copy of the person is returned as the attention contact.
                contact = contact.ParentContact;
                return attenTo;
            }

            // Any other type returns the same contact and leaves the caller's variable unchanged.
            return contact;
        }

        /// <summary>
        /// Matches only the exact lower-case keys; any other string, including different casing, is
        /// returned unchanged. Lowering uses the current culture.
        /// </summary>
        private string GetLocalisedDocumentType(string documentType)
        {
            switch (documentType)
            {
                case "contact":
                    return Strings.Contact.ToLower();
                case "credit":
                    return Strings.Credit.ToLower();
                case "invoice":
                    return Strings.Invoice.ToLower();
                case "letter":
                    return Strings.Letter.ToLower();
                case "project":
                    return Strings.Project.ToLower();
                case "proposal":
                    return Strings.Proposal.ToLower();
                case "staff":
                    return Strings.Staff.ToLower();
                case "contactletter":
                    return Strings.ContactLetter.ToLower();
            }
            return documentType;
        }

        public IList<TemplateInfo> GetTemplateInfo(long organisationId, bool activeOnly)
        {
            // AsNoTracking means the context does not track the rows, since only Id and Name are
            // projected.
            var collection = context.WordTemplates.AsNoTracking().AsQueryable().Where(x => x.OrganisationId == organisationId);

            if (activeOnly)
            {
                // Only runs when activeOnly is true, so it keeps active templates. With false,
                // inactive templates are listed too.
                collection = collection.Where(x => x.Active == activeOnly);
            }

            // Results are sorted by name and reduced to Id and Name.
            return collection.OrderBy(x => x.Name).Select(
                x => new TemplateInfo
                {
                    Id = x.Id,
                    Name = x.Name
                }
                ).ToList();
        }

        public IList<WordTemplate> GetAllActiveByDocumentTemplateType(long organisationId, string type)
        {
            // Keeps only active, non-draft templates whose DocumentType equals the given type,
            // sorted by name. Unlike GetTemplateInfo, the entities are loaded with tracking.
            return context.WordTemplates
                .Where(x => x.OrganisationId == organisationId && x.Active == true && x.DocumentType == type && x.IsDraft == false)
                .OrderBy(x => x.Name).ToList();
        }

        public int GetCountByDocumentTemplateType(long organisationId, string type)
        {
            // Uses the same filter as GetAllActiveByDocumentTemplateType so the count matches that
            // list; the ordering does not change the count.
            return context.WordTemplates
                .Where(x => x.OrganisationId == organisationId && x.Active == true && x.DocumentType == type && x.IsDraft == false)
                .OrderBy(x => x.Name).Count();
        }

        /// <summary>
        /// Returns suggested document names for a template type; bracketed tokens such as
        /// [project.name] are left in as written.
        /// </summary>
        public IList<string> GetDefaultNamesByDocumentTemplateType(string templateType)
        {
            var returnList = new List<string>();

            // Lower-casing makes the match case-insensitive, e.g. "Proposal" and "proposal" give
            // the same three names. A null type throws here.
            switch (templateType.ToLower())
            {
                case "proposal":
                    returnList.Add("Proposal for [project.name] - [project.number]");
                    returnList.Add("Proposal [currentdate] - [project.name] - [project.number]");
                    returnList.Add("Proposal [currentdate] - [project.externalname]");
                    break;
                case "contactletter":
                    returnList.Add("[currentdate] letter");
                    returnList.Add("[currentdate] - [contact.name] letter");
                    break;
                case "letter":
                    returnList.Add("[currentdate] letter");
                    returnList.Add("[currentdate] - [project.number] letter");
                    returnList.Add("[currentdate] - [project.name] letter");
                    break;
                case "project":
                    returnList.Add("Statement for Project [project.name]");
                    returnList.Add("[currentdate] Statement for Project [project.number]");
                    returnList.Add("Project summary [project.name]");
                    returnList.Add("[currentdate] Project summary [project.number]");
                    break;
                case "contact":
                    returnList.Add("[currentdate] Statement for [contact.name]");
                    returnList.Add("Statement for [contact.name] as at [currentdate]");
                    break;
                case "staff":
                    returnList.Add("[currentdate] - Emergency contact for [staff.name]");
                    returnList.Add("[currentdate] - Staff details [staff.name]");
                    break;
            }

            // Types with no case, including "invoice" and "credit", give an empty list.
            return returnList;
        }
    }
}
