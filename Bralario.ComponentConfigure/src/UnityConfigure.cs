/*
 * Sets up a Unity dependency-injection container for the application. The public RegisterTypes
 * chooses an email sender from the test detector and app settings, then adds fixed
 * interface-to-class pairs. It then scans loaded assemblies by naming convention, and finally
 * registers two classes found by name. Classes that are only looked up by name must already be
 * loaded when this runs.
 */
namespace Bralario.ComponentConfigure {
    using Unity;
    using Unity.Lifetime;
    using Bralario.Data.ChartMogul;
    using Bralario.Identity.Abstract;
    using Bralario.Identity.Concrete;
    using Bralario.Infrastructure;
    using Bralario.Infrastructure.Abstract;
    using Bralario.Infrastructure.Concrete;
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Reflection;

    public class UnityConfigure {
        /// <summary>
        /// Static holder for a container; nothing in this class reads or assigns it.
        /// </summary>
        public static IUnityContainer Current {
            get;
            set;
        }

        /// <summary>
        /// Calls createContextManager once for each matched context type, so each of those
        /// registrations gets its own lifetime manager object.
        /// </summary>
        public static void RegisterTypes(IUnityContainer container, Func<LifetimeManager> createContextManager) {
            // The DisableEmails setting must be present, since a missing key makes ToLower throw;
            // the match ignores case, so "True" also disables emails.
            bool disableEmails = System.Configuration.ConfigurationManager.AppSettings["DisableEmails"].ToLower().Equals("true");
            // Tested first, so under unit tests no IEmailSender is registered here, whatever the
            // settings say.
            if (UnitTestDetector.IsInUnitTest) {
                TraceLogger.LogError("Emails have been disabled in testing");
            }
            else if (System.Configuration.ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox" || disableEmails) {
                TraceLogger.LogError("Emails have been disabled!!");
                // The sandbox sender is looked up by name so this assembly needs no compile-time
                // reference to Bralario.Business; it must already be loaded, or implementor is
                // null and GetInterface throws.
                Type implementor = FindByName("Bralario.Business", "SandboxEmailSender");
                Type contractor = implementor.GetInterface("Bralario.Infrastructure.Abstract.IEmailSender");
                container.RegisterType(contractor, implementor);
            }
            else {
                TraceLogger.LogError("Emails are enabled");
                container.RegisterType<IEmailSender, EmailSender>();
            }
            // Registrations made without a lifetime manager use Unity's default, which creates a
            // new instance on each resolve.
            container.RegisterType<IAzureRM, AzureRM>();
            container.RegisterType<ISmtpSetting, SmtpSetting>().RegisterType<IUserIdentityService, UserIdentityService>();

            container.RegisterType<IChartMogulRestClient, ChartMogulRestClient>();
            // For example, a Bralario.Data class named OrderRepository that implements
            // IOrderRepository matches the "Repository" suffix and is registered transient. A
            // class named AppContext that implements IAppContext matches "Context" and gets a
            // context lifetime manager.
            RegisterTypes(container, new System.Collections.Generic.List<string> { "Bralario.Data", "Bralario.Business" }, new System.Collections.Generic.List<string> { "Context", "CurrentUser", "DatabaseUnitOfWork", "TableUnitOfWork", "StorageUnitOfWork", "LegacyUnitOfWork", "AppUnitOfWork" }, new System.Collections.Generic.List<string> { "Service", "Store", "Provider", "Repository", "GatewayProxy", "Proxy", "Calculator" }, createContextManager);
            // As with the sandbox sender, a null result from FindByName makes GetInterface throw.
            Type documentTemplateMigratorImplementor = FindByName("Bralario.Business.Practice.Concrete", "DocumentTemplateMigrator");
            Type documentTemplateMigratorContractor = documentTemplateMigratorImplementor.GetInterface("Bralario.Business.Admin.Abstract.IDocumentTemplateMigrator");
            container.RegisterType(documentTemplateMigratorContractor, documentTemplateMigratorImplementor);


            Type callbackHandlerImplementor = FindByName("Bralario.Business.Practice.Concrete", "CallbackHandler");
            Type callbackHandlerContractor = callbackHandlerImplementor.GetInterface("Bralario.Data.Abstract.ICallbackHandler");
            container.RegisterType(callbackHandlerContractor, callbackHandlerImplementor);

        }

        /// <summary>
        /// Only classes whose interface is named exactly "I" plus the class name qualify; a class
        /// with no such interface is skipped. The query is lazy, so each loop below runs the
        /// assembly scan again.
        /// </summary>
        private static void RegisterTypes(IUnityContainer container, System.Collections.Generic.List<string> namespaces, System.Collections.Generic.List<string> contextNames, System.Collections.Generic.List<string> serviceNames, Func<LifetimeManager> createContextManager) {
            System.Collections.Generic.IEnumerable<Type> types = Microsoft.Practices.Unity.AllClasses.FromLoadedAssemblies()
                                    .Where(t => namespaces.Any(ns => !string.IsNullOrEmpty(t.Namespace)))
                                    .Where(t => namespaces.Any(ns => t.Namespace.StartsWith(ns)))
                                    .Where(t => t.GetInterfaces().Any(i => i.Name == "I" + t.Name));

            types.ToList();
            foreach (Type type in types.Where(t => contextNames.Any(cv => t.Name.EndsWith(cv)))) {
                // The cast throws unless createContextManager returns a manager that implements
                // ITypeLifetimeManager.
                container.RegisterType(type.GetInterface("I" + type.Name), type, (ITypeLifetimeManager)createContextManager());
            }
            foreach (Type type in types.Where(t => serviceNames.Any(cv => t.Name.EndsWith(cv)))) {
                container.RegisterType(type.GetInterface("I" + type.Name), type);
            }

            container.Registrations.ToList();
        }

        /// <summary>
        /// Returns the first class, in scan order, whose namespace starts with the given prefix, or
        /// null if there is none. Because the match is by plain string prefix, "Bralario.Business"
        /// also matches "Bralario.BusinessTools".
        /// </summary>
        private static Type FindByName(string classNamespace, string name) {
            return Microsoft.Practices.Unity.AllClasses.FromLoadedAssemblies()
                                    .Where(t => !string.IsNullOrEmpty(t.Namespace))
                                    .Where(t => t.Namespace.StartsWith(classNamespace))
                                    .Where(t => t.Name == name).FirstOrDefault();
        }
    }
}
