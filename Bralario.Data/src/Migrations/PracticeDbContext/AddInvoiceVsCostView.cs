/*
 * Creates the InvoiceVsCost view. It stacks cost rows from transactions and value rows from
 * invoice stages into one shape, so the two can be compared by organisation, project, stage and
 * project manager. The later migrations here change it with ALTER VIEW, which fails unless this
 * view already exists.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddInvoiceVsCostView : DbMigration
    {
        public override void Up()
        {
            // UNION ALL matches columns by position, so both SELECTs list the same columns in the
            // same order. Each half fills the other half's columns with constants, such as 'NONE'
            // and 0 for the invoice fields on transaction rows. The inner joins drop rows whose
            // project has no contact with IsManager = 1. A project with two managers yields every
            // row twice.
            Sql(@"
                            CREATE VIEW [dbo].[InvoiceVsCost] 
                            AS 
                            Select Transactions.OrganisationId, 
                            transactions.ProjectId, 
                            transactions.stageid,
                            PC.ContactId AS ProjectManagerId,
                            'NONE' as invoicestatus, 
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
                            0 as transactionstatus,
                            0 as transactioncost,
                            Stages.StatusId as StageStatusId
                            from invoices
                            inner join InvoiceStages ON InvoiceStages.InvoiceId = Invoices.Id
                            inner join ProjectContacts PC ON invoices.ProjectId = PC.ProjectId AND PC.IsManager = 1
                            INNER JOIN Stages ON Stages.Id = InvoiceStages.StageId");
        }
        
        public override void Down()
        {
        }
    }
}
