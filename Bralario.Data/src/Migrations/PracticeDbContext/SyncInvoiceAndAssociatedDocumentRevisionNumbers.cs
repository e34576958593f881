using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class SyncInvoiceAndAssociatedDocumentRevisionNumbers : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            Sql(@"
                BEGIN TRANSACTION;  

                BEGIN TRY  

					-- Set Invoice.RevisionNumber to the highest revision number (+ 1) across both documents (both Word and PDF).
					WITH MaxInvoiceDocumentRevision AS 
					(
						SELECT
							i.Id AS InvoiceId, 
							(SELECT ISNULL(MAX(CONVERT(INTEGER, Revision)), 1) FROM DocumentVersions dv WHERE dv.OrganisationId = i.OrganisationId and (dv.DocumentId = i.DocumentId or dv.DocumentID = i.PDFDocumentId)) AS MaxDocRevision
						FROM
							Invoices i
					)
					UPDATE 
						Invoices 
					SET 
						RevisionNumber = MaxInvoiceDocumentRevision.MaxDocRevision + 1 -- Increment to make sure we have a new maximum (to satisfy document revision rules).
					FROM 
						MaxInvoiceDocumentRevision
					INNER JOIN 
						Invoices ON Invoices.Id = MaxInvoiceDocumentRevision.InvoiceId;


					-- Update the latest Word document version's revision with the invoice revision number.
					WITH LatestWordDocumentVersion 
					AS 
					(
						SELECT 
							i.Id AS InvoiceId, 
							MAX(dv.Id) AS DocumentVersionId
						FROM 
							DocumentVersions dv
						INNER JOIN 
							Documents d ON d.Id = dv.DocumentId and d.OrganisationId = dv.OrganisationId
						INNER JOIN 
							Invoices i ON i.DocumentId = d.Id and i.OrganisationId = dv.OrganisationId
						GROUP BY 
							i.Id 
					)
					UPDATE 
						DocumentVersions
					SET 
						Revision = CONVERT(NVARCHAR(10), i.RevisionNumber)
					FROM 
						LatestWordDocumentVersion
					INNER JOIN 
						DocumentVersions dv ON dv.Id = LatestWordDocumentVersion.DocumentVersionId 
					INNER JOIN 
						Invoices i ON i.Id = LatestWordDocumentVersion.InvoiceId and i.OrganisationId = dv.OrganisationId;


					-- Update the latest PDF document version's revision with the invoice revision number.
					WITH LatestPDFDocumentVersion 
					AS 
					(
						SELECT 
							i.Id AS InvoiceId, 
							MAX(dv.Id) AS DocumentVersionId
						FROM 
							DocumentVersions dv
						INNER JOIN 
							Documents d ON d.Id = dv.DocumentId and d.OrganisationId = dv.OrganisationId	
						INNER JOIN 
							Invoices i ON i.PDFDocumentId = d.Id and i.OrganisationId = dv.OrganisationId
						GROUP BY 
							i.Id 
					)
					UPDATE 
						DocumentVersions
					SET 
						Revision = CONVERT(NVARCHAR(10), i.RevisionNumber)
					FROM 
						LatestPDFDocumentVersion
					INNER JOIN 
						DocumentVersions ON DocumentVersions.Id = LatestPDFDocumentVersion.DocumentVersionId
					INNER JOIN 
						Invoices i ON i.Id = LatestPDFDocumentVersion.InvoiceId and i.OrganisationId = DocumentVersions.OrganisationId;

                END TRY  
                BEGIN CATCH  
                    IF @@TRANCOUNT > 0 
                        ROLLBACK TRANSACTION;  
                END CATCH;  

                IF @@TRANCOUNT > 0  
                    COMMIT TRANSACTION;  
                GO 
            ");
        }
        
        public override void Down()
        {
        }
        
        string IMigrationMetadata.Id
        {
            get { return "201912200505108_SyncInvoiceAndAssociatedDocumentRevisionNumbers"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(SyncInvoiceAndAssociatedDocumentRevisionNumbers));
    }
}
