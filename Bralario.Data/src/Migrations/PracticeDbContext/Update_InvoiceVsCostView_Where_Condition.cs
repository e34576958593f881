/*
 * Replaces the whole dbo.InvoiceVsCost definition so that the invoice half filters on
 * AdjustedAmountExTax, the same column it reports as invoiceValue.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Update_InvoiceVsCostView_Where_Condition : DbMigration
    {
        /// <summary>
        /// Each ALTER VIEW here restates the full view, so the database holds whichever one ran
        /// last. Transaction rows zero invoiceValue, while invoice rows zero transactioncost and
        /// fix transactionstatus at 100. The left join keeps transactions on projects without a
        /// manager, but the inner join drops such invoices.
        /// </summary>
        public override void Up()
        {
            // Only stages whose adjusted ex-tax amount is above 0 appear. An amount of 100 shows
            // as 100, while 0 or a negative amount is excluded. The label is still
            // Number-Name-Stage.
            Sql(@"ALTER VIEW [dbo].[InvoiceVsCost] 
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
                    WHERE invoicestages.AdjustedAmountExTax >0");
        }
        
        /// <summary>
        /// Down is empty, so reverting keeps this view definition.
        /// </summary>
        public override void Down()
        {
        }
    }
}
