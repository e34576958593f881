/*
 * Builds a complete demonstration set for one organisation in memory: staff, client companies and
 * their people, a project with seven stages, a proposal, invoices, a credit note, a transmittal,
 * notes and rate variations. Reference rows such as the default office, currency, tax rule, Active
 * status, cost centre, discipline, contact status, invoice term, rates and expense types are read
 * through the injected context and filtered by organisation id. GetSampleProject is the hub: it
 * combines the private staff, contact and stage builders, and the proposal, invoice, transmittal
 * and note builders each build their own fresh project through it. GetSampleCredit builds on
 * GetSampleInvoice and then lowers that invoice's amounts in place. Figures are fixed literals
 * chosen to agree across levels, so changing one stage's numbers usually needs matching changes in
 * the project totals and invoice lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    using Office = Bralario.Models.Office;
    using Address = Bralario.Models.Address;

    /// <summary>
    /// Builds demonstration entities in memory from one organisation's default settings. Reference
    /// data comes from the context, but nothing is added to it here. Most public methods rebuild
    /// their whole object graph, so two calls never return the same instances.
    /// </summary>
    public class SampleDataRepository : ISampleDataRepository
    {
        /// <summary>
        /// This is the only state the class holds. It is set once in the constructor, and every
        /// lookup below filters by the organisationId passed to the builder, so one instance can
        /// serve any organisation. Each Where(...).FirstOrDefault() runs a fresh query at the
        /// moment the builder calls it, so a builder reflects the reference data present at that
        /// time, not at construction.
        /// </summary>
        private IPracticeDbContext _context;

        /// <summary>
        /// Every builder reads through this context, so the organisation's defaults must already be
        /// stored. That means the Active project status, a default currency, office, tax rule, cost
        /// centre, discipline, contact status and invoice term.
        /// </summary>
        public SampleDataRepository(IPracticeDbContext context)
        {
            // No check is made on the argument here. A null context surfaces only when a builder
            // runs its first query, not when the repository is created.
            this._context = context;
        }

        /// <summary>
        /// Returns a new Address on each call. The organisationId is accepted but not read.
        /// </summary>
        private Address GetSampleProjectSiteAddress(long organisationId)
        {
            // The project in GetSampleProject takes this address and sets AddressId to 0 beside
            // it. Each call gives a separate Address object, so two sample projects never share
            // one site address instance even though the text is the same.
            return new Address()
            {
                Address1 = Strings.SampleDataSiteAddress1,
                Address2 = Strings.SampleDataSiteAddress2,
                Town = Strings.SampleDataSiteTown,
                State = Strings.SampleDataSiteState,
                ZipCode = Strings.SampleDataSiteZipCode,
                Country = Strings.SampleDataSiteCountry
            };
        }

        /// <summary>
        /// Both staff members are new on every call. Anything that must refer to the same staff
        /// member has to use the list from one call.
        /// </summary>
        private List<Contact> GetSampleProjectStaff(long organisationId)
        {
            // Each entry runs its own Organisations query, so the two staff may hold separate
            // Organisation objects even though both match organisationId. If no organisation has
            // that id, both get null. No Id is set, so both keep whatever Id a new Contact starts
            // with until GetSampleTransmittal numbers them 1 and 2 on its own list.
            // GetSampleStages, GetSampleProject, GetSampleTransmittal and GetSampleInvoice each
            // call this method separately, so their staff are distinct objects with equal values.
            return new List<Contact>
            {
                new Contact
                {
                    // ContactTypeId 10 is used for every staff contact in this class, and 20 or 31
                    // for client contacts. Keep these in line with the values the contact lists
                    // filter on.
                    IsStaff = true,
                    ContactTypeId = 10,
                    UserName = "",
                    Name = Strings.SampleDataStaff1Name,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataStaff1Mobile,
                        Phone = Strings.SampleDataStaff1Phone,
                        Phone2 =  Strings.SampleDataStaff1Phone2
                    },
                    Email = Strings.SampleDataStaff1Email,
                    FirstName = Strings.SampleDataStaff1FirstName,
                    LastName = Strings.SampleDataStaff1LastName,
                    FormalTitle = Strings.SampleDataStaff1JobTitle,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault()
                },

                new Contact
                {
                    IsStaff = true,
                    ContactTypeId = 10,
                    UserName = "",
                    Name = Strings.SampleDataStaff2Name,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataStaff2Mobile,
                        Phone = Strings.SampleDataStaff2Phone,
                        Phone2 = Strings.SampleDataStaff2Phone2
                    },
                    Email = Strings.SampleDataStaff2Email,
                    FirstName = Strings.SampleDataStaff2FirstName,
                    LastName = Strings.SampleDataStaff2LastName,
                    FormalTitle = Strings.SampleDataStaff2JobTitle,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault()
                }
            };
        }

        /// <summary>
        /// Returns a single staff contact built like the first entry of GetSampleProjectStaff. It
        /// also has a salutation and two addresses, which that list does not have.
        /// </summary>
        public Contact GetSampleStaff(long organisationId)
        {
            // Salutation is found by lower-casing each stored salutation name and comparing it
            // with "mrs", so stored casing does not matter. When no salutation matches,
            // FirstOrDefault gives null and the contact is still returned. The two addresses
            // follow the same pairing as the client companies, 10 for street and 30 for postal,
            // and reuse the first client company's street and postal strings rather than separate
            // staff strings.
            var staff = new Contact
            {
                IsStaff = true,
                ContactTypeId = 10,
                UserName = "",
                Name = Strings.SampleDataStaff1Name,
                Phones = new Phones
                {
                    Mobile = Strings.SampleDataStaff1Mobile,
                    Phone = Strings.SampleDataStaff1Phone,
                    Phone2 = Strings.SampleDataStaff1Phone2
                },
                Email = Strings.SampleDataStaff1Email,
                FirstName = Strings.SampleDataStaff1FirstName,
                LastName = Strings.SampleDataStaff1LastName,
                FormalTitle = Strings.SampleDataStaff1JobTitle,
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                Salutation = _context.Salutations.Where(s => s.OrganisationId == organisationId && s.Name.ToLower() == "mrs").FirstOrDefault(),
                ContactAddress = new List<ContactAddress>
                {
                    new ContactAddress
                    {
                        // These Address objects are new on each call and are not shared with the
                        // first company in GetSampleContacts or GetSampleContact, even though
                        // their text is identical. Editing one therefore leaves the company's copy
                        // untouched.
                        Address = new Address()
                        {
                            Address1 = Strings.SampleDataCompany1StreetAddress1,
                            Address2 = Strings.SampleDataCompany1StreetAddress2,
                            Town = Strings.SampleDataCompany1StreetTown,
                            State = Strings.SampleDataCompany1StreetState,
                            ZipCode = Strings.SampleDataCompany1StreetZipCode,
                            Country = Strings.SampleDataCompany1StreetCountry
                        },
                        ContactAddressTypeId = 10
                    },

                    new ContactAddress
                    {
                        Address = new Address()
                        {
                            Address1 = Strings.SampleDataCompany1PostalAddress1,
                            Address2 = Strings.SampleDataCompany1PostalAddress2,
                            Town = Strings.SampleDataCompany1PostalTown,
                            State = Strings.SampleDataCompany1PostalState,
                            ZipCode = Strings.SampleDataCompany1PostalZipCode,
                            Country = Strings.SampleDataCompany1PostalCountry
                        },
                        ContactAddressTypeId = 30
                    }
                }
            };

            // Within this class the project, stages, invoices and transmittal take their staff
            // from GetSampleProjectStaff instead. So this contact, with its salutation and
            // addresses, is not the one that manages the sample stages or appears on invoice
            // transactions.
            return staff;
        }

        /// <summary>
        /// Phase ids are negative. GetSampleStages finds each stage's phase by these exact ids (-1,
        /// -2, -3), so renumbering one means changing both places.
        /// </summary>
        private List<Phase> GetSamplePhases(long organisationId)
        {
            // Read once and handed to all three phases, so they share a single Office instance, or
            // all hold null when the organisation has no default office. GetSampleStages reads the
            // default office again on its own, so stages and phases carry results of separate
            // queries.
            var defaultOffice = this.GetDefaultOffice(organisationId);

            // Phase names here are plain literals, not resource strings like the stage names.
            // Stage -1 uses phase -1. Stages -2, -3, -5 and -6 use phase -2, and stages -7 and -8
            // use phase -3. The list's order is not relied on, because stages find their phase by
            // Id.
            return new List<Phase>()
            {
                new Phase
                {
                    // Changing this id breaks the Phase lookups in GetSampleStages, which then
                    // leave Phase null.
                    Id=-1,
                    Name="Fee Proposal",
                    Office=defaultOffice
                },
                new Phase
                {
                    Id=-2,
                    Name="Design",
                    Office=defaultOffice
                },
                new Phase
                {
                    Id=-3,
                    Name="Administration",
                    Office = defaultOffice
                }
            };
        }

        /// <summary>
        /// Builds seven stages, all tied to the Active status and the organisation's default cost
        /// centre, discipline, tax rule and office. Stage ids are -1, -2, -3, -5, -6, -7 and -8.
        /// Later methods pick stages by name, not by id.
        /// </summary>
        private List<Stage> GetSampleStages(long organisationId)
        {
            // If the organisation has no status named Strings.Active, this is null. The first
            // SetStatus call then throws, so an Active status is a precondition.
            var projectStatus = _context.ProjectStatus.Where(s => s.OrganisationId == organisationId && s.Name == Strings.Active).FirstOrDefault();
            // One staff list is shared by all stages, so every stage's manager is the same Contact
            // instance.
            var sampleProjectStaff = this.GetSampleProjectStaff(organisationId);
            // Queried once for all seven stages. By contrast, CostCentre, Discipline and TaxRule
            // are queried again inside each stage's initializer, so those three references come
            // from seven separate lookups each, and any of them is null when the organisation has
            // no matching default row.
            var defaultOffice = this.GetDefaultOffice(organisationId);
            // Stages take their Phase objects from this one list, so stages in the same phase
            // share a Phase instance.
            var samplePhases = this.GetSamplePhases(organisationId);

            // Stages are appended in the order -1, -2, -3, -5, -6, -7, -8. That order carries
            // through to project.Stages, to the stage-manager links in GetSampleProject, to the
            // ProposalStages in GetSampleProposal, and to the order in which GetSampleInvoice adds
            // its invoice stages (Stage2, Stage3, Stage6).
            var stages = new List<Stage>();
            
            // The first stage carries no money figures. Only its status, manager and defaults are
            // populated.
            stages.Add(new Stage
            {                
                Id=-1,
                OrganisationId=organisationId,
                Name = Strings.SampleDataStage1Name,
                Phase = samplePhases.Where(p => p.Id == -1).FirstOrDefault(),
                PhaseId = -1,
                Note = Strings.SampleDataStage1Note,
                Color = Strings.SampleDataStage1Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // The first staff member manages every stage.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 30,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 0,
                AgreedFee = 0,
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 0,
                RevenueForecast = 0,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 0,
                InvoiceTotalIncTax = 0,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 0,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = 0,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = 0,
                TransactionWipAndInvoicedValue = 0,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = 0,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 0,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 0,
                ProfitBudgetInvoiced = 0,
                ProfitPercentBudget = 0,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 0,
                ProfitPercentBudgetInvoiced = 0,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 0,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 0,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 0,
                ProfitActualInvoiced = 0,
                ProfitPercentActual = 0,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 0,
                ProfitPercentActualInvoiced = 0,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 0,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = 0,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 0,
                ChargeWIP = 0,
                FeeLessMargin = 0,
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage1Tags,
                Office = defaultOffice
            });

            // Must run after the Add, because LastOrDefault picks the stage just added. It sets
            // the stage's status through SetStatus as well as through the Status property above.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Fee is 15000 / 2, which is integer division: 7500. NetResidual 6817.50 = 7500 -
            // 682.50 invoiced. TransactionInvoiceMarkupValue -630 = 682.50 invoiced - 1312.50
            // original.
            stages.Add(new Stage
            {
                Id = -2,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage2Name,
                Phase = samplePhases.Where(p => p.Id == -2).FirstOrDefault(),
                PhaseId = -2,
                Note = Strings.SampleDataStage2Note,
                Color = Strings.SampleDataStage2Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // Shares the first staff instance with every other stage.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 20,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 15000 / 2,
                AgreedFee = 15000 / 2,
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 15000 / 2,
                RevenueForecast = 15000 / 2,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 1340 * 10,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 150 * 10,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = 1312.50M,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = 682.50M,
                TransactionWipAndInvoicedValue = 682.50M,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = (decimal)-630,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 13400,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 13400,
                ProfitBudgetInvoiced = 13400,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 1,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 13400,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 13400,
                ProfitActualInvoiced = 13400,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 1,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = 6817.50M,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 1340 * 10,
                ChargeWIP = 0,
                FeeLessMargin = 15000 / 2,
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage2Tags,
                Office = defaultOffice
            });

            // Same ordering rule as above: call right after the Add so the new stage gets the
            // status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Fee is 15000 / 1.25 = 12000, exact in decimal. Original value 485 * 10 = 4850 and
            // invoiced 20 * 140 = 2800. That gives markup 2800 - 4850 = -2050 and NetResidual
            // 12000 - 2800 = 9200.
            stages.Add(new Stage
            {
                Id = -3,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage3Name,
                Phase = samplePhases.Where(p => p.Id == -2).FirstOrDefault(),
                PhaseId = -2,
                Note = Strings.SampleDataStage3Note,
                Color = Strings.SampleDataStage3Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // GetSampleProjectStaff always returns two contacts, so FirstOrDefault
                        // here never yields null and every stage gets a manager. This is the same
                        // Contact object that stages -1 and -2 use.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 50,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 15000 / Convert.ToDecimal(1.25),
                AgreedFee = 15000 / Convert.ToDecimal(1.25),
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 15000 / Convert.ToDecimal(1.25),
                RevenueForecast = 15000 / Convert.ToDecimal(1.25),
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 1340 * 10,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 150 * 40,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = (decimal)(485 * 10),
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = (decimal)(20 * 140),
                TransactionWipAndInvoicedValue = (decimal)(20 * 140),
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = (decimal)-2050,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 13400,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 13400,
                ProfitBudgetInvoiced = 13400,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 1,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 13400,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 13400,
                ProfitActualInvoiced = 13400,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 1,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = 9200,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 1340 * 10,
                ChargeWIP = 0,
                FeeLessMargin = 15000 / Convert.ToDecimal(1.25),
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage3Tags,
                Office = defaultOffice
            });

            // Call right after the Add so the new stage gets the status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Id -5 follows -3. The stages are found by name elsewhere, so the gap affects no
            // lookup here. Fee 8570. Original value 1662.50 is split into 490 WIP and 1172.50
            // invoiced. NetResidual is 8570 - 1662.50 = 6907.50.
            stages.Add(new Stage
            {
                Id = -5,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage4Name,
                Phase = samplePhases.Where(p => p.Id == -2).FirstOrDefault(),
                PhaseId = -2,
                Note = Strings.SampleDataStage4Note,
                Color = Strings.SampleDataStage4Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // GetSampleProject calls GetSampleProjectStaff on its own as well as
                        // calling this method, so the project manager and stage-manager links it
                        // builds point to a different staff instance from the one referenced here,
                        // even though both carry the first staff member's values.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 50,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 8570,
                AgreedFee = 8570,
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 8570,
                RevenueForecast = 8570,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 1340 * 10,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 150 * 26,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = 1662.50M,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = (decimal)490,
                TransactionInvoicedValue = 1172.50M,
                TransactionWipAndInvoicedValue = 1662.50M,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = (decimal)-490,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 13400,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 13400,
                ProfitBudgetInvoiced = 13400,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 1,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 13400,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 13400,
                ProfitActualInvoiced = 13400,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 1,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = 6907.50M,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 1340 * 10,
                ChargeWIP = 0,
                FeeLessMargin = 8570,
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage4Tags,
                Office = defaultOffice
            });

            // Call right after the Add so the new stage gets the status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Fee is 15000 - 320 * 5 = 13400. Invoiced 1125 against 1387.50 original gives markup
            // -262.50. NetResidual is 13400 - 1125 = 12275. RevenueForecast is left at 0, unlike
            // the earlier stages.
            stages.Add(new Stage
            {
                Id = -6,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage5Name,
                Phase = samplePhases.Where(p => p.Id == -2).FirstOrDefault(),
                PhaseId = -2,
                Note = Strings.SampleDataStage5Note,
                Color = Strings.SampleDataStage5Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // To change the manager of a single stage, replace this ProjectContact or
                        // its Contact. Editing fields on the shared Contact would change the
                        // manager shown on all seven stages at once.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 20,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 15000 - (320 * 5),
                AgreedFee = 15000 - (320 * 5),
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 15000 - (320 * 5),
                RevenueForecast = 0,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 1340 * 10,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 100 * 20,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = (decimal)1387.5,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = (decimal)1125,
                TransactionWipAndInvoicedValue = (decimal)1125,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = -262.50M,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 13400,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 13400,
                ProfitBudgetInvoiced = 13400,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 1,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 13400,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 13400,
                ProfitActualInvoiced = 13400,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 1,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = (decimal)12275,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 1340 * 10,
                ChargeWIP = 0,
                FeeLessMargin = 15000 - (320 * 5),
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage5Tags,
                Office = defaultOffice
            });

            // Call right after the Add so the new stage gets the status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Fee 13400 with nothing invoiced, so NetResidual stays the full 13400 and markup is
            // minus the whole 700 original value. GetSampleInvoice and GetSampleCredit look this
            // stage up by name.
            stages.Add(new Stage
            {
                Id = -7,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage6Name,
                Phase = samplePhases.Where(p => p.Id == -3).FirstOrDefault(),
                PhaseId = -3,
                Note = Strings.SampleDataStage6Note,
                Color = Strings.SampleDataStage6Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // GetSampleInvoice and GetSampleCredit match this stage by
                        // Strings.SampleDataStage6Name. Their invoice stages point at this same
                        // Stage object inside the project, so the manager, tax rule, discipline
                        // and cost centre set here are what the invoice stage copies.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 1,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 50,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 15000 - (320 * 5),
                AgreedFee = 15000 - (320 * 5),
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 15000 - (320 * 5),
                RevenueForecast = 0,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 1340 * 10,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 0,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = (decimal)700,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = 0,
                TransactionWipAndInvoicedValue = 0,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = (decimal)-700,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 13400,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 13400,
                ProfitBudgetInvoiced = 13400,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 1,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 13400,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 13400,
                ProfitActualInvoiced = 13400,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 1,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = (decimal)13400,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 1340 * 10,
                ChargeWIP = 0,
                FeeLessMargin = 0,
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage6Tags,
                Office = defaultOffice
            });

            // Call right after the Add so the new stage gets the status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // This stage has SuccessFactor 0 and every money figure at zero. Its FeeTypeId is 20,
            // so GetSampleProposal still gives it a budget of 100.
            stages.Add(new Stage
            {
                Id = -8,
                OrganisationId = organisationId,
                Name = Strings.SampleDataStage7Name,
                Phase = samplePhases.Where(p => p.Id == -3).FirstOrDefault(),
                PhaseId = -3,
                Note = Strings.SampleDataStage7Note,
                Color = Strings.SampleDataStage7Color,
                SubManagers = new List<ProjectContact>
                {
                    new ProjectContact
                    {
                        // Stage -8 is added last, so it is also the last entry in project.Stages,
                        // the last stage-manager link in GetSampleProject and the last
                        // ProposalStage in GetSampleProposal.
                        Contact = sampleProjectStaff.FirstOrDefault(),
                        IsActive = true,
                        IsStageManager = true
                    }
                },
                Status = projectStatus,
                SuccessFactor = 0,
                CostCentre = _context.CostCentres.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault(),
                Discipline = _context.Disciplines.Where(d => d.OrganisationId == organisationId && d.IsDefault == true).FirstOrDefault(),
                RateGroupId = 0,
                SpecificRatesOnly = false,
                FeeTypeId = 20,
                ContractAmount = 0,
                ContractPercent = 0,
                IsProjectContractAmount = false,
                Fee = 0,
                AgreedFee = 0,
                CapValue = 0,
                SpecificTasksOnly = false,
                Charge = 0,
                Total = 0,
                RevenueForecast = 0,
                ForecastDuration = 0,
                TaxRule = _context.TaxRules.Where(t => t.OrganisationId == organisationId && t.IsDefault == true).FirstOrDefault(),
                InvoiceTotalExTax = 0,
                InvoiceTotalIncTax = 0,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                LastInvoiceExTax = 0,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = 0,
                PercentComplete = 0,
                PercentToDate = 0,
                EstimatedProgress = 50,
                TransactionValue = 0,
                TransactionOriginalValue = 0,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 0,
                TransactionInvoicedValue = 0,
                TransactionWipAndInvoicedValue = 0,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = 0,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionBudgetWrittenOffCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                TransactionActualWrittenOffCost = 0,
                ProfitBudget = 0,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = 0,
                ProfitBudgetInvoiced = 0,
                ProfitPercentBudget = 0,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 0,
                ProfitPercentBudgetInvoiced = 0,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 0,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 0,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = 0,
                ProfitActualInvoiced = 0,
                ProfitPercentActual = 0,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 0,
                ProfitPercentActualInvoiced = 0,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 0,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                InvoiceWriteUpExTax = 0,
                InvoiceWriteUpIncTax = 0,
                TargetChargeTotal = 0,
                BudgetVariance = 0,
                BudgetPercentComplete = 0,
                NetResidual = 0,
                CapUsedPercent = 0,
                InvoiceWip = 0,
                InvoiceRatio = 0,
                InvoiceRatioPercent = 0,
                ChargeInvoiced = 0,
                ChargeWIP = 0,
                FeeLessMargin = 0,
                BudgetAtCost = 0,
                WrittenOffCost = 0,
                TotalCost = 0,
                Tags = Strings.SampleDataStage7Tags,
                Office = defaultOffice
            });

            // Call right after the Add so the new stage gets the status.
            stages.LastOrDefault().SetStatus(projectStatus.Id, ProjectStatusType.Active);

            // Every stage in the returned list has had SetStatus called with the Active status id.
            // If any SetStatus call throws, for example on a null status, the exception leaves
            // before this return, so callers get either all seven stages or none.
            return stages;
        }

        /// <summary>
        /// Builds a project with its own freshly built stages, staff and client contacts. The stage
        /// fees sum to 0 + 7500 + 12000 + 8570 + 13400 + 13400 + 0 = 54870. Adding the Residual of
        /// 962.50 gives the project Fee of 55832.50.
        /// </summary>
        public Project GetSampleProject(long organisationId)
        {
            // Read as activeStatus.Id further down, so a missing Active status throws here too.
            var activeStatus = _context.ProjectStatus.Where(s => s.OrganisationId == organisationId && s.Name == Strings.Active).FirstOrDefault();

            // The currency is read through .Id, so a default currency is required.
            var currency = _context.Currency.Where(c => c.OrganisationId == organisationId && c.IsDefault == true).FirstOrDefault();

            // Read separately from the office used inside GetSampleStages, so project.Office and
            // the stages' Office come from separate queries, though both match the same default
            // office.
            var defaultOffice = this.GetDefaultOffice(organisationId);

            // A separate staff list from the one GetSampleStages builds inside itself. The project
            // manager and the stage-manager links below use these instances, while each stage's
            // own SubManagers use the other list's first entry.
            List<Contact> sampleStaff = this.GetSampleProjectStaff(organisationId);

            // People with their parent companies attached. Their position in this list decides
            // IsPrimary and IsInvoice below, and the companies are reached only through each
            // person's ParentContact.
            var sampleContacts = this.GetSampleContacts(organisationId);

            // If the organisation has no Active status, this call throws inside GetSampleStages at
            // its first SetStatus, before activeStatus.Id is read below. The stages come back
            // fully built, with phases, offices and status already set.
            var stages = this.GetSampleStages(organisationId);

            // Filled in three groups: two staff links, seven stage-manager links and six
            // client-person links, 15 entries in all, in that order.
            var projectContacts = new List<ProjectContact>();

            // The first staff member becomes project manager by position. IndexOf uses the
            // instance, and the two staff are distinct objects, so only index 0 gets IsManager.
            sampleStaff.ForEach(s => projectContacts.Add(new ProjectContact
            {
                Contact = s,
                PersonnelContact = s,
                IsManager = sampleStaff.IndexOf(s) == 0,
                IsActive = true,
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault()
            }));

            // Adds one stage-manager link per stage. All of them use the same first staff member.
            stages.ForEach(s => projectContacts.Add(new ProjectContact
            {
                Contact = sampleStaff.FirstOrDefault(),
                PersonnelContact = sampleStaff.FirstOrDefault(),
                IsManager = false,
                IsStageManager = true,
                Stage = s,
                IsActive = true,
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault()
            }));

            // Contact is the client company (the parent), while PersonnelContact is the person.
            // PersonnelContactId takes the person's negative sample id. By list position, the
            // first person is the primary contact and the second the invoice contact.
            sampleContacts.ForEach(c => projectContacts.Add(new ProjectContact
            {
                Contact = c.ParentContact,
                PersonnelContact = c,
                PersonnelContactId = c.Id,
                IsManager = false,
                IsActive = true,
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                IsPrimary = sampleContacts.IndexOf(c) == 0,
                IsInvoice = sampleContacts.IndexOf(c) == 1 ? true : false
            }));

            // Invoiced ex tax is 1340 * 50 = 67000. Owing inc tax is 1340 * 55 = 73700, which
            // equals 1474 * 50, i.e. 67000 plus 10%. Transaction totals are the stage sums:
            // original 9912.50, which equals 4132.50 WIP plus 5780 invoiced.
            var project = new Project()
            {
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                IsOfficeProject = false,
                Number = "20160001",
                Prefix = "2016",
                NumberFormatted = "0001",
                Name = Strings.SampleDataProjectName,
                ReferenceName = Strings.SampleDataReferenceName,
                ClientRefNumber = Strings.SampleDataClientRefNumber,
                Scope = Strings.SampleDataProjectScope,
                StatusTypeId = 20,
                Status = activeStatus,
                StatusId = activeStatus.Id,
                ProjectTypeId = 0,
                Currency = currency,
                CurrencyId = currency.Id,
                StartDate = DateTime.UtcNow.Date,
                Address = this.GetSampleProjectSiteAddress(organisationId),
                AddressId = 0,
                InvoiceTotalExTax = 1340 * 50,
                InvoiceTotalIncTax = 1474 * 50,
                InvoiceWriteOffExTax = 0,
                InvoiceWriteOffIncTax = 0,
                CreditTotalExTax = 0,
                CreditTotalIncTax = 0,
                PaymentTotalIncTax = 0,
                OwingTotalIncTax = 1340 * 55,
                InvoicePaymentDays = 0,
                Fee = (decimal)55832.5,
                AgreedFee = (decimal)55832.5,
                Budget = 0,
                BudgetUsed = 0,
                PercentBudgetUsed = 0,
                BudgetRemaining = 0,
                PercentBudgetRemaining = 0,
                Residual = (decimal)962.5,
                TransactionValue = 0,
                TransactionOriginalValue = (decimal)9912.5,
                TransactionNonCommittedValue = 0,
                TransactionWipValue = 4132.50M,
                TransactionInvoicedValue = (decimal)5780,
                TransactionWipAndInvoicedValue = (decimal)9912.5,
                TransactionWrittenOffValue = 0,
                TransactionInvoiceMarkupValue = (decimal)-4132.50,
                TransactionBudgetCost = 0,
                TransactionBudgetNonCommittedCost = 0,
                TransactionBudgetWipCost = 0,
                TransactionBudgetInvoiceCost = 0,
                TransactionActualCost = 0,
                TransactionActualNonCommittedCost = 0,
                TransactionActualWipCost = 0,
                TransactionActualInvoiceCost = 0,
                ProfitBudget = 67000,
                ProfitBudgetNonCommitted = 0,
                ProfitBudgetEstimated = (decimal)67962.5,
                ProfitBudgetInvoiced = 67000,
                ProfitPercentBudget = 1,
                ProfitPercentBudgetNonCommitted = 0,
                ProfitPercentBudgetEstimated = 1,
                ProfitPercentBudgetInvoiced = 1,
                MarkupPercentBudget = 0,
                MarkupPercentBudgetNonCommitted = 0,
                MarkupPercentBudgetEstimated = 0,
                MarkupPercentBudgetInvoiced = 0,
                ProfitActual = 67000,
                ProfitActualNonCommitted = 0,
                ProfitActualEstimated = (decimal)67962.5,
                ProfitActualInvoiced = 67000,
                ProfitPercentActual = 1,
                ProfitPercentActualNonCommitted = 0,
                ProfitPercentActualEstimated = 1,
                ProfitPercentActualInvoiced = 1,
                MarkupPercentActual = 0,
                MarkupPercentActualNonCommitted = 0,
                MarkupPercentActualEstimated = 0,
                MarkupPercentActualInvoiced = 0,
                IsActive = true,
                ProjectContacts = projectContacts,
                Stages = stages,
                LastInvoiceExTax = 1340 * 10,
                LastInvoiceDate = DateTime.UtcNow.Date.AddDays(-7),
                Office = defaultOffice
            };

            // The project, its stages, contacts, address and every link between them are new
            // objects. Only reference rows such as the organisation, status, currency, office,
            // cost centre, discipline, tax rule and contact status come from the context.
            return project;
        }

        /// <summary>
        /// Builds five client companies and returns only the six people attached to them. The
        /// companies are reachable only through ParentContact. Callers rely on the order: index 0
        /// is primary, index 1 is the invoice contact, and contacts[0] and contacts[1] get the
        /// notes.
        /// </summary>
        private List<Contact> GetSampleContacts(long organisationId)
        {
            // The five companies are built first so the people below can point at them through
            // ParentContact by index. Only company 1 carries invoice figures: 13400 ex tax, 1340
            // tax and 14740 inc tax, all owing. These match the amounts of INV0000002 in
            // GetSampleInvoices. The companies set no Id, all five share CardId "0001", and each
            // has its own street (10) and postal (30) address.
            var baseContacts = new List<Contact>
            {
                new Contact
                {
                    // The organisation is queried again for every contact, so each Contact may
                    // hold its own result object.
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 20,
                    ABN = Strings.SampleDataCompany1ABN,
                    ACN = Strings.SampleDataCompany1ACN,
                    CardId = "0001",
                    ContactAddress = new List<ContactAddress>
                    {
                        new ContactAddress
                        {
                            // As for staff, 10 goes with the street address and 30 with the postal
                            // address.
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany1StreetAddress1,
                                Address2 = Strings.SampleDataCompany1StreetAddress2,
                                Town = Strings.SampleDataCompany1StreetTown,
                                State = Strings.SampleDataCompany1StreetState,
                                ZipCode = Strings.SampleDataCompany1StreetZipCode,
                                Country = Strings.SampleDataCompany1StreetCountry
                            },
                            ContactAddressTypeId = 10
                        },

                        new ContactAddress
                        {
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany1PostalAddress1,
                                Address2 = Strings.SampleDataCompany1PostalAddress2,
                                Town = Strings.SampleDataCompany1PostalTown,
                                State = Strings.SampleDataCompany1PostalState,
                                ZipCode = Strings.SampleDataCompany1PostalZipCode,
                                Country = Strings.SampleDataCompany1PostalCountry
                            },
                            ContactAddressTypeId = 30
                        }
                    },
                    Email = Strings.SampleDataCompany1Email,
                    EmailDomain = Strings.SampleDataCompany1EmailDomain,
                    InvoiceTotalExTax = 134 * 100,
                    InvoiceTotalIncTax = 1474 * 10,
                    InvoiceTotalTax = 134 * 10,
                    InvoiceOwingIncTax = 1474 * 10,
                    IsActive = true,
                    Name = Strings.SampleDataCompany1Name,
                    Phones = new Phones
                    {
                        Phone = Strings.SampleDataCompany1Phone
                    },
                    Website = Strings.SampleDataCompany1Website
                },

                new Contact
                {
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 20,
                    ABN = Strings.SampleDataCompany2ABN,
                    ACN = Strings.SampleDataCompany2ACN,
                    CardId = "0001",
                    ContactAddress = new List<ContactAddress>
                    {
                        new ContactAddress
                        {
                            // Same 10 street / 30 postal pairing for the second company.
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany2StreetAddress1,
                                Address2 = Strings.SampleDataCompany2StreetAddress2,
                                Town = Strings.SampleDataCompany2StreetTown,
                                State = Strings.SampleDataCompany2StreetState,
                                ZipCode = Strings.SampleDataCompany2StreetZipCode,
                                Country = Strings.SampleDataCompany2StreetCountry
                            },
                            ContactAddressTypeId = 10
                        },
                        new ContactAddress
                        {
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany2PostalAddress1,
                                Address2 = Strings.SampleDataCompany2PostalAddress2,
                                Town = Strings.SampleDataCompany2PostalTown,
                                State = Strings.SampleDataCompany2PostalState,
                                ZipCode = Strings.SampleDataCompany2PostalZipCode,
                                Country = Strings.SampleDataCompany2PostalCountry
                            },
                            ContactAddressTypeId = 30
                        }
                    },
                    Email = Strings.SampleDataCompany2Email,
                    EmailDomain = Strings.SampleDataCompany2EmailDomain,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true,
                    Name = Strings.SampleDataCompany2Name,
                    Phones = new Phones
                    {
                        Phone = Strings.SampleDataCompany2Phone
                    },
                    Website = Strings.SampleDataCompany2Website
                },

                new Contact
                {
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 20,
                    ABN = Strings.SampleDataCompany3ABN,
                    ACN = Strings.SampleDataCompany3ACN,
                    CardId = "0001",
                    ContactAddress = new List<ContactAddress>
                    {
                        new ContactAddress
                        {
                            // Same 10 street / 30 postal pairing for the third company.
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany3StreetAddress1,
                                Address2 = Strings.SampleDataCompany3StreetAddress2,
                                Town = Strings.SampleDataCompany3StreetTown,
                                State = Strings.SampleDataCompany3StreetState,
                                ZipCode = Strings.SampleDataCompany3StreetZipCode,
                                Country = Strings.SampleDataCompany3StreetCountry
                            },
                            ContactAddressTypeId = 10
                        },
                        new ContactAddress
                        {
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany3PostalAddress1,
                                Address2 = Strings.SampleDataCompany3PostalAddress2,
                                Town = Strings.SampleDataCompany3PostalTown,
                                State = Strings.SampleDataCompany3PostalState,
                                ZipCode = Strings.SampleDataCompany3PostalZipCode,
                                Country = Strings.SampleDataCompany3PostalCountry
                            },
                            ContactAddressTypeId = 30
                        }
                    },
                    Email = Strings.SampleDataCompany3Email,
                    EmailDomain = Strings.SampleDataCompany3EmailDomain,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true,
                    Name = Strings.SampleDataCompany3Name,
                    Phones = new Phones
                    {
                        Phone = Strings.SampleDataCompany3Phone
                    },
                    Website = Strings.SampleDataCompany3Website
                },

                new Contact
                {
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 20,
                    ABN = Strings.SampleDataCompany4ABN,
                    ACN = Strings.SampleDataCompany4ACN,
                    CardId = "0001",
                    ContactAddress = new List<ContactAddress>
                    {
                        new ContactAddress
                        {
                            // Same 10 street / 30 postal pairing for the fourth company.
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany4StreetAddress1,
                                Address2 = Strings.SampleDataCompany4StreetAddress2,
                                Town = Strings.SampleDataCompany4StreetTown,
                                State = Strings.SampleDataCompany4StreetState,
                                ZipCode = Strings.SampleDataCompany4StreetZipCode,
                                Country = Strings.SampleDataCompany4StreetCountry
                            },
                            ContactAddressTypeId = 10
                        },
                        new ContactAddress
                        {
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany4PostalAddress1,
                                Address2 = Strings.SampleDataCompany4PostalAddress2,
                                Town = Strings.SampleDataCompany4PostalTown,
                                State = Strings.SampleDataCompany4PostalState,
                                ZipCode = Strings.SampleDataCompany4PostalZipCode,
                                Country = Strings.SampleDataCompany4PostalCountry
                            },
                            ContactAddressTypeId = 30
                        }
                    },
                    Email = Strings.SampleDataCompany4Email,
                    EmailDomain = Strings.SampleDataCompany4EmailDomain,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true,
                    Name = Strings.SampleDataCompany4Name,
                    Phones = new Phones
                    {
                        Phone = Strings.SampleDataCompany4Phone
                    },
                    Website = Strings.SampleDataCompany4Website
                },

                new Contact
                {
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 20,
                    ABN = Strings.SampleDataCompany5ABN,
                    ACN = Strings.SampleDataCompany5ACN,
                    CardId = "0001",
                    ContactAddress = new List<ContactAddress>
                    {
                        new ContactAddress
                        {
                            // Same 10 street / 30 postal pairing for the fifth company.
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany5StreetAddress1,
                                Address2 = Strings.SampleDataCompany5StreetAddress2,
                                Town = Strings.SampleDataCompany5StreetTown,
                                State = Strings.SampleDataCompany5StreetState,
                                ZipCode = Strings.SampleDataCompany5StreetZipCode,
                                Country = Strings.SampleDataCompany5StreetCountry
                            },
                            ContactAddressTypeId = 10
                        },
                        new ContactAddress
                        {
                            Address = new Address()
                            {
                                Address1 = Strings.SampleDataCompany5PostalAddress1,
                                Address2 = Strings.SampleDataCompany5PostalAddress2,
                                Town = Strings.SampleDataCompany5PostalTown,
                                State = Strings.SampleDataCompany5PostalState,
                                ZipCode = Strings.SampleDataCompany5PostalZipCode,
                                Country = Strings.SampleDataCompany5PostalCountry
                            },
                            ContactAddressTypeId = 30
                        }
                    },
                    Email = Strings.SampleDataCompany5Email,
                    EmailDomain = Strings.SampleDataCompany5EmailDomain,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true,
                    Name = Strings.SampleDataCompany5Name,
                    Phones = new Phones
                    {
                        Phone = Strings.SampleDataCompany5Phone
                    },
                    Website = Strings.SampleDataCompany5Website
                }
            };

            // People take negative ids -1 to -6. The first two belong to the first company, and
            // each later person belongs to the next company in order. Changing the order of
            // baseContacts changes these parents.
            List<Contact> people = new List<Contact>
            {
                new Contact
                {
                    // This id becomes PersonnelContactId on the project contact and ContactId on
                    // the first note.
                    Id = -1,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[0],
                    Name = Strings.SampleDataContact1Name,
                    FirstName = Strings.SampleDataContact1FirstName,
                    LastName = Strings.SampleDataContact1LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact1Mobile,
                        Phone = Strings.SampleDataContact1Phone
                    },
                    Email = Strings.SampleDataContact1Email,
                    Position = Strings.SampleDataContact1Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                },
                new Contact
                {
                    Id = -2,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[0],
                    Name = Strings.SampleDataContact2Name,
                    FirstName = Strings.SampleDataContact2FirstName,
                    LastName = Strings.SampleDataContact2LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact2Mobile,
                        Phone = Strings.SampleDataContact2Phone
                    },
                    Email = Strings.SampleDataContact2Email,
                    Position = Strings.SampleDataContact2Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                },
                new Contact
                {
                    Id = -3,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[1],
                    Name = Strings.SampleDataContact3Name,
                    FirstName = Strings.SampleDataContact3FirstName,
                    LastName = Strings.SampleDataContact3LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact3Mobile,
                        Phone = Strings.SampleDataContact3Phone
                    },
                    Email = Strings.SampleDataContact3Email,
                    Position = Strings.SampleDataContact3Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                },
                new Contact
                {
                    Id = -4,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[2],
                    Name = Strings.SampleDataContact4Name,
                    FirstName = Strings.SampleDataContact4FirstName,
                    LastName = Strings.SampleDataContact4LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact4Mobile,
                        Phone = Strings.SampleDataContact4Phone
                    },
                    Email = Strings.SampleDataContact4Email,
                    Position = Strings.SampleDataContact4Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                },
                new Contact
                {
                    Id = -5,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[3],
                    Name = Strings.SampleDataContact5Name,
                    FirstName = Strings.SampleDataContact5FirstName,
                    LastName = Strings.SampleDataContact5LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact5Mobile,
                        Phone = Strings.SampleDataContact5Phone
                    },
                    Email = Strings.SampleDataContact5Email,
                    Position = Strings.SampleDataContact5Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                },
                new Contact
                {
                    Id = -6,
                    Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                    IsStaff = false,
                    ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                    ContactTypeId = 31,
                    ParentContact = baseContacts[4],
                    Name = Strings.SampleDataContact6Name,
                    FirstName = Strings.SampleDataContact6FirstName,
                    LastName = Strings.SampleDataContact6LastName,
                    Phones = new Phones
                    {
                        Mobile = Strings.SampleDataContact6Mobile,
                        Phone = Strings.SampleDataContact6Phone,
                    },
                    Email = Strings.SampleDataContact6Email,
                    Position = Strings.SampleDataContact6Position,
                    InvoicePaymentDays = 0,
                    InvoiceTotalExTax = 0,
                    InvoiceTotalIncTax = 0,
                    InvoiceTotalTax = 0,
                    InvoicePaymentsIncTax = 0,
                    InvoiceOwingIncTax = 0,
                    IsActive = true
                }
            };

            // Callers look people up by Name. If two sample names were equal, FirstOrDefault would
            // return the earlier one.
            return people;
        }

        /// <summary>
        /// Finds the first person by name. A missing name throws on .ParentContact. The two
        /// GetSampleContacts calls build separate graphs, so ToContact is not the same instance as
        /// DearContact.ParentContact.
        /// </summary>
        public Proposal GetSampleProposal(long organisationId)
        {
            // ToContact and Address come from this company. Address reads AddressPostal, which is
            // expected to resolve to the type 30 entry.
            var contact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault().ParentContact;
            // A second GetSampleContacts call builds a completely new graph. So this person is not
            // the same instance as the one whose ParentContact supplied ToContact above, although
            // their values are equal.
            var dearContact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault();
            // GetSampleProject builds its own contacts and staff again, so the project's primary
            // contact and DearContact are separate instances with equal values.
            var project = this.GetSampleProject(organisationId);

            // One ProposalStage per project stage, seven in all, in the same order as
            // project.Stages.
            var proposalStages = new List<ProposalStage>();

            // Every stage is selected. Only stages with FeeTypeId 20 get a budget of 100 included,
            // which here means the stages with ids -2, -6 and -8.
            project.Stages.ToList().ForEach(s => proposalStages.Add(new ProposalStage
            {
                Stage = s,
                OrganisationId = organisationId,
                IsSelected = true,
                BudgetAmount = s.FeeTypeId == 20 ? 100 : 0,
                IncludeBudget = s.FeeTypeId == 20 ? true : false
            }));

            // AttentionContact and DearContact hold the same person object. ToContact is a company
            // from the other GetSampleContacts call, and Address is that company's postal address.
            var proposal = new Proposal
            {
                AttentionContact = dearContact,
                DearContact = dearContact,
                ToContact = contact,
                Project = project,
                ProposalStages = proposalStages,
                Address = contact.AddressPostal
            };

            // Nothing here is stored. The proposal, its project, its stages and its contacts are
            // all new objects for this call.
            return proposal;
        }

        /// <summary>
        /// Returns four stand-alone invoices for one project, sorted by Date. With dates of -7,
        /// -14, -13 and -10 days, the order is INV0000003, INV0000004, INV0000005, INV0000002.
        /// </summary>
        public List<Invoice> GetSampleInvoices(long organisationId)
        {
            // Invoices are appended in number order and sorted by date only at the return.
            var invoices = new List<Invoice>();

            // The company of the first sample person. It serves as each invoice's Contact, and its
            // AddressPostal becomes each invoice's Address.
            var contact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault().ParentContact;
            // Taken from a second GetSampleContacts call, so Attention is not the same instance as
            // any child of contact, though its values match the first person.
            var attentionContact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault();
            // All four invoices reference this one project, so they share its Currency and
            // CurrencyId. A missing default currency would already have thrown inside
            // GetSampleProject.
            var project = this.GetSampleProject(organisationId);

            // One empty stage list is shared by all four invoices, so adding to it through one
            // invoice changes them all.
            var invoiceStages = new List<InvoiceStage>();

            // 13400 ex tax plus 1340 tax (10%) gives 14740 inc tax, all of it owing.
            var invoice = new Invoice
            {
                InvoiceNumber = "INV0000002",
                InvoiceType = "I",
                Status = "OWING",
                Address = contact.AddressPostal,
                Date = DateTime.UtcNow.Date.AddDays(-7),
                From = DateTime.UtcNow.Date.AddDays(-21),
                To = DateTime.UtcNow.Date.AddDays(-14),
                DueDate = DateTime.UtcNow.Date.AddDays(30),
                InvoiceTerm = this._context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                AmountExTax = 1340 * 10,
                AmountIncTax = 1474 * 10,
                AmountTax = 134 * 10,
                CreditsExTax = 0,
                CreditsIncTax = 0,
                CreditsTax = 0,
                TotalExTax = 1340 * 10,
                TotalIncTax = 1474 * 10,
                TotalTax = 134 * 10,
                PaymentsIncTax = 0,
                OwingIncTax = 1474 * 10,
                Text = string.Format(Strings.SampleDataInvoiceText, DateTime.UtcNow.Date.AddDays(-21).ToShortDateString(), DateTime.UtcNow.Date.AddDays(-14).ToShortDateString()),
                Contact = contact,
                Attention = attentionContact,
                Project = project,
                InvoiceStages = invoiceStages,
                Currency = project.Currency,
                CurrencyId = project.CurrencyId
            };

            // INV0000002 is added first, but its date is only seven days back, so after sorting it
            // comes last.
            invoices.Add(invoice);

            // 1000 + 100 tax = 1100, fully paid, so nothing is owing.
            invoices.Add(new Invoice
            {
                InvoiceNumber = "INV0000003",
                InvoiceType = "I",
                Status = "PAID",
                Address = contact.AddressPostal,
                Date = DateTime.UtcNow.Date.AddDays(-14),
                From = DateTime.UtcNow.Date.AddDays(-28),
                To = DateTime.UtcNow.Date.AddDays(-21),
                DueDate = DateTime.UtcNow.Date.AddDays(23),
                InvoiceTerm = this._context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                AmountExTax = 1000,
                AmountIncTax = 1100,
                AmountTax = 100,
                CreditsExTax = 0,
                CreditsIncTax = 0,
                CreditsTax = 0,
                TotalExTax = 1000,
                TotalIncTax = 1100,
                TotalTax = 100,
                PaymentsIncTax = 1100,
                OwingIncTax = 0,
                Text = string.Format(Strings.SampleDataInvoiceText, DateTime.UtcNow.Date.AddDays(-28).ToShortDateString(), DateTime.UtcNow.Date.AddDays(-21).ToShortDateString()),
                Contact = contact,
                Attention = attentionContact,
                Project = project,
                InvoiceStages = invoiceStages,
                Currency = project.Currency,
                CurrencyId = project.CurrencyId
            });

            // 50000 + 5000 tax = 55000. Total ex tax 60000 = 50000 amount + 10000 credits.
            invoices.Add(new Invoice
            {
                InvoiceNumber = "INV0000004",
                InvoiceType = "I",
                Status = "PAID",
                Address = contact.AddressPostal,
                Date = DateTime.UtcNow.Date.AddDays(-13),
                From = DateTime.UtcNow.Date.AddDays(-21),
                To = DateTime.UtcNow.Date.AddDays(-14),
                DueDate = DateTime.UtcNow.Date.AddDays(30),
                InvoiceTerm = this._context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                AmountExTax = 500 * 100,
                AmountIncTax = 550 * 100,
                AmountTax = 50 * 100,
                CreditsExTax = 100 * 100,
                CreditsIncTax = 110 * 100,
                CreditsTax = 10 * 100,
                TotalExTax = 600 * 100,
                TotalIncTax = 660 * 100,
                TotalTax = 60 * 100,
                PaymentsIncTax = 550 * 100,
                OwingIncTax = 0,
                Text = string.Format(Strings.SampleDataInvoiceText, DateTime.UtcNow.Date.AddDays(-21).ToShortDateString(), DateTime.UtcNow.Date.AddDays(-14).ToShortDateString()),
                Contact = contact,
                Attention = attentionContact,
                Project = project,
                InvoiceStages = invoiceStages,
                Currency = project.Currency,
                CurrencyId = project.CurrencyId
            });

            // The totals add credits on top of the amount: 14740 + 1000 + 500 = 16240 ex tax.
            // Owing subtracts the 600 payment from the inc-tax amount: 16214 + 1100 - 600 = 16714.
            invoices.Add(new Invoice
            {
                InvoiceNumber = "INV0000005",
                InvoiceType = "I",
                Status = "OWING",
                Address = contact.AddressPostal,
                Date = DateTime.UtcNow.Date.AddDays(-10),
                From = DateTime.UtcNow.Date.AddDays(-21),
                To = DateTime.UtcNow.Date.AddDays(-14),
                DueDate = DateTime.UtcNow.Date.AddDays(30),
                InvoiceTerm = this._context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                AmountExTax = 14740 + 1000,
                AmountIncTax = 16214 + 1100,
                AmountTax = 1474 + 100,
                CreditsExTax = 500,
                CreditsIncTax = 550,
                CreditsTax = 50,
                TotalExTax = 14740 + 1000 + 500,
                TotalIncTax = 16214 + 1100 + 550,
                TotalTax = 1474 + 100 + 50,
                PaymentsIncTax = 600,
                OwingIncTax = 16214 + 1100 - 600,
                Text = string.Format(Strings.SampleDataInvoiceText, DateTime.UtcNow.Date.AddDays(-21).ToShortDateString(), DateTime.UtcNow.Date.AddDays(-14).ToShortDateString()),
                Contact = contact,
                Attention = attentionContact,
                Project = project,
                InvoiceStages = invoiceStages,
                Currency = project.Currency,
                CurrencyId = project.CurrencyId
            });

            // Sorting makes list position follow invoice date, not the order of creation.
            return invoices.OrderBy(i => i.Date).ToList();
        }

        /// <summary>
        /// Builds a transmittal for the sample project. Its recipients are the two staff members,
        /// and it carries one PDF document.
        /// </summary>
        public Transmittal GetSampleTransmittal(long organisationId)
        {
            // Staff are built here instead of being taken from sampleProject, so the transmittal's
            // recipients are not the project's own staff instances. The loop below changes their
            // Id, which affects only this list.
            var sampleStaff = this.GetSampleProjectStaff(organisationId);
            var projectContacts = new List<ProjectContact>();
            // One FeedContact per staff member, two in all. Each wraps a ProjectContact that
            // exists only inside it.
            var feedContacts = new List<FeedContact>();
            // Built after the staff above. Its own staff, contacts and stages are independent of
            // the transmittal's recipients.
            var sampleProject = this.GetSampleProject(organisationId);

            // Local ids are assigned in order, so the first staff member gets 1 and the second
            // gets 2. They are set before ContactId and PersonnelContactId copy them below.
            int idCounter = 1;

            // Looked up once and shared by every ProjectContact and the transmittal, unlike the
            // per-object organisation queries in the other builders. If it is null, the
            // ProjectContacts get null, and reading sampleOrg.Id further down throws.
            var sampleOrg = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();

            // The ProjectContact is reachable only through its FeedContact. It is not added to
            // projectContacts.
            sampleStaff.ForEach(s => {
                // Must run before the initializer below reads s.Id.
                s.Id = idCounter++;
                // IsManager is true only for the first staff member, found by position in
                // sampleStaff. No Id is set on the ProjectContact, so ProjectContactId below
                // copies whatever Id a new ProjectContact starts with.
                var projectContact = new ProjectContact
                {
                    Contact = s,
                    ContactId = s.Id,
                    PersonnelContact = s,
                    PersonnelContactId = s.Id,
                    IsManager = sampleStaff.IndexOf(s) == 0,
                    IsActive = true,
                    Organisation = sampleOrg
                };

                // ProjectId is copied from a project that was built in memory, so it holds
                // whatever the Project type defaults it to.
                feedContacts.Add(new FeedContact
                {
                    ProjectId = sampleProject.Id,
                    Project = sampleProject,
                    ProjectContactId = projectContact.Id,
                    ProjectContact = projectContact
                });
            });

            // A single document entry. The FeedDocument holds both the Document with its version
            // list and the version being sent.
            var feedDocuments = new List<FeedDocument>();

            // CheckInDate uses DateTime.UtcNow with its time of day, not .Date like the
            // transmittal's own dates. The two version objects read the clock separately, so their
            // CheckInDate values can differ by a tick.
            feedDocuments.Add(new FeedDocument
            {
                Document = new Document
                {
                    Name = "Site A design",
                    Extension = "Doc",
                    DocumentVersions = new List<DocumentVersion>
                    {
                        new DocumentVersion
                        {
                            // The version inside the document and the feed's DocumentVersion are
                            // separate objects with equal values.
                            Version = 1,
                            CheckInDate = DateTime.UtcNow.AddDays(-7),
                            Revision = "A",
                            Name = "Site A design",
                            Extension = ".pdf",
                        }
                    }
                },
                DocumentVersion = new DocumentVersion
                {
                    Version = 1,
                    CheckInDate = DateTime.UtcNow.AddDays(-7),
                    Revision = "A",
                    Name = "Site A design",
                    Extension = ".pdf",
                }
            });

            // Joins the recipients and the document. The transmittal reaches both only through
            // this item.
            var feedItem = new FeedItem
            {
                Subject = "Changed site design",
                Message = "Here is the document containing the proposed changes to design.",
                FeedContacts = feedContacts,
                Documents = feedDocuments
            };

            // Contact is a fresh copy of the first client company from GetSampleContact, not the
            // company behind the project's contacts. sampleOrg.Id is read, so the organisation
            // must exist.
            var transmittal = new Transmittal
            {
                Organisation = sampleOrg,
                OrganisationId = sampleOrg.Id,
                Project = sampleProject,
                Contact = this.GetSampleContact(organisationId),
                Date = DateTime.UtcNow.Date.AddDays(-7),
                SentDate = DateTime.UtcNow.Date.AddDays(-7),
                Number = 1,
                DisplayNumber = "TX0001",
                ExternalName = "Transmittal",
                Description = "Sample transmittal",
                FeedItem = feedItem,
                TransmittalReason = new TransmittalReason
                {
                    Code = "Code 1",
                    Description = "Transmittal sample description"
                },
                DeliveryMethods = new List<TransmittalDeliveryMethod>
                {
                    new TransmittalDeliveryMethod{ Method = "Synergy" },
                    new TransmittalDeliveryMethod{ Method = "Courier" }
                },
                IsActive = true
            };

            // The transmittal's Contact is the client company from GetSampleContact, while its
            // recipients are staff. Contact and the FeedContacts therefore refer to different
            // parties.
            return transmittal;
        }

        /// <summary>
        /// Builds one owing invoice with detailed lines for three stages, picked by name. Ex tax
        /// 3092.80 + 800 + 962.37 = 4855.17. Tax 309.28 + 80 + 96.24 = 485.52. Inc tax 5340.69.
        /// </summary>
        public Invoice GetSampleInvoice(long organisationId)
        {
            // The client company behind the first sample person. It becomes the invoice Contact,
            // and its AddressPostal becomes the invoice Address. A missing sample name throws here
            // on .ParentContact.
            var contact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault().ParentContact;
            // The person from a separate GetSampleContacts call, as in GetSampleInvoices. Equal in
            // values to contact's first child, but not the same object.
            var attentionContact = this.GetSampleContacts(organisationId).Where(c => c.Name == Strings.SampleDataContact1Name).FirstOrDefault();
            // The stages iterated below belong to this project, so each InvoiceStage and
            // Transaction points at the project's own Stage objects, and edits through them show
            // in project.Stages.
            var project = this.GetSampleProject(organisationId);
            // Rates and expense types stay as queries. Each Where(...).FirstOrDefault() below runs
            // again, and the results are not guaranteed to be the same instances.
            var rates = _context.Rates.Where(r => r.OrganisationId == organisationId);
            // A third staff list, separate from the project's and the stages'. Each transaction's
            // Staff is its first entry.
            var sampleStaff = this.GetSampleProjectStaff(organisationId);
            // Filtered by organisation only. Every expense, mileage and printing line takes the
            // first row, and gets null without error when the organisation has no expense types.
            var expenseTypes = _context.ExpenseTypes.Where(e => e.OrganisationId == organisationId);

            // Filled while iterating the project's stages in order. Stages whose names match none
            // of the three blocks are passed over without error.
            var invoiceStages = new List<InvoiceStage>();

            // Only the stages named Stage2, Stage3 and Stage6 get invoice lines. Renaming a sample
            // stage string drops it from the invoice.
            project.Stages.ToList().ForEach(s =>
            {
                // Lines 924 + 402 + 361.80 + 525 + 880 = 3092.80 ex tax, i.e. 8.25 x 112, 6 x 67,
                // 5.4 x 67 and the two expenses. Tax at 10% is 309.28.
                if (s.Name == Strings.SampleDataStage2Name)
                {
                    // AgreedFee is set equal to this invoice amount, 3092.80, not to the stage's
                    // 7500 fee.
                    var invoiceStage = new InvoiceStage
                    {
                        OrganisationId = organisationId,
                        Stage = s,
                        StageId = s.Id,
                        IsSelected = true,
                        FeeTypeId = s.FeeTypeId,
                        Name = s.Name,
                        Residual = 7500,
                        AdjustmentPercent = 0,
                        AdjustmentAmount = 0,
                        AmountExTax = (decimal)3092.80,
                        AmountIncTax = (decimal)3402.08,
                        AmountTax = (decimal)309.28,
                        CreditsExTax = 0,
                        CreditsIncTax = 0,
                        CreditsTax = 0,
                        TotalExTax = (decimal)3092.80,
                        TotalIncTax = (decimal)3402.08,
                        TotalTax = (decimal)309.28,
                        TaxRule = s.TaxRule,
                        Discipline = s.Discipline,
                        CostCentre = s.CostCentre,
                        AmountAdjustment = 0,
                        AgreedFee = (decimal)3092.80,
                        Percent = 0,
                        Cap = 0,
                        Budget = 0,
                        PreviouslyInvoiced = 0,
                        InvoicedThisMonth = 0,
                        ForecastThisMonth = 0,
                        AutoInvoicedPercent = false,
                        InvoicedPercent = 0,
                        AmountInvoicedPercent = 0,
                        AmountTransactionBalance = 0
                    };

                    // Unlike the Stage6 block, these lines read .Id on the Quantity and Expense
                    // rates without a null check. Both rate types must exist for the organisation.
                    invoiceStage.Transactions = new List<Transaction>
                    {
                        new Transaction
                        {
                            // TransactionTypeId 100 goes with the Quantity rate and 200 with the
                            // Expense rate, as in the other blocks.
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            Units = 8.25M,
                            InvoiceUnits = 8.25M,
                            DraftInvoiceUnits = 8.25M,
                            InvoiceOriginalValue = 924,
                            Note = "Floors and doors",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 112,
                            Value = 112,
                            ValueTotal = 924,
                            InvoiceRateValue = 112,
                            DraftInvoiceRateValue = 112,
                            InvoiceValue = 112,
                            InvoiceValueTotal = 924,
                            InvoiceTotalExTax = 924,
                            DraftInvoiceTotalExTax = 924,
                            InvoiceOriginalValueTotal = 924,
                            Task = new Task { Name = "Documentation" }
                        },
                        new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            Units = 6,
                            InvoiceUnits = 6,
                            DraftInvoiceUnits = 6,
                            InvoiceOriginalValue = 402,
                            Note = "CAD drawings",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 67,
                            Value = 67,
                            ValueTotal = 402,
                            InvoiceRateValue = 67,
                            DraftInvoiceRateValue = 67,
                            InvoiceValue = 67,
                            InvoiceValueTotal = 402,
                            InvoiceTotalExTax = 402,
                            InvoiceOriginalValueTotal = 402,
                            DraftInvoiceTotalExTax = 402,
                            Task = new Task { Name = "Calculations" }
                        },
                        new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            Units = 5.4M,
                            InvoiceUnits = 5.4M,
                            DraftInvoiceUnits = 5.4M,
                            InvoiceOriginalValue = 361.8M,
                            Note = "CAD drawings",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 67,
                            Value = 67,
                            ValueTotal = 361.8M,
                            InvoiceRateValue = 67,
                            DraftInvoiceRateValue = 67,
                            InvoiceValue = 67,
                            InvoiceValueTotal = 361.8M,
                            InvoiceTotalExTax = 361.8M,
                            InvoiceOriginalValueTotal = 361.8M,
                            DraftInvoiceTotalExTax = 361.8M,
                            Task = new Task { Name = "CAD Plan / Preparation" }
                        },
                        new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 200,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 1,
                            InvoiceUnits = 1,
                            DraftInvoiceUnits = 1,
                            InvoiceOriginalValue = 525,
                            Note = "Accomodation",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 525,
                            Value = 525,
                            ValueTotal = 525,
                            InvoiceRateValue = 525,
                            DraftInvoiceRateValue = 525,
                            InvoiceValue = 525,
                            InvoiceValueTotal = 525,
                            InvoiceTotalExTax = 525,
                            InvoiceOriginalValueTotal = 525,
                            DraftInvoiceTotalExTax = 525,
                            Task = new Task { Name = "Plan Survey" }
                        },
                        new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 200,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault(),
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 1,
                            InvoiceUnits = 1,
                            DraftInvoiceUnits = 1,
                            InvoiceOriginalValue = 880,
                            Note = "Accomodation",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 880,
                            Value = 880,
                            ValueTotal = 880,
                            InvoiceRateValue = 880,
                            DraftInvoiceRateValue = 880,
                            InvoiceValue = 880,
                            InvoiceValueTotal = 880,
                            InvoiceTotalExTax = 880,
                            InvoiceOriginalValueTotal = 880,
                            DraftInvoiceTotalExTax = 880,
                            Task = new Task { Name = "Drill Site" }
                        }
                    };
                    // Added only after Transactions is set, so the stage goes in complete.
                    invoiceStages.Add(invoiceStage);
                }

                // A single line of 8 x 100 = 800, which is 20% of the 4000 AgreedFee set here. Tax
                // 80, 880 inc tax. This line also reads the Quantity rate without a null check.
                if (s.Name == Strings.SampleDataStage3Name)
                {
                    // Residual 7500 is the same literal used in all three invoice stages.
                    var invoiceStage = new InvoiceStage
                    {
                        OrganisationId = organisationId,
                        Stage = s,
                        StageId = s.Id,
                        IsSelected = true,
                        FeeTypeId = s.FeeTypeId,
                        Name = s.Name,
                        Residual = 7500,
                        AdjustmentPercent = 0,
                        AdjustmentAmount = 0,
                        AmountExTax = 800,
                        AmountIncTax = 880,
                        AmountTax = 80,
                        CreditsExTax = 0,
                        CreditsIncTax = 0,
                        CreditsTax = 0,
                        TotalExTax = 800,
                        TotalIncTax = 880,
                        TotalTax = 80,
                        TaxRule = s.TaxRule,
                        Discipline = s.Discipline,
                        CostCentre = s.CostCentre,
                        AmountAdjustment = 0,
                        AgreedFee = 4000,
                        Percent = 20,
                        Cap = 0,
                        Budget = 0,
                        PreviouslyInvoiced = 0,
                        InvoicedThisMonth = 0,
                        ForecastThisMonth = 0,
                        AutoInvoicedPercent = false,
                        InvoicedPercent = 0,
                        AmountInvoicedPercent = 0,
                        AmountTransactionBalance = 0
                    };

                    // A single Quantity line for 8 units at 100.
                    invoiceStage.Transactions = new List<Transaction>
                    {
                        new Transaction
                        {
                            // The same first staff instance appears on every transaction.
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            InvoiceRateId = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault().Id,
                            Rate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault(),
                            Units = 8,
                            InvoiceUnits = 8,
                            DraftInvoiceUnits = 8,
                            InvoiceOriginalValue = 8 * 100,
                            Note = "Updating the designs",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 100,
                            Value = 100,
                            ValueTotal = 8 * 100,
                            InvoiceRateValue = 100,
                            DraftInvoiceRateValue = 100,
                            InvoiceValue = 100,
                            InvoiceValueTotal = 8 * 100,
                            InvoiceTotalExTax = 8 * 100,
                            InvoiceOriginalValueTotal = 8 * 100,
                            DraftInvoiceTotalExTax = 8 * 100,
                            Task = new Task { Name = "Project management" }
                        }
                    };
                    // Added only after Transactions is set.
                    invoiceStages.Add(invoiceStage);
                }

                // Lines 300 + 300 + 36.85 + 40.02 + 88.50 + 47 + 150 = 962.37 ex tax, with 96.24
                // tax. Each line is added only when its rate type exists, so a missing rate lowers
                // the line count but not these stored totals.
                if (s.Name == Strings.SampleDataStage6Name)
                {
                    // AgreedFee here is 537.63 with Percent 100, unlike the Stage2 and Stage3
                    // blocks.
                    var invoiceStage = new InvoiceStage
                    {
                        OrganisationId = organisationId,
                        Stage = s,
                        StageId = s.Id,
                        IsSelected = true,
                        FeeTypeId = s.FeeTypeId,
                        Name = s.Name,
                        Residual = 7500,
                        AdjustmentPercent = 0,
                        AdjustmentAmount = 0,
                        AmountExTax = (decimal)962.37,
                        AmountIncTax = (decimal)1058.61,
                        AmountTax = (decimal)96.24,
                        CreditsExTax = 0,
                        CreditsIncTax = 0,
                        CreditsTax = 0,
                        TotalExTax = (decimal)962.37,
                        TotalIncTax = (decimal)1058.61,
                        TotalTax = (decimal)96.24,
                        TaxRule = s.TaxRule,
                        Discipline = s.Discipline,
                        CostCentre = s.CostCentre,
                        AmountAdjustment = 0,
                        AgreedFee = (decimal)537.63,
                        Percent = 100,
                        Cap = 0,
                        Budget = 0,
                        PreviouslyInvoiced = 0,
                        InvoicedThisMonth = 0,
                        ForecastThisMonth = 0,
                        AutoInvoicedPercent = false,
                        InvoicedPercent = 0,
                        AmountInvoicedPercent = 0,
                        AmountTransactionBalance = 0
                    };

                    // Looked up once and reused, unlike the Stage2 and Stage3 blocks, so all lines
                    // of this stage share rate instances.
                    var standardRate = rates.Where(r => r.TypeId == RateType.Quantity).FirstOrDefault();
                    // Null when the organisation lacks a FlatRateTravelExpense rate. Both mileage
                    // lines depend on it.
                    var mileageRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.FlatRateTravelExpense).FirstOrDefault();
                    // Shared by the 88.50 and 47 expense lines below. Both are skipped together
                    // when no CashExpense rate exists.
                    var expenseRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.CashExpense).FirstOrDefault();
                    // Used only by the 150 printing line.
                    var printingRate = rates.Where(r => r.TypeId == Infrastructure.RateTypes.OfficeExpense).FirstOrDefault();

                    // Starts empty because each addition below is conditional.
                    invoiceStage.Transactions = new List<Transaction>();

                    // Quantity line: 6 units x 50 = 300.
                    if (standardRate != null)
                    {
                        // Each Add runs only when its guard holds. With every rate present the
                        // stage ends with seven transactions: two quantity, two mileage, two
                        // expense and one printing.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = standardRate,
                            InvoiceRate = standardRate,
                            InvoiceRateId = standardRate.Id,
                            Rate = standardRate,
                            Units = 6,
                            InvoiceUnits = 6,
                            DraftInvoiceUnits = 6,
                            InvoiceOriginalValue = 50 * 6,
                            Note = "Updating plans",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 50,
                            Value = 50,
                            ValueTotal = 50 * 6,
                            InvoiceRateValue = 50,
                            DraftInvoiceRateValue = 50,
                            InvoiceValue = 50,
                            InvoiceValueTotal = 50 * 6,
                            InvoiceTotalExTax = 50 * 6,
                            InvoiceOriginalValueTotal = 50 * 6,
                            DraftInvoiceTotalExTax = 50 * 6,
                            Task = new Task { Name = "Project management" }
                        });
                    }

                    // Same rate and value as the line above, with a different task.
                    if (standardRate != null)
                    {
                        // Same figures as the previous line (6 x 50 = 300), but a separate
                        // Transaction object. Together the two give 600 of quantity work toward
                        // the stage's 962.37.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 100,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = standardRate,
                            InvoiceRate = standardRate,
                            InvoiceRateId = standardRate.Id,
                            Rate = standardRate,
                            Units = 6,
                            InvoiceUnits = 6,
                            DraftInvoiceUnits = 6,
                            InvoiceOriginalValue = 50 * 6,
                            Note = "Client phone calls, letters",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 50,
                            Value = 50,
                            ValueTotal = 50 * 6,
                            InvoiceRateValue = 50,
                            DraftInvoiceRateValue = 50,
                            InvoiceValue = 50,
                            InvoiceValueTotal = 50 * 6,
                            InvoiceTotalExTax = 50 * 6,
                            InvoiceOriginalValueTotal = 50 * 6,
                            DraftInvoiceTotalExTax = 50 * 6,
                            Task = new Task { Name = "Site visit" }
                        });
                    }

                    // The stored total is 36.85 although RateValue is 1 for 55 units. Keep
                    // ValueTotal and the invoice totals in step if this changes.
                    if (mileageRate != null)
                    {
                        // TransactionTypeId 300 goes with the Mileage rate.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 300,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = mileageRate,
                            InvoiceRate = mileageRate,
                            InvoiceRateId = mileageRate.Id,
                            Rate = mileageRate,
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 55,
                            InvoiceUnits = 55,
                            DraftInvoiceUnits = 55,
                            InvoiceOriginalValue = 0,
                            Note = "Travel to clients site",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 1,
                            Value = 1,
                            ValueTotal = (decimal)36.85,
                            InvoiceRateValue = 1,
                            DraftInvoiceRateValue = 1,
                            InvoiceValue = 1,
                            InvoiceValueTotal = (decimal)36.85,
                            InvoiceTotalExTax = (decimal)36.85,
                            InvoiceOriginalValueTotal = (decimal)36.85,
                            DraftInvoiceTotalExTax = (decimal)36.85,
                            Task = new Task { Name = "Report" }
                        });
                    }

                    // The stored total is 40.02 for 60 units.
                    if (mileageRate != null)
                    {
                        // Uses the same mileage rate and RateValue 1 as the line above, with 60
                        // units and a stored total of 40.02. Both mileage lines set
                        // InvoiceOriginalValue to 0, while InvoiceOriginalValueTotal carries the
                        // total.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 300,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = mileageRate,
                            InvoiceRate = mileageRate,
                            InvoiceRateId = mileageRate.Id,
                            Rate = mileageRate,
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 60,
                            InvoiceUnits = 60,
                            DraftInvoiceUnits = 60,
                            InvoiceOriginalValue = 0,
                            Note = "Travel to clients site",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = 1,
                            Value = 1,
                            ValueTotal = (decimal)40.02,
                            InvoiceRateValue = 1,
                            DraftInvoiceRateValue = 1,
                            InvoiceValue = 1,
                            InvoiceValueTotal = (decimal)40.02,
                            InvoiceTotalExTax = (decimal)40.02,
                            InvoiceOriginalValueTotal = (decimal)40.02,
                            DraftInvoiceTotalExTax = (decimal)40.02,
                            Task = new Task { Name = "Site visit" }
                        });
                    }

                    // Expense line 1 x 88.50.
                    if (expenseRate != null)
                    {
                        // The expense lines use TransactionTypeId 200, the same as the CashExpense
                        // lines of Stage2.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 200,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = expenseRate,
                            InvoiceRate = expenseRate,
                            InvoiceRateId = expenseRate.Id,
                            Rate = expenseRate,
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 1,
                            InvoiceUnits = 1,
                            DraftInvoiceUnits = 1,
                            InvoiceOriginalValue = (decimal)88.5,
                            Note = "Dinners",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = (decimal)88.5,
                            Value = (decimal)88.5,
                            ValueTotal = (decimal)88.5,
                            InvoiceRateValue = (decimal)88.5,
                            DraftInvoiceRateValue = (decimal)88.5,
                            InvoiceValue = (decimal)88.5,
                            InvoiceValueTotal = (decimal)88.5,
                            InvoiceTotalExTax = (decimal)88.5,
                            InvoiceOriginalValueTotal = (decimal)88.5,
                            DraftInvoiceTotalExTax = (decimal)88.5,
                            Task = new Task { Name = "Calculations" }
                        });
                    }

                    // Expense line 1 x 47.
                    if (expenseRate != null)
                    {
                        // 1 x 47. Together with the 88.50 line, the expense lines add 135.50.
                        // Adding everything gives 300 + 300 + 36.85 + 40.02 + 135.50 + 150 =
                        // 962.37.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 200,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = expenseRate,
                            InvoiceRate = expenseRate,
                            InvoiceRateId = expenseRate.Id,
                            Rate = expenseRate,
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 1,
                            InvoiceUnits = 1,
                            DraftInvoiceUnits = 1,
                            InvoiceOriginalValue = (decimal)47,
                            Note = "Car park fee",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = (decimal)47,
                            Value = (decimal)47,
                            ValueTotal = (decimal)47,
                            InvoiceRateValue = (decimal)47,
                            DraftInvoiceRateValue = (decimal)47,
                            InvoiceValue = (decimal)47,
                            InvoiceValueTotal = (decimal)47,
                            InvoiceTotalExTax = (decimal)47,
                            InvoiceOriginalValueTotal = (decimal)47,
                            DraftInvoiceTotalExTax = (decimal)47,
                            Task = new Task { Name = "Project management" }
                        });
                    }

                    // Units is 3, but every value field is 150, so the line total is 150.
                    if (printingRate != null)
                    {
                        // TransactionTypeId 400 goes with the Printing rate.
                        invoiceStage.Transactions.Add(new Transaction
                        {
                            Staff = sampleStaff.FirstOrDefault(),
                            TransactionTypeId = 400,
                            Date = DateTime.UtcNow.Date.AddDays(-15),
                            CostRate = printingRate,
                            InvoiceRate = printingRate,
                            InvoiceRateId = printingRate.Id,
                            Rate = printingRate,
                            ExpenseType = expenseTypes.FirstOrDefault(),
                            Units = 3,
                            InvoiceUnits = 3,
                            DraftInvoiceUnits = 3,
                            InvoiceOriginalValue = (decimal)150,
                            Note = "Printed and binded the plans to present to the client",
                            InvoiceStage = invoiceStage,
                            Stage = s,
                            RateValue = (decimal)150,
                            Value = (decimal)150,
                            ValueTotal = (decimal)150,
                            InvoiceRateValue = (decimal)150,
                            DraftInvoiceRateValue = (decimal)150,
                            InvoiceValue = (decimal)150,
                            InvoiceValueTotal = (decimal)150,
                            InvoiceTotalExTax = (decimal)150,
                            InvoiceOriginalValueTotal = (decimal)150,
                            DraftInvoiceTotalExTax = (decimal)150,
                            Task = new Task { Name = "Documentation" }
                        });
                    }

                    // Added only after the conditional lines are set.
                    invoiceStages.Add(invoiceStage);
                }
            });

            // The number INV0000002 and its dates match the first invoice in GetSampleInvoices.
            // The amounts here are the detailed 4855.17, not 13400.
            var invoice = new Invoice
            {
                InvoiceNumber = "INV0000002",
                InvoiceType = "I",
                Status = "OWING",
                Address = contact.AddressPostal,
                Date = DateTime.UtcNow.Date.AddDays(-7),
                From = DateTime.UtcNow.Date.AddDays(-21),
                To = DateTime.UtcNow.Date.AddDays(-14),
                DueDate = DateTime.UtcNow.Date.AddDays(30),
                InvoiceTerm = _context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                AmountExTax = (decimal)4855.17,
                AmountIncTax = (decimal)5340.69,
                AmountTax = (decimal)485.52,
                CreditsExTax = 0,
                CreditsIncTax = 0,
                CreditsTax = 0,
                TotalExTax = (decimal)4855.17,
                TotalIncTax = (decimal)5340.69,
                TotalTax = (decimal)485.52,
                PaymentsIncTax = 0,
                OwingIncTax = (decimal)5340.69,
                Text = string.Format(Strings.SampleDataInvoiceText, DateTime.UtcNow.Date.AddDays(-21).ToShortDateString(), DateTime.UtcNow.Date.AddDays(-14).ToShortDateString()),
                Contact = contact,
                Attention = attentionContact,
                Project = project,
                InvoiceStages = invoiceStages,
                Currency = project.Currency,
                CurrencyId = project.CurrencyId
            };

            // GetSampleCredit builds on the invoice returned here. When all three sample stage
            // names are present, it has three InvoiceStages in the order Stage2, Stage3, Stage6.
            return invoice;
        }

        /// <summary>
        /// Builds a credit note against a fresh sample invoice. Stage3 gets -500 ex tax and Stage6
        /// gets -600, while Stage2's credit stage stays at 0. The totals come to -1100 ex tax,
        /// -1210 inc tax and -110 tax. The parent invoice's amounts are reduced in place by the
        /// same figures, e.g. 4855.17 - 1100 = 3755.17 ex tax.
        /// </summary>
        public Invoice GetSampleCredit(long organisationId)
        {
            // Any change made here to this invoice or its stages is visible through
            // credit.ParentInvoice.
            var invoice = this.GetSampleInvoice(organisationId);

            // Totals are left out of the initializer and built up by the loop below. OwingIncTax
            // copies the parent invoice's owing value from before the credit.
            var credit = new Invoice
            {
                ParentInvoice = invoice,
                ParentInvoiceId = invoice.Id,
                InvoiceNumber = "CRN0000001",
                InvoiceType = "C",
                Status = "CREDITED",
                Address = invoice.Address,
                Date = DateTime.UtcNow.Date.AddDays(-7),
                From = DateTime.UtcNow.Date.AddDays(-21),
                To = DateTime.UtcNow.Date.AddDays(-14),
                DueDate = DateTime.UtcNow.Date.AddDays(30),
                InvoiceTerm = _context.InvoiceTerms.Where(it => it.OrganisationId == organisationId && it.IsDefault == true).FirstOrDefault(),
                PaymentsIncTax = 0,
                OwingIncTax = invoice.OwingIncTax,
                Currency = invoice.Currency,
                CurrencyId = invoice.CurrencyId
            };
 
            // Starts empty. The loop adds one credit stage for each invoice stage with a positive
            // amount, which here gives three.
            credit.InvoiceStages = new List<InvoiceStage>();

            // Only stages with a positive amount get a credit stage. Here all three sample stages
            // qualify.
            foreach (var invoiceStage in invoice.InvoiceStages)
            {                
                // Stages whose AmountExTax is zero or negative are skipped entirely. They add
                // nothing to the credit totals or to the parent's amounts.
                if (invoiceStage.AmountExTax > 0)
                {
                    // Copies the identity and fee fields from the invoice stage. Amounts and
                    // credits start at zero, while the totals copy the original invoice stage.
                    var credInvoiceStage = new InvoiceStage
                    {
                        OrganisationId = invoiceStage.OrganisationId,
                        Stage = invoiceStage.Stage,
                        StageId = invoiceStage.StageId,
                        Name = invoiceStage.Name,
                        PhaseId = invoiceStage.PhaseId,
                        PhaseDescription = invoiceStage.PhaseDescription,
                        Sort = invoiceStage.Sort,
                        ManagerId = invoiceStage.ManagerId,
                        StatusId = invoiceStage.StatusId,
                        Status = invoiceStage.Status,
                        FeeTypeId = invoiceStage.FeeTypeId,
                        AgreedFee = invoiceStage.AgreedFee,
                        Percent = invoiceStage.Percent,
                        Cap = invoiceStage.Cap,
                        Budget = invoiceStage.Budget,
                        PreviouslyInvoiced = invoiceStage.PreviouslyInvoiced,
                        InvoicedThisMonth = invoiceStage.InvoicedThisMonth,
                        Residual = invoiceStage.Residual,
                        ForecastThisMonth = invoiceStage.ForecastThisMonth,
                        AutoInvoicedPercent = invoiceStage.AutoInvoicedPercent,
                        InvoicedPercent = invoiceStage.InvoicedPercent,
                        AdjustmentPercent = invoiceStage.AdjustmentPercent,
                        AdjustmentAmount = invoiceStage.AdjustmentAmount,
                        AmountExTax = 0,
                        AmountIncTax = 0,
                        AmountTax = 0,
                        AmountAdjustment = 0,
                        AmountInvoicedPercent = 0,
                        AmountTransactionBalance = 0,
                        CreditsExTax = 0,
                        CreditsIncTax = 0,
                        CreditsTax = 0,
                        TotalExTax = invoiceStage.TotalExTax,
                        TotalIncTax = invoiceStage.TotalIncTax,
                        TotalTax = invoiceStage.TotalTax,
                        TaxRuleId = invoiceStage.TaxRuleId,
                        TaxRule = invoiceStage.TaxRule,
                        DisciplineId = invoiceStage.DisciplineId,
                        CostCentre = invoiceStage.CostCentre,
                        CreatedBy = invoiceStage.CreatedBy,
                        CreatedDate = invoiceStage.CreatedDate,
                        UpdatedBy = invoiceStage.UpdatedBy,
                        UpdatedDate = invoiceStage.UpdatedDate,
                    };

                    // The stage is matched by the Stage's name rather than the InvoiceStage's
                    // Name. The two are equal here because the invoice copies s.Name.
                    if (invoiceStage.Stage.Name == Strings.SampleDataStage3Name)
                    {
                        // The credit is -500 ex tax and -50 tax, -550 inc tax. Amount and Credits
                        // carry the same negative figures.
                        credInvoiceStage.AmountExTax = -500;
                        // -550 is -500 plus -50 tax, the same 10% relation as the invoice lines.
                        credInvoiceStage.AmountIncTax = -550;
                        credInvoiceStage.AmountTax = -50;
                        // Only these Credits values are summed into the credit totals and the
                        // parent below. The Amount fields set above are not read again in this
                        // method.
                        credInvoiceStage.CreditsExTax = -500;
                        credInvoiceStage.CreditsIncTax = -550;
                        credInvoiceStage.CreditsTax = -50;
                    }
                    else
                    {
                        // Nested in the else, so a stage matching neither name keeps zero amounts
                        // and credits and adds 0 to the totals. Here that stage is Stage2.
                        if (invoiceStage.Stage.Name == Strings.SampleDataStage6Name)
                        {
                            // The credit is -600 ex tax and -60 tax, -660 inc tax.
                            credInvoiceStage.AmountExTax = -600;
                            // -660 is -600 plus -60 tax.
                            credInvoiceStage.AmountIncTax = -660;
                            credInvoiceStage.AmountTax = -60;
                            // As with Stage3, only these Credits values reach the totals below.
                            credInvoiceStage.CreditsExTax = -600;
                            credInvoiceStage.CreditsIncTax = -660;
                            credInvoiceStage.CreditsTax = -60;
                        }
                    }

                    // The Stage object is shared with the parent invoice and the project, so this
                    // PhaseId change shows through all of them.
                    if (credInvoiceStage.Stage != null)
                    {
                        // Sets PhaseId to 1 on all three credited stages, replacing their sample
                        // phase ids (-2 for Stage2 and Stage3, -3 for Stage6). Their Phase
                        // reference is left unchanged.
                        credInvoiceStage.Stage.PhaseId = 1;
                    }

                    // Adds the negative credits, so credit totals end as the sum of the per-stage
                    // credits.
                    credit.TotalExTax += credInvoiceStage.CreditsExTax;
                    // The initializer does not set the credit's totals, so each one starts from
                    // whatever a new Invoice holds before this first addition.
                    credit.TotalIncTax += credInvoiceStage.CreditsIncTax;
                    // Tax adds -50 and -60, the gap between each stage's inc-tax and ex-tax
                    // credits.
                    credit.TotalTax += credInvoiceStage.CreditsTax;

                    // Reduces the parent invoice in place by the credited amount.
                    credit.ParentInvoice.AmountExTax += credInvoiceStage.CreditsExTax;
                    // Parent inc tax goes from 5340.69 to 5340.69 - 1210 = 4130.69.
                    credit.ParentInvoice.AmountIncTax += credInvoiceStage.CreditsIncTax;
                    // Parent tax goes from 485.52 to 485.52 - 110 = 375.52. Only the Amount fields
                    // change. The parent's Total figures and OwingIncTax keep their values from
                    // before the credit.
                    credit.ParentInvoice.AmountTax += credInvoiceStage.CreditsTax;

                    // Added after its figures are applied, so the credit's stages keep the
                    // parent's stage order.
                    credit.InvoiceStages.Add(credInvoiceStage);
                }               
            }

            // Returning the credit also returns the altered invoice through ParentInvoice. A
            // caller that needs the original amounts must call GetSampleInvoice again.
            return credit;
        }

        /// <summary>
        /// A fresh copy of the first client company, with the same strings and invoice totals as in
        /// GetSampleContacts. It is a separate instance each call.
        /// </summary>
        public Contact GetSampleContact(long organisationId)
        {
            // Uses the same literals as the first entry of GetSampleContacts, including the 13400
            // / 1340 / 14740 invoice figures. A change to one copy needs the same change in the
            // other to keep them alike.
            var contact = new Contact
            {
                Organisation = _context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault(),
                IsStaff = false,
                ContactStatus = _context.ContactStatus.Where(cs => cs.OrganisationId == organisationId && cs.IsDefault == true).FirstOrDefault(),
                ContactTypeId = 20,
                ABN = Strings.SampleDataCompany1ABN,
                ACN = Strings.SampleDataCompany1ACN,
                CardId = "0001",
                ContactAddress = new List<ContactAddress>
                {
                    new ContactAddress
                    {
                        // Street (10) comes before postal (30), as in GetSampleContacts, so
                        // reading ContactAddress by position behaves the same on both copies.
                        Address = new Address()
                        {
                            Address1 = Strings.SampleDataCompany1StreetAddress1,
                            Address2 = Strings.SampleDataCompany1StreetAddress2,
                            Town = Strings.SampleDataCompany1StreetTown,
                            State = Strings.SampleDataCompany1StreetState,
                            ZipCode = Strings.SampleDataCompany1StreetZipCode,
                            Country = Strings.SampleDataCompany1StreetCountry
                        },
                        ContactAddressTypeId = 10
                    },

                    new ContactAddress
                    {
                        Address = new Address()
                        {
                            Address1 = Strings.SampleDataCompany1PostalAddress1,
                            Address2 = Strings.SampleDataCompany1PostalAddress2,
                            Town = Strings.SampleDataCompany1PostalTown,
                            State = Strings.SampleDataCompany1PostalState,
                            ZipCode = Strings.SampleDataCompany1PostalZipCode,
                            Country = Strings.SampleDataCompany1PostalCountry
                        },
                        ContactAddressTypeId = 30
                    }
                },
                Email = Strings.SampleDataCompany1Email,
                EmailDomain = Strings.SampleDataCompany1EmailDomain,
                InvoiceTotalExTax = 134 * 100,
                InvoiceTotalIncTax = 1474 * 10,
                InvoiceTotalTax = 134 * 10,
                InvoiceOwingIncTax = 1474 * 10,
                IsActive = true,
                Name = Strings.SampleDataCompany1Name,
                Phones = new Phones
                {
                    Phone = Strings.SampleDataCompany1Phone
                },
                Website = Strings.SampleDataCompany1Website
            };

            // GetSampleTransmittal uses this as the transmittal's Contact. It has no people
            // attached and no ParentContact.
            return contact;
        }
   
        /// <summary>
        /// Builds two private notes on the first two sample people. Note ids 1 and 2 are local
        /// values.
        /// </summary>
        public List<Note> GetSampleNotes(long organisationId)
        {
            // Order matters: contacts[0] and contacts[1] are the first company's two people. An
            // empty or shorter list would throw on indexing.
            var contacts = this.GetSampleContacts(organisationId);
            // The project is built but not attached to either note.
            var project = this.GetSampleProject(organisationId);

            // ContactId takes the person's sample id, -1. CreatedBy uses that person's name.
            var note1 = new Note
            {
                Id = 1,
                OrganisationId = organisationId,
                Subject = Strings.SampleNotes1Subject,
                Text = Strings.SampleNotes1Text,
                ContactId = contacts[0].Id,
                Contact = contacts[0],
                IsActive = true,
                IsPublic = false,
                CreatedBy = contacts[0].Name,
                CreatedDate = DateTime.UtcNow.AddDays(-5)
            };

            // The second note is dated three days after the first (5 and 2 days back). ContactId
            // is -2.
            var note2 = new Note
            {
                Id = 2,
                OrganisationId = organisationId,
                Subject = Strings.SampleNotes2Subject,
                Text = Strings.SampleNotes2Text,
                ContactId = contacts[1].Id,
                Contact = contacts[1],
                IsActive = true,
                IsPublic = false,
                CreatedBy = contacts[1].Name,
                CreatedDate = DateTime.UtcNow.AddDays(-2)
            };

            // Returned in creation order, so the older note, five days back, comes first.
            return new List<Note> { note1, note2 };
        }

        /// <summary>
        /// Four rate variations with local ids 1 to 4. Each carries a new Rate whose id matches the
        /// variation's id. The Start and End values are the same literal on all four.
        /// </summary>
        public List<RateVariation> GetSampleRateVariations(long organisationId)
        {
            // The rates here are new objects with ids 1 to 4, not rows read from _context.Rates,
            // so their ids need not match any stored rate.
            var rateVariations = new List<RateVariation>();

            // The four rates are Administration, Associate, Director and Graduate, with values 70,
            // 250, 250 and 50.
            rateVariations.Add(new RateVariation
            {
                OrganisationId = organisationId,
                Id = 1,
                Rate = new Rate
                {
                    Id = 1,
                    Name = Strings.Administration
                },
                Start = 19010101,
                End = 19010101,
                Value = 70
            });

            // Associate and Director share the value 250.
            rateVariations.Add(new RateVariation
            {
                OrganisationId = organisationId,
                Id = 2,
                Rate = new Rate
                {
                    Id = 2,
                    Name = Strings.Associate
                },
                Start = 19010101,
                End = 19010101,
                Value = 250
            });

            rateVariations.Add(new RateVariation
            {
                OrganisationId = organisationId,
                Id = 3,
                Rate = new Rate
                {
                    Id = 3,
                    Name = Strings.Director
                },
                Start = 19010101,
                End = 19010101,
                Value = 250
            });

            rateVariations.Add(new RateVariation
            {
                OrganisationId = organisationId,
                Id = 4,
                Rate = new Rate
                {
                    Id = 4,
                    Name = Strings.Graduate
                },
                Start = 19010101,
                End = 19010101,
                Value = 50
            });

            // Insertion order is kept, ids 1 to 4. Nothing sorts the list.
            return rateVariations;
        }

        /// <summary>
        /// Returns null when the organisation has no default office. Every stage, phase and the
        /// project then get a null Office.
        /// </summary>
        private Office GetDefaultOffice(long organisationId)
        {
            // No ordering is applied, so if several offices for the organisation are marked
            // default, FirstOrDefault returns whichever one the query yields first.
            return _context.Offices.Where(o => o.OrganisationId == organisationId && o.IsDefault == true).FirstOrDefault();
        }
    }
}
