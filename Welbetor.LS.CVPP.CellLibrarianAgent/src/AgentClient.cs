/*
 * Talks to a local agent-software service over WCF: it reads the agent's OMERO session, checks a
 * data path against that session (and optionally a server and user name), and reports finished
 * measurement data to the agent. One channel factory per instance serves every call. Each call
 * opens its own channel, closes it after success and aborts it on failure, so a faulted channel is
 * never reused. Host checks compare resolved DNS addresses, not name strings.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;

using AgentSoftware.Api;

namespace Welbetor.LS.CVPP.CellLibrarianAgent
{
    public class AgentClient : IDisposable
    {
        private const string AGENT_PROXY_IS_NULL = "The proxy of the agent software is null.";
        /// <summary>
        /// Created with the instance and shared by every call until Dispose closes it and sets it
        /// to null.
        /// </summary>
        private ChannelFactory<IAgentSoftwareService> channelFactory = Util.CreateAgentSoftwareServiceChannelFactory();
        private bool disposed = false;

        public CLDataRegistrationResult CheckDataRegistration(string registrationDataUncPath)
        {
            return CheckDataRegistration(registrationDataUncPath, "", "");
        }

        /// <summary>
        /// Runs the checks in a fixed order and reports only the first that fails. For example, an
        /// inactive session gives LogoutFromAgentSoftware even if the server and user also differ.
        /// Server and user must be given together or both left blank, and blank ones skip their
        /// checks. Only an unreachable endpoint becomes a status; DNS and other service errors
        /// propagate. The session details stay null when the agent is not running.
        /// </summary>
        public CLDataRegistrationResult CheckDataRegistration(string registrationDataUncPath, string serverNameOrAddress, string userName)
        {
            CLDataRegistrationCheckStatus checkStatus = CLDataRegistrationCheckStatus.OK;
            OmeroSessionDetails info = null;

            if (!string.IsNullOrWhiteSpace(serverNameOrAddress) && string.IsNullOrWhiteSpace(userName))
            {
                throw new ArgumentException("The userName is invalid.");
            }

            if(!string.IsNullOrWhiteSpace(userName) && string.IsNullOrWhiteSpace(serverNameOrAddress))
            {
                throw new ArgumentException("The serverNameOrAddress is invalid.");
            }

            try
            {
                info = GetSessionDetails();

                if (info.Status != OmeroSessionStatus.Active)
                {
                    checkStatus = CLDataRegistrationCheckStatus.LogoutFromAgentSoftware;
                }
                else if (!string.IsNullOrWhiteSpace(serverNameOrAddress) && !CompareHost(serverNameOrAddress, info.ServerHostName))
                {
                    checkStatus = CLDataRegistrationCheckStatus.ServerNameDoesNotMatch;
                }
                else if (!CheckPathOnHost(registrationDataUncPath, info.ServerHostName))
                {
                    checkStatus = CLDataRegistrationCheckStatus.DataPathIsNotInServer;
                }
                else if (!string.IsNullOrWhiteSpace(userName) && info.UserName != userName) 
                {
                    checkStatus = CLDataRegistrationCheckStatus.UserNameDoesNotMatch;
                }
            }
            catch(EndpointNotFoundException)
            {
                checkStatus = CLDataRegistrationCheckStatus.AgentSoftwareIsNotRunning;
            }

            return new CLDataRegistrationResult(checkStatus, info);
        }

        /// <summary>
        /// Opens a fresh channel, tells the agent the measurement at uncPath is complete, and
        /// closes the channel. On any exception the channel is aborted and the exception is
        /// rethrown.
        /// </summary>
        public void RegisterMeasurementData(string uncPath)
        {           
            var proxy = this.channelFactory.CreateChannel();

            try
            {
                if (proxy != null)
                {
                    proxy.MeasurementComplete(uncPath);
                    this.CloseChannel(proxy);
                }
                else
                {
                    throw new InvalidOperationException(AGENT_PROXY_IS_NULL);
                }
            }
            catch
            {
                ((IClientChannel)proxy).Abort();
                throw;
            }
        }

        /// <summary>
        /// Parses uncPath as a URI, whose Host for \\srv\share\run1 is srv, and compares that host
        /// with the server by resolved addresses. Blank arguments throw ArgumentException, while an
        /// unparseable path returns false.
        /// </summary>
        public bool CheckPathOnHost(string uncPath, string serverHostNameOrAddress)
        {
            if (string.IsNullOrWhiteSpace(uncPath)) throw new ArgumentException("uncPath");
            if (string.IsNullOrWhiteSpace(serverHostNameOrAddress)) throw new ArgumentException("serverHostNameOrAddress");

            try
            {
                var uri = new Uri(uncPath);
                return this.CompareHost(uri.Host, serverHostNameOrAddress);
            }
            catch (UriFormatException)
            {
                return false;
            }            
        }

        private bool CompareHost(string hostNameOrAddress1, string hostNameOrAddress2)
        {
            var addresses1 = Dns.GetHostAddresses(hostNameOrAddress1);
            var addresses2 = Dns.GetHostAddresses(hostNameOrAddress2);

            return addresses2.Intersect(addresses1).Count() > 0;
        }

        private OmeroSessionDetails GetSessionDetails()
        {
            var proxy = this.channelFactory.CreateChannel();

            try
            {
                if (proxy != null)
                {
                    var info = proxy.GetOmeroSessionDetails();
                    this.CloseChannel(proxy);

                    return info;
                }
                else
                {
                    throw new InvalidOperationException(AGENT_PROXY_IS_NULL);
                }
            }
            catch
            {
                ((IClientChannel)proxy).Abort();
                throw;
            }
        }

        private void CloseChannel(IAgentSoftwareService proxy)
        {
            CloseChannel((IClientChannel)proxy);
        }

        /// <summary>
        /// Close can throw on a faulted or timed-out channel, so the channel is aborted to release
        /// it before the exception is rethrown.
        /// </summary>
        private void CloseChannel(IClientChannel channel)
        {
            try
            {
                channel.Close();
            }
            catch
            {
                channel.Abort();
                throw;
            }
        }

        /// <summary>
        /// Passes false so the finalizer never touches the channel factory.
        /// </summary>
        ~AgentClient()
        {
            this.Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing, and only an explicit Dispose closes the
        /// factory.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!this.disposed)
            {
                if (isDisposing)
                {
                    this.DisposeChannelFactory();
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Closes the factory gracefully only when it is open, then always aborts it in finally and
        /// clears the field, so a failing Close still releases it.
        /// </summary>
        private void DisposeChannelFactory()
        {
            if (this.channelFactory != null)
            {
                try
                {
                    if (this.channelFactory.State == CommunicationState.Opened)
                    {
                        this.channelFactory.Close();
                    }
                }
                finally
                {
                    this.channelFactory.Abort();
                    this.channelFactory = null;
                }
            }
        }

        #endregion IDisposable Members
    }
}
