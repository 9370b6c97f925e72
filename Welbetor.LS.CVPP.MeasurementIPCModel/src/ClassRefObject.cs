/*
 * Base class for objects published over .NET Remoting: the lease never expires, and clients read
 * ConnectCheck to test the connection.
 */
using System;
using System.Runtime.Remoting;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    public abstract class ClassRefObject : MarshalByRefObject, IDisposable
    {
        public int ConnectCheck = 141421356;


        public override object InitializeLifetimeService()
        {
            //Set InfiniteLifeTime
            return null;
        }

        public abstract void Dispose();
        
    }
}
