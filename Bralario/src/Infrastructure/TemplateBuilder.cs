/*
 * Renders e-mail bodies from Razor templates stored as resources, using RazorEngine's static Razor
 * API. Callers pass either a model object, or JSON plus an EmailModelType that GetObjectFromJson
 * turns into the matching model class. Except in NETFRAMEWORKOnlyRenderFromResource, layouts and
 * includes are compiled once per name for the life of the process. The compiled names are
 * remembered in a shared list guarded by a lock, so later renders only parse the main template.
 * RazorEngine caches that main template under "cache-" plus its name. RenderFromString is the path
 * that takes template text directly, and it uses no cache.
 */
using Bralario.Resources;
using Bralario.Resources.EmailTemplates;
using System;
using RazorEngine;
using RazorEngine.Templating;
using System.Collections.Generic;

namespace Bralario.Infrastructure
{
    public static class TemplateBuilder
    {
        //Note: for huge performance improvements - compile layouts once and once only (include files and the layout)
        static List<string> CompiledIncludes = new List<string>();
        /// <summary>
        /// Every check and add on CompiledIncludes happens inside a lock on this value, so two
        /// threads can't both see a name as missing and compile it twice. The list holds layout and
        /// include names together, so a name compiled as either one is not compiled again.
        /// </summary>
        static string _compiledIncludesLock = "LOCK_FOR_COMPILED_LAYOUTS";

        /// <summary>
        /// Maps each EmailModelType to its model class and deserialises the JSON into it with
        /// FromJson. submittalType and any unlisted value give a null model, which is passed on to
        /// the renderer as is.
        /// </summary>
        static object GetObjectFromJson(string modelJson, EmailModelType emailModelType)
        {
            object model = null;
            switch (emailModelType)
            {
                case EmailModelType.DailyNotificationEmailType:
                    model = modelJson.FromJson<DailyNotificationEmail>();
                    return model;
                case EmailModelType.ImmediateNotificationEmailType:
                    model = modelJson.FromJson<ImmediateNotificationEmail>();
                    return model;

                case EmailModelType.SubscriptionPaymentType:
                    model = modelJson.FromJson<SubscriptionPayment>();
                    return model;
                case EmailModelType.SubscriptionPaymentDetailsType:
                    model = modelJson.FromJson<SubscriptionPaymentDetails>();
                    return model;
                case EmailModelType.NewUserType:
                    model = modelJson.FromJson<NewUser>();
                    return model;
                case EmailModelType.EmailDomainValidationType:
                    model = modelJson.FromJson<EmailDomainValidation>();
                    return model;
                case EmailModelType.NewLinkEmailType:
                    model = modelJson.FromJson<NewLinkEmail>();
                    return model;


                case EmailModelType.CreditCardExpiresSoonType:
                    model = modelJson.FromJson<CreditCardExpiresSoon>();
                    return model;
                case EmailModelType.ForgotPasswordType:
                    model = modelJson.FromJson<ForgotPassword>();
                    return model;
                case EmailModelType.StaffInvitationType:
                    model = modelJson.FromJson<StaffInvitation>();
                    return model;
                case EmailModelType.DocSharingType:
                    model = modelJson.FromJson<DocSharing>();
                    return model;
                case EmailModelType.BulkDocumentSharingType:
                    model = modelJson.FromJson<BulkDocumentSharing>();
                    return model;
                case EmailModelType.PortalInvitationType:
                    model = modelJson.FromJson<PortalInvitation>();
                    return model;
                case EmailModelType.NewOrganisationSetupType:
                    model = modelJson.FromJson<NewOrganisationSetup>();
                    return model;
                case EmailModelType.ApplicationApprovalType:
                    model = modelJson.FromJson<ApplicationApproval>();
                    return model;
                case EmailModelType.ApplicationApprovedType:
                    model = modelJson.FromJson<ApplicationApproved>();
                    return model;
                case EmailModelType.TrialAccountExpiresSoonType:
                    model = modelJson.FromJson<TrialAccountExpiresSoon>();
                    return model;
                case EmailModelType.RequestToCheckInDocumentType:
                    model = modelJson.FromJson<RequestToCheckInDocument>();
                    return model;
                case EmailModelType.CommunicationNotificationType:
                    model = modelJson.FromJson<CommunicationNotification>();
                    return model;
                case EmailModelType.SendDocumentType:
                    model = modelJson.FromJson<SendDocument>();
                    return model;
                // This type has no model class, so the JSON is ignored and null is returned.
                case EmailModelType.submittalType:
                    return model;
                case EmailModelType.ProjectContactInvitationType:
                    model = modelJson.FromJson<ProjectContactInvitation>();
                    return model;

                case EmailModelType.InvoicePortalSharingType:
                    model = modelJson.FromJson<InvoicePortalSharing>();
                    return model;


                case EmailModelType.InvoiceSharingEmailPdfType:
                    model = modelJson.FromJson<InvoiceSharingEmailPdf>();
                    return model;

                case EmailModelType.GenericSimpleEmailType:
                    model = modelJson.FromJson<GenericSimpleEmail>();
                    return model;

                case EmailModelType.StorageUsageWarningType:
                    model = modelJson.FromJson<StorageUsageWarning>();
                    return model;

                case EmailModelType.SubscriptionsCreditsExpiresType:
                    model = modelJson.FromJson<SubscriptionsCreditsExpires>();
                    return model;
                case EmailModelType.SubscriptionAddonExpiresType:
                    model = modelJson.FromJson<SubscriptionAddonExpires>();
                    return model;

                // Unlisted types give null rather than an error.
                default:
                    return null;
            }           
        }

