namespace Bralario.L10n {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Strings {

        /// <summary>
        ///   Looks up a localized string similar to WIP IS NOW ASSIGNED TO INVOICE #.
        /// </summary>
        public static string WIP_IS_NOW_ASSIGNED_TO_INVOICE_HASHSIGN {
            get {
                return ResourceManager.GetString("WIP_IS_NOW_ASSIGNED_TO_INVOICE_HASHSIGN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP records transferred.
        /// </summary>
        public static string WIP_Records_Transferred {
            get {
                return ResourceManager.GetString("WIP_Records_Transferred", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP records transferred successfully:.
        /// </summary>
        public static string WIP_Records_Transferred_Successfully {
            get {
                return ResourceManager.GetString("WIP_Records_Transferred_Successfully", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP transaction(s) selected.
        /// </summary>
        public static string WIP_selected {
            get {
                return ResourceManager.GetString("WIP_selected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Total.
        /// </summary>
        public static string WIP_Total {
            get {
                return ResourceManager.GetString("WIP_Total", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Transfer.
        /// </summary>
        public static string Wip_Transfer {
            get {
                return ResourceManager.GetString("Wip_Transfer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No WIP transactions selected. Please select one or more transactions to transfer..
        /// </summary>
        public static string WIP_Transfer_No_Transactions_Selected {
            get {
                return ResourceManager.GetString("WIP_Transfer_No_Transactions_Selected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Transfer Summary.
        /// </summary>
        public static string WIP_Transfer_Summay {
            get {
                return ResourceManager.GetString("WIP_Transfer_Summay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WARNING - WIP transactions selected to transfer, relating to projects where a write-off has been raised.These balance values will recalculate onSave.Continue with the transfer, or cancel to remove the relevant transaction..
        /// </summary>
        public static string WIP_Transfer_WriteOff_Warning {
            get {
                return ResourceManager.GetString("WIP_Transfer_WriteOff_Warning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Analysis.
        /// </summary>
        public static string WIPAnalysis {
            get {
                return ResourceManager.GetString("WIPAnalysis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Approval Status.
        /// </summary>
        public static string WIPApprovalStatus {
            get {
                return ResourceManager.GetString("WIPApprovalStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Auto Approved.
        /// </summary>
        public static string WIPAutoApproved {
            get {
                return ResourceManager.GetString("WIPAutoApproved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Charge.
        /// </summary>
        public static string WipCharge {
            get {
                return ResourceManager.GetString("WipCharge", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Cost.
        /// </summary>
        public static string WIPCost {
            get {
                return ResourceManager.GetString("WIPCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Excl Draft.
        /// </summary>
        public static string WipExcludingDraftValue {
            get {
                return ResourceManager.GetString("WipExcludingDraftValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP In Range.
        /// </summary>
        public static string WipInRange {
            get {
                return ResourceManager.GetString("WipInRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Manager Approved.
        /// </summary>
        public static string WIPManagerApproved {
            get {
                return ResourceManager.GetString("WIPManagerApproved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP On Draft.
        /// </summary>
        public static string WipOnDraftValue {
            get {
                return ResourceManager.GetString("WipOnDraftValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Recovery.
        /// </summary>
        public static string WIPRecovery {
            get {
                return ResourceManager.GetString("WIPRecovery", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Total.
        /// </summary>
        public static string WIPTotal {
            get {
                return ResourceManager.GetString("WIPTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Total Cost.
        /// </summary>
        public static string WIPTotalCost {
            get {
                return ResourceManager.GetString("WIPTotalCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP.
        /// </summary>
        public static string WipTransactions {
            get {
                return ResourceManager.GetString("WipTransactions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Only.
        /// </summary>
        public static string WIPTransactionsOnly {
            get {
                return ResourceManager.GetString("WIPTransactionsOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Transfer.
        /// </summary>
        public static string WipTransfer {
            get {
                return ResourceManager.GetString("WipTransfer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Unapproved.
        /// </summary>
        public static string WIPUnapproved {
            get {
                return ResourceManager.GetString("WIPUnapproved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Value.
        /// </summary>
        public static string WIPValue {
            get {
                return ResourceManager.GetString("WIPValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Value Total.
        /// </summary>
        public static string WIPValueTotal {
            get {
                return ResourceManager.GetString("WIPValueTotal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off.
        /// </summary>
        public static string WipWriteOff {
            get {
                return ResourceManager.GetString("WipWriteOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WIP Write Off Reason Codes.
        /// </summary>
        public static string WIPWriteOffReasonCodes {
            get {
                return ResourceManager.GetString("WIPWriteOffReasonCodes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Reasons.
        /// </summary>
        public static string WIPWriteOffReasons {
            get {
                return ResourceManager.GetString("WIPWriteOffReasons", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to With.
        /// </summary>
        public static string With {
            get {
                return ResourceManager.GetString("With", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Without Pay.
        /// </summary>
        public static string WithoutPay {
            get {
                return ResourceManager.GetString("WithoutPay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Word Version.
        /// </summary>
        public static string Word {
            get {
                return ResourceManager.GetString("Word", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Word Table.
        /// </summary>
        public static string WordTable {
            get {
                return ResourceManager.GetString("WordTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Budget Section.
        /// </summary>
        public static string WordTableSectionBudget {
            get {
                return ResourceManager.GetString("WordTableSectionBudget", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionBudgetHeader {
            get {
                return ResourceManager.GetString("WordTableSectionBudgetHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Details.
        /// </summary>
        public static string WordTableSectionCappedDetails {
            get {
                return ResourceManager.GetString("WordTableSectionCappedDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer.
        /// </summary>
        public static string WordTableSectionCappedFooter {
            get {
                return ResourceManager.GetString("WordTableSectionCappedFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionCappedHeader {
            get {
                return ResourceManager.GetString("WordTableSectionCappedHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Break Down Section.
        /// </summary>
        public static string WordTableSectionCappedPhase {
            get {
                return ResourceManager.GetString("WordTableSectionCappedPhase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Summary Details.
        /// </summary>
        public static string WordTableSectionDetails {
            get {
                return ResourceManager.GetString("WordTableSectionDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Details.
        /// </summary>
        public static string WordTableSectionFixedDetails {
            get {
                return ResourceManager.GetString("WordTableSectionFixedDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fixed Fee Section.
        /// </summary>
        public static string WordTableSectionFixedFee {
            get {
                return ResourceManager.GetString("WordTableSectionFixedFee", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer.
        /// </summary>
        public static string WordTableSectionFixedFooter {
            get {
                return ResourceManager.GetString("WordTableSectionFixedFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionFixedHeader {
            get {
                return ResourceManager.GetString("WordTableSectionFixedHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Break Down Section.
        /// </summary>
        public static string WordTableSectionFixedPhase {
            get {
                return ResourceManager.GetString("WordTableSectionFixedPhase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer.
        /// </summary>
        public static string WordTableSectionFooter {
            get {
                return ResourceManager.GetString("WordTableSectionFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer(Show only till the Task List Level).
        /// </summary>
        public static string WordTableSectionGroupOneFooter {
            get {
                return ResourceManager.GetString("WordTableSectionGroupOneFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header(Show only till the Task List Level).
        /// </summary>
        public static string WordTableSectionGroupOneHeader {
            get {
                return ResourceManager.GetString("WordTableSectionGroupOneHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionHeader {
            get {
                return ResourceManager.GetString("WordTableSectionHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Percent Complete.
        /// </summary>
        public static string WordTableSectionPercent {
            get {
                return ResourceManager.GetString("WordTableSectionPercent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Percentage Complete Details.
        /// </summary>
        public static string WordTableSectionPercentDetails {
            get {
                return ResourceManager.GetString("WordTableSectionPercentDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer.
        /// </summary>
        public static string WordTableSectionPercentFooter {
            get {
                return ResourceManager.GetString("WordTableSectionPercentFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionPercentHeader {
            get {
                return ResourceManager.GetString("WordTableSectionPercentHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Percentage Complete Break Down Section.
        /// </summary>
        public static string WordTableSectionPercentPhase {
            get {
                return ResourceManager.GetString("WordTableSectionPercentPhase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Break Down Section.
        /// </summary>
        public static string WordTableSectionPhase {
            get {
                return ResourceManager.GetString("WordTableSectionPhase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fee Bak Down Mixed Section.
        /// </summary>
        public static string WordTableSectionPhaseMixed {
            get {
                return ResourceManager.GetString("WordTableSectionPhaseMixed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rates &amp; Details.
        /// </summary>
        public static string WordTableSectionRatesDetails {
            get {
                return ResourceManager.GetString("WordTableSectionRatesDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Footer.
        /// </summary>
        public static string WordTableSectionRatesFooter {
            get {
                return ResourceManager.GetString("WordTableSectionRatesFooter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Section Header.
        /// </summary>
        public static string WordTableSectionRatesHeader {
            get {
                return ResourceManager.GetString("WordTableSectionRatesHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rates &amp; Details Break Down Section.
        /// </summary>
        public static string WordTableSectionRatesPhase {
            get {
                return ResourceManager.GetString("WordTableSectionRatesPhase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Summary Section.
        /// </summary>
        public static string WordTableSectionSummary {
            get {
                return ResourceManager.GetString("WordTableSectionSummary", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Totals.
        /// </summary>
        public static string WordTableSectionTotals {
            get {
                return ResourceManager.GetString("WordTableSectionTotals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Word Template.
        /// </summary>
        public static string WordTemplate {
            get {
                return ResourceManager.GetString("WordTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Word Templates.
        /// </summary>
        public static string WordTemplates {
            get {
                return ResourceManager.GetString("WordTemplates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Word Template XYZ layout with latest changes is fetched successfully.
        /// </summary>
        public static string WordTemplateXYZLayoutUpdated {
            get {
                return ResourceManager.GetString("WordTemplateXYZLayoutUpdated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work.
        /// </summary>
        public static string Work {
            get {
                return ResourceManager.GetString("Work", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Service Address.
        /// </summary>
        public static string WorkAddress {
            get {
                return ResourceManager.GetString("WorkAddress", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown.
        /// </summary>
        public static string WorkBreakdown {
            get {
                return ResourceManager.GetString("WorkBreakdown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown Budget.
        /// </summary>
        public static string WorkBreakdownBudget {
            get {
                return ResourceManager.GetString("WorkBreakdownBudget", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown: Budget &amp; Actuals.
        /// </summary>
        public static string WorkBreakdownBudgetVActuals {
            get {
                return ResourceManager.GetString("WorkBreakdownBudgetVActuals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown Details.
        /// </summary>
        public static string WorkBreakdownDetails {
            get {
                return ResourceManager.GetString("WorkBreakdownDetails", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown items cannot be created as XYZABC.
        /// </summary>
        public static string WorkBreakdownItemCannotBeCreatedAsXYZ {
            get {
                return ResourceManager.GetString("WorkBreakdownItemCannotBeCreatedAsXYZ", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown items cannot be deleted.
        /// </summary>
        public static string WorkBreakdownItemCannotBeDeleted {
            get {
                return ResourceManager.GetString("WorkBreakdownItemCannotBeDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown items cannot be moved as XYZABC.
        /// </summary>
        public static string WorkBreakdownItemCannotBeMovedAsXYZ {
            get {
                return ResourceManager.GetString("WorkBreakdownItemCannotBeMovedAsXYZ", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown items cannot be updated as XYZABC.
        /// </summary>
        public static string WorkBreakdownItemCannotBeUpdatedAsXYZ {
            get {
                return ResourceManager.GetString("WorkBreakdownItemCannotBeUpdatedAsXYZ", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdowns.
        /// </summary>
        public static string WorkBreakdowns {
            get {
                return ResourceManager.GetString("WorkBreakdowns", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown Tags.
        /// </summary>
        public static string WorkBreakdownTags {
            get {
                return ResourceManager.GetString("WorkBreakdownTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown Template.
        /// </summary>
        public static string WorkBreakdownTemplate {
            get {
                return ResourceManager.GetString("WorkBreakdownTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected work breakdown template could not be applied..
        /// </summary>
        public static string WorkBreakdownTemplateFailed {
            get {
                return ResourceManager.GetString("WorkBreakdownTemplateFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown Templates.
        /// </summary>
        public static string WorkBreakdownTemplates {
            get {
                return ResourceManager.GetString("WorkBreakdownTemplates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The selected work breakdown template was applied successfully..
        /// </summary>
        public static string WorkBreakdownTemplateSuccess {
            get {
                return ResourceManager.GetString("WorkBreakdownTemplateSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Breakdown View/Edit.
        /// </summary>
        public static string WorkBreakdownViewEdit {
            get {
                return ResourceManager.GetString("WorkBreakdownViewEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Work Email.
        /// </summary>
        public static string WorkEmail {
            get {
                return ResourceManager.GetString("WorkEmail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} invited you to streamline work faster with our SharePoint app for Projects: Bralario (Projects). Install it on your computer that holds Projects to instantly share I-Books, Project Plans and other Project related documents anywhere, anytime. Create a new Work Breakdown in your Project and see the magic happen. Thank you!.
        /// </summary>
        public static string Working_Files_SPY_Body {
            get {
                return ResourceManager.GetString("Working_Files_SPY_Body", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} invited you to streamline work faster with our SharePoint app for Projects: Bralario (Projects) - Working Files.
        /// </summary>
        public static string Working_Files_SPY_Header {
            get {
                return ResourceManager.GetString("Working_Files_SPY_Header", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Working Files.
        /// </summary>
        public static string WorkingFiles {
            get {
                return ResourceManager.GetString("WorkingFiles", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Working files link opened in the browser window..
        /// </summary>
        public static string WorkingFilesLink {
            get {
                return ResourceManager.GetString("WorkingFilesLink", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Working Week.
        /// </summary>
        public static string WorkingWeek {
            get {
                return ResourceManager.GetString("WorkingWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workshop.
        /// </summary>
        public static string Workshop {
            get {
                return ResourceManager.GetString("Workshop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workspace.
        /// </summary>
        public static string Workspace {
            get {
                return ResourceManager.GetString("Workspace", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workspace has been created successfully. Do you want to over ride the naming format here?.
        /// </summary>
        public static string WorkspaceHasBeenCreatedSuccessfully {
            get {
                return ResourceManager.GetString("WorkspaceHasBeenCreatedSuccessfully", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to To Integrate your Workspace with Teams, you will need to manually add the Bralario Project app to your Team and select the appropriate channel, by clicking the “+” icon..
        /// </summary>
        public static string WorkspaceIntegrateHeader {
            get {
                return ResourceManager.GetString("WorkspaceIntegrateHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workspace Members.
        /// </summary>
        public static string WorkspaceMembers {
            get {
                return ResourceManager.GetString("WorkspaceMembers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workspace Name.
        /// </summary>
        public static string WorkspaceName {
            get {
                return ResourceManager.GetString("WorkspaceName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Workspace and Teams project. It is also possible to use the workspace naming format as set or override the naming format here.&lt;/p&gt;&lt;p&gt;Useable Parameters&lt;extname&gt; [extname] &lt;ucode&gt; [Developer Code] &lt;fyear&gt; [Year project recorded] &lt;classcode&gt; [Class or Sub Class Code] &lt;projno&gt; [Project Id].
        /// </summary>
        public static string WorkspaceNameTooltip {
            get {
                return ResourceManager.GetString("WorkspaceNameTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string for the workspace naming format.
        /// </summary>
        public static string WorkspaceNamingFormat {
            get {
                return ResourceManager.GetString("WorkspaceNamingFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;p&gt;Once your settings are confirmed please Save and the Workspace for this Project will be created for you. It is possible at a later stage to override the naming format used if required.&lt;/p&gt;&lt;p&gt;Auto-Integrate with Teams if enabled will create a Teams channel for the project, add it as a tab and pin it to the channels tab bar. The necessary permissions are also created for the associated SharePoint document library and folder.&lt;/p&gt;.
        /// </summary>
        public static string WorkspaceProjectNotSitePerProjectTooltip {
            get {
                return ResourceManager.GetString("WorkspaceProjectNotSitePerProjectTooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enabling Teams will be integrated with the Project Portfolio general workspace (a general workspace is one that is not a site per Project and has its own space and dedicated Library).&lt;br /&gt;&lt;br /&gt;Ensure that the Bralario - Project &amp; Portfolio App for Teams is installed, ideally at the organisational level, so that you get the full benefit of the App to the tab and channel.&lt;br /&gt;&lt;br /&gt;By clicking “save”, you are initialising a setup process. The link will be available to access once the process has been completed. You will receive an email once the process is complete to notify you and a link has been sent to your “all hands on deck” channel within teams to advise. You will have access to the link in the Projects module or reports area.
        /// </summary>
        public static string WorkspaceSection_ActivateTeamsPopUpText {
            get {
                return ResourceManager.GetString("WorkspaceSection_ActivateTeamsPopUpText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Project will be added with its own Class Code and Sub Class Code to create its own dedicated space in SharePoint. Enabling Teams will mean that a dedicated Teams workspace is created with collaboration space for the team to work in the Project Site (SharePoint) and team chat for your project.&lt;br /&gt;&lt;br /&gt;Ensure that the Bralario - Project &amp; Portfolio App for Teams is installed, ideally at the organisational level, so that you get the full benefit of the App to the tab and channel.&lt;br /&gt;&lt;br /&gt;By clicking “save”, you are initialising a setup process. You will receive an email once the process is complete to notify you and a link has been sent to your “all hands on deck” channel within teams to advise. You will have access to the link in the Projects module or reports area.&lt;br /&gt;&lt;br /&gt;If the Project has multisites then you can add in that Site and select the Team for that link. This will then automatically update all Projects linked out to it.
        /// </summary>
        public static string WorkspaceSection_BothTeamsAndSharepointEnabledPopUpText {
            get {
                return ResourceManager.GetString("WorkspaceSection_BothTeamsAndSharepointEnabledPopUpText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to When a global workspace exists for all projects, the project will be added as its own library and you will be able to select the project class and sub class that will be associated.&lt;br /&gt;&lt;br /&gt;Use this option if you don’t want a dedicated space per project (referred to as a project site).&lt;br /&gt;&lt;br /&gt;Enabling Teams will mean that Projects will be integrated with your Collab General Portfolio workspace.&lt;br /&gt;&lt;br /&gt;Once you save, Bralario will create your project library and once the permissions are set, we will email you the link so you can share it with your project team. We recommend making it available to staff for complete end-to-end integration.&lt;br /&gt;&lt;br /&gt;Ensure that the Bralario - Project &amp; Portfolio App for Teams is installed, ideally at the organisational level, so that you get the full benefit of the App to the tab and channel.. By clicking “save”, you are initialising a setup process. You will receive an email once the process is complete to notify you and a link has been sent to your “all hands on deck” channel within teams to advise. You will have access to the link in the Projects module or reports area.
        /// </summary>
        public static string WorkspaceSection_EnableUnifiedWorkspaceExplainerText {
            get {
                return ResourceManager.GetString("WorkspaceSection_EnableUnifiedWorkspaceExplainerText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unified Workspace will share the General Project Library always named General Project Documents. it creates all the top-level folders that contain the selected subclasses as YEAR chronological sub-class folders, when a new project that uses a workspace.. Always name same naming convention  [PID]&lt;projno&gt; [extname] &lt;ucode&gt; - YEAR - [Developer Code] &lt;fyear&gt; - Year = [Class or Sub Class Code] &lt;classcode&gt; - Class. Trim new documents before uploading.
        /// </summary>
        public static string WorkspaceSection_EnableUnifiedWorkspacePopUpText {
            get {
                return ResourceManager.GetString("WorkspaceSection_EnableUnifiedWorkspacePopUpText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unified workspace is only applicable if Default Setup is enabled.
        /// </summary>
        public static string WorkspaceSetupInfo {
            get {
                return ResourceManager.GetString("WorkspaceSetupInfo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enable it after saving project.
        /// </summary>
        public static string WorkspaceToggleDisableForNotIntergrateTeams {
            get {
                return ResourceManager.GetString("WorkspaceToggleDisableForNotIntergrateTeams", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;quot;You can manage the saved Team links from Site config -&amp;gt; Site integrated Teams.&amp;quot;.
        /// </summary>
        public static string WorkspaceToggleDisableNotIntergrateTeamsForProjectEdit {
            get {
                return ResourceManager.GetString("WorkspaceToggleDisableNotIntergrateTeamsForProjectEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Works Survey.
        /// </summary>
        public static string WorksSurvey {
            get {
                return ResourceManager.GetString("WorksSurvey", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off.
        /// </summary>
        public static string WriteOff {
            get {
                return ResourceManager.GetString("WriteOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Analysis.
        /// </summary>
        public static string WriteOffAnalysis {
            get {
                return ResourceManager.GetString("WriteOffAnalysis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Balance.
        /// </summary>
        public static string WriteOffBalance {
            get {
                return ResourceManager.GetString("WriteOffBalance", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Date.
        /// </summary>
        public static string WriteOffDate {
            get {
                return ResourceManager.GetString("WriteOffDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Ex. Tax.
        /// </summary>
        public static string WriteOffExTax {
            get {
                return ResourceManager.GetString("WriteOffExTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Inc. Tax.
        /// </summary>
        public static string WriteOffIncTax {
            get {
                return ResourceManager.GetString("WriteOffIncTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Reason Code.
        /// </summary>
        public static string WriteOffReasonCode {
            get {
                return ResourceManager.GetString("WriteOffReasonCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Reasons.
        /// </summary>
        public static string WriteOffReasons {
            get {
                return ResourceManager.GetString("WriteOffReasons", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Reverse.
        /// </summary>
        public static string WriteOffReverse {
            get {
                return ResourceManager.GetString("WriteOffReverse", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Staff.
        /// </summary>
        public static string WriteOffStaff {
            get {
                return ResourceManager.GetString("WriteOffStaff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Staff Id.
        /// </summary>
        public static string WriteOffStaffId {
            get {
                return ResourceManager.GetString("WriteOffStaffId", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Tax.
        /// </summary>
        public static string WriteOffTax {
            get {
                return ResourceManager.GetString("WriteOffTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Total Ex. Tax.
        /// </summary>
        public static string WriteOffTotalExTax {
            get {
                return ResourceManager.GetString("WriteOffTotalExTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Total Inc. Tax.
        /// </summary>
        public static string WriteOffTotalIncTax {
            get {
                return ResourceManager.GetString("WriteOffTotalIncTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Off Total Tax.
        /// </summary>
        public static string WriteOffTotalTax {
            get {
                return ResourceManager.GetString("WriteOffTotalTax", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Reply.
        /// </summary>
        public static string WriteReply {
            get {
                return ResourceManager.GetString("WriteReply", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Write Up/Down.
        /// </summary>
        public static string WRITEUPDOWN {
            get {
                return ResourceManager.GetString("WRITEUPDOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Written Off.
        /// </summary>
        public static string WrittenOff {
            get {
                return ResourceManager.GetString("WrittenOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Written Off Cost.
        /// </summary>
        public static string WrittenOffCost {
            get {
                return ResourceManager.GetString("WrittenOffCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Written Off Value.
        /// </summary>
        public static string WrittenOffValue {
            get {
                return ResourceManager.GetString("WrittenOffValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero.
        /// </summary>
        public static string Xero {
            get {
                return ResourceManager.GetString("Xero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You have cancelled the Xero authentication before its completion. Please try again..
        /// </summary>
        public static string XeroAuthFailedMessage {
            get {
                return ResourceManager.GetString("XeroAuthFailedMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect To Xero.
        /// </summary>
        public static string XeroConnect {
            get {
                return ResourceManager.GetString("XeroConnect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Contact Details Mismatch.
        /// </summary>
        public static string XeroContactDetailsMismatch {
            get {
                return ResourceManager.GetString("XeroContactDetailsMismatch", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Contact Import.
        /// </summary>
        public static string XeroContactImport {
            get {
                return ResourceManager.GetString("XeroContactImport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Contacts.
        /// </summary>
        public static string XeroContacts {
            get {
                return ResourceManager.GetString("XeroContacts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Import.
        /// </summary>
        public static string XeroImport {
            get {
                return ResourceManager.GetString("XeroImport", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Integration.
        /// </summary>
        public static string XeroIntegration {
            get {
                return ResourceManager.GetString("XeroIntegration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Inventory Item.
        /// </summary>
        public static string XeroInventoryItem {
            get {
                return ResourceManager.GetString("XeroInventoryItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Xero Referral.
        /// </summary>
        public static string XeroReferral {
            get {
                return ResourceManager.GetString("XeroReferral", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Rate Cost.
        /// </summary>
        public static string XYXRateCost {
            get {
                return ResourceManager.GetString("XYXRateCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ: Is Required.
        /// </summary>
        public static string XYZ_IS_REQUIRED {
            get {
                return ResourceManager.GetString("XYZ_IS_REQUIRED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Xero Connection that you are associated with has been deleted.&lt;br&gt;Please contact your system administrator..
        /// </summary>
        public static string XYZABCHasBeenDeleted {
            get {
                return ResourceManager.GetString("XYZABCHasBeenDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ: &amp;lt;XeroConnectionId&amp;gt; Not Found.
        /// </summary>
        public static string XYZABCNotFound {
            get {
                return ResourceManager.GetString("XYZABCNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ: &amp;lt;XeroConnectionId&amp;gt; Was Added Successfully.
        /// </summary>
        public static string XYZABCWasAdded {
            get {
                return ResourceManager.GetString("XYZABCWasAdded", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ: &amp;lt;XeroConnectionId&amp;gt; was deleted successfully.
        /// </summary>
        public static string XYZABCWasDeleted {
            get {
                return ResourceManager.GetString("XYZABCWasDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active Staff Memebers.
        /// </summary>
        public static string XYZActiveStaffMemebers {
            get {
                return ResourceManager.GetString("XYZActiveStaffMemebers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active Users.
        /// </summary>
        public static string XYZActiveUsers {
            get {
                return ResourceManager.GetString("XYZActiveUsers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Already Exists.
        /// </summary>
        public static string XYZAlreadyExists {
            get {
                return ResourceManager.GetString("XYZAlreadyExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ@ABC.
        /// </summary>
        public static string XYZAtABC {
            get {
                return ResourceManager.GetString("XYZAtABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ|ABC.
        /// </summary>
        public static string XYZbreakABC {
            get {
                return ResourceManager.GetString("XYZbreakABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Before ABC.
        /// </summary>
        public static string XYZCannotBeBeforeABC {
            get {
                return ResourceManager.GetString("XYZCannotBeBeforeABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Created for ABC.
        /// </summary>
        public static string XYZCannotBeCreatedForABC {
            get {
                return ResourceManager.GetString("XYZCannotBeCreatedForABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been attached to ABC.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenAttachedToABC {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenAttachedToABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsed {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used as a AABC.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedAsAABC {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedAsAABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used as a ABC.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedAsABC {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedAsABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used in the Document Sharing Library.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedInDocuments {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedInDocuments", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used in Portals.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedInPortals {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedInPortals", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used on an AAABC.
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedOnAAABC {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedOnAAABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as it has been used : XYZ should be made inactive instead..
        /// </summary>
        public static string XYZCannotBeDeletedAsItHasBeenUsedXYZShouldBeMadeInactive {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItHasBeenUsedXYZShouldBeMadeInactive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;quot;XYZ Cannot Be Deleted as it has been used as the leave stage : XYZ should be made inactive instead.&amp;quot;.
        /// </summary>
        public static string XYZCannotBeDeletedAsItIsTheLeaveStageXYZShouldBeMadeInactive {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedAsItIsTheLeaveStageXYZShouldBeMadeInactive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Deleted as documents have been shared with them..
        /// </summary>
        public static string XYZCannotBeDeletedDocumentsHaveBeenSharedWithThem {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedDocumentsHaveBeenSharedWithThem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be deleted in this status..
        /// </summary>
        public static string XYZCannotBeDeletedInThisStatus {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedInThisStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ set as not active.
        /// </summary>
        public static string XYZCannotBeDeletedSetAsNotActive {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedSetAsNotActive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot be Deleted as there are associated ABC..
        /// </summary>
        public static string XYZCannotBeDeletedThereAreAssociatedABC {
            get {
                return ResourceManager.GetString("XYZCannotBeDeletedThereAreAssociatedABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Edited As It Has Been Used On A ABC.
        /// </summary>
        public static string XYZCannotBeEditedAsItHasBeenUsedOnAn {
            get {
                return ResourceManager.GetString("XYZCannotBeEditedAsItHasBeenUsedOnAn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ cannot be empty.
        /// </summary>
        public static string XYZCannotBeEmpty {
            get {
                return ResourceManager.GetString("XYZCannotBeEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Lesser Than ABC.
        /// </summary>
        public static string XYZCannotBeLesserThanABC {
            get {
                return ResourceManager.GetString("XYZCannotBeLesserThanABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot Be Longer Than ABC Characters.
        /// </summary>
        public static string XYZCannotBeLongerThanABCCharacters {
            get {
                return ResourceManager.GetString("XYZCannotBeLongerThanABCCharacters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ cannot be negative.
        /// </summary>
        public static string XYZCannotBeNegative {
            get {
                return ResourceManager.GetString("XYZCannotBeNegative", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ cannot be zero.
        /// </summary>
        public static string XYZCannotBeZero {
            get {
                return ResourceManager.GetString("XYZCannotBeZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Cannot exceed two decimal places.
        /// </summary>
        public static string XYZCannotExceedTwoDecimalPlaces {
            get {
                return ResourceManager.GetString("XYZCannotExceedTwoDecimalPlaces", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Changed to ABC.
        /// </summary>
        public static string XYZChangedToABC {
            get {
                return ResourceManager.GetString("XYZChangedToABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Change from ABC to DEF.
        /// </summary>
        public static string XYZChangeFromABCToDEF {
            get {
                return ResourceManager.GetString("XYZChangeFromABCToDEF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ &amp; Charge.
        /// </summary>
        public static string XYZChargeValue {
            get {
                return ResourceManager.GetString("XYZChargeValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ days remaining.
        /// </summary>
        public static string XYZDaysRemaining {
            get {
                return ResourceManager.GetString("XYZDaysRemaining", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Deleted.
        /// </summary>
        public static string XYZDeleted {
            get {
                return ResourceManager.GetString("XYZDeleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ @ ABC.
        /// </summary>
        public static string XYZForABC {
            get {
                return ResourceManager.GetString("XYZForABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been added to this Project as CareOf contacts at Creation..
        /// </summary>
        public static string XYZHasBeenAddedAsCareOfContactForThisProjectOnCreation {
            get {
                return ResourceManager.GetString("XYZHasBeenAddedAsCareOfContactForThisProjectOnCreation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been added to this Project as Invoice contacts at Creation..
        /// </summary>
        public static string XYZHasBeenAddedAsInvoiceContactForThisProjectOnCreation {
            get {
                return ResourceManager.GetString("XYZHasBeenAddedAsInvoiceContactForThisProjectOnCreation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been added to this Project as Primary contacts at Creation..
        /// </summary>
        public static string XYZHasBeenAddedAsPrimaryContactForThisProjectOnCreation {
            get {
                return ResourceManager.GetString("XYZHasBeenAddedAsPrimaryContactForThisProjectOnCreation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ has been added to Project successfully..
        /// </summary>
        public static string XYZHasBeenAddedToProjectSucessfully {
            get {
                return ResourceManager.GetString("XYZHasBeenAddedToProjectSucessfully", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ has been deleted successfully.
        /// </summary>
        public static string XYZHASBEENDELETEDSUCCESSFULLY {
            get {
                return ResourceManager.GetString("XYZHASBEENDELETEDSUCCESSFULLY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been removed from being Invoice contacts..
        /// </summary>
        public static string XYZHasBeenRemovedFromInvoiceContact {
            get {
                return ResourceManager.GetString("XYZHasBeenRemovedFromInvoiceContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been removed from being project contacts..
        /// </summary>
        public static string XYZHasBeenRemovedFromProjectContacts {
            get {
                return ResourceManager.GetString("XYZHasBeenRemovedFromProjectContacts", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Has Been Saved Successfully.
        /// </summary>
        public static string XYZHasBeenSavedSuccessFully {
            get {
                return ResourceManager.GetString("XYZHasBeenSavedSuccessFully", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ has been set as Incoice contacts..
        /// </summary>
        public static string XYZHasBeenSetAsIncoiceContact {
            get {
                return ResourceManager.GetString("XYZHasBeenSetAsIncoiceContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ have been set as Primary contact for the Project..
        /// </summary>
        public static string XYZHasBeenSetAsPrimaryContact {
            get {
                return ResourceManager.GetString("XYZHasBeenSetAsPrimaryContact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ is a reserved project name.
        /// </summary>
        public static string XYZIsAReservedProjectName {
            get {
                return ResourceManager.GetString("XYZIsAReservedProjectName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ is not a valid CallBack Url.
        /// </summary>
        public static string XYZIsNotAValidCallbackUrl {
            get {
                return ResourceManager.GetString("XYZIsNotAValidCallbackUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ is not a valid Url.
        /// </summary>
        public static string XYZIsNotAValidUrl {
            get {
                return ResourceManager.GetString("XYZIsNotAValidUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ is not valid.
        /// </summary>
        public static string XYZIsNotValid {
            get {
                return ResourceManager.GetString("XYZIsNotValid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Is Required.
        /// </summary>
        public static string XYZIsRequired {
            get {
                return ResourceManager.GetString("XYZIsRequired", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &amp;quot;XYZ is set as Default Rate for the Staff, The Staff Cost Rates will be updated accordingly.&amp;quot;.
        /// </summary>
        public static string XYZIsSetAsDefaultRateForStaff {
            get {
                return ResourceManager.GetString("XYZIsSetAsDefaultRateForStaff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ minimum is.
        /// </summary>
        public static string XYZMinimumIs {
            get {
                return ResourceManager.GetString("XYZMinimumIs", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be after ABC.
        /// </summary>
        public static string XYZMustBeAfterABC {
            get {
                return ResourceManager.GetString("XYZMustBeAfterABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be earlier than ABC.
        /// </summary>
        public static string XYZMustBeEarlyThanABC {
            get {
                return ResourceManager.GetString("XYZMustBeEarlyThanABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be greater than zero.
        /// </summary>
        public static string XYZMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("XYZMustBeGreaterThanZero", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Must be Longer than ABC.
        /// </summary>
        public static string XYZMustBeLongerThanABC {
            get {
                return ResourceManager.GetString("XYZMustBeLongerThanABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be number.
        /// </summary>
        public static string XYZMustBeNumber {
            get {
                return ResourceManager.GetString("XYZMustBeNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be unique.
        /// </summary>
        public static string XYZMustBeUnique {
            get {
                return ResourceManager.GetString("XYZMustBeUnique", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ must be less than or equal to ABC.
        /// </summary>
        public static string XYZMustLessThanOrEqualToABC {
            get {
                return ResourceManager.GetString("XYZMustLessThanOrEqualToABC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Not Found.
        /// </summary>
        public static string XYZNotFound {
            get {
                return ResourceManager.GetString("XYZNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ on ABC is not valid.
        /// </summary>
        public static string XYZOnABCIsNotValid {
            get {
                return ResourceManager.GetString("XYZOnABCIsNotValid", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ rate date.
        /// </summary>
        public static string XYZRateDate {
            get {
                return ResourceManager.GetString("XYZRateDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ rate mark-up.
        /// </summary>
        public static string XYZRateMarkup {
            get {
                return ResourceManager.GetString("XYZRateMarkup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ rate value.
        /// </summary>
        public static string XYZRateValue {
            get {
                return ResourceManager.GetString("XYZRateValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to XYZ Sub-offices.
        /// </summary>
        public static string XYZSubOffices {
            get {
                return ResourceManager.GetString("XYZSubOffices", resourceCulture);
            }
        }
    }
}
