/*
 * Builds an IPC client channel, fetches the remote object published under the server name and the
 * type's name, reads it once to prove the server answers, and returns the proxy. The channel is
 * registered only for this lookup and always unregistered afterwards.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    public class IPCClientManager
    {
        public ClassRefObject GetClassRefObject_FromServer(string serverName, Type refObjectType)
        {
            var clientChannel = new IpcClientChannel($"{serverName}_client", new BinaryClientFormatterSinkProvider());
            try
            {


                ChannelServices.RegisterChannel(clientChannel, false);

                var url = $"ipc://{serverName}/{refObjectType.Name}";

                var classRefObjectClient = (ClassRefObject)Activator.GetObject(refObjectType, url);

                // GetObject only builds a proxy, so this read forces the first real call; an
                // absent server fails here.
                var _ = classRefObjectClient.ConnectCheck;

                return classRefObjectClient;

            }
            catch
            {
                // Any failure, including a missing server, becomes this one exception type.
                throw new GetRefObjectException();
            }
            finally
            {
                ChannelServices.UnregisterChannel(clientChannel);
            }
        }
    }
}
