/*
 * Maps each Export value to one export data builder, all created up front over the same
 * IDatabaseUnitOfWork. The constructor fills an array indexed by each enum member's integer value,
 * and GetBuilder reads that slot back. Every caller asking for the same Export therefore gets the
 * same shared builder instance. A lookup outside the array's range is logged and then rethrown.
 */
using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Concrete
{
    public class ExportDataBuilderFactoryService : IExportDataBuilderFactoryService
    {
        /// <summary>
        /// Slot i holds the builder for the Export member whose integer value is i. Only the
        /// constructor fills the table, and it is never changed afterwards.
        /// </summary>
        private readonly IExportDataBuilderService[] _builders;

        public ExportDataBuilderFactoryService(IDatabaseUnitOfWork db)
        {
            // The length is the number of names in Export, so this indexing works only while the
            // enum's values run from 0 without gaps. For example, with 34 names the valid indexes
            // are 0 to 33, and a member valued 34 would throw on assignment below.
            _builders = new IExportDataBuilderService[Enum.GetNames(typeof(Export)).Length];

            // Every builder receives the same db instance, so they all read through one unit of
            // work.
            _builders[(int)Export.CostCentres] = new CostCentreExportDataBuilderService(db);

            _builders[(int)Export.Disciplines] = new DisciplineExportDataBuilderService(db);

            _builders[(int)Export.ProjectTypes] = new ProjectTypesExportDataBuilderService(db);

            _builders[(int)Export.ProjectStatus] = new ProjectStatusExportDataBuilderService(db);

            _builders[(int)Export.ExpenseTypes] = new ExpenseTypesExportDataBuilderService(db);

            _builders[(int)Export.Salutations] = new SalutationsExportDataBuilderService(db);

            _builders[(int)Export.Roles] = new RolesExportDataBuilderService(db);

            _builders[(int)Export.InvoiceTerms] = new InvoiceTermsExportDataBuilderService(db);

            _builders[(int)Export.PaymentTypes] = new PaymentTypesExportDataBuilderService(db);

            _builders[(int)Export.ContactStatus] = new ContactStatusExportDataBuilderService(db);

            _builders[(int)Export.TaxRules] = new TaxRuleExportDataBuilderService(db);

            _builders[(int)Export.TaxLines] = new TaxLineExportDataBuilderService(db);

            _builders[(int)Export.Budgets] = new BudgetsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationDetails] = new OrganisationDetailsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationNotes] = new OrganisationNotesExportDataBuilderService(db);

            _builders[(int)Export.OrganisationRates] = new OrganisationRatesExportDataBuilderService(db);

            _builders[(int)Export.OrganisationRateVariations] = new OrganisationRatesVariationsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationStaff] = new OrganisationStaffExportDataBuilderService(db);

            _builders[(int)Export.OrganisationRateGroups] = new OrganisationRateGroupsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationStaffRates] = new OrganisationStaffRatesExportDataBuilderService(db);

            _builders[(int)Export.OrganisationStaffCosts] = new OrganisationStaffCostsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationContacts] = new OrganisationContactsExportDataBuilderService(db);

            _builders[(int)Export.OrganisationPersonnel] = new OrganisationPersonellExportDataBuilderService(db);

            _builders[(int)Export.Projects] = new ProjectsExportDataBuilderService(db);

            _builders[(int)Export.ProjectStatusChanges] = new ProjectStatusChangesExportDataBuilderService(db);

            _builders[(int)Export.Notes] = new NotesExportDataBuilderService(db);

            _builders[(int)Export.ProjectContacts] = new ProjectContactsExportDataBuilderService(db);

            // The Stages, Phases, Tasks and Transactions slots hold types named as factories. They
            // are stored like the rest, so each must implement IExportDataBuilderService.
            _builders[(int)Export.Stages] = new StagesExportDataBuilderFactoryService(db);

            _builders[(int)Export.Phases] = new PhasesExportDataBuilderFactoryService(db);

            _builders[(int)Export.Tasks] = new TasksExportDataBuilderFactoryService(db);

            _builders[(int)Export.Bills] = new BillsExportDataBuilderService(db);

            _builders[(int)Export.Invoices] = new InvoicesExportDataBuilderService(db);

            _builders[(int)Export.InvoiceStages] = new InvoiceStagesExportDataBuilderService(db);

            _builders[(int)Export.InvoicePayments] = new InvoicePaymentsExportDataBuilderService(db);

            _builders[(int)Export.Transactions] = new TransactionsDataBuilderFactoryService(db);

            _builders[(int)Export.PortalChatsAndComments] = new PortalChatsAndCommentsExportDataBuilderService(db);
        }

        /// <summary>
        /// Returns the prebuilt instance rather than creating a new one. If a member is not
        /// assigned in the constructor, its slot stays null, and that null is returned with no
        /// exception or log entry.
        /// </summary>
        public IExportDataBuilderService GetBuilder(Export exportBuilderType)
        {
            try
            {
                // An integer outside the array, such as an undefined value cast to Export, raises
                // IndexOutOfRangeException here and lands in the catch block.
                return _builders[(int)exportBuilderType];
            }
            catch (Exception ex)
            {
                TraceLogger.LogError(string.Format("Could not find IExportDataBuilderService of type {0}", exportBuilderType.ToString()));
                TraceLogger.LogException(ex);
                // After both log entries are written, the bare throw rethrows the original
                // exception with its stack trace intact.
                throw;
            }
        }
    }
}
