namespace Bralario.L10n {

using System;


/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
public partial class Strings {
    
    /// <summary>
    ///   Looks up a localized string similar to It is not possible to add a Company to a contact.
    /// </summary>
    public static string IndividualTypeContactCannotHaveACompanyName => ResourceManager.GetString("IndividualTypeContactCannotHaveACompanyName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Industrial.
    /// </summary>
    public static string Industrial => ResourceManager.GetString("Industrial", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Industrial design.
    /// </summary>
    public static string IndustrialDesign => ResourceManager.GetString("IndustrialDesign", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Industry.
    /// </summary>
    public static string Industry => ResourceManager.GetString("Industry", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Acceleration.
    /// </summary>
    public static string IndustryCodeACCE => ResourceManager.GetString("IndustryCodeACCE", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Advisory.
    /// </summary>
    public static string IndustryCodeADVI => ResourceManager.GetString("IndustryCodeADVI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Aquaculture.
    /// </summary>
    public static string IndustryCodeAQUA => ResourceManager.GetString("IndustryCodeAQUA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Arboriculture.
    /// </summary>
    public static string IndustryCodeARBO => ResourceManager.GetString("IndustryCodeARBO", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Architecture.
    /// </summary>
    public static string IndustryCodeARCH => ResourceManager.GetString("IndustryCodeARCH", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Boundary Setting.
    /// </summary>
    public static string IndustryCodeBOUN => ResourceManager.GetString("IndustryCodeBOUN", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Building.
    /// </summary>
    public static string IndustryCodeBUIL => ResourceManager.GetString("IndustryCodeBUIL", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Business.
    /// </summary>
    public static string IndustryCodeBUSI => ResourceManager.GetString("IndustryCodeBUSI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to CAD Administration.
    /// </summary>
    public static string IndustryCodeCADA => ResourceManager.GetString("IndustryCodeCADA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Construction Estimating.
    /// </summary>
    public static string IndustryCodeCADM => ResourceManager.GetString("IndustryCodeCADM", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Certification.
    /// </summary>
    public static string IndustryCodeCERT => ResourceManager.GetString("IndustryCodeCERT", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Civil.
    /// </summary>
    public static string IndustryCodeCIVI => ResourceManager.GetString("IndustryCodeCIVI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Commercial.
    /// </summary>
    public static string IndustryCodeCOMM => ResourceManager.GetString("IndustryCodeCOMM", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Compliance.
    /// </summary>
    public static string IndustryCodeCOMP => ResourceManager.GetString("IndustryCodeCOMP", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Construction Services.
    /// </summary>
    public static string IndustryCodeCONS => ResourceManager.GetString("IndustryCodeCONS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Contracting.
    /// </summary>
    public static string IndustryCodeCONT => ResourceManager.GetString("IndustryCodeCONT", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Development.
    /// </summary>
    public static string IndustryCodeDEVE => ResourceManager.GetString("IndustryCodeDEVE", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Dilapidations.
    /// </summary>
    public static string IndustryCodeDILA => ResourceManager.GetString("IndustryCodeDILA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Disabled Access.
    /// </summary>
    public static string IndustryCodeDISB => ResourceManager.GetString("IndustryCodeDISB", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Drafting.
    /// </summary>
    public static string IndustryCodeDRAF => ResourceManager.GetString("IndustryCodeDRAF", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Due Diligence.
    /// </summary>
    public static string IndustryCodeDUED => ResourceManager.GetString("IndustryCodeDUED", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Dust &amp; Air Movement.
    /// </summary>
    public static string IndustryCodeDUST => ResourceManager.GetString("IndustryCodeDUST", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Accounting.
    /// </summary>
    public static string IndustryCodeENAC => ResourceManager.GetString("IndustryCodeENAC", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Encroachments &amp; Caveats.
    /// </summary>
    public static string IndustryCodeENCI => ResourceManager.GetString("IndustryCodeENCI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Efficiency.
    /// </summary>
    public static string IndustryCodeENEF => ResourceManager.GetString("IndustryCodeENEF", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy General.
    /// </summary>
    public static string IndustryCodeENGE => ResourceManager.GetString("IndustryCodeENGE", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environmental Engineering.
    /// </summary>
    public static string IndustryCodeENGI => ResourceManager.GetString("IndustryCodeENGI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environment Hygiene.
    /// </summary>
    public static string IndustryCodeENHY => ResourceManager.GetString("IndustryCodeENHY", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environment Identity.
    /// </summary>
    public static string IndustryCodeENID => ResourceManager.GetString("IndustryCodeENID", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Management.
    /// </summary>
    public static string IndustryCodeENMA => ResourceManager.GetString("IndustryCodeENMA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Modelling.
    /// </summary>
    public static string IndustryCodeENME => ResourceManager.GetString("IndustryCodeENME", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environmental Modelling.
    /// </summary>
    public static string IndustryCodeENMI => ResourceManager.GetString("IndustryCodeENMI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environment Rehabilitation.
    /// </summary>
    public static string IndustryCodeENRE => ResourceManager.GetString("IndustryCodeENRE", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environment Safety &amp; Risk.
    /// </summary>
    public static string IndustryCodeENSR => ResourceManager.GetString("IndustryCodeENSR", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Strategy.
    /// </summary>
    public static string IndustryCodeENST => ResourceManager.GetString("IndustryCodeENST", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Energy Transfer.
    /// </summary>
    public static string IndustryCodeENTR => ResourceManager.GetString("IndustryCodeENTR", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Environmental.
    /// </summary>
    public static string IndustryCodeENVI => ResourceManager.GetString("IndustryCodeENVI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Externals &amp; Wider Works.
    /// </summary>
    public static string IndustryCodeEXWI => ResourceManager.GetString("IndustryCodeEXWI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Fire, Life &amp; Safety.
    /// </summary>
    public static string IndustryCodeFLFS => ResourceManager.GetString("IndustryCodeFLFS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Flood Risk Assessment.
    /// </summary>
    public static string IndustryCodeFLOO => ResourceManager.GetString("IndustryCodeFLOO", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Forensic.
    /// </summary>
    public static string IndustryCodeFORE => ResourceManager.GetString("IndustryCodeFORE", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Government.
    /// </summary>
    public static string IndustryCodeGOVN => ResourceManager.GetString("IndustryCodeGOVN", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to GRAS Planning.
    /// </summary>
    public static string IndustryCodeGRAS => ResourceManager.GetString("IndustryCodeGRAS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Ground Modelling.
    /// </summary>
    public static string IndustryCodeGRMO => ResourceManager.GetString("IndustryCodeGRMO", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Impairment.
    /// </summary>
    public static string IndustryCodeIMPA => ResourceManager.GetString("IndustryCodeIMPA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Interior Design.
    /// </summary>
    public static string IndustryCodeINTD => ResourceManager.GetString("IndustryCodeINTD", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Landscape.
    /// </summary>
    public static string IndustryCodeLAND => ResourceManager.GetString("IndustryCodeLAND", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Geomatic Specialist.
    /// </summary>
    public static string IndustryCodeMASP => ResourceManager.GetString("IndustryCodeMASP", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Geomatic Site Surveying.
    /// </summary>
    public static string IndustryCodeMASS => ResourceManager.GetString("IndustryCodeMASS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Modelling.
    /// </summary>
    public static string IndustryCodeMODL => ResourceManager.GetString("IndustryCodeMODL", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Pedestrian Modelling.
    /// </summary>
    public static string IndustryCodePEDM => ResourceManager.GetString("IndustryCodePEDM", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Planning.
    /// </summary>
    public static string IndustryCodePLAN => ResourceManager.GetString("IndustryCodePLAN", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Project Management.
    /// </summary>
    public static string IndustryCodePMGT => ResourceManager.GetString("IndustryCodePMGT", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Policy.
    /// </summary>
    public static string IndustryCodePOLI => ResourceManager.GetString("IndustryCodePOLI", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Rezoning.
    /// </summary>
    public static string IndustryCodeREZO => ResourceManager.GetString("IndustryCodeREZO", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Resource Management.
    /// </summary>
    public static string IndustryCodeRMGT => ResourceManager.GetString("IndustryCodeRMGT", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Ecology.
    /// </summary>
    public static string IndustryCodeSOAS => ResourceManager.GetString("IndustryCodeSOAS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Specifications.
    /// </summary>
    public static string IndustryCodeSPIA => ResourceManager.GetString("IndustryCodeSPIA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Geomatic Spatial Planning.
    /// </summary>
    public static string IndustryCodeSPLG => ResourceManager.GetString("IndustryCodeSPLG", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Structural.
    /// </summary>
    public static string IndustryCodeSTOR => ResourceManager.GetString("IndustryCodeSTOR", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to S77A.
    /// </summary>
    public static string IndustryCodeSTPL => ResourceManager.GetString("IndustryCodeSTPL", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Strategy.
    /// </summary>
    public static string IndustryCodeSTRA => ResourceManager.GetString("IndustryCodeSTRA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Geomatic Surveying.
    /// </summary>
    public static string IndustryCodeSURV => ResourceManager.GetString("IndustryCodeSURV", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Sustainability.
    /// </summary>
    public static string IndustryCodeSUST => ResourceManager.GetString("IndustryCodeSUST", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Smoke &amp; Wind Movement.
    /// </summary>
    public static string IndustryCodeSWMO => ResourceManager.GetString("IndustryCodeSWMO", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Urban Planning.
    /// </summary>
    public static string IndustryCodeURPL => ResourceManager.GetString("IndustryCodeURPL", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Valuation.
    /// </summary>
    public static string IndustryCodeVALU => ResourceManager.GetString("IndustryCodeVALU", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Waste Management.
    /// </summary>
    public static string IndustryCodeWAAS => ResourceManager.GetString("IndustryCodeWAAS", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Water Quality &amp; Management.
    /// </summary>
    public static string IndustryCodeWAQA => ResourceManager.GetString("IndustryCodeWAQA", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Ineffective.
    /// </summary>
    public static string Ineffective => ResourceManager.GetString("Ineffective", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Informal Chat.
    /// </summary>
    public static string Informal_Chat => ResourceManager.GetString("Informal_Chat", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Information is Incomplete.
    /// </summary>
    public static string InformationIsIncomplete => ResourceManager.GetString("InformationIsIncomplete", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Infrastructure.
    /// </summary>
    public static string Infrastructure => ResourceManager.GetString("Infrastructure", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Infrastructure &amp; IT.
    /// </summary>
    public static string InfrastructureAndIT => ResourceManager.GetString("InfrastructureAndIT", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Initialising.
    /// </summary>
    public static string Initialising => ResourceManager.GetString("Initialising", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Initial % Stage Completion.
    /// </summary>
    public static string InitialPercent => ResourceManager.GetString("InitialPercent", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The level of completion at the start of the stage, ignoring any time currently used or cost to date.
    /// </summary>
    public static string InitialPercentHelpText => ResourceManager.GetString("InitialPercentHelpText", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Task in Progress.
    /// </summary>
    public static string InProgress => ResourceManager.GetString("InProgress", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to In-Project.
    /// </summary>
    public static string InProject => ResourceManager.GetString("InProject", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Inspection.
    /// </summary>
    public static string Inspection => ResourceManager.GetString("Inspection", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The user has insufficient privileges to complete the operation.
    /// </summary>
    public static string InsufficientPrivilegesToCompleteTheOperation => ResourceManager.GetString("InsufficientPrivilegesToCompleteTheOperation", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Insurance.
    /// </summary>
    public static string Insurance => ResourceManager.GetString("Insurance", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to  MICROSOFT TEAMS.
    /// </summary>
    public static string IntegrateWithMSTeams => ResourceManager.GetString("IntegrateWithMSTeams", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to To enable Microsoft Teams to push updates to Synergy, it needs to know what Synergy emails are associated with your team&apos;s Microsoft Teams emails.  This is done by mapping email addresses within the &apos;email maps&apos; tab.  .
    /// </summary>
    public static string IntegrateWithMSTeamsExplainerText => ResourceManager.GetString("IntegrateWithMSTeamsExplainerText", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Integration.
    /// </summary>
    public static string Integration => ResourceManager.GetString("Integration", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Integrations.
    /// </summary>
    public static string Integrations => ResourceManager.GetString("Integrations", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Intercom.
    /// </summary>
    public static string Intercom => ResourceManager.GetString("Intercom", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Interior Design.
    /// </summary>
    public static string InteriorDesign => ResourceManager.GetString("InteriorDesign", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Interior Designer.
    /// </summary>
    public static string InteriorDesigner => ResourceManager.GetString("InteriorDesigner", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal.
    /// </summary>
    public static string Internal => ResourceManager.GetString("Internal", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal / stakeholder.
    /// </summary>
    public static string InternalAudit => ResourceManager.GetString("InternalAudit", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal channels.
    /// </summary>
    public static string InternalChannels => ResourceManager.GetString("InternalChannels", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The value of internal work to be forecast (i.e. where the revenue is zero).
    /// </summary>
    public static string InternalForecastTooltip => ResourceManager.GetString("InternalForecastTooltip", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Name.
    /// </summary>
    public static string InternalName => ResourceManager.GetString("InternalName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Planning.
    /// </summary>
    public static string InternalPlanning => ResourceManager.GetString("InternalPlanning", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Project.
    /// </summary>
    public static string InternalProject => ResourceManager.GetString("InternalProject", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Project.
    /// </summary>
    public static string InternalProjectGroupBanner => ResourceManager.GetString("InternalProjectGroupBanner", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Projects.
    /// </summary>
    public static string InternalProjects => ResourceManager.GetString("InternalProjects", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Project Stages.
    /// </summary>
    public static string InternalProjectStages => ResourceManager.GetString("InternalProjectStages", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Revenue To Date.
    /// </summary>
    public static string InternalRevenueToDate => ResourceManager.GetString("InternalRevenueToDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Project Stages.
    /// </summary>
    public static string InternalStages => ResourceManager.GetString("InternalStages", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to You can now add tasks to this stage.
    /// </summary>
    public static string InternalStagesAddTaskInfoText => ResourceManager.GetString("InternalStagesAddTaskInfoText", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Stages and Tasks.
    /// </summary>
    public static string InternalStagesAndTasks => ResourceManager.GetString("InternalStagesAndTasks", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Internal Training.
    /// </summary>
    public static string InternalTraining => ResourceManager.GetString("InternalTraining", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invalid.
    /// </summary>
    public static string Invalid => ResourceManager.GetString("Invalid", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to You have provided an invalid location for the file.
    /// </summary>
    public static string InvalidAccessToFile => ResourceManager.GetString("InvalidAccessToFile", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The contact type is not valid.
    /// </summary>
    public static string InvalidContactType => ResourceManager.GetString("InvalidContactType", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Contact Type can either be organisation or individual.
    /// </summary>
    public static string InvalidContactTypeApi => ResourceManager.GetString("InvalidContactTypeApi", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Unable to process request, Received date is in an invalid format.
    /// </summary>
    public static string InvalidDate => ResourceManager.GetString("InvalidDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invalid document revision.
    /// </summary>
    public static string InvalidDocumentRevisionNumber => ResourceManager.GetString("InvalidDocumentRevisionNumber", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Email is not a valid email address.
    /// </summary>
    public static string InvalidEmail => ResourceManager.GetString("InvalidEmail", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Email is not in a valid format (e.g. name@email.com).
    /// </summary>
    public static string InvalidEmailFormat => ResourceManager.GetString("InvalidEmailFormat", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Extra Access is not valid for sample demonstration organisations.
    /// </summary>
    public static string InvalidEmailForSampleOrganisationAccess => ResourceManager.GetString("InvalidEmailForSampleOrganisationAccess", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Fee Type cannot be a percentage for a Non-Billable project. Set it to &apos;Lump Sum&apos; instead.
    /// </summary>
    public static string InvalidFeeTypeForNonBillableProject => ResourceManager.GetString("InvalidFeeTypeForNonBillableProject", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to A contact with the provided id doesn&apos;t exist.
    /// </summary>
    public static string InvalidIdForContactApi => ResourceManager.GetString("InvalidIdForContactApi", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Input is Invalid.
    /// </summary>
    public static string InvalidInput => ResourceManager.GetString("InvalidInput", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The manager selected is invalid or not allocated to this stage. Please refresh your screen.
    /// </summary>
    public static string InvalidManagerId => ResourceManager.GetString("InvalidManagerId", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Range is Invalid.
    /// </summary>
    public static string InvalidRange => ResourceManager.GetString("InvalidRange", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invalid request.
    /// </summary>
    public static string InvalidRequest => ResourceManager.GetString("InvalidRequest", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invalid Synergy template.
    /// </summary>
    public static string InvalidSynergyTemplateZipFile => ResourceManager.GetString("InvalidSynergyTemplateZipFile", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Book a Demo.
    /// </summary>
    public static string InvitationCodeBookDemo => ResourceManager.GetString("InvitationCodeBookDemo", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invitation Confirmed.
    /// </summary>
    public static string InvitationConfirmed => ResourceManager.GetString("InvitationConfirmed", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invitation confirmed, please login to your existing profile to access the system.
    /// </summary>
    public static string InvitationConfirmedLoginToYourExistingProfile => ResourceManager.GetString("InvitationConfirmedLoginToYourExistingProfile", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invitation expired.
    /// </summary>
    public static string InvitationExpired => ResourceManager.GetString("InvitationExpired", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invite.
    /// </summary>
    public static string Invite => ResourceManager.GetString("Invite", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invited By.
    /// </summary>
    public static string InvitedBy => ResourceManager.GetString("InvitedBy", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice.
    /// </summary>
    public static string Invoice => ResourceManager.GetString("Invoice", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Contacts.
    /// </summary>
    public static string Invoice_Contacts => ResourceManager.GetString("Invoice_Contacts", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Details.
    /// </summary>
    public static string Invoice_Details => ResourceManager.GetString("Invoice_Details", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Number.
    /// </summary>
    public static string Invoice_Number => ResourceManager.GetString("Invoice_Number", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Rate.
    /// </summary>
    public static string Invoice_Rate => ResourceManager.GetString("Invoice_Rate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Template.
    /// </summary>
    public static string Invoice_Template => ResourceManager.GetString("Invoice_Template", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Quantity.
    /// </summary>
    public static string Invoice_Units => ResourceManager.GetString("Invoice_Units", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Value.
    /// </summary>
    public static string Invoice_value => ResourceManager.GetString("Invoice_value", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Pre-Reviewed Client / Customer ready.
    /// </summary>
    public static string InvoiceAddApprovalToolTip => ResourceManager.GetString("InvoiceAddApprovalToolTip", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice is already finalised, cannot change values.
    /// </summary>
    public static string InvoiceAlreadyFinalised => ResourceManager.GetString("InvoiceAlreadyFinalised", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Amount.
    /// </summary>
    public static string InvoiceAmount => ResourceManager.GetString("InvoiceAmount", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Note that the required invoice approval has been overridden for this invoice.
    /// </summary>
    public static string InvoiceApprovalsOverriden => ResourceManager.GetString("InvoiceApprovalsOverriden", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to You can drop single/multiple files here, or browse to upload from your computer.
    /// </summary>
    public static string InvoiceAttachmentFolderInfo => ResourceManager.GetString("InvoiceAttachmentFolderInfo", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to 10 files maximum can be attched to this folder.
    /// </summary>
    public static string InvoiceAttachmentMaximumFiles => ResourceManager.GetString("InvoiceAttachmentMaximumFiles", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The file size should be less than 5MB.
    /// </summary>
    public static string InvoiceAttachmentMaximumFileSize => ResourceManager.GetString("InvoiceAttachmentMaximumFileSize", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Attachments.
    /// </summary>
    public static string InvoiceAttachmentsFolderName => ResourceManager.GetString("InvoiceAttachmentsFolderName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Audit.
    /// </summary>
    public static string InvoiceAudit => ResourceManager.GetString("InvoiceAudit", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Date.
    /// </summary>
    public static string InvoiceAuditActivityDate => ResourceManager.GetString("InvoiceAuditActivityDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Activity Type.
    /// </summary>
    public static string InvoiceAuditActivityType => ResourceManager.GetString("InvoiceAuditActivityType", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Contact.
    /// </summary>
    public static string InvoiceAuditContact => ResourceManager.GetString("InvoiceAuditContact", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Contact Email.
    /// </summary>
    public static string InvoiceAuditContactEmail => ResourceManager.GetString("InvoiceAuditContactEmail", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Contact Name.
    /// </summary>
    public static string InvoiceAuditContactName => ResourceManager.GetString("InvoiceAuditContactName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Activity Log.
    /// </summary>
    public static string InvoiceAuditModalHeader => ResourceManager.GetString("InvoiceAuditModalHeader", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Staff Email.
    /// </summary>
    public static string InvoiceAuditStaffEmail => ResourceManager.GetString("InvoiceAuditStaffEmail", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Staff Name.
    /// </summary>
    public static string InvoiceAuditStaffName => ResourceManager.GetString("InvoiceAuditStaffName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice is already added into another invoice, cannot modify it.
    /// </summary>
    public static string InvoiceCannotModify => ResourceManager.GetString("InvoiceCannotModify", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice can only be created against stage with active status.
    /// </summary>
    public static string InvoiceCanOnlyBeCreatedWithStageActiveOrPendingInvoice => ResourceManager.GetString("InvoiceCanOnlyBeCreatedWithStageActiveOrPendingInvoice", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The name and address for this invoice will use this Company rather than the Main contact.
    /// </summary>
    public static string InvoiceCompanyName => ResourceManager.GetString("InvoiceCompanyName", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to The invoice contact to be invoiced by this document.
    /// </summary>
    public static string InvoiceContact => ResourceManager.GetString("InvoiceContact", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Contact must be empty, Yes or No.
    /// </summary>
    public static string InvoiceContactInvalidShouldBeYesOrNo => ResourceManager.GetString("InvoiceContactInvalidShouldBeYesOrNo", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Contact.
    /// </summary>
    public static string InvoiceContacts => ResourceManager.GetString("InvoiceContacts", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Document Currency.
    /// </summary>
    public static string InvoiceCurrency => ResourceManager.GetString("InvoiceCurrency", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Custom.
    /// </summary>
    public static string InvoiceCustom => ResourceManager.GetString("InvoiceCustom", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced.
    /// </summary>
    public static string Invoiced => ResourceManager.GetString("Invoiced", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced.
    /// </summary>
    public static string InvoicedAdjusted => ResourceManager.GetString("InvoicedAdjusted", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced And WIP Value.
    /// </summary>
    public static string InvoicedAndWipValue => ResourceManager.GetString("InvoicedAndWipValue", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Date.
    /// </summary>
    public static string InvoiceDate => ResourceManager.GetString("InvoiceDate", resourceCulture);

    /// <summary>
    ///   Looks up a localized string similar to Invoice Date is Mandatory.
    /// </summary>
    public static string INVOICEDATEISMANDATORY => ResourceManager.GetString("INVOICEDATEISMANDATORY", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Dates.
    /// </summary>
    public static string InvoiceDates => ResourceManager.GetString("InvoiceDates", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Charge.
    /// </summary>
    public static string InvoicedCharge => ResourceManager.GetString("InvoicedCharge", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Cost.
    /// </summary>
    public static string InvoicedCost => ResourceManager.GetString("InvoicedCost", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Remove existing Pre-reviewed Client / Customer approval, invoice will not be automatically sent until reapproved or manually.
    /// </summary>
    public static string InvoiceDeleteApprovalToolTip => ResourceManager.GetString("InvoiceDeleteApprovalToolTip", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Details.
    /// </summary>
    public static string InvoiceDetails => ResourceManager.GetString("InvoiceDetails", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced (Ex).
    /// </summary>
    public static string InvoicedExTax => ResourceManager.GetString("InvoicedExTax", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice failed to generate.
    /// </summary>
    public static string InvoiceDocumentFailedToGenerate => ResourceManager.GetString("InvoiceDocumentFailedToGenerate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Used for generating sales Invoices.
    /// </summary>
    public static string InvoiceDocumentTemplateTypeDescription => ResourceManager.GetString("InvoiceDocumentTemplateTypeDescription", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to An alternative used for generating sales Invoices, to be used when rendering documents in varying currency.
    /// </summary>
    public static string InvoiceDocumentTemplateTypeForeignCurrencyDescription => ResourceManager.GetString("InvoiceDocumentTemplateTypeForeignCurrencyDescription", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to % Invoiced.
    /// </summary>
    public static string InvoicedPercent => ResourceManager.GetString("InvoicedPercent", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced + WIP.
    /// </summary>
    public static string InvoicedPlusWIP => ResourceManager.GetString("InvoicedPlusWIP", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to % Invoiced.
    /// </summary>
    public static string InvoicedProfits => ResourceManager.GetString("InvoicedProfits", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice draft updated.
    /// </summary>
    public static string InvoiceDraftStatusUpdated => ResourceManager.GetString("InvoiceDraftStatusUpdated", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Rate.
    /// </summary>
    public static string InvoicedRate => ResourceManager.GetString("InvoicedRate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Charge.
    /// </summary>
    public static string InvoicedRevenueValue => ResourceManager.GetString("InvoicedRevenueValue", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced This Month.
    /// </summary>
    public static string InvoicedThisMonth => ResourceManager.GetString("InvoicedThisMonth", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced To Date.
    /// </summary>
    public static string InvoicedToDate => ResourceManager.GetString("InvoicedToDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced (Ex).
    /// </summary>
    public static string InvoicedTotalExTax => ResourceManager.GetString("InvoicedTotalExTax", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced (Inc).
    /// </summary>
    public static string InvoicedTotalIncTax => ResourceManager.GetString("InvoicedTotalIncTax", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Transactions.
    /// </summary>
    public static string InvoicedTransactions => ResourceManager.GetString("InvoicedTransactions", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Transactions cannot be deleted.
    /// </summary>
    public static string InvoicedTransactionsCannotBeDeleted => ResourceManager.GetString("InvoicedTransactionsCannotBeDeleted", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Transactions cannot be modified.
    /// </summary>
    public static string InvoicedTransactionsCannotBeModified => ResourceManager.GetString("InvoicedTransactionsCannotBeModified", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Due Date is Mandatory.
    /// </summary>
    public static string InvoiceDueDateIsMandatory => ResourceManager.GetString("InvoiceDueDateIsMandatory", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Due Date must be after Invoice Date.
    /// </summary>
    public static string InvoiceDueDateMustBeAfterInvoiceDate => ResourceManager.GetString("InvoiceDueDateMustBeAfterInvoiceDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Units.
    /// </summary>
    public static string InvoicedUnits => ResourceManager.GetString("InvoicedUnits", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Value.
    /// </summary>
    public static string InvoicedValue => ResourceManager.GetString("InvoicedValue", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Value %.
    /// </summary>
    public static string InvoicedValuePercentage => ResourceManager.GetString("InvoicedValuePercentage", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Finalised.
    /// </summary>
    public static string InvoiceFinalised => ResourceManager.GetString("InvoiceFinalised", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to If for overseas client, specify the currency for the selected invoice values to appear in.
    /// </summary>
    public static string InvoiceForeignCurrency => ResourceManager.GetString("InvoiceForeignCurrency", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Id.
    /// </summary>
    public static string InvoiceId => ResourceManager.GetString("InvoiceId", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Line.
    /// </summary>
    public static string InvoiceLine => ResourceManager.GetString("InvoiceLine", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Lines.
    /// </summary>
    public static string InvoiceLines => ResourceManager.GetString("InvoiceLines", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Link.
    /// </summary>
    public static string InvoiceLink => ResourceManager.GetString("InvoiceLink", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Lock Date.
    /// </summary>
    public static string InvoiceLockDate => ResourceManager.GetString("InvoiceLockDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Lock date must be smaller/earlier than or equal to Invoice Date.
    /// </summary>
    public static string InvoiceLockDateGreaterThanBalanceDate => ResourceManager.GetString("InvoiceLockDateGreaterThanBalanceDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Future dated invoices will be assigned to the &apos;Balance As At&apos; date until the current financial year is closed.
    ///BTD/AIP can be invoiced up to the Balance As At date. To extend the cut-off for adhoc invoices until a specific date, enter the date here.
    ///.
    /// </summary>
    public static string InvoiceLockDateTooltip => ResourceManager.GetString("InvoiceLockDateTooltip", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice must have a valid due date.
    /// </summary>
    public static string InvoiceMustHaveValidDueDate => ResourceManager.GetString("InvoiceMustHaveValidDueDate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Number.
    /// </summary>
    public static string InvoiceNumber => ResourceManager.GetString("InvoiceNumber", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Number &lt;Parent Invoice Number&gt;.
    /// </summary>
    public static string InvoiceNumberParentInvoiceNumber => ResourceManager.GetString("InvoiceNumberParentInvoiceNumber", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Number Rule.
    /// </summary>
    public static string InvoiceNumberRule => ResourceManager.GetString("InvoiceNumberRule", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Numbers.
    /// </summary>
    public static string InvoiceNumbers => ResourceManager.GetString("InvoiceNumbers", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Office.
    /// </summary>
    public static string InvoiceOffice => ResourceManager.GetString("InvoiceOffice", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Override required approval, invoice will be sent at the end of this run.
    /// </summary>
    public static string InvoiceOverrideRequiredApprovalToolTip => ResourceManager.GetString("InvoiceOverrideRequiredApprovalToolTip", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Payment.
    /// </summary>
    public static string InvoicePayment => ResourceManager.GetString("InvoicePayment", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Payment Days.
    /// </summary>
    public static string InvoicePaymentDays => ResourceManager.GetString("InvoicePaymentDays", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Payments.
    /// </summary>
    public static string InvoicePayments => ResourceManager.GetString("InvoicePayments", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Performance Index (IPI).
    /// </summary>
    public static string InvoicePerformanceIndex => ResourceManager.GetString("InvoicePerformanceIndex", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Personnel.
    /// </summary>
    public static string InvoicePersonnel => ResourceManager.GetString("InvoicePersonnel", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Preview.
    /// </summary>
    public static string InvoicePreview => ResourceManager.GetString("InvoicePreview", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoiced Rate.
    /// </summary>
    public static string InvoiceRate => ResourceManager.GetString("InvoiceRate", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Rates.
    /// </summary>
    public static string InvoiceRates => ResourceManager.GetString("InvoiceRates", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Rate Variation.
    /// </summary>
    public static string InvoiceRateVariation => ResourceManager.GetString("InvoiceRateVariation", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Rate Variations.
    /// </summary>
    public static string InvoiceRateVariations => ResourceManager.GetString("InvoiceRateVariations", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Ratio.
    /// </summary>
    public static string InvoiceRatio => ResourceManager.GetString("InvoiceRatio", resourceCulture);
    
    /// <summary>
    ///   Looks up a localized string similar to Invoice Ratio %.
    /// </summary>
    public static string InvoiceRatioPercent => ResourceManager.GetString("InvoiceRatioPercent", resourceCulture);

    public static string InvoiceRun => ResourceManager.GetString("InvoiceRun", resourceCulture);

    public static string Invoices => ResourceManager.GetString("Invoices", resourceCulture);
    }
    }
