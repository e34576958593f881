/*
 * Adds thirteen nonclustered indexes through raw T-SQL on upgrade and drops the same thirteen by
 * table and name on downgrade. Each Sql statement in Up pairs with one DropIndex call in Down, so
 * a table or index name changed on one side must be changed on the other, or downgrade cannot find
 * the index. Key columns decide which filters can seek, and leading columns matter most. INCLUDE
 * columns are stored only at the leaf level, so a query reading just key and included columns can
 * be answered from the index without visiting the table.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PerformanceIndexes1 : DbMigration
    {
        public override void Up()
        {
            // Keyed on ContactId; a staff-rate lookup by contact that reads only the included
            // columns needs no table access.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_StaffRates_2] 
                    ON [dbo].[StaffRates]([ContactId]) 
                    INCLUDE([CreatedBy], [CreatedDate], [IsDefault], [OrganisationId], [RateId], [UpdatedBy], [UpdatedDate])
                ");
            // Keyed on the HasPortalAccess flag alone, with the contact and organisation ids
            // carried along at the leaf level.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_ProjectContacts_2] 
                    ON [dbo].[ProjectContacts]([HasPortalAccess]) 
                    INCLUDE([ContactId], [OrganisationId], [PersonnelContactId])
                ");
            // Composite key led by CardId: a filter on ContactTypeId or OrganisationId without
            // CardId cannot seek on this index.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Contacts_5] 
                    ON [dbo].[Contacts]([CardId], [ContactTypeId], [OrganisationId])
                ");
            // A wide covering index, so reading an invoice's stages by InvoiceId can come from the
            // index alone, at the cost of extra storage and of updating the index whenever any
            // listed column changes.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_InvoiceStages_2] 
                    ON [dbo].[InvoiceStages]([InvoiceId]) 
                    INCLUDE([AdjustmentAmount], [AdjustmentPercent], [AgreedFee], [AmountAdjustment], [AmountExTax], [AmountIncTax], [AmountInvoicedPercent], [AmountTax], [AmountTransactionBalance],
                        [AutoInvoicedPercent], [Budget], [Cap], [CostCentreId], [CreatedBy], [CreatedDate], [CreditsExTax], [CreditsIncTax], [CreditsPercent], [CreditsTax], [DisciplineId], [FeeTypeId],
                        [ForecastThisMonth], [InvoicedPercent], [InvoicedThisMonth], [ManagerId], [Name], [OrganisationId], [Percent], [Phase], [PhaseDescription], [PreviouslyInvoiced], [Residual], 
                        [Sort], [StageId], [StatusId], [TaxRuleId], [TotalExTax], [TotalIncTax], [TotalTax], [UpdatedBy], [UpdatedDate])
                ");
            // A plain single-column index with no INCLUDE list, so each matching row still needs a
            // lookup into the table for other columns.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Tasks_2] 
                    ON [dbo].[Tasks]([ProjectId])
                ");
            // Same shape as the Tasks index, keyed on ProjectId.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Stages_2] 
                    ON [dbo].[Stages]([ProjectId])
                ");
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_RateVariations_2] 
                    ON [dbo].[RateVariations]([ContactId])
                ");
            // Covers reads of a template's bookmarks by WordTemplateId with the listed columns.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_WordTemplateBookmarks_2] 
                    ON [dbo].[WordTemplateBookmarks]([WordTemplateId]) 
                    INCLUDE([CreatedBy], [CreatedDate], [Description], [Name], [OrganisationId], [Prefix], [Source], [UpdatedBy], [UpdatedDate])
                ");
            // Covers reads of an invoice's payments by InvoiceId with the listed columns.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_InvoicePayments_2] 
                    ON [dbo].[InvoicePayments]([InvoiceId]) 
                    INCLUDE([AmountIncTax], [CreatedBy], [CreatedDate], [Date], [Note], [OrganisationId], [PaymentTypeId], [Source], [SourceAmountIncTax], [SourceDate], [SourceId], [SourceReference],
                    [UpdatedBy], [UpdatedDate])
                ");
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_ReportLayouts_3] 
                    ON [dbo].[ReportLayouts]([ReportId])
                ");
            // Six key columns led by ContactId; queries that do not filter on ContactId will scan
            // rather than seek.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Documents_1] 
                    ON [dbo].[Documents]([ContactId], [IsActive], [OrganisationId], [ProjectId], [StaffId], [Extension])
                ");
            // Keyed on DocumentId, then CheckOutDate, then OrganisationId, with the listed version
            // columns included.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_DocumentVersions_1] 
                    ON [dbo].[DocumentVersions]([DocumentId], [CheckOutDate], [OrganisationId]) 
                    INCLUDE([Active], [CheckInDate], [CreatedBy], [CreatedDate], [Description], [DocumentComment_Id], [EmailAttachmentsCount], [EmailFromAddress],
                        [EmailSubject], [EmailToAddress], [Extension], [FilePath], [FileSize], [ImageReady], [IsOnTransmittal], [Name], [NameWasChanged], [UniqueName], [UpdatedBy], [UpdatedDate], [Version])
                ");
            // Key led by ContactId, like the Documents index.
            Sql(@"
                CREATE NONCLUSTERED INDEX [IX_Folders_1] 
                    ON [dbo].[Folders]([ContactId], [OrganisationsId], [ProjectId], [StaffId], [IsInvoiceFolder])
                ");
        }

        /// <summary>
        /// Reverses Up in the same order; DropIndex takes each index by table and name, not by
        /// columns.
        /// </summary>
        public override void Down()
        {
            DropIndex("dbo.StaffRates", "IX_StaffRates_2");
            DropIndex("dbo.ProjectContacts", "IX_ProjectContacts_2");
            DropIndex("dbo.Contacts", "IX_Contacts_5");
            DropIndex("dbo.InvoiceStages", "IX_InvoiceStages_2");
            DropIndex("dbo.Tasks", "IX_Tasks_2");
            DropIndex("dbo.Stages", "IX_Stages_2");
            DropIndex("dbo.RateVariations", "IX_RateVariations_2");
            DropIndex("dbo.WordTemplateBookmarks", "IX_WordTemplateBookmarks_2");
            DropIndex("dbo.InvoicePayments", "IX_InvoicePayments_2");
            DropIndex("dbo.ReportLayouts", "IX_ReportLayouts_3");
            DropIndex("dbo.Documents", "IX_Documents_1");
            DropIndex("dbo.DocumentVersions", "IX_DocumentVersions_1");
            DropIndex("dbo.Folders", "IX_Folders_1");
        }
    }
}
