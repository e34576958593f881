/*
 * Redefines dbo.InvoiceVsCost as a UNION ALL of transaction-cost rows and invoice-stage rows,
 * sharing one column list per organisation, project and stage.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateView_InvoiceVsCost_IncludedInternalProject : DbMigration
    {
        /// <summary>
        /// Transaction rows set invoiceValue to 0, and invoice rows set transactioncost to 0 and
        /// transactionstatus to 100, so summing either column counts each source once. Transactions
        /// left-join the manager contact, so projects without one keep their rows with a NULL
        /// ProjectManagerId. Invoices inner-join the contact, so such invoices drop out. Two
        /// IsManager contacts on one project double every row.
        /// </summary>
        public override void Up()
        {
            // invoiceValue is TotalIncTax, and only stages above 0 appear. A stage of 250 shows
            // 250, while a stage of 0 is omitted. The label joins the parts with '-', so P1,
            // Office, Design gives P1-Office-Design.
            Sql(@"
                    ALTER VIEW [dbo].[InvoiceVsCost] 
                    AS 
                    SELECT Transactions.OrganisationId, 
                    transactions.ProjectId, 
                    transactions.stageid,
                    PC.ContactId AS ProjectManagerId,
                    'TRANSACTION' AS invoicestatus, 
                    0 AS invoiceValue,
                    Transactions.[Date],
                    Transactions.StatusId AS transactionstatus, 
                    ActualCostTotal AS transactioncost,
                    Stages.StatusId AS StageStatusId,
                    Projects.[Number]+'-'+Projects.[Name]+'-'+Stages.[Name] AS ProjectNumberNameStageName
                    FROM transactions 
                    INNER JOIN Stages ON Stages.Id = Transactions.StageId
                    INNER JOIN Projects ON Projects.Id = Stages.ProjectId
                    LEFT JOIN ProjectContacts PC ON transactions.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    UNION ALL
                    SELECT invoices.OrganisationId,
                    invoices.projectId, 
                    InvoiceStages.StageId,
                    PC.ContactId AS ProjectManagerId,
                    [status] AS invoicestatus,
                    InvoiceStages.TotalIncTax invoiceValue,
                    invoices.[Date],
                    100 AS transactionstatus,
                    0 AS transactioncost,
                    Stages.StatusId AS StageStatusId,
                    Projects.[Number]+'-'+Projects.[Name]+'-'+Stages.[Name] AS ProjectNumberNameStageName
                    FROM invoices
                    INNER JOIN InvoiceStages ON InvoiceStages.InvoiceId = Invoices.Id
                    INNER JOIN ProjectContacts PC ON invoices.ProjectId = PC.ProjectId AND PC.IsManager = 1
                    INNER JOIN Stages ON Stages.Id = InvoiceStages.StageId 
                    INNER JOIN Projects ON Projects.Id = Stages.ProjectId
                    WHERE invoicestages.totalinctax >0
                ");
        }
        
        /// <summary>
        /// Down is empty, so reverting keeps the altered view.
        /// </summary>
        public override void Down()
        {
        }
    }

}
