/*
 * Redefines the InvoiceVsCost view, so it depends on AddInvoiceVsCostView having created it. ALTER
 * VIEW replaces the whole definition, so every column must be restated, not just the changed ones.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateInvoiceVsCostView : DbMigration
    {
        public override void Up()
        {
            // Transaction rows now carry 'TRANSACTION' in invoicestatus and invoice rows carry 100
            // in transactionstatus, so either column tells the two halves apart. Invoice stage
            // rows whose TotalIncTax is zero or less are now left out: a stage worth 0 or a credit
            // of -50 no longer appears. The WHERE belongs only to the second SELECT, so
            // transaction rows are not filtered.
            Sql(@"ALTER VIEW [dbo].[InvoiceVsCost] 
                    AS 
                    Select Transactions.OrganisationId, 
                    transactions.ProjectId, 
                    transactions.stageid,
                    PC.ContactId AS ProjectManagerId,
                    'TRANSACTION' as invoicestatus, 
                    0 as invoiceValue,
                    Transactions.[Date],
                    Transactions.StatusId as transactionstatus, 
                    cost as transactioncost,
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
