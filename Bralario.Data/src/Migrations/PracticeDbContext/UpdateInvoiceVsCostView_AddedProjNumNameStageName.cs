/*
 * Redefines InvoiceVsCost again and appends a ProjectNumberNameStageName label to every row. It
 * keeps the ActualCostTotal cost source from UpdateInvoiceVsCostView_TransactionCorrection, whose
 * Id sorts before this one.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateInvoiceVsCostView_AddedProjNumNameStageName : DbMigration
    {
        public override void Up()
        {
            // Each half reaches Projects through Stages.ProjectId rather than through the row's
            // own ProjectId. Rows whose stage has no matching project drop out of the inner join.
            // The new column comes last in both SELECTs so that UNION ALL lines them up by
            // position. The label joins its parts with '-': project number 1042, name Office and
            // stage Design give 1042-Office-Design. Because + is used, a null in any part makes
            // the whole label null.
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
                    Stages.StatusId as StageStatusId,
                    Projects.[Number]+'-'+Projects.[Name]+'-'+Stages.[Name] as ProjectNumberNameStageName
                    from transactions 
                    inner join ProjectContacts PC ON transactions.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    INNER JOIN Stages ON Stages.Id = Transactions.StageId
                    INNER JOIN Projects ON Projects.Id = Stages.ProjectId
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
                    Stages.StatusId as StageStatusId,
                    Projects.[Number]+'-'+Projects.[Name]+'-'+Stages.[Name] as ProjectNumberNameStageName
                    from invoices
                    inner join InvoiceStages ON InvoiceStages.InvoiceId = Invoices.Id
                    inner join ProjectContacts PC ON invoices.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    INNER JOIN Stages ON Stages.Id = InvoiceStages.StageId 
                    INNER JOIN Projects ON Projects.Id = Stages.ProjectId
                    where invoicestages.totalinctax >0");
        }
        
        public override void Down()
        {
        }
    }
}
