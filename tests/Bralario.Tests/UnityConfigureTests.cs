using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Concrete;
using Bralario.ComponentConfigure;
using Bralario.Data.Abstract;
using Bralario.Data.ChartMogul;
using Bralario.Data.Concrete.Jobs;
using Bralario.Data.Office;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Bralario.Tests
{
    public class UnityConfigureTests
    {
        /// <summary>
        /// The container's job, as a host joins it: the program's assemblies are loaded, the host
        /// hands in the current user (a background worker runs as JobCurrentUser), UnityConfigure
        /// registers the rest, and services of 001, 002, 003 and 006 resolve with what their
        /// constructors take. DocumentTemplateMigrator is only looked up: it takes the database
        /// unit of work, whose PracticeDbContext opens the database when it is constructed.
        /// </summary>
        [Fact]
        public void RegisterTypes_ResolvesTheProgramsServicesWithWhatTheyTake()
        {
            var container = ContainerHost.Start();

            Assert.IsType<AzureRM>(container.Resolve<IAzureRM>());
            Assert.IsType<SmtpSetting>(container.Resolve<ISmtpSetting>());
            Assert.IsType<EmailSender>(container.Resolve<IEmailSender>());
            Assert.NotNull(container.Resolve<IUserIdentityService>());
            Assert.IsType<ChartMogulRestClient>(container.Resolve<IChartMogulRestClient>());
            Assert.NotNull(container.Resolve<IJobExceptionService>());
            Assert.NotNull(container.Resolve<IGeocodingService>());
            Assert.NotNull(container.Resolve<ITransactionTypesService>());
            Assert.NotNull(container.Resolve<IProductsRepository>());
            Assert.NotNull(((CallbackHandler)container.Resolve<ICallbackHandler>()).Container);
            Assert.Equal(typeof(DocumentTemplateMigrator), container.Registrations.Single(r => r.RegisteredType == typeof(IDocumentTemplateMigrator)).MappedToType);
        }

        /// <summary>
        /// Only classes of the Bralario.Data / Bralario.Business namespaces that implement "I" plus
        /// their own name and end in a listed suffix are registered; contexts get the host's
        /// lifetime (one per child container), services a new instance on every resolve.
        /// </summary>
        [Fact]
        public void RegisterTypes_FollowsTheNamingConvention()
        {
            var container = ContainerHost.Start();
            var request = container.CreateChildContainer();

            Assert.Same(request.Resolve<ITableUnitOfWork>(), request.Resolve<ITableUnitOfWork>());
            Assert.NotSame(container.Resolve<ITableUnitOfWork>(), request.Resolve<ITableUnitOfWork>());
            Assert.NotSame(request.Resolve<IGettingStartedService>(), request.Resolve<IGettingStartedService>());
            Assert.False(container.IsRegistered<IKeywordsHelper>());
            Assert.False(container.IsRegistered<IUserImageService>());
        }

        [Theory]
        [InlineData("sandbox", "false", "SandboxEmailSender")]
        [InlineData("live", "True", "SandboxEmailSender")]
        [InlineData("live", "false", "EmailSender")]
        public void SandboxOrDisabledEmails_RegisterTheSandboxSender(string environment, string disableEmails, string expected)
        {
            Assert.Equal(expected, ContainerHost.EmailSenderRegisteredWith(environment, disableEmails));
        }

        [Fact]
        public void MissingDisableEmailsSetting_StopsTheRegistration()
        {
            Assert.Equal(typeof(NullReferenceException).Name, ContainerHost.EmailSenderRegisteredWith("live", null));
        }
    }

    /// <summary>
    /// Starts the container as a host does; a registration under other settings than the test's
    /// App.config runs in an application domain of its own, with its own config file.
    /// </summary>
    public class ContainerHost : MarshalByRefObject
    {
        /// <summary>The container started once for the test process, shared by the test kits.</summary>
        public static readonly Lazy<IUnityContainer> Program = new Lazy<IUnityContainer>(Start);

        public static IUnityContainer Start()
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Bralario*.dll"))
            {
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            var container = new UnityContainer();
            container.RegisterType<ICurrentUser, JobCurrentUser>();
            UnityConfigure.RegisterTypes(container, () => new HierarchicalLifetimeManager());
            return container;
        }

        public static string EmailSenderRegisteredWith(string environment, string disableEmails)
        {
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            var settings = config.Root.Element("appSettings");
            settings.Elements("add").Where(e => (string)e.Attribute("key") == "SynergyEnvironment" || (string)e.Attribute("key") == "DisableEmails").Remove();
            settings.Add(new XElement("add", new XAttribute("key", "SynergyEnvironment"), new XAttribute("value", environment)));
            if (disableEmails != null)
            {
                settings.Add(new XElement("add", new XAttribute("key", "DisableEmails"), new XAttribute("value", disableEmails)));
            }
            var file = Path.GetTempFileName();
            config.Save(file);
            // The domain stays loaded until the test run ends: under Mono 6.8, creating a container
            // in a new domain after one that ran Unity was unloaded crashes the runtime.
            var domain = AppDomain.CreateDomain("container-host", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                var host = (ContainerHost)domain.CreateInstanceAndUnwrap(typeof(ContainerHost).Assembly.FullName, typeof(ContainerHost).FullName);
                return host.EmailSenderRegistered();
            }
            finally
            {
                File.Delete(file);
            }
        }

        public string EmailSenderRegistered()
        {
            try
            {
                return Start().Registrations.Single(r => r.RegisteredType == typeof(IEmailSender)).MappedToType.Name;
            }
            catch (NullReferenceException e)
            {
                return e.GetType().Name;
            }
        }
    }
}
