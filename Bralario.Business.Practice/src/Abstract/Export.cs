/*
 * Names each category of practice data, from lookup lists such as cost centres and tax rules
 * through organisation records to projects, billing, transactions and portal chats.
 */
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Business.Practice.Abstract
{
	/// <summary>
	/// Members take implicit integer values from 0 in declaration order, so inserting or reordering
	/// a member changes the number of every member after it.
	/// </summary>
	public enum Export
	{
		CostCentres,
		Disciplines,
		ProjectTypes,
		ProjectStatus,
		ExpenseTypes,
		Salutations,
		Roles,
		InvoiceTerms,
		PaymentTypes,
		ContactStatus,
		TaxRules,
		TaxLines,
		Budgets,
		OrganisationDetails,
		OrganisationNotes,
		OrganisationStaff,
		OrganisationStaffRates,
		OrganisationStaffCosts,
		OrganisationRateGroups,
		OrganisationContacts,
		OrganisationPersonnel,
		OrganisationRates,
		OrganisationRateVariations,
		Projects,
		ProjectStatusChanges,
		Notes,
		ProjectContacts,
		Stages,
		Phases,
		Tasks,
		Bills,
		Invoices,
		InvoiceStages,
		InvoicePayments,
		Transactions,
        PortalChatsAndComments
	}
}
