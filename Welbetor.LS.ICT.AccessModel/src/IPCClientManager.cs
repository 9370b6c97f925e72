using System;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;

namespace Welbetor.LS.ICT.AccessModel
{
    public class IPCClientManager
    {
        //==============================================
        // サーバー側からインスタンスを取得する
        //==============================================
        public ClassRefObject GetClassRefObject_FromServer(string serverName, Type refObjectType)
        {
            IpcClientChannel channel = new IpcClientChannel(serverName + "_client", new BinaryClientFormatterSinkProvider());
            // Activator.GetObject only builds a proxy, so the ConnectCheck read below is the first
            // real call; an absent server fails there and lands in the catch.
            try
            {
                //チャネルの登録・・適切な登録名をつけること
                ChannelServices.RegisterChannel(channel, false);

                //参照したいリモートオブジェクトのURIを指定します
                string uri = "ipc://" + serverName + "/" + refObjectType.Name;

                //リモートオブジェクトを取得します
                //【ポイント】
                //　クラスタイプを指定したGetObjectメソッドを使用しています
                ClassRefObject refobj = (ClassRefObject)Activator.GetObject(refObjectType, uri);

                //オブジェクトの存在を実際に確認
                int test = refobj.ConnectCheck;

                //オブジェクトを返す
                return refobj;
                
            }
            catch
            {
                throw new GetRefObjectException();
            }
            finally
            {             
                //チャネルの登録抹消（これ重要）
                ChannelServices.UnregisterChannel(channel);
            }
        }
    }
}
