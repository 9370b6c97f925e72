/*
 * Builds the named-pipe addresses, client channel factories and opened service hosts for the two
 * services, so that both ends agree on where each service lives. Each address combines a fixed
 * prefix, the caller's Windows session id and a service name, so a process only reaches peers in
 * the same logon session. Hosts listen on the base address with an endpoint at the relative
 * "Service" path, which is the path the client endpoint URIs append.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;

namespace AgentSoftware.Api
{
    public static class Util
    {
        private static readonly string PREFIX = "7f8c3467-1910-4be4-8267-2de8ee54b16a";

        public static string GetAgentSoftwareServiceHostBaseUri()
        {
            return string.Format("net.pipe://localhost/{0}-{1}-AgentSoftware", PREFIX, Process.GetCurrentProcess().SessionId);
        }

        public static string GetAgentSoftwareServiceEndpointUri()
        {
            return GetAgentSoftwareServiceHostBaseUri() + "/Service";
        }

        public static string GetAnalysisSoftwareServiceHostBaseUri()
        {
            return string.Format("net.pipe://localhost/{0}-{1}-AnalysisSoftware", PREFIX, Process.GetCurrentProcess().SessionId);
        }

        public static string GetAnalysisSoftwareServiceEndpointUri()
        {
            return GetAnalysisSoftwareServiceHostBaseUri() + "/Service";
        }

        public static ChannelFactory<IAgentSoftwareService> CreateAgentSoftwareServiceChannelFactory()
        {
            return new ChannelFactory<IAgentSoftwareService>(new NetNamedPipeBinding(), new EndpointAddress(GetAgentSoftwareServiceEndpointUri()));
        }

        public static ChannelFactory<IAnalysisSoftwareService> CreateAnalysisSoftwareServiceChannelFactory()
        {
            return new ChannelFactory<IAnalysisSoftwareService>(new NetNamedPipeBinding(), new EndpointAddress(GetAnalysisSoftwareServiceEndpointUri()));
        }

        public static ServiceHost CreateAnalysisSoftwareServiceHost(IAnalysisSoftwareService service)
        {
            // The host is already open when it is returned, so the caller must close it when
            // finished.
            var host = new ServiceHost(service, new Uri(GetAnalysisSoftwareServiceHostBaseUri()));
            host.AddServiceEndpoint(typeof(IAnalysisSoftwareService), new NetNamedPipeBinding(), "Service");
            host.Open();

            return host;
        }

        public static ServiceHost CreateAgentSoftwareServiceHost(IAgentSoftwareService service)
        {
            var host = new ServiceHost(service, new Uri(GetAgentSoftwareServiceHostBaseUri()));
            host.AddServiceEndpoint(typeof(IAgentSoftwareService), new NetNamedPipeBinding(), "Service");
            host.Open();

            return host;
        }
    }
}
