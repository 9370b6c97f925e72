/*
 * Publishes one ClassRefObject on a named IPC server channel and tears it down again. CreateServer
 * first disposes any previous channel and object, then zeroes the remoting lifetime defaults. It
 * then opens the channel under the given name and marshals the object under its type name. Dispose
 * unregisters the channel, then disconnects and disposes the object. Both fields are nulled, so
 * repeated calls, including the one from the finalizer, do nothing further.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{

    public class IPCServerManager : IDisposable
    {
        ~IPCServerManager()
        {
            Dispose();
        }

        private IpcServerChannel serverChannel;
        public IpcServerChannel ServerChannel
        {
            get
            {
                return serverChannel;
            }
            set
            {
                serverChannel = value;
            }
        }

        private ClassRefObject refObject = null;
        public ClassRefObject RefObject
        {
            get
            {
                return refObject;
            }
            set
            {
                refObject = value;
            }
        }


        /// <summary>
        /// The default name is this assembly's GUID, which is the name CVPPRefObjectAccessor
        /// connects to.
        /// </summary>
        public bool CreateServer(ref ClassRefObject refObject)
        {
            return CreateServer(GUIDGetter.GetGUIDFromThisAssembly(), ref refObject);
        }

        public bool CreateServer(string name, ref ClassRefObject refObject)
        {

            // Tearing down any earlier server first means a second call republishes instead of
            // registering a second channel.
            Dispose();

            try
            {

                // The lifetime settings may be set only once per process: a second start leaves them.
                if (LifetimeServices.LeaseTime != TimeSpan.Zero) LifetimeServices.LeaseTime = TimeSpan.Zero;
                if (LifetimeServices.RenewOnCallTime != TimeSpan.Zero) LifetimeServices.RenewOnCallTime = TimeSpan.Zero;
                Hashtable properties = new Hashtable();
                properties.Add("name", name);
                properties.Add("portName", name);
                properties.Add("exclusiveAddressUse", false);
                var formatterProvider = new BinaryServerFormatterSinkProvider();
                // Low is the stricter deserialization level for incoming calls, so arguments
                // passed in should be plain serializable types such as CVPPParameter.
                formatterProvider.TypeFilterLevel = TypeFilterLevel.Low;
                serverChannel = new IpcServerChannel(properties, formatterProvider);
                // The second argument false registers the channel without requiring channel
                // security.
                ChannelServices.RegisterChannel(serverChannel, false);
                var type = refObject.GetType();
                this.RefObject = refObject;
                // The URI is the runtime type name, for example "CVPPRefObject" for that class,
                // and clients must ask for that same name.
                RemotingServices.Marshal(this.refObject, type.Name, type);

                GC.KeepAlive(this.refObject);
                GC.KeepAlive(serverChannel);

                return true;
            }
            catch
            {
                // Any failure returns false. Fields assigned before the failure stay set until the
                // next Dispose.
                return false;
            }

        }

        public void Dispose()
        {
            try
            {
                // Each teardown step has its own try block, so a failing unregister still lets the
                // object be disconnected.
                if (serverChannel != null)
                {
                    ChannelServices.UnregisterChannel(serverChannel);
                    serverChannel = null;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (refObject != null)
                {
                    // Frees its URI so that CreateServer can publish again.
                    RemotingServices.Disconnect(refObject);
                    // For a CVPPRefObject this nulls its delegates, so proxies still held by
                    // clients start failing on every call.
                    refObject.Dispose();
                    refObject = null;

                }
            }
            catch (Exception)
            {
            }

            GC.SuppressFinalize(this);

        }

    }
}