        /// <summary>
        /// Takes the model as JSON plus its type and deserialises it. It then compiles any includes
        /// not yet compiled and renders through RenderFromResourceOptimised.
        /// </summary>
        public static string NETFRAMEWORKOnlyRenderFromResourceWithIncludes(string templateName, string modelJson, EmailModelType emailModelType, string layoutName=null,List<string> includes=null)
        { //we would have to reference Razor in the client to do this

            object model = GetObjectFromJson(modelJson, emailModelType);

            if (includes!=null)
            {
                includes.ForEach(eachInclude =>
                {
                    // The check, compile and add share one lock. For example, two threads
                    // rendering with include "Footer" at once compile it only once, and the second
                    // thread finds it already listed.
                    lock (_compiledIncludesLock)
                    {
                        if (!CompiledIncludes.Contains(eachInclude))
                        {
                            string includeTemplate = ResourceLoader.ReadForEmail(eachInclude); System.Diagnostics.Debug.WriteLine(eachInclude);
                            // Registers the include under its resource name, which is how
                            // templates refer to it. This has to happen before the main template
                            // is parsed, which is why the includes are handled first.
                            Razor.Compile(includeTemplate, eachInclude);
                            CompiledIncludes.Add(eachInclude);
                        }
                    }
                });//compile include
            }
            return RenderFromResourceOptimised(templateName, model, layoutName); //return
        }

        /// <summary>
        /// Renders the embedded template with a model object; the layout, when named, is compiled
        /// once per name.
        /// </summary>
        public static string RenderFromResource(string templateName, object model, string layoutName = null)
        {
            return RenderFromResourceOptimised(templateName, model, layoutName);
        }

        /// <summary>
        /// As NETFRAMEWORKOnlyRenderFromResourceWithIncludes, with the model object itself.
        /// </summary>
        public static string RenderFromResourceWithIncludes(string templateName, object model, string layoutName = null, List<string> includes = null)
        {
            // Same once-per-name include handling as the JSON variant above, but with a model
            // object supplied directly.
            if (includes != null)
            {
                includes.ForEach(eachInclude =>
                {
                    lock (_compiledIncludesLock)
                    {
                        if (!CompiledIncludes.Contains(eachInclude))
                        {
                            Razor.Compile(ResourceLoader.ReadForEmail(eachInclude), eachInclude);
                            CompiledIncludes.Add(eachInclude);
                        }
                    }
                });
            }
            return RenderFromResourceOptimised(templateName, model, layoutName);
        }

        /// <summary>
        /// Renders template text given by the caller (e.g. an organisation's own e-mail template);
        /// it is compiled on every call.
        /// </summary>
        public static string RenderFromString(string template, object model)
        {
            return Razor.Parse(template, model, null);
        }

        /// <summary>
        /// Handles the layout first, then the template, because the layout must be registered under
        /// layoutName before a template that names it is parsed. The layout resource is read on
        /// every call, but only compiled the first time.
        /// </summary>
        private static string RenderFromResourceOptimised(string templateName, object model, string layoutName = null)
        {

            string emailString = string.Empty;
            // Reading or compiling errors propagate to the caller, and no partial output is
            // returned.
            try
            {
                if (!String.IsNullOrWhiteSpace(layoutName))
                {                    
                    string layout =     ResourceLoader.ReadForEmail(layoutName);
                    lock (_compiledIncludesLock)
                    {
                        // For example, with two renders using layout "Main", the first compiles
                        // and records "Main", and the second finds it and goes straight to the
                        // template.
                        if (!CompiledIncludes.Contains(layoutName))
                        {
                            Razor.Compile(layout, layoutName);
                            CompiledIncludes.Add(layoutName);
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw ex;
            }

            //NOW DO THE TEMPLATE
            try
            {                
                string template = ResourceLoader.ReadForEmail(templateName); System.Diagnostics.Debug.WriteLine(templateName);
                // RazorEngine caches the compiled template under "cache-" plus the name, so later
                // renders of the same template reuse that cache entry.
                emailString = Razor.Parse(template, model, "cache-" + templateName);
                WriteTemplateToDisk(templateName, template, model, emailString);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw ex;
            }

            return emailString;
        }


        /// <summary>
        /// Unlike the other resource paths, this one compiles the named layout on every call, does
        /// not record it in CompiledIncludes, and takes no includes.
        /// </summary>
        public static string NETFRAMEWORKOnlyRenderFromResource(string templateName, string modelJson, EmailModelType emailModelType, string layoutName = null)
        { //we would have to reference Razor in the client to do this

            object model = GetObjectFromJson(modelJson, emailModelType);

            
            string emailString = string.Empty;
            try
            {
                if (!String.IsNullOrWhiteSpace(layoutName))
                {
                    string layout = ResourceLoader.ReadForEmail(layoutName);
                    Razor.Compile(layout,layoutName);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw ex;
            }

            //NOW DO THE TEMPLATE
            try
            {
                string template = ResourceLoader.ReadForEmail(templateName); System.Diagnostics.Debug.WriteLine(templateName);
                emailString = Razor.Parse(template, model, "cache-" + templateName);
                WriteTemplateToDisk(templateName, template, model, emailString);
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw ex;
            }
            
            return emailString;
        }

        private static void WriteTemplateToDisk(string templateName, string template, object model, string emailString)
        {            
        }
    }
}
