using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Bralario.Tests.Infrastructure
{
    /// <summary>
    /// Another process as far as the parts can tell: an application domain over the test build
    /// whose app settings are the test App.config's with the given keys set, so that classes which
    /// read a setting once per process (the application cache, the SMTP settings) run with it. The
    /// domain is left loaded (unloading domains is unsafe under Mono here).
    /// </summary>
    public sealed class SettingsDomain : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly AppDomain _domain;

        public SettingsDomain(params string[] keysAndValues)
        {
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            var settings = config.Root.Element("appSettings");
            for (var i = 0; i < keysAndValues.Length; i += 2)
            {
                settings.Elements("add").Where(e => (string)e.Attribute("key") == keysAndValues[i]).Remove();
                settings.Add(new XElement("add", new XAttribute("key", keysAndValues[i]), new XAttribute("value", keysAndValues[i + 1])));
            }
            config.Save(_file);
            _domain = AppDomain.CreateDomain("t-infra-" + Guid.NewGuid().ToString("N"), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = _file });
        }

        public T Create<T>() where T : MarshalByRefObject
        {
            return (T)_domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }
    }
}
