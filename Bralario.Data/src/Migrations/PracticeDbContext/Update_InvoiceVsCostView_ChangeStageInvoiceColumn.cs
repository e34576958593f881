/*
 * Replaces the whole dbo.InvoiceVsCost definition, changing only the invoice half's value column
 * from TotalIncTax to AdjustedAmountExTax.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Update_InvoiceVsCostView_ChangeStageInvoiceColumn : DbMigration
    {
        /// <summary>
        /// The union still pairs transaction rows, whose invoiceValue is 0, with invoice rows,
        /// whose transactioncost is 0 and transactionstatus is 100. Transactions keep rows on
        /// projects without a manager through the left join, while invoices need one through the
        /// inner join. More than one IsManager contact repeats rows.
        /// </summary>
        public override void Up()
        {
            // The value comes from AdjustedAmountExTax while the filter still tests TotalIncTax. A
            // stage with TotalIncTax 110 and adjusted amount 100 shows 100. A stage with
            // TotalIncTax 0 and adjusted 50 is left out. The label remains Number-Name-Stage.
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
                    InvoiceStages.AdjustedAmountExTax invoiceValue,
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
        /// Down is empty, so reverting leaves this definition in place.
        /// </summary>
        public override void Down()
        {
        }
    }
}
