namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Core.Mapping;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    [GeneratedCodeAttribute("Entity Framework 6 Power Tools", "0.9.2.0")]
    internal sealed class ViewsForBaseEntitySets155d8c4cfa3401325b6b33a59994df403ce1579a85577c126dd17ce71996e9ee : DbMappingViewCache
    {
        public override string MappingHashValue
        {
            get
            {
                return "155d8c4cfa3401325b6b33a59994df403ce1579a85577c126dd17ce71996e9ee";
            }
        }
    
        public override DbMappingView GetView(EntitySetBase extent)
        {
            if (extent == null)
            {
                throw new ArgumentNullException("extent");
            }
    
            var key = extent.EntityContainer.Name + "." + extent.Name;
            if (key == "CodeFirstDatabase.Application")
            {
                return GetView0();
            }
    
            if (key == "CodeFirstDatabase.AuthorizedApplication")
            {
                return GetView1();
            }
    
            if (key == "CodeFirstDatabase.PreAuthorizedApplication")
            {
                return GetView2();
            }
    
            if (key == "AppDbContext.Applications")
            {
                return GetView3();
            }
    
            if (key == "AppDbContext.AuthorizedApplications")
            {
                return GetView4();
            }
    
            if (key == "AppDbContext.PreAuthorizedApplications")
            {
                return GetView5();
            }
    
            return null;
        }
    
        private static DbMappingView GetView0()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing Application
        [CodeFirstDatabaseSchema.Application](T1.Application_Id, T1.Application_PrivateKey, T1.Application_ApplicationKey, T1.Application_CompanyName, T1.Application_OwnerEmail, T1.Application_ApplicationType, T1.Application_ApplicationName, T1.Application_Description, T1.Application_CallbackUrl, T1.Application_IsPublic, T1.Application_IsActive, T1.Application_AutoConfirm, T1.Application_IsInvoiceLink, T1.Application_InvoiceLink, T1.Application_IsContactLink, T1.Application_ContactLink, T1.Application_IsStaffLink, T1.Application_StaffLink, T1.Application_IsProjectLink, T1.Application_ProjectLink, T1.Application_IsReportLink, T1.Application_ReportLink, T1.Application_IsPortalLink, T1.Application_PortalLink, T1.Application_CreatedBy, T1.Application_CreatedDate, T1.Application_UpdatedBy, T1.Application_UpdatedDate, T1.Application_IsApproved, T1.Application_IsPendingApproval, T1.Application_ApprovedBy, T1.Application_ApprovalDate, T1.Application_LogoImage, T1.Application_WebsiteUrl, T1.Application_AllowFreeTrial)
    FROM (
        SELECT 
            T.Id AS Application_Id, 
            T.PrivateKey AS Application_PrivateKey, 
            T.ApplicationKey AS Application_ApplicationKey, 
            T.CompanyName AS Application_CompanyName, 
            T.OwnerEmail AS Application_OwnerEmail, 
            T.ApplicationType AS Application_ApplicationType, 
            T.ApplicationName AS Application_ApplicationName, 
            T.Description AS Application_Description, 
            T.CallbackUrl AS Application_CallbackUrl, 
            T.IsPublic AS Application_IsPublic, 
            T.IsActive AS Application_IsActive, 
            T.AutoConfirm AS Application_AutoConfirm, 
            T.IsInvoiceLink AS Application_IsInvoiceLink, 
            T.InvoiceLink AS Application_InvoiceLink, 
            T.IsContactLink AS Application_IsContactLink, 
            T.ContactLink AS Application_ContactLink, 
            T.IsStaffLink AS Application_IsStaffLink, 
            T.StaffLink AS Application_StaffLink, 
            T.IsProjectLink AS Application_IsProjectLink, 
            T.ProjectLink AS Application_ProjectLink, 
            T.IsReportLink AS Application_IsReportLink, 
            T.ReportLink AS Application_ReportLink, 
            T.IsPortalLink AS Application_IsPortalLink, 
            T.PortalLink AS Application_PortalLink, 
            T.CreatedBy AS Application_CreatedBy, 
            T.CreatedDate AS Application_CreatedDate, 
            T.UpdatedBy AS Application_UpdatedBy, 
            T.UpdatedDate AS Application_UpdatedDate, 
            T.IsApproved AS Application_IsApproved, 
            T.IsPendingApproval AS Application_IsPendingApproval, 
            T.ApprovedBy AS Application_ApprovedBy, 
            T.ApprovalDate AS Application_ApprovalDate, 
            T.LogoImage AS Application_LogoImage, 
            T.WebsiteUrl AS Application_WebsiteUrl, 
            T.AllowFreeTrial AS Application_AllowFreeTrial, 
            True AS _from0
        FROM AppDbContext.Applications AS T
    ) AS T1");
            return view;
        }
    
        private static DbMappingView GetView1()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing AuthorizedApplication
        [CodeFirstDatabaseSchema.AuthorizedApplication](T1.AuthorizedApplication_Id, T1.AuthorizedApplication_Slug, T1.AuthorizedApplication_Username, T1.AuthorizedApplication_ApplicationId, T1.AuthorizedApplication_IsActive, T1.AuthorizedApplication_CreatedBy, T1.AuthorizedApplication_CreatedDate, T1.AuthorizedApplication_UpdatedBy, T1.AuthorizedApplication_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS AuthorizedApplication_Id, 
            T.Slug AS AuthorizedApplication_Slug, 
            T.Username AS AuthorizedApplication_Username, 
            T.ApplicationId AS AuthorizedApplication_ApplicationId, 
            T.IsActive AS AuthorizedApplication_IsActive, 
            T.CreatedBy AS AuthorizedApplication_CreatedBy, 
            T.CreatedDate AS AuthorizedApplication_CreatedDate, 
            T.UpdatedBy AS AuthorizedApplication_UpdatedBy, 
            T.UpdatedDate AS AuthorizedApplication_UpdatedDate, 
            True AS _from0
        FROM AppDbContext.AuthorizedApplications AS T
    ) AS T1");
            return view;
        }
    
        private static DbMappingView GetView2()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing PreAuthorizedApplication
        [CodeFirstDatabaseSchema.PreAuthorizedApplication](T1.PreAuthorizedApplication_Id, T1.PreAuthorizedApplication_ApplicationId, T1.PreAuthorizedApplication_Slug, T1.PreAuthorizedApplication_IsActive, T1.PreAuthorizedApplication_CreatedBy, T1.PreAuthorizedApplication_CreatedDate, T1.PreAuthorizedApplication_UpdatedBy, T1.PreAuthorizedApplication_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS PreAuthorizedApplication_Id, 
            T.ApplicationId AS PreAuthorizedApplication_ApplicationId, 
            T.Slug AS PreAuthorizedApplication_Slug, 
            T.IsActive AS PreAuthorizedApplication_IsActive, 
            T.CreatedBy AS PreAuthorizedApplication_CreatedBy, 
            T.CreatedDate AS PreAuthorizedApplication_CreatedDate, 
            T.UpdatedBy AS PreAuthorizedApplication_UpdatedBy, 
            T.UpdatedDate AS PreAuthorizedApplication_UpdatedDate, 
            True AS _from0
        FROM AppDbContext.PreAuthorizedApplications AS T
    ) AS T1");
            return view;
        }
    
        private static DbMappingView GetView3()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing Applications
        [Bralario.Data.Concrete.Application](T1.Application_Id, T1.Application_PrivateKey, T1.Application_ApplicationKey, T1.Application_CompanyName, T1.Application_OwnerEmail, T1.Application_ApplicationType, T1.Application_ApplicationName, T1.Application_Description, T1.Application_CallbackUrl, T1.Application_IsPublic, T1.Application_IsActive, T1.Application_AutoConfirm, T1.Application_IsInvoiceLink, T1.Application_InvoiceLink, T1.Application_IsContactLink, T1.Application_ContactLink, T1.Application_IsStaffLink, T1.Application_StaffLink, T1.Application_IsProjectLink, T1.Application_ProjectLink, T1.Application_IsReportLink, T1.Application_ReportLink, T1.Application_IsPortalLink, T1.Application_PortalLink, T1.Application_CreatedBy, T1.Application_CreatedDate, T1.Application_UpdatedBy, T1.Application_UpdatedDate, T1.Application_IsApproved, T1.Application_IsPendingApproval, T1.Application_ApprovedBy, T1.Application_ApprovalDate, T1.Application_LogoImage, T1.Application_WebsiteUrl, T1.Application_AllowFreeTrial)
    FROM (
        SELECT 
            T.Id AS Application_Id, 
            T.PrivateKey AS Application_PrivateKey, 
            T.ApplicationKey AS Application_ApplicationKey, 
            T.CompanyName AS Application_CompanyName, 
            T.OwnerEmail AS Application_OwnerEmail, 
            T.ApplicationType AS Application_ApplicationType, 
            T.ApplicationName AS Application_ApplicationName, 
            T.Description AS Application_Description, 
            T.CallbackUrl AS Application_CallbackUrl, 
            T.IsPublic AS Application_IsPublic, 
            T.IsActive AS Application_IsActive, 
            T.AutoConfirm AS Application_AutoConfirm, 
            T.IsInvoiceLink AS Application_IsInvoiceLink, 
            T.InvoiceLink AS Application_InvoiceLink, 
            T.IsContactLink AS Application_IsContactLink, 
            T.ContactLink AS Application_ContactLink, 
            T.IsStaffLink AS Application_IsStaffLink, 
            T.StaffLink AS Application_StaffLink, 
            T.IsProjectLink AS Application_IsProjectLink, 
            T.ProjectLink AS Application_ProjectLink, 
            T.IsReportLink AS Application_IsReportLink, 
            T.ReportLink AS Application_ReportLink, 
            T.IsPortalLink AS Application_IsPortalLink, 
            T.PortalLink AS Application_PortalLink, 
            T.CreatedBy AS Application_CreatedBy, 
            T.CreatedDate AS Application_CreatedDate, 
            T.UpdatedBy AS Application_UpdatedBy, 
            T.UpdatedDate AS Application_UpdatedDate, 
            T.IsApproved AS Application_IsApproved, 
            T.IsPendingApproval AS Application_IsPendingApproval, 
            T.ApprovedBy AS Application_ApprovedBy, 
            T.ApprovalDate AS Application_ApprovalDate, 
            T.LogoImage AS Application_LogoImage, 
            T.WebsiteUrl AS Application_WebsiteUrl, 
            T.AllowFreeTrial AS Application_AllowFreeTrial, 
            True AS _from0
        FROM CodeFirstDatabase.Application AS T
    ) AS T1");
            return view;
        }
    
        private static DbMappingView GetView4()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing AuthorizedApplications
        [Bralario.Data.Concrete.AuthorizedApplication](T1.AuthorizedApplication_Id, T1.AuthorizedApplication_Slug, T1.AuthorizedApplication_Username, T1.AuthorizedApplication_ApplicationId, T1.AuthorizedApplication_IsActive, T1.AuthorizedApplication_CreatedBy, T1.AuthorizedApplication_CreatedDate, T1.AuthorizedApplication_UpdatedBy, T1.AuthorizedApplication_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS AuthorizedApplication_Id, 
            T.Slug AS AuthorizedApplication_Slug, 
            T.Username AS AuthorizedApplication_Username, 
            T.ApplicationId AS AuthorizedApplication_ApplicationId, 
            T.IsActive AS AuthorizedApplication_IsActive, 
            T.CreatedBy AS AuthorizedApplication_CreatedBy, 
            T.CreatedDate AS AuthorizedApplication_CreatedDate, 
            T.UpdatedBy AS AuthorizedApplication_UpdatedBy, 
            T.UpdatedDate AS AuthorizedApplication_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.AuthorizedApplication AS T
    ) AS T1");
            return view;
        }
    
        private static DbMappingView GetView5()
        {
            var @view = new DbMappingView(
                  @"
    SELECT VALUE -- Constructing PreAuthorizedApplications
        [Bralario.Data.Concrete.PreAuthorizedApplication](T1.PreAuthorizedApplication_Id, T1.PreAuthorizedApplication_ApplicationId, T1.PreAuthorizedApplication_Slug, T1.PreAuthorizedApplication_IsActive, T1.PreAuthorizedApplication_CreatedBy, T1.PreAuthorizedApplication_CreatedDate, T1.PreAuthorizedApplication_UpdatedBy, T1.PreAuthorizedApplication_UpdatedDate)
    FROM (
        SELECT 
            T.Id AS PreAuthorizedApplication_Id, 
            T.ApplicationId AS PreAuthorizedApplication_ApplicationId, 
            T.Slug AS PreAuthorizedApplication_Slug, 
            T.IsActive AS PreAuthorizedApplication_IsActive, 
            T.CreatedBy AS PreAuthorizedApplication_CreatedBy, 
            T.CreatedDate AS PreAuthorizedApplication_CreatedDate, 
            T.UpdatedBy AS PreAuthorizedApplication_UpdatedBy, 
            T.UpdatedDate AS PreAuthorizedApplication_UpdatedDate, 
            True AS _from0
        FROM CodeFirstDatabase.PreAuthorizedApplication AS T
    ) AS T1");
            return view;
        }
    }
}
