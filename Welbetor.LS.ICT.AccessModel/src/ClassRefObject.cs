/*
 * Base for objects shared over .NET remoting; returning a null lifetime service keeps the lease
 * from expiring, and each subclass supplies Dispose.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    public abstract class ClassRefObject : MarshalByRefObject, IDisposable
    {
        //IPCでのサーバー／クライアント間通信確認用
        public int ConnectCheck = 141421356;

        //リース期限を無期限にする
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public abstract void Dispose();
    }
}
