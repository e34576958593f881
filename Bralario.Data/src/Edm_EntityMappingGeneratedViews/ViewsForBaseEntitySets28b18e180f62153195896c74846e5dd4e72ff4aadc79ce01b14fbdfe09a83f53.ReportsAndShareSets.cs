/*
 * Holds ready-made Entity Framework 6 query views written in Entity SQL, each of which tells the
 * framework how to read one store table into entities of one type. Each private static method
 * wraps a single verbatim Entity SQL string in a DbMappingView. In that string, the inner SELECT
 * reads every column of one table in the CodeFirstDatabase store container under a prefixed alias,
 * and the outer SELECT VALUE passes those aliases to the entity's type constructor. The methods
 * share no state and can be called in any order. The class is partial and derives from
 * DbMappingViewCache, so these members join the rest of the class at compile time.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Dynamic;

namespace Edm_EntityMappingGeneratedViews
{
	using System;
	using System.Data.Entity.Infrastructure.MappingViews;

	#region Views

	internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
	{
		/// <summary>
		/// Builds the view for WordTemplates. Entity SQL type constructors bind their arguments by
		/// position, so these 25 arguments must follow WordTemplate's declared property order. The
		/// three preview-generation columns come after the audit columns, which shows that the
		/// order follows the entity rather than a fixed pattern. A wrong argument count fails when
		/// the view is parsed, while two swapped columns of the same type would fill the wrong
		/// properties without any error.
		/// </summary>
		private static DbMappingView GetView288()
		{
			// The C# compiler treats the query as plain text, so a misspelled column or alias
			// surfaces only when Entity Framework parses the Entity SQL. Because the string is
			// verbatim, its line breaks are part of the query and a double quote inside it would
			// have to be doubled.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing WordTemplates
        [Bralario.Data.Concrete.WordTemplate](T1.WordTemplate_Id, T1.WordTemplate_OrganisationId, T1.WordTemplate_Name, T1.WordTemplate_Description, T1.WordTemplate_DocumentType, T1.WordTemplate_DefaultName, T1.WordTemplate_DefaultFolder, T1.WordTemplate_SecurityLevelId, T1.WordTemplate_LatestVersion, T1.WordTemplate_LastVersionBy, T1.WordTemplate_Versions, T1.WordTemplate_Active, T1.WordTemplate_IsDefault, T1.WordTemplate_CopyOnNew, T1.WordTemplate_IsDraft, T1.WordTemplate_LastUsed, T1.WordTemplate_LastUsedBy, T1.WordTemplate_FileName, T1.WordTemplate_CreatedBy, T1.WordTemplate_CreatedDate, T1.WordTemplate_UpdatedBy, T1.WordTemplate_UpdatedDate, T1.WordTemplate_PreviewGenerationStatus, T1.WordTemplate_PreviewGenerationError, T1.WordTemplate_PreviewGeneratedVersion)
    FROM (
        SELECT 
            T.Id AS WordTemplate_Id, 
            T.OrganisationId AS WordTemplate_OrganisationId, 
            T.Name AS WordTemplate_Name, 
            T.Description AS WordTemplate_Description, 
            T.DocumentType AS WordTemplate_DocumentType, 
            T.DefaultName AS WordTemplate_DefaultName, 
            T.DefaultFolder AS WordTemplate_DefaultFolder, 
            T.SecurityLevelId AS WordTemplate_SecurityLevelId, 
            T.LatestVersion AS WordTemplate_LatestVersion, 
            T.LastVersionBy AS WordTemplate_LastVersionBy, 
            T.Versions AS WordTemplate_Versions, 
            T.Active AS WordTemplate_Active, 
            T.IsDefault AS WordTemplate_IsDefault, 
            T.CopyOnNew AS WordTemplate_CopyOnNew, 
            T.IsDraft AS WordTemplate_IsDraft, 
            T.LastUsed AS WordTemplate_LastUsed, 
            T.LastUsedBy AS WordTemplate_LastUsedBy, 
            T.FileName AS WordTemplate_FileName, 
            T.CreatedBy AS WordTemplate_CreatedBy, 
            T.CreatedDate AS WordTemplate_CreatedDate, 
            T.UpdatedBy AS WordTemplate_UpdatedBy, 
            T.UpdatedDate AS WordTemplate_UpdatedDate, 
            T.PreviewGenerationStatus AS WordTemplate_PreviewGenerationStatus, 
            T.PreviewGenerationError AS WordTemplate_PreviewGenerationError, 
            T.PreviewGeneratedVersion AS WordTemplate_PreviewGeneratedVersion, 
            True AS _from0
        FROM CodeFirstDatabase.WordTemplate AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the WordTemplateBookmarks view from 11 columns. WordTemplateId is copied as a
		/// plain value and nothing joins it to the WordTemplate table, so a bookmark row becomes an
		/// entity whether or not a matching template row exists.
		/// </summary>
		private static DbMappingView GetView289()
		{
			// The "-- Constructing" line is an Entity SQL comment inside the string, not C#. It
			// names the set being built and has no effect on the result.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing WordTemplateBookmarks
        [Bralario.Data.Concrete.WordTemplateBookmark](T1.WordTemplateBookmark_Id, T1.WordTemplateBookmark_OrganisationId, T1.WordTemplateBookmark_WordTemplateId, T1.WordTemplateBookmark_Name, T1.WordTemplateBookmark_Source, T1.WordTemplateBookmark_Prefix, T1.WordTemplateBookmark_Description, T1.WordTemplateBookmark_CreatedBy, T1.WordTemplateBookmark_CreatedDate, T1.WordTemplateBookmark_UpdatedBy, T1.WordTemplateBookmark_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS WordTemplateBookmark_Id, 
            T.OrganisationId AS WordTemplateBookmark_OrganisationId, 
            T.WordTemplateId AS WordTemplateBookmark_WordTemplateId, 
            T.Name AS WordTemplateBookmark_Name, 
            T.Source AS WordTemplateBookmark_Source, 
            T.Prefix AS WordTemplateBookmark_Prefix, 
            T.Description AS WordTemplateBookmark_Description, 
            T.CreatedBy AS WordTemplateBookmark_CreatedBy, 
            T.CreatedDate AS WordTemplateBookmark_CreatedDate, 
            T.UpdatedBy AS WordTemplateBookmark_UpdatedBy, 
            T.UpdatedDate AS WordTemplateBookmark_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.WordTemplateBookmark AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ProposalSuccessFactors view from 10 columns. The query has no WHERE clause,
		/// so rows whose IsActive is false are included as well, and any filtering must come from
		/// the queries that read this set.
		/// </summary>
		private static DbMappingView GetView290()
		{
			// Each inner alias is the entity name, an underscore and the column name; for example,
			// T.Factor becomes ProposalSuccessFactor_Factor. The outer constructor refers to T1 by
			// exactly those aliases, so renaming one side alone breaks the reference.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ProposalSuccessFactors
        [Bralario.Data.Concrete.ProposalSuccessFactor](T1.ProposalSuccessFactor_Id, T1.ProposalSuccessFactor_OrganisationId, T1.ProposalSuccessFactor_Factor, T1.ProposalSuccessFactor_Decimal, T1.ProposalSuccessFactor_Description, T1.ProposalSuccessFactor_IsActive, T1.ProposalSuccessFactor_CreatedBy, T1.ProposalSuccessFactor_CreatedDate, T1.ProposalSuccessFactor_UpdatedBy, T1.ProposalSuccessFactor_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ProposalSuccessFactor_Id, 
            T.OrganisationId AS ProposalSuccessFactor_OrganisationId, 
            T.Factor AS ProposalSuccessFactor_Factor, 
            T.Decimal AS ProposalSuccessFactor_Decimal, 
            T.Description AS ProposalSuccessFactor_Description, 
            T.IsActive AS ProposalSuccessFactor_IsActive, 
            T.CreatedBy AS ProposalSuccessFactor_CreatedBy, 
            T.CreatedDate AS ProposalSuccessFactor_CreatedDate, 
            T.UpdatedBy AS ProposalSuccessFactor_UpdatedBy, 
            T.UpdatedDate AS ProposalSuccessFactor_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ProposalSuccessFactor AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the PurchaseHistory view from 17 columns. Unlike most sets in this class, it has
		/// no OrganisationId and keeps only CreatedDate among the audit fields, so its argument
		/// list ends with CreatedDate and has no UpdatedBy or UpdatedDate.
		/// </summary>
		private static DbMappingView GetView291()
		{
			// SubscriptionStatusId and SubscriptionStatus are read as two separate columns. The
			// view does no lookup between them, so each property receives whatever its own column
			// holds, even if the two disagree.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing PurchaseHistory
        [Bralario.Data.Concrete.PurchaseHistory](T1.PurchaseHistory_Id, T1.PurchaseHistory_SubscriptionId, T1.PurchaseHistory_SubscriptionPaymentId, T1.PurchaseHistory_SubscriptionStatusId, T1.PurchaseHistory_SubscriptionStatus, T1.PurchaseHistory_UserName, T1.PurchaseHistory_ChartMogulProcessedDateTime, T1.PurchaseHistory_EffectiveDate, T1.PurchaseHistory_ProductId, T1.PurchaseHistory_Staff, T1.PurchaseHistory_StorageSpace, T1.PurchaseHistory_PurchasedStorageGB, T1.PurchaseHistory_FreeStorageGB, T1.PurchaseHistory_IsActive, T1.PurchaseHistory_BillingCurrencyId, T1.PurchaseHistory_PriceLineId, T1.PurchaseHistory_CreatedDate)
    FROM (
        SELECT 
            T.Id AS PurchaseHistory_Id, 
            T.SubscriptionId AS PurchaseHistory_SubscriptionId, 
            T.SubscriptionPaymentId AS PurchaseHistory_SubscriptionPaymentId, 
            T.SubscriptionStatusId AS PurchaseHistory_SubscriptionStatusId, 
            T.SubscriptionStatus AS PurchaseHistory_SubscriptionStatus, 
            T.UserName AS PurchaseHistory_UserName, 
            T.ChartMogulProcessedDateTime AS PurchaseHistory_ChartMogulProcessedDateTime, 
            T.EffectiveDate AS PurchaseHistory_EffectiveDate, 
            T.ProductId AS PurchaseHistory_ProductId, 
            T.Staff AS PurchaseHistory_Staff, 
            T.StorageSpace AS PurchaseHistory_StorageSpace, 
            T.PurchasedStorageGB AS PurchaseHistory_PurchasedStorageGB, 
            T.FreeStorageGB AS PurchaseHistory_FreeStorageGB, 
            T.IsActive AS PurchaseHistory_IsActive, 
            T.BillingCurrencyId AS PurchaseHistory_BillingCurrencyId, 
            T.PriceLineId AS PurchaseHistory_PriceLineId, 
            T.CreatedDate AS PurchaseHistory_CreatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.PurchaseHistory AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the RecentContact view from 10 columns, including Sequence. The view has no ORDER
		/// BY, so rows come back in no guaranteed order, and ordering by Sequence must be requested
		/// by whatever query reads the set.
		/// </summary>
		private static DbMappingView GetView292()
		{
			// Next to the data columns, the inner select emits a constant True named _from0. The
			// constructor call lists only the prefixed property aliases, so each entity's values
			// come from those columns alone.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing RecentContact
        [Bralario.Data.Concrete.RecentContact](T1.RecentContact_Id, T1.RecentContact_OrganisationId, T1.RecentContact_SynergyLoginId, T1.RecentContact_UserName, T1.RecentContact_ContactId, T1.RecentContact_Sequence, T1.RecentContact_CreatedBy, T1.RecentContact_CreatedDate, T1.RecentContact_UpdatedBy, T1.RecentContact_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS RecentContact_Id, 
            T.OrganisationId AS RecentContact_OrganisationId, 
            T.SynergyLoginId AS RecentContact_SynergyLoginId, 
            T.UserName AS RecentContact_UserName, 
            T.ContactId AS RecentContact_ContactId, 
            T.Sequence AS RecentContact_Sequence, 
            T.CreatedBy AS RecentContact_CreatedBy, 
            T.CreatedDate AS RecentContact_CreatedDate, 
            T.UpdatedBy AS RecentContact_UpdatedBy, 
            T.UpdatedDate AS RecentContact_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.RecentContact AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the RecentProject view from 10 columns. It has the same shape as the
		/// RecentContact view, with ProjectId where that one has ContactId. The two strings are
		/// independent, so a property change on one entity must be made in its own view only.
		/// </summary>
		private static DbMappingView GetView293()
		{
			// T stands for the store row and T1 for the derived table. The outer query reads only
			// from T1, so a new column must first be added to the inner select under an alias
			// before the constructor can use it.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing RecentProject
        [Bralario.Data.Concrete.RecentProject](T1.RecentProject_Id, T1.RecentProject_OrganisationId, T1.RecentProject_SynergyLoginId, T1.RecentProject_UserName, T1.RecentProject_ProjectId, T1.RecentProject_Sequence, T1.RecentProject_CreatedBy, T1.RecentProject_CreatedDate, T1.RecentProject_UpdatedBy, T1.RecentProject_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS RecentProject_Id, 
            T.OrganisationId AS RecentProject_OrganisationId, 
            T.SynergyLoginId AS RecentProject_SynergyLoginId, 
            T.UserName AS RecentProject_UserName, 
            T.ProjectId AS RecentProject_ProjectId, 
            T.Sequence AS RecentProject_Sequence, 
            T.CreatedBy AS RecentProject_CreatedBy, 
            T.CreatedDate AS RecentProject_CreatedDate, 
            T.UpdatedBy AS RecentProject_UpdatedBy, 
            T.UpdatedDate AS RecentProject_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.RecentProject AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportLayouts view from 8 columns. ReportId is copied as a plain value and
		/// the view does not check it against the Report table.
		/// </summary>
		private static DbMappingView GetView294()
		{
			// No column is converted or cast on the way through, including Layout. Each store
			// column's type must therefore already be compatible with the entity property in the
			// same constructor position.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportLayouts
        [Bralario.Data.Concrete.ReportLayout](T1.ReportLayout_Id, T1.ReportLayout_OrganisationId, T1.ReportLayout_ReportId, T1.ReportLayout_Layout, T1.ReportLayout_CreatedBy, T1.ReportLayout_CreatedDate, T1.ReportLayout_UpdatedBy, T1.ReportLayout_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportLayout_Id, 
            T.OrganisationId AS ReportLayout_OrganisationId, 
            T.ReportId AS ReportLayout_ReportId, 
            T.Layout AS ReportLayout_Layout, 
            T.CreatedBy AS ReportLayout_CreatedBy, 
            T.CreatedDate AS ReportLayout_CreatedDate, 
            T.UpdatedBy AS ReportLayout_UpdatedBy, 
            T.UpdatedDate AS ReportLayout_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportLayout AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the Reports view from 13 columns. Report's LayoutId and ReportLayout's ReportId
		/// are each copied as plain values, and no view in this class joins the two tables.
		/// </summary>
		private static DbMappingView GetView295()
		{
			// IsShared and IsActive are passed through as stored. With no WHERE clause, inactive
			// or unshared reports still appear in the set.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing Reports
        [Bralario.Data.Concrete.Report](T1.Report_Id, T1.Report_OrganisationId, T1.Report_Title, T1.Report_Description, T1.Report_SecurityLevelId, T1.Report_IsShared, T1.Report_IsActive, T1.Report_Tables, T1.Report_LayoutId, T1.Report_CreatedBy, T1.Report_CreatedDate, T1.Report_UpdatedBy, T1.Report_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS Report_Id, 
            T.OrganisationId AS Report_OrganisationId, 
            T.Title AS Report_Title, 
            T.Description AS Report_Description, 
            T.SecurityLevelId AS Report_SecurityLevelId, 
            T.IsShared AS Report_IsShared, 
            T.IsActive AS Report_IsActive, 
            T.Tables AS Report_Tables, 
            T.LayoutId AS Report_LayoutId, 
            T.CreatedBy AS Report_CreatedBy, 
            T.CreatedDate AS Report_CreatedDate, 
            T.UpdatedBy AS Report_UpdatedBy, 
            T.UpdatedDate AS Report_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.Report AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportRuns view from 9 columns, with Count placed after ContactId and before
		/// the audit fields.
		/// </summary>
		private static DbMappingView GetView296()
		{
			// Count is read from a table column and nothing is aggregated here. The value is
			// whatever the row stores, not a row count worked out by the view.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportRuns
        [Bralario.Data.Concrete.ReportRun](T1.ReportRun_Id, T1.ReportRun_OrganisationId, T1.ReportRun_ReportId, T1.ReportRun_ContactId, T1.ReportRun_Count, T1.ReportRun_CreatedBy, T1.ReportRun_CreatedDate, T1.ReportRun_UpdatedBy, T1.ReportRun_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportRun_Id, 
            T.OrganisationId AS ReportRun_OrganisationId, 
            T.ReportId AS ReportRun_ReportId, 
            T.ContactId AS ReportRun_ContactId, 
            T.Count AS ReportRun_Count, 
            T.CreatedBy AS ReportRun_CreatedBy, 
            T.CreatedDate AS ReportRun_CreatedDate, 
            T.UpdatedBy AS ReportRun_UpdatedBy, 
            T.UpdatedDate AS ReportRun_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportRun AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportShares view from 11 columns. SecurityLevelId and BaseSecurityLevelId
		/// sit side by side in the argument list. If the two were swapped in the string and their
		/// types agree, each value would land in the other property with no error raised.
		/// </summary>
		private static DbMappingView GetView297()
		{
			// IsReadOnly comes straight from the table, and the view neither derives it nor
			// supplies a default.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportShares
        [Bralario.Data.Concrete.ReportShare](T1.ReportShare_Id, T1.ReportShare_OrganisationId, T1.ReportShare_ReportId, T1.ReportShare_ContactId, T1.ReportShare_SecurityLevelId, T1.ReportShare_BaseSecurityLevelId, T1.ReportShare_IsReadOnly, T1.ReportShare_CreatedBy, T1.ReportShare_CreatedDate, T1.ReportShare_UpdatedBy, T1.ReportShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportShare_Id, 
            T.OrganisationId AS ReportShare_OrganisationId, 
            T.ReportId AS ReportShare_ReportId, 
            T.ContactId AS ReportShare_ContactId, 
            T.SecurityLevelId AS ReportShare_SecurityLevelId, 
            T.BaseSecurityLevelId AS ReportShare_BaseSecurityLevelId, 
            T.IsReadOnly AS ReportShare_IsReadOnly, 
            T.CreatedBy AS ReportShare_CreatedBy, 
            T.CreatedDate AS ReportShare_CreatedDate, 
            T.UpdatedBy AS ReportShare_UpdatedBy, 
            T.UpdatedDate AS ReportShare_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportShare AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the StarredReports view from 8 columns: ReportId, ContactId, OrganisationId and
		/// the audit fields. The query has no DISTINCT, so two rows with the same report and
		/// contact would each become a separate entity.
		/// </summary>
		private static DbMappingView GetView298()
		{
			// The FROM clause names the store set CodeFirstDatabase.StarredReport. If this entity
			// is mapped to a differently named table, the identifier here has to change with it.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing StarredReports
        [Bralario.Data.Concrete.StarredReport](T1.StarredReport_Id, T1.StarredReport_OrganisationId, T1.StarredReport_ReportId, T1.StarredReport_ContactId, T1.StarredReport_CreatedBy, T1.StarredReport_CreatedDate, T1.StarredReport_UpdatedBy, T1.StarredReport_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS StarredReport_Id, 
            T.OrganisationId AS StarredReport_OrganisationId, 
            T.ReportId AS StarredReport_ReportId, 
            T.ContactId AS StarredReport_ContactId, 
            T.CreatedBy AS StarredReport_CreatedBy, 
            T.CreatedDate AS StarredReport_CreatedDate, 
            T.UpdatedBy AS StarredReport_UpdatedBy, 
            T.UpdatedDate AS StarredReport_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.StarredReport AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportTemplateLayouts view from 7 columns. It has no OrganisationId, so the
		/// constructor begins with Id and then ReportTemplateId.
		/// </summary>
		private static DbMappingView GetView299()
		{
			// ReportTemplateLayout_ReportTemplateId is the second argument here, the position
			// where most views in this class put OrganisationId. Copying an argument list from a
			// neighbouring view would shift every later property by one.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportTemplateLayouts
        [Bralario.Data.Concrete.ReportTemplateLayout](T1.ReportTemplateLayout_Id, T1.ReportTemplateLayout_ReportTemplateId, T1.ReportTemplateLayout_Layout, T1.ReportTemplateLayout_CreatedBy, T1.ReportTemplateLayout_CreatedDate, T1.ReportTemplateLayout_UpdatedBy, T1.ReportTemplateLayout_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateLayout_Id, 
            T.ReportTemplateId AS ReportTemplateLayout_ReportTemplateId, 
            T.Layout AS ReportTemplateLayout_Layout, 
            T.CreatedBy AS ReportTemplateLayout_CreatedBy, 
            T.CreatedDate AS ReportTemplateLayout_CreatedDate, 
            T.UpdatedBy AS ReportTemplateLayout_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateLayout_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportTemplateLayout AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportTemplates view from 11 columns. Description comes after the IsPopular
		/// and IsActive flags here, whereas in the Reports view it follows Title, so each view's
		/// order has to be checked against its own entity.
		/// </summary>
		private static DbMappingView GetView300()
		{
			// Tags is read as one column, and the view does not split or parse its contents.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportTemplates
        [Bralario.Data.Concrete.ReportTemplate](T1.ReportTemplate_Id, T1.ReportTemplate_OrganisationId, T1.ReportTemplate_Title, T1.ReportTemplate_Tags, T1.ReportTemplate_IsPopular, T1.ReportTemplate_IsActive, T1.ReportTemplate_Description, T1.ReportTemplate_CreatedBy, T1.ReportTemplate_CreatedDate, T1.ReportTemplate_UpdatedBy, T1.ReportTemplate_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplate_Id, 
            T.OrganisationId AS ReportTemplate_OrganisationId, 
            T.Title AS ReportTemplate_Title, 
            T.Tags AS ReportTemplate_Tags, 
            T.IsPopular AS ReportTemplate_IsPopular, 
            T.IsActive AS ReportTemplate_IsActive, 
            T.Description AS ReportTemplate_Description, 
            T.CreatedBy AS ReportTemplate_CreatedBy, 
            T.CreatedDate AS ReportTemplate_CreatedDate, 
            T.UpdatedBy AS ReportTemplate_UpdatedBy, 
            T.UpdatedDate AS ReportTemplate_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportTemplate AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportTemplateShares view from 7 columns. Unlike the ReportShares view, it
		/// carries no OrganisationId, ContactId or SecurityLevelId, only BaseSecurityLevelId
		/// besides the template id and audit fields.
		/// </summary>
		private static DbMappingView GetView301()
		{
			// SELECT VALUE returns each constructed ReportTemplateShare directly instead of
			// wrapping it in a row, which is the form an entity set's query view has to take.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportTemplateShares
        [Bralario.Data.Concrete.ReportTemplateShare](T1.ReportTemplateShare_Id, T1.ReportTemplateShare_ReportTemplateId, T1.ReportTemplateShare_BaseSecurityLevelId, T1.ReportTemplateShare_CreatedBy, T1.ReportTemplateShare_CreatedDate, T1.ReportTemplateShare_UpdatedBy, T1.ReportTemplateShare_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateShare_Id, 
            T.ReportTemplateId AS ReportTemplateShare_ReportTemplateId, 
            T.BaseSecurityLevelId AS ReportTemplateShare_BaseSecurityLevelId, 
            T.CreatedBy AS ReportTemplateShare_CreatedBy, 
            T.CreatedDate AS ReportTemplateShare_CreatedDate, 
            T.UpdatedBy AS ReportTemplateShare_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateShare_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportTemplateShare AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ReportTemplateRuns view from 9 columns. It mirrors the ReportRuns view, with
		/// ReportTemplateId where that one has ReportId.
		/// </summary>
		private static DbMappingView GetView302()
		{
			// No grouping happens here. Several rows with the same ReportTemplateId and ContactId
			// would each produce their own entity, and each would keep its own Count.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ReportTemplateRuns
        [Bralario.Data.Concrete.ReportTemplateRun](T1.ReportTemplateRun_Id, T1.ReportTemplateRun_OrganisationId, T1.ReportTemplateRun_ReportTemplateId, T1.ReportTemplateRun_ContactId, T1.ReportTemplateRun_Count, T1.ReportTemplateRun_CreatedBy, T1.ReportTemplateRun_CreatedDate, T1.ReportTemplateRun_UpdatedBy, T1.ReportTemplateRun_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ReportTemplateRun_Id, 
            T.OrganisationId AS ReportTemplateRun_OrganisationId, 
            T.ReportTemplateId AS ReportTemplateRun_ReportTemplateId, 
            T.ContactId AS ReportTemplateRun_ContactId, 
            T.Count AS ReportTemplateRun_Count, 
            T.CreatedBy AS ReportTemplateRun_CreatedBy, 
            T.CreatedDate AS ReportTemplateRun_CreatedDate, 
            T.UpdatedBy AS ReportTemplateRun_UpdatedBy, 
            T.UpdatedDate AS ReportTemplateRun_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ReportTemplateRun AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the SentNotificationLogs view from 9 columns, with no OrganisationId. The column
		/// and property are spelled Username with a lower-case n, unlike UserName in the
		/// PurchaseHistory and recent-item views, so this view's spelling must be kept when editing
		/// it.
		/// </summary>
		private static DbMappingView GetView303()
		{
			// LastDailyNotificationSentTime is passed through as stored, and the view computes no
			// time of its own.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing SentNotificationLogs
        [Bralario.Data.Concrete.SentNotificationLog](T1.SentNotificationLog_Id, T1.SentNotificationLog_Username, T1.SentNotificationLog_NotificationId, T1.SentNotificationLog_AnnouncementId, T1.SentNotificationLog_LastDailyNotificationSentTime, T1.SentNotificationLog_CreatedBy, T1.SentNotificationLog_CreatedDate, T1.SentNotificationLog_UpdatedBy, T1.SentNotificationLog_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS SentNotificationLog_Id, 
            T.Username AS SentNotificationLog_Username, 
            T.NotificationId AS SentNotificationLog_NotificationId, 
            T.AnnouncementId AS SentNotificationLog_AnnouncementId, 
            T.LastDailyNotificationSentTime AS SentNotificationLog_LastDailyNotificationSentTime, 
            T.CreatedBy AS SentNotificationLog_CreatedBy, 
            T.CreatedDate AS SentNotificationLog_CreatedDate, 
            T.UpdatedBy AS SentNotificationLog_UpdatedBy, 
            T.UpdatedDate AS SentNotificationLog_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.SentNotificationLog AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ShareSetDocuments view from 12 columns. It holds four separate ids
		/// (ProjectId, ShareSetId, DocumentId and DocumentVersionId), each copied as a plain value
		/// without a join.
		/// </summary>
		private static DbMappingView GetView304()
		{
			// Notify and IsActive come just before the audit columns. With no filter, rows whose
			// IsActive is false still become entities.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ShareSetDocuments
        [Bralario.Data.Concrete.ShareSetDocument](T1.ShareSetDocument_Id, T1.ShareSetDocument_OrganisationId, T1.ShareSetDocument_ProjectId, T1.ShareSetDocument_ShareSetId, T1.ShareSetDocument_DocumentId, T1.ShareSetDocument_DocumentVersionId, T1.ShareSetDocument_Notify, T1.ShareSetDocument_IsActive, T1.ShareSetDocument_CreatedBy, T1.ShareSetDocument_CreatedDate, T1.ShareSetDocument_UpdatedBy, T1.ShareSetDocument_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSetDocument_Id, 
            T.OrganisationId AS ShareSetDocument_OrganisationId, 
            T.ProjectId AS ShareSetDocument_ProjectId, 
            T.ShareSetId AS ShareSetDocument_ShareSetId, 
            T.DocumentId AS ShareSetDocument_DocumentId, 
            T.DocumentVersionId AS ShareSetDocument_DocumentVersionId, 
            T.Notify AS ShareSetDocument_Notify, 
            T.IsActive AS ShareSetDocument_IsActive, 
            T.CreatedBy AS ShareSetDocument_CreatedBy, 
            T.CreatedDate AS ShareSetDocument_CreatedDate, 
            T.UpdatedBy AS ShareSetDocument_UpdatedBy, 
            T.UpdatedDate AS ShareSetDocument_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ShareSetDocument AS T
    ) AS T1");
		}

		/// <summary>
		/// Builds the ShareSets view from 11 columns, in the order Id, OrganisationId, ProjectId,
		/// Title, Description, IsSharedWithAll, IsActive and then the four audit fields.
		/// </summary>
		private static DbMappingView GetView305()
		{
			// IsSharedWithAll is read as one plain column, and the view does not expand it into
			// ShareSetDocument rows or any other set.
			return new DbMappingView(
@"
    SELECT VALUE -- Constructing ShareSets
        [Bralario.Data.Concrete.ShareSet](T1.ShareSet_Id, T1.ShareSet_OrganisationId, T1.ShareSet_ProjectId, T1.ShareSet_Title, T1.ShareSet_Description, T1.ShareSet_IsSharedWithAll, T1.ShareSet_IsActive, T1.ShareSet_CreatedBy, T1.ShareSet_CreatedDate, T1.ShareSet_UpdatedBy, T1.ShareSet_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS ShareSet_Id, 
            T.OrganisationId AS ShareSet_OrganisationId, 
            T.ProjectId AS ShareSet_ProjectId, 
            T.Title AS ShareSet_Title, 
            T.Description AS ShareSet_Description, 
            T.IsSharedWithAll AS ShareSet_IsSharedWithAll, 
            T.IsActive AS ShareSet_IsActive, 
            T.CreatedBy AS ShareSet_CreatedBy, 
            T.CreatedDate AS ShareSet_CreatedDate, 
            T.UpdatedBy AS ShareSet_UpdatedBy, 
            T.UpdatedDate AS ShareSet_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.ShareSet AS T
    ) AS T1");
		}
	}

	#endregion
}
