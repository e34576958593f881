/*
 * Replaces the InvoiceVsCost definition once more. It keeps the row markers and the positive-value
 * filter from UpdateInvoiceVsCostView and changes only where transaction cost is read from.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateInvoiceVsCostView_TransactionCorrection : DbMigration
    {
        public override void Up()
        {
            // transactioncost now reads ActualCostTotal instead of cost. The name is unqualified,
            // so it must exist in only one of transactions, ProjectContacts and Stages; otherwise
            // SQL Server rejects the view as ambiguous. Invoice rows still report a cost of 0 and
            // transaction rows an invoice value of 0, so summing either column over the view
            // counts each source only once.
            Sql(@"
                    ALTER VIEW [dbo].[InvoiceVsCost] 
                    AS 
                    Select Transactions.OrganisationId, 
                    transactions.ProjectId, 
                    transactions.stageid,
                    PC.ContactId AS ProjectManagerId,
                    'TRANSACTION' as invoicestatus, 
                    0 as invoiceValue,
                    Transactions.[Date],
                    Transactions.StatusId as transactionstatus, 
                    ActualCostTotal as transactioncost,
                    Stages.StatusId as StageStatusId
                    from transactions 
                    inner join ProjectContacts PC ON transactions.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    INNER JOIN Stages ON Stages.Id = Transactions.StageId
                    UNION ALL
                    Select invoices.OrganisationId,
                    invoices.projectId, 
                    InvoiceStages.StageId,
                    PC.ContactId AS ProjectManagerId,
                    [status] as invoicestatus,
                    InvoiceStages.TotalIncTax invoiceValue,
                    invoices.[Date],
                    100 as transactionstatus,
                    0 as transactioncost,
                    Stages.StatusId as StageStatusId
                    from invoices
                    inner join InvoiceStages ON InvoiceStages.InvoiceId = Invoices.Id
                    inner join ProjectContacts PC ON invoices.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    INNER JOIN Stages ON Stages.Id = InvoiceStages.StageId 
                    where invoicestages.totalinctax >0");
        }
        
        public override void Down()
        {
        }
    }
}
