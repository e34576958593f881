// Stand-in for Topshelf's host and service configurators: the settings and hooks the connector's
// Main sets. The run-as and start-mode choices are kept only as settings, since nothing is
// installed as a Windows service here.
using System;

namespace Topshelf
{
    public class HostSettings
    {
        public string ServiceName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool RunAsLocalSystem { get; set; }
        public bool StartAutomatically { get; set; }
    }

    internal interface IServiceHost
    {
        bool Start(HostSettings settings);
        bool Stop();
    }

    public class HostConfigurator
    {
        internal HostSettings Settings { get; } = new HostSettings();
        internal IServiceHost ServiceHost { get; private set; }

        public void Service<T>(Action<ServiceConfigurator<T>> configureCallback) where T : class
        {
            var serviceConfigurator = new ServiceConfigurator<T>();
            configureCallback(serviceConfigurator);
            ServiceHost = serviceConfigurator;
        }

        /// <summary>
        /// These calls only record settings here, while in Topshelf RunAsLocalSystem and
        /// StartAutomatically choose the account and start mode a Windows service is installed
        /// with, and this stub never installs one.
        /// </summary>
        public void RunAsLocalSystem() { Settings.RunAsLocalSystem = true; }
        public void StartAutomatically() { Settings.StartAutomatically = true; }
        public void SetDescription(string description) { Settings.Description = description; }
        public void SetDisplayName(string displayName) { Settings.DisplayName = displayName; }
        public void SetServiceName(string serviceName) { Settings.ServiceName = serviceName; }
    }

    public class ServiceConfigurator<T> : IServiceHost where T : class
    {
        private Func<HostSettings, T> _factory;
        private Func<T, bool> _start;
        private Func<T, bool> _stop;
        private T _service;

        public void ConstructUsing(Func<HostSettings, T> serviceFactory) { _factory = serviceFactory; }
        public void WhenStarted(Func<T, bool> start) { _start = start; }
        public void WhenStopped(Func<T, bool> stop) { _stop = stop; }

        bool IServiceHost.Start(HostSettings settings)
        {
            if (_factory == null) throw new InvalidOperationException("ConstructUsing was not called");
            _service = _factory(settings);
            return _start == null || _start(_service);
        }

        bool IServiceHost.Stop()
        {
            return _service == null || _stop == null || _stop(_service);
        }
    }
}
