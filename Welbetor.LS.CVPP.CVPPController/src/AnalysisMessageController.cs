/*
 * Runs a UDP request and reply link with one or more analysis devices. StartReceiver binds one
 * UdpClient per configured device and keeps an asynchronous receive pending on each. Send formats
 * a comma-separated text message, registers it under a rolling serial number and returns an
 * AsyncAnalysisResult that completes later. Each incoming datagram is parsed in ReceiverCallback
 * and routed by message number through DivideAnalysisOfMessage to handlers that complete the
 * request at once, collect numbered notifications until the set is whole, or only log and fire
 * configured job triggers. Each pending request is a MessageManager in mmanager with its own
 * one-shot timer, and the reply, error or timeout that comes first completes the result and
 * removes the entry. AnalysisControlModel must be set before StartReceiver, and StartReceiver must
 * succeed before Send.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;

namespace Welbetor.LS.CVPP.CVPPController
{
    /// <summary>
    /// AnalysisのメッセージControllerクラスです。
    /// </summary>
    public class AnalysisMessageController : IDisposable
    {
        /// <summary>
        /// Static, so every instance of this controller serializes on the same monitor. It guards
        /// mmanager, the serial counter, udpStateArray and the started flag, and the timer and
        /// receive callbacks take it as well.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// シリアル番号構造体を表します
        /// </summary>
        private struct SerialNumber
        {
            private int _maxNumber;
            public int MaxNumber
            {
                get { return _maxNumber; }
                set { _maxNumber = value; }
            }

            private int _minNumber;
            private int _number;
            /// <summary>
            /// Reading Value has a side effect: it returns the current number and then advances the
            /// counter. The struct is mutable and held in a non-readonly field, so the field itself
            /// advances, while reading through a copy would advance only the copy. With max 999 and
            /// min 0, a counter at 998 yields 998, then 999, then wraps and yields 0.
            /// </summary>
            public int Value
            {
                get
                {
                    int tmp = _number;
                    _number++;
                    // The test is strictly greater, so MaxNumber itself is handed out before the
                    // counter wraps to the minimum.
                    if (_number > MaxNumber)
                        _number = _minNumber;
                    return tmp;
                }
            }

            /// <summary>
            /// SerialNumberのコンストラクタ
            /// </summary>
            /// <param name="initial">初期値</param>
            public SerialNumber(int max, int min, int initial)
            {
                // The controller builds this with Random.Next(999 >> 1), so the first serial of a
                // fresh instance lies between 0 and 498, and later serials run on up to 999 before
                // wrapping to 0.
                _maxNumber = max;
                _minNumber = min;
                _number = initial;
            }
        }

        #region 定数定義
        /// <summary>
        /// シリアル番号の最大値
        /// </summary>
        private const int MAX_SERIALNUMBER = 999;

        /// <summary>
        /// 通知の文字列
        /// </summary>
        private const string NOTIFICATION = "Notification";

        /// <summary>
        /// レスポンスエラーの文字列
        /// </summary>
        private const string RECEIVE_ERROR = "Received error";
        #endregion 定数定義

        #region メンバ変数
        /// <summary>
        /// ソケットUDPクライアントの配列
        /// </summary>
        private UdpState[] udpStateArray;

        /// <summary>
        /// シリアル番号
        /// </summary>
        private SerialNumber serialNumber = new SerialNumber(MAX_SERIALNUMBER, 0, new Random().Next(MAX_SERIALNUMBER >> 1));

        /// <summary>
        /// 停止フラグ
        /// </summary>
        private volatile bool stopFlag = true;

        /// <summary>
        /// 開始しているかどうか
        /// </summary>
        private bool isStarted = false;

        /// <summary>
        /// Disposeが呼ばれているかどうかを記録
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// 分析制御情報
        /// </summary>
        private AnalysisControlModel analysisControlModel;

        /// <summary>
        /// Log出力用情報
        /// </summary>
        private LogAccessWrapper logAccessWrapper;

        /// <summary>
        /// デフォルトのタイムアウト
        /// </summary>
        private int defaultTimeout;

        /// <summary>
        /// メッセージ番号ごとのタイムアウトのデータディクショナリ
        /// </summary>
        private Dictionary<int, int> timeoutDict = new Dictionary<int, int>()
            {
                { MessageNumber.CheckAnalysisSoftMode, 3000 },
                { MessageNumber.ChangeAnalysisSoftMode, 120000 },
                { MessageNumber.GetAnalysisProtocols, 30000 },
                { MessageNumber.GetQueueInformation, 20000 },
                { MessageNumber.ExecuteAnalysis, 20000 },
            };

        /// <summary>
        /// シリアル番号に対してMessageManagerへのマップ
        /// </summary>
        private Dictionary<int, MessageManager> mmanager = new Dictionary<int, MessageManager>();
        #endregion メンバ変数

        #region プロパティ
        /// <summary>
        /// 分析制御情報
        /// </summary>
        public AnalysisControlModel AnalysisControlModel
        {
            get { return analysisControlModel; }
            set
            {
                # region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._1.16
                // The device configuration can only be replaced while stopped. stopFlag starts
                // true, so the model can be set after construction, and it becomes assignable
                // again after StopReceiver.
                if (!stopFlag)
                    throw new System.InvalidOperationException("The AnalysisMessageController is not stopped.");
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._1.16
                analysisControlModel = value;
            }
        }

        /// <summary>
        /// Log出力用情報ラッパー
        /// </summary>
        public LogAccessWrapper LogAccessWrapper
        {
            get { return logAccessWrapper; }
            set { logAccessWrapper = value; }
        }

        /// <summary>
        /// エンコード
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// デフォルトのタイムアウト
        /// </summary>
        public int DefaultTimeout
        {
            get { return defaultTimeout; }
            set
            {
                // Timeout.Infinite is -1, so any value from -1 up is accepted. -1 gives a timer
                // that never fires, and the request then stays pending until a reply, an error or
                // Dispose completes it.
                if (value < Timeout.Infinite)
                    throw new ArgumentOutOfRangeException();

                defaultTimeout = value;
            }
        }

        /// <summary>
        /// メッセージのレスポンスを待機しているかどうか
        /// </summary>
        public bool IsWaitingResponse
        {
            get
            {
                bool IsWaiting = true;
                lock (lockObj)
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._2.2.1
                    // True while any sent request still awaits completion. The count is read under
                    // the lock because timer and receive callbacks remove entries on other
                    // threads.
                    IsWaiting = mmanager.Count() > 0;
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._2.2.1
                }
                return IsWaiting;
            }
        }
        #endregion プロパティ

        /// <summary>
        /// AnalysisMessageControllerのコンストラクタ
        /// </summary>
        public AnalysisMessageController()
        {
            // Send turns text into bytes with this encoding and ReceiverCallback decodes datagrams
            // with it, so both ends of the link must use the same one.
            Encoding = Encoding.UTF8;
            // Fallback for message numbers that are not in timeoutDict. It is set through the
            // property, so the range check applies.
            DefaultTimeout = 5000;
        }

        /// <summary>
        /// 分析装置との通信処理を行うサーバの開始
        /// </summary>
        /// <returns>成功可否</returns>
        public bool StartReceiver()
        {
            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.1_4
            // The whole start sequence runs under the lock, so a concurrent Send, StopReceiver or
            // callback cannot see udpStateArray half built. A second call while started returns
            // false and leaves the existing sockets alone.
            lock (lockObj)
            {
                if (isStarted)
                    return false;

                // AnalysisControlModel must already be set. A null model fails here with
                // NullReferenceException, and a null device list raises the explicit
                // InvalidOperationException.
                if (AnalysisControlModel.AnalysisDevices == null)
                    throw new System.InvalidOperationException("The AnalysisDevices is null.");

                // An empty device list is only logged. Startup then succeeds with an empty socket
                // array, and every later Send throws in its Single lookup.
                if (AnalysisControlModel.AnalysisDevices.Count <= 0)
                    LogAccessWrapper.WriteLog(Logger.Level.Info, "Start Analysis Receiver", MessageResource.No_Analysis_Device);

                // Cleared before any receive is armed, because ReceiverCallback returns at once
                // while the flag is set and would otherwise drop the first datagrams.
                stopFlag = false;
                List<UdpState> list = new List<UdpState>();
                try
                {
                    #region Udp初期化
                    foreach (var device in AnalysisControlModel.AnalysisDevices)
                    {
                        LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Creating Udp Udp", $"Local={device.LocalHost}:{device.LocalPort},Remote={device.RemoteHost}:{device.RemotePort}");
                        // Binding to the configured local endpoint throws SocketException when the
                        // address or port cannot be used. The first catch below handles that by
                        // rolling back.
                        var udp = new UdpClient(CreateIPEndPoint(device.LocalHost, device.LocalPort));
                        udp.Client.ReceiveTimeout = Timeout.Infinite;
                        list.Add(new UdpState()
                        {
                            Udp = udp,
                            ReceiveEndPoint = CreateIPEndPoint(device.RemoteHost, device.RemotePort),
                            DeviceName = device.Name,
                        });
                    }
                    // All clients are created before any receive starts. A binding failure on a
                    // later device therefore leaves no receive pending on earlier ones, and the
                    // catch blocks still close those clients through StopReceiver.
                    udpStateArray = list.ToArray();
                    foreach (UdpState udpState in udpStateArray)
                    {
                        var ep = udpState.Udp.Client.LocalEndPoint as IPEndPoint;
                        // Drains datagrams that were queued on the port before this start, so an
                        // old reply with a reused serial is not matched to a new request.
                        ClearUDPReceiveBuffer(udpState.Udp, udpState.ReceiveEndPoint);
                        // Arms the first asynchronous receive. ReceiverCallback arms the next one
                        // after every datagram, so one receive stays outstanding per socket.
                        udpState.Udp.BeginReceive(new AsyncCallback(ReceiverCallback), udpState);
                        LogAccessWrapper.WriteLog(Logger.Level.Info, "Start Analysis Receiver", $"{ep.Address.ToString()}:({ep.Port})");
                    }
                    #endregion Udp初期化
                    isStarted = true;
                    return true;
                }
                catch (SocketException se)
                {
                    LogAccessWrapper.WriteLog("SocketError", se, CreateSocketExceptionMessage(se));
                    // If the failure came before udpStateArray was assigned, the clients created
                    // so far are stored there so that StopReceiver can close them. Otherwise the
                    // existing array is kept.
                    udpStateArray = udpStateArray ?? list.ToArray();
                    try
                    {
                        // This thread already holds lockObj here. Monitor locks are reentrant, so
                        // the lock inside StopReceiver does not deadlock, and any failure is
                        // swallowed so the method still returns false.
                        StopReceiver();
                    }
                    catch { }
                    return false;
                }
                catch (Exception e)
                {
                    // Any other failure, such as a host name in CreateIPEndPoint that cannot be
                    // resolved, takes the same rollback path.
                    LogAccessWrapper.WriteLog(MessageResource.Failed_Start_Analysis_Receiver, e);
                    udpStateArray = udpStateArray ?? list.ToArray();
                    try
                    {
                        StopReceiver();
                    }
                    catch { }
                    return false;
                }
            }
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.1_4
        }

        /// <summary>
        /// 分析装置との通信処理の停止
        /// </summary>
        /// <returns>成功可否</returns>
        public bool StopReceiver()
        {
            // Returns false only when closing a socket or writing the log throws. Calling it when
            // nothing was started still returns true.
            bool success = false;
            try
            {
                lock (lockObj)
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.3.2
                    // Set before the sockets are closed. Closing ends a pending receive, and
                    // ReceiverCallback then sees the flag and returns without calling EndReceive
                    // or arming another receive.
                    stopFlag = true;
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.3.2
                    if (udpStateArray != null)
                    {
                        foreach (var udpState in udpStateArray)
                        {
                            if (udpState == null)
                                continue;
                            if (udpState.Udp != null)
                            {
                                // The local endpoint is captured before Close for the log line
                                // that follows.
                                var ep = udpState.Udp.Client.LocalEndPoint as IPEndPoint;
                                udpState.Udp.Close();
                                LogAccessWrapper.WriteLog(Logger.Level.Info, "Stop Analysis Receiver", $"{ep.Address.ToString()}:({ep.Port})");
                            }
                            // Each entry's fields are cleared and then the array itself, so a
                            // repeated stop finds nothing to close.
                            udpState.Udp = null;
                            udpState.ReceiveEndPoint = null;
                        }
                        udpStateArray = null;
                    }
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.3.4
                    // After this, StartReceiver can run again. Requests already in mmanager are
                    // not completed here, and their timers keep running.
                    isStarted = false;
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.3.4
                }
                success = true;
            }
            catch (Exception e)
            {
                LogAccessWrapper.WriteLog(MessageResource.Failed_Stop_Analysis_Receiver, e);
            }
            return success;
        }

        /// <summary>
        /// 送信（タイムアウトはデフォルトで設定）
        /// </summary>
        /// <param name="deviceName">デバイス名称</param>
        /// <param name="msgNo">処理コード</param>
        /// <param name="logon">ログオンユーザ名</param>
        /// <param name="data">Data</param>
        /// <param name="info">情報値（省略可能）</param>
        /// <returns>分析装置対象通信結果（String[] {処理コード,シリアル番号,情報値} | null）</returns>
        public AsyncAnalysisResult Send(string deviceName, int msgNo, string logon, int data, params string[] info)
        {
            int timeout;
            // A per-message timeout from timeoutDict takes precedence, and any other message
            // number uses DefaultTimeout. For example, ChangeAnalysisSoftMode waits up to 120000
            // ms, while a number not in the table waits 5000 ms unless DefaultTimeout was changed.
            if (timeoutDict.ContainsKey(msgNo) == true)
            {
                timeout = timeoutDict[msgNo];
            }
            else
            {
                timeout = DefaultTimeout;
            }

            return Send(deviceName, msgNo, logon, data, timeout, info);
        }

        /// <summary>
        /// 送信
        /// </summary>
        /// <param name="deviceName">デバイス名称</param>
        /// <param name="msgNo">処理コード</param>
        /// <param name="logon">ログオンユーザ名</param>
        /// <param name="data">Data</param>
        /// <param name="timeout_ms">送信後の受信待ちの制限時間（ミリ秒）</param>
        /// <param name="info">情報値（省略可能）</param>
        /// <returns>分析装置対象通信結果（String[] {処理コード,シリアル番号,情報値} | null）</returns>
        public AsyncAnalysisResult Send(string deviceName, int msgNo, string logon, int data, int timeout_ms, params string[] info)
        {
            // Throws unless StartReceiver has built the socket array. After StopReceiver the array
            // is null again.
            if (udpStateArray == null)
                throw new InvalidOperationException(MessageResource.CommObjectIsNotCreated);

            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.1_6
            int serial;
            // The serial is drawn under the lock because reading Value changes the shared counter.
            lock (lockObj)
                serial = serialNumber.Value;
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.1_6

            // Single needs exactly one socket entry with this device name. No match or several
            // matches throw InvalidOperationException before anything is registered, although a
            // serial has already been used up.
            UdpState state = udpStateArray.Single(x => x.DeviceName == deviceName);
            string message = this.MakeSendMessage(msgNo, serial, logon, data, info);
            byte[] bytes_message = this.Encoding.GetBytes(message);

            AsyncAnalysisResult aar = null;

            // The pending entry and its timer are registered before the datagram is sent, so a
            // reply that comes back at once already finds its serial in mmanager. The timeout
            // counts from this point, not from the send.
            lock (lockObj)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.2_17_17.1_27
                aar = new AsyncAnalysisResult();
                MessageManager mm = new MessageManager(msgNo, serial, aar);
                mm.StartTimeoutCheck(timeout_ms, ReceivedTimerCallback);
                // Dictionary.Add throws ArgumentException if this serial is still pending. That
                // happens when the counter has gone through all 1000 values while an older request
                // is still outstanding.
                mmanager.Add(serial, mm);
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.2_17_17.1_27
            }

            // UdpClient.Send returns the number of bytes sent. A result of zero or less removes
            // the request from mmanager and throws, so the caller never gets a result object for a
            // message that was not sent.
            if (state.Udp.Send(bytes_message, bytes_message.Length, state.ReceiveEndPoint) <= 0)
            {
                lock (lockObj)
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.2_18
                    mmanager.Remove(serial);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.2.2_18
                }
                throw new ApplicationException(MessageResource.FailedToSendMessageToAnalysis);
            }

            LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Analysis[Send]", message);
            // The result is returned before it is complete. ReplyOK, ReplyError, the timeout
            // callback or Dispose completes it later.
            return aar;
        }

        /// <summary>
        /// Receiver non blocking モードで取得
        /// </summary>
        private void ClearUDPReceiveBuffer(UdpClient udp, IPEndPoint ep)
        {
            try
            {
                // Available counts the bytes queued on the socket, and each Receive discards one
                // datagram until none is left. Any socket error ends the drain without a trace,
                // because the drain only prepares for the first BeginReceive.
                while (udp.Available > 0)
                {
                    udp.Receive(ref ep);
                }
            }
            catch { }
        }

        /// <summary>
        /// 受信コールバック
        /// </summary>
        private void ReceiverCallback(IAsyncResult ar)
        {
            // Read without the lock, which is why stopFlag is volatile. After StopReceiver the
            // finished receive is abandoned and no new one is armed.
            if (stopFlag)
                return;

            UdpState udpState = ar.AsyncState as UdpState;
            try
            {
                lock (lockObj)
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.A_AnalysisIF通信制御IF._3.7
                    IPEndPoint ep = udpState.ReceiveEndPoint;
                    // EndReceive may put the sender's address into ep, but ep is not used
                    // afterwards.
                    byte[] data_bytes = udpState.Udp.EndReceive(ar, ref ep);
                    string data = this.Encoding.GetString(data_bytes);
                    LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Analysis[Receive]", data);

                    // Parsing happens inside the try. A message that cannot be parsed is caught
                    // below and logged, and the receive is still armed again in finally.
                    AMessageResult msg = new AMessageResult(data, udpState);
                    // Replies, and the Notify_AnalysisSoftMode and Notify_AnalysisProtocol
                    // notifications, belong to a sent request. They are handled only while their
                    // serial is pending, so one that arrives after completion or timeout is
                    // dropped without logging. The four notifications in the second group are
                    // handled whatever their serial.
                    switch (msg.MessageNumber)
                    {
                        case MessageNumber.Re_CheckAnalysisSoftMode:
                        case MessageNumber.Re_ChangeAnalysisSoftMode:
                        case MessageNumber.Notify_AnalysisSoftMode:
                        case MessageNumber.Re_GetAnalysisProtocol:
                        case MessageNumber.Notify_AnalysisProtocol:
                        case MessageNumber.Re_ExecuteAnalysis:
                        case MessageNumber.Re_GetQueueInformation:
                            if (mmanager.ContainsKey(msg.Serial))
                                DivideAnalysisOfMessage(msg);
                            break;
                        case MessageNumber.Notify_ReleasedAutoAnalysisMode:
                        case MessageNumber.Notify_QueueInformation:
                        case MessageNumber.Notify_AnalysisStatus:
                        case MessageNumber.Notify_AnalysisProgress:
                            DivideAnalysisOfMessage(msg);
                            break;
                        default:
                            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.A_AnalysisIF通信制御IF._3.7_16
                            // Unknown message numbers are logged with the parsed message and
                            // otherwise ignored.
                            LogAccessWrapper.WriteLogFile(Logger.Level.Error, "InvalidReply", $"Received undefined message number.{msg.ToString()}");
                            break;
                            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.A_AnalysisIF通信制御IF._3.7_16
                    }
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.A_AnalysisIF通信制御IF._3.7
                }
            }
            catch (SocketException se)
            {
                // A connection reset gets a short resource message in the log, and other socket
                // errors are logged with the codes from CreateSocketExceptionMessage.
                if (se.SocketErrorCode == SocketError.ConnectionReset)
                {
                    LogAccessWrapper.WriteLogFile(Logger.Level.Error, MessageResource.Connection_Reset);
                }
                else
                {
                    LogAccessWrapper.WriteLogFile("SocketError", se, CreateSocketExceptionMessage(se));
                }
            }
            catch (Exception e)
            {
                // Also catches exceptions thrown by the handlers, such as KeyNotFoundException
                // when a handler looks up a serial that is not pending.
                LogAccessWrapper.WriteLogFile(MessageResource.Unexpected_Error, e);
            }
            finally
            {
                try
                {
                    // Arming the next receive in finally keeps the socket listening after a bad
                    // datagram or a failing handler. If the socket was closed in the meantime,
                    // BeginReceive throws and the error is only logged.
                    udpState.Udp.BeginReceive(new AsyncCallback(ReceiverCallback), udpState);
                }
                catch (Exception e)
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_19.1
                    LogAccessWrapper.WriteLogFile(MessageResource.Unexpected_Error, e);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_19.1
                }
            }
        }

        /// <summary>
        /// Puts the socket error code and the native error code into one log string.
        /// </summary>
        private string CreateSocketExceptionMessage(SocketException se)
        {
            return $"SocketErrorCode={se.SocketErrorCode},NativeErrorCode={se.NativeErrorCode}";
        }

        /// <summary>
        /// 情報値の種類ぎに分類するの処理を行います
        /// </summary>
        /// <param name="amr">分析Messageオブジェクト</param>
        private void DivideAnalysisOfMessage(AMessageResult amr)
        {
            // Routes by message number. The reply handlers index mmanager directly and rely on
            // ReceiverCallback having confirmed that the serial is pending. Numbers without a case
            // fall through with no action.
            switch (amr.MessageNumber)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._1
                case MessageNumber.Re_CheckAnalysisSoftMode:
                    HandleResponse_CheckAnalysisSoftMode(amr);
                    break;
                case MessageNumber.Re_ChangeAnalysisSoftMode:
                    HandleResponse_ChangeAnalysisSoftMode(amr);
                    break;
                case MessageNumber.Notify_AnalysisSoftMode:
                    HandleNotification_ChangeAnalysisSoftMode(amr);
                    break;
                case MessageNumber.Notify_ReleasedAutoAnalysisMode:
                    HandleNotification_ReleasedAnalysisSoftMode(amr);
                    break;
                case MessageNumber.Re_GetAnalysisProtocol:
                    HandleResponse_GetAnalysisProtocol(amr);
                    break;
                case MessageNumber.Notify_AnalysisProtocol:
                    HandleNotification_GetAnalysisProtocol(amr);
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._1
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._1
                case MessageNumber.Re_ExecuteAnalysis:
                    HandleResponse_ExecuteAnalysis(amr);
                    break;
                case MessageNumber.Re_GetQueueInformation:
                    LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Reply of get information of analysis queue.");
                    // A queue-information reply is handled like a mode-check reply: the pending
                    // request completes with the incident values of this reply alone.
                    HandleResponse_CheckAnalysisSoftMode(amr);
                    break;

                // Queue notifications are only logged, and their values are not stored.
                case MessageNumber.Notify_QueueInformation:
                    LogAccessWrapper.WriteLogFile(Logger.Level.Info, NOTIFICATION, "Information of analysis queue.");
                    break;

                case MessageNumber.Notify_AnalysisStatus:
                    HandleNotification_ChangeAnalysisStatus(amr);
                    break;
                case MessageNumber.Notify_AnalysisProgress:
                    // Needs at least three incident values. With fewer, IndexOutOfRangeException
                    // is raised and ReceiverCallback logs it.
                    LogAccessWrapper.WriteLogFile(Logger.Level.Info, NOTIFICATION, $"The analysis progress changed.(LogonUser={amr.LogonUser}) Path={amr.IncidentValues[0]},Protocol={amr.IncidentValues[1]} ({amr.IncidentValues[2]}%)");
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._1
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._2
                // These codes end the dispatch with no action.
                case 2003:
                case 2005:
                case 2007:
                case 3003:
                case 3005:
                case 3007:
                case 4003:
                case 4005:
                case 4007:
                    break;
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._2
            }
        }

        #region ハンドラ
        /// <summary>
        /// Completes the request from this single reply. On NormalEnd the reply's own incident
        /// values become a one-element result, on ERROR the request fails, and any other data code
        /// fails it as undefined. The serial must be pending, because the indexer throws otherwise.
        /// </summary>
        private void HandleResponse_CheckAnalysisSoftMode(AMessageResult amr)
        {
            MessageManager mm = mmanager[amr.Serial];
            mm.ReceiveResponse();
            switch (amr.Data)
            {
                case (int)AnalysisMessageData.NormalEnd:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._3
                    ReplyOK(mm.Serial, new string[][] { amr.IncidentValues });
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._3
                    break;
                case (int)AnalysisMessageData.ERROR:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._4
                    ReplyError(amr, RECEIVE_ERROR);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._4
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }

        /// <summary>
        /// A mode-change reply can arrive before, between or after its numbered notifications. On
        /// NormalEnd it marks the response as received and completes only when
        /// CollectedAllNotification holds; otherwise it restarts the timer for the request's full
        /// timeout. If no notification has come yet, CollectedAllNotification is false, so the
        /// request waits for at least one.
        /// </summary>
        private void HandleResponse_ChangeAnalysisSoftMode(AMessageResult amr)
        {
            MessageManager mm = mmanager[amr.Serial];
            mm.ReceiveResponse();
            switch (amr.Data)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._6
                case (int)AnalysisMessageData.NormalEnd:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._7
                    if (mm.CollectedAllNotification)
                        ReplyOK(mm.Serial, mm.IncidentValues);
                    else
                        ResetTimer(mm, mm.ReceiveTimeout);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._7
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._6
                case (int)AnalysisMessageData.ERROR:
                    ReplyError(amr, RECEIVE_ERROR);
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }
        /// <summary>
        /// Adds one notification to its pending request and completes the request if this was the
        /// last piece needed, while an ERROR notification fails the whole request. Example with a
        /// declared count of 2: the reply resets the timer, notification 1 makes the set one entry
        /// and resets again, and notification 2 makes it two, so ReplyOK returns both value arrays.
        /// </summary>
        private void HandleNotification_ChangeAnalysisSoftMode(AMessageResult amr)
        {
            switch (amr.Data)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._8
                case (int)AnalysisMessageData.NormalEnd:
                    MessageManager mm = mmanager[amr.Serial];
                    mm.AddNotificationResponse(amr);
                    if (mm.CollectedAllNotification)
                        ReplyOK(mm.Serial, mm.IncidentValues);
                    else
                        ResetTimer(mm, mm.ReceiveTimeout);
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._8
                case (int)AnalysisMessageData.ERROR:
                    ReplyError(amr, RECEIVE_ERROR);
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }

        /// <summary>
        /// Looks only at the first incident value. The three known strings are logged at matching
        /// levels and need no pending request. Any other value goes to ReplyError, which looks up
        /// the serial in mmanager and throws if nothing is pending under it.
        /// </summary>
        private void HandleNotification_ReleasedAnalysisSoftMode(AMessageResult amr)
        {
            switch (amr.IncidentValues[0])
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._13
                case "Complete":
                    LogAccessWrapper.WriteLog(Logger.Level.Info, NOTIFICATION, $"The analysis completed.(LogonUser={amr.LogonUser})");
                    break;
                case "Discontinued":
                    LogAccessWrapper.WriteLog(Logger.Level.WARN, NOTIFICATION, $"The analysis was canceled by user.(LogonUser={amr.LogonUser})");
                    break;
                case "Error":
                    LogAccessWrapper.WriteLog(Logger.Level.Error, NOTIFICATION, $"The error occurred on the analysis.(LogonUser={amr.LogonUser})");
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._13
                default:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._16
                    ReplyError(amr, "Undefined information value.");
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._16
                    break;
            }
        }

        /// <summary>
        /// Same pattern as the mode-change reply: it records the response, then completes only once
        /// every numbered protocol notification is in, and otherwise restarts the timeout.
        /// </summary>
        private void HandleResponse_GetAnalysisProtocol(AMessageResult amr)
        {
            MessageManager mm = mmanager[amr.Serial];
            mm.ReceiveResponse();
            switch (amr.Data)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._19
                case (int)AnalysisMessageData.NormalEnd:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._20
                    if (mm.CollectedAllNotification)
                        ReplyOK(mm.Serial, mm.IncidentValues);
                    else
                        ResetTimer(mm, mm.ReceiveTimeout);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._20
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._19
                case (int)AnalysisMessageData.ERROR:
                    ReplyError(amr, RECEIVE_ERROR);
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }

        /// <summary>
        /// Protocol notifications accept WarnEnd as well as NormalEnd, and both add their values
        /// and may complete the request. The result lists the values of all notifications in
        /// arrival order, one array for each notification that carried any.
        /// </summary>
        private void HandleNotification_GetAnalysisProtocol(AMessageResult amr)
        {
            switch (amr.Data)
            {
                case (int)AnalysisMessageData.NormalEnd:
                case (int)AnalysisMessageData.WarnEnd:
                    MessageManager mm = mmanager[amr.Serial];
                    mm.AddNotificationResponse(amr);
                    if (mm.CollectedAllNotification)
                    {
                        ReplyOK(mm.Serial, mm.IncidentValues);
                    }
                    else
                        ResetTimer(mm, mm.ReceiveTimeout);
                    break;
                case (int)AnalysisMessageData.ERROR:
                    ReplyError(amr, RECEIVE_ERROR);
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }

        /// <summary>
        /// Completes at once on NormalEnd with the notification values collected for this serial.
        /// Unless notifications with the same serial were added through AddNotificationResponse,
        /// that list is empty.
        /// </summary>
        private void HandleResponse_ExecuteAnalysis(AMessageResult amr)
        {
            MessageManager mm = mmanager[amr.Serial];
            mm.ReceiveResponse();
            switch (amr.Data)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._3
                case (int)AnalysisMessageData.NormalEnd:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._4
                    ReplyOK(mm.Serial, mm.IncidentValues);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._4
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._3
                case (int)AnalysisMessageData.ERROR:
                    ReplyError(amr, RECEIVE_ERROR);
                    break;
                default:
                    ReplyUndefinedDataError(amr);
                    break;
            }
        }

        /// <summary>
        /// 分析機能の状態変更通知機能
        /// </summary>
        /// <param name="amr">分析Messageオブジェクト</param>
        private void HandleNotification_ChangeAnalysisStatus(AMessageResult amr)
        {
            // Status notifications are not tied to a pending request. Each known state is only
            // logged, and the start and finish states may also launch a configured job trigger.
            switch (amr.Data)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._6
                case (int)AnalysisMessageData.WaitingForStartAnalysis:
                    {
                        LogAccessWrapper.WriteLogFile(Logger.Level.Info, NOTIFICATION, $"Waiting for starting analysis." + MakeAnalysisDataStr(amr));
                    }
                    break;

                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._6
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._7
                case (int)AnalysisMessageData.WaitingForData:
                    {
                        LogAccessWrapper.WriteLogFile(Logger.Level.Info, NOTIFICATION, $"Waiting for data." + MakeAnalysisDataStr(amr));
                    }
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._7
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._8
                case (int)AnalysisMessageData.StartedAnalysis:
                    LogAccessWrapper.WriteLog(Logger.Level.Info, NOTIFICATION, $"Start analysis." + MakeAnalysisDataStr(amr));
                    // The start trigger runs only when its setting reports IsValid. It receives
                    // the first incident value, so the notification must carry at least one.
                    JobTrigger st = CommandBase.Instance.GetAppSetting().EventTrigger.StartAnalysisTrigger;
                    if (st.IsValid == true)
                    {
                        ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.StartAnalysisTrigger, st, amr.IncidentValues[0]);
                    }
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._8
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._9
                case (int)AnalysisMessageData.FinishedAnalysis:
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Info, NOTIFICATION, $"The analysis has been completed." + MakeAnalysisDataStr(amr));

                    // The end trigger follows the same rule as the start trigger: it runs only
                    // when valid and is given the first incident value.
                    JobTrigger et = CommandBase.Instance.GetAppSetting().EventTrigger.EndAnalysisTrigger;
                    if (et.IsValid == true)
                    {
                        ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.EndAnalysisTrigger, et, amr.IncidentValues[0]);
                    }
                    }
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._9
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._11
                case (int)AnalysisMessageData.Error:
                    LogAccessWrapper.WriteLog(Logger.Level.Info, NOTIFICATION, $"The Error was occured." + MakeAnalysisDataStr(amr));
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._11
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._12
                case (int)AnalysisMessageData.Cancel:
                    LogAccessWrapper.WriteLog(Logger.Level.Info, NOTIFICATION, $"The analysis has been canceled by user." + MakeAnalysisDataStr(amr));
                    break;
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._12
                default:
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._15
                    // An unknown status code goes to ReplyError, which needs a pending request
                    // under this serial. If none is pending, KeyNotFoundException is thrown and
                    // ReceiverCallback logs it.
                    ReplyError(amr, "Undefined information value.");
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.C_分析機能実行機能シーケンス._15
                    break;
            }
        }

        /// <summary>
        /// Builds the log suffix from the logon user and the first two incident values, and with
        /// fewer than two values the suffix is empty. Example: user u with values p and x gives
        /// "(LogonUser=u,Path=p,Protocol=x)".
        /// </summary>
        private string MakeAnalysisDataStr(AMessageResult amr)
        {
            string str = "";
            if (amr.IncidentValues.Length > 1)
                    str = $"(LogonUser={amr.LogonUser},Path={amr.IncidentValues[0]},Protocol={amr.IncidentValues[1]})";
            return str;
        }
        #endregion ハンドラ

        /// <summary>
        /// タイムアウトタイマコールバック
        /// </summary>
        /// <param name="state"></param>
        private void ReceivedTimerCallback(object state)
        {
            // Runs on a thread-pool timer thread, so it takes the lock before touching mmanager.
            lock (lockObj)
            {
                MessageManager mm = state as MessageManager;
                if (mm == null)
                    return;

                int serial = mm.Serial;

                // A timer that fires after its request was already completed and removed finds no
                // entry and does nothing. The lock and this check together keep a reply and a
                // timeout from both completing the same result.
                if (mmanager.ContainsKey(serial))
                {
                    #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.8_20_21_22_23
                    if (mm.Timer != null)
                        mm.Timer.Dispose();

                    string str = $"ReceiveTimeout(SentMessageNo:{mm.SentMessageNumber})";
                    // The timeout is delivered as a result that carries a TimeoutException rather
                    // than thrown, so the caller sees it when it reads the result.
                    mm.AsyncResult.Complete(new AnalysisCommunicationResult(mm.SentMessageNumber, mm.Serial, new TimeoutException(str)));
                    mmanager.Remove(serial);
                    #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.8_20_21_22_23
                    LogAccessWrapper.WriteLogFile(Logger.Level.Error, "Analysis[Received]", str);

                }
            }
        }

        /// <summary>
        /// Replaces the one-shot timer with a new one of the full stored length, so each step of a
        /// multi-part exchange restarts the wait from zero instead of adding to the time left.
        /// </summary>
        private void ResetTimer(MessageManager mm, int timeout_ms)
        {
            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._11
            mm.Timer.Dispose();
            mm.Timer = new Timer(new TimerCallback(ReceivedTimerCallback), mm, timeout_ms, Timeout.Infinite);
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._11
        }

        /// <summary>
        /// レスポンスＯＫ処理
        /// </summary>
        /// <param name="serial">シリアル番号</param>
        /// <param name="data">送信したデータ</param>
        private void ReplyOK(int serial, IEnumerable<string[]> data)
        {
            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_8_10
            // Indexing assumes the serial is pending, which every caller has ensured. The timer is
            // stopped before completion, the value arrays are copied into a new array, and the
            // entry is removed so that later arrivals with this serial are dropped.
            MessageManager mm = mmanager[serial];
            mm.Timer.Dispose();
            mm.Timer = null;
            mm.AsyncResult.Complete(new AnalysisCommunicationResult(mm.SentMessageNumber, mm.Serial, data.ToArray()));
            mmanager.Remove(serial);
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_8_10
        }

        private void ReplyError(AMessageResult amr, string err)
        {
            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_11_12
            // Logs the message that caused the error and completes the request with a failed
            // result. Like ReplyOK, it stops the timer and removes the entry, and it throws if the
            // serial is not pending.
            MessageManager mm = mmanager[amr.Serial];
            mm.Timer.Dispose();
            mm.Timer = null;
            LogAccessWrapper.WriteLog(Logger.Level.Error, err, amr.ToString());
            mm.AsyncResult.Complete(new AnalysisCommunicationResult(mm.SentMessageNumber, mm.Serial, false));
            mmanager.Remove(mm.Serial);
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_11_12
        }

        /// <summary>
        /// Used when the data field of a reply or notification matches none of the codes the
        /// handler knows.
        /// </summary>
        private void ReplyUndefinedDataError(AMessageResult msg)
        {
            #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_18.1
            ReplyError(msg, "Undefined IncidentValues");
            #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.2.B_AnalysisIF通信制御IF._3.7_18.1
        }

        /// <summary>
        /// IPEndPointを作成する
        /// </summary>
        /// <param name="hostname">ホスト名</param>
        /// <param name="port">ポート番号</param>
        /// <returns>IPEndPoint</returns>
        private IPEndPoint CreateIPEndPoint(string hostname, int port)
        {
            IPAddress ipa;
            // A literal IPv4 or IPv6 address is used as given. Anything else is resolved through
            // DNS and the first IPv4 address is taken, so a host with only IPv6 addresses fails
            // with No_IPAddress.
            if (!IPAddress.TryParse(hostname, out ipa))
            {
                IPAddress[] addrl = Dns.GetHostEntry(hostname).AddressList.Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToArray();
                if (addrl.Length > 0)
                    ipa = addrl[0];
                else
                    throw new System.ApplicationException(MessageResource.No_IPAddress);
            }
            return new IPEndPoint(ipa, port);
        }

        /// <summary>
        /// 分析デバイスに送信する文字列の作成
        /// </summary>
        /// <param name="msgNo">メッセージ番号</param>
        /// <param name="serialNo">シリアル番号</param>
        /// <param name="logon">ログオンユーザ名</param>
        /// <param name="data">データ</param>
        /// <param name="info">情報値</param>
        /// <returns>送信する文字列</returns>
        private string MakeSendMessage(int msgNo, int serialNo, string logon, int data, params string[] info)
        {
            // Both count fields are 0 when there are no info values and 1 when there are any,
            // however many values follow.
            int infoCount = (info == null || info.Length == 0) ? 0 : 1;
            // Example: msgNo 10, serial 7, logon u, data 0 and info a, b give
            // "10,7,MP,A,u,1,1,0,a,b". Without info the text ends after the data field.
            string strMsg = $"{msgNo},{serialNo},MP,A,{logon},{infoCount},{infoCount},{data}";
            if (info != null && info.Length > 0)
                strMsg = strMsg + "," + string.Join(",", info);

            return strMsg;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AnalysisMessageController()
        {
            // Finalizer path: disposing is false, so only the flag is set, and sockets and pending
            // requests are not touched from the finalizer thread.
            Dispose(false);
        }

        #region IDisposable メンバ
        /// <summary>
        /// IDisposable.Disposeの実装
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposeの実装本体
        /// </summary>
        /// <param name="disposing">falseならファイナライザから実行</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose returns at once, so pending results are completed only once.
            if (disposed)
                return;

            if (disposing)
            {
                // The sockets are closed first, so no new reply can arrive while pending requests
                // are being failed.
                StopReceiver();

                lock (lockObj)
                {
                    // The timer of each pending request is stopped through its Dispose, and its
                    // result is then completed as failed.
                    foreach (var mm in mmanager)
                    {
                        mm.Value.Dispose();
                        mm.Value.AsyncResult.Complete(new AnalysisCommunicationResult(mm.Value.SentMessageNumber, mm.Value.Serial, false));
                    }
                }
            }
            disposed = true;
        }
        #endregion IDisposable メンバ

        /// <summary>
        /// Message送信中の情報を一時的に保持するためのクラス
        /// </summary>
        public class MessageManager : IDisposable
        {
            /// <summary>
            /// Cvppに返される通知情報値
            /// </summary>
            private List<string[]> receivedDataList;

            /// <summary>
            /// 受信済みの連番メッセージ番号の集合（nullは通知なし）
            /// </summary>
            private HashSet<int> receivedSequenceSet;

            /// <summary>
            /// Disposeが呼ばれているかどうかを記録
            /// </summary>
            private bool isDisposed = false;

            /// <summary>
            /// 連番メッセージ数
            /// </summary>
            private int sequenceMessageCount = 0;

            /// <summary>
            /// 送信して処理結果を非同期で受け取る
            /// </summary>
            public AsyncAnalysisResult AsyncResult { get; set; }

            /// <summary>
            /// レスポンスを待つメッセージ番号
            /// </summary>
            public int SentMessageNumber { get; private set; }

            /// <summary>
            /// シリアル番号
            /// </summary>
            public int Serial { get; private set; }

            /// <summary>
            /// 通知を受けた情報値
            /// </summary>
            public ReadOnlyCollection<string[]> IncidentValues { get; private set; }

            /// <summary>
            /// タイムアウトを監視するタイマ
            /// </summary>
            public Timer Timer { get; set; }

            /// <summary>
            /// レスポンスを受け取っているかどうか
            /// </summary>
            public bool ReceivedResponse { get; private set; }

            /// <summary>
            /// すべての通知を受信しているかどうか
            /// </summary>
            public bool CollectedAllNotification
            {
                get
                {
                    // The set stays null until the first notification arrives, so a request that
                    // has only its reply is never complete here.
                    if (receivedSequenceSet == null)
                        return false;

                    // With a declared count above zero, both the reply and that many distinct
                    // sequence numbers are needed. Example with count 3: the reply plus numbers 1
                    // and 3 gives 2 of 3 and false, and after 2 arrives it becomes true. With a
                    // count of zero, the reply alone is enough once a notification has come.
                    if (sequenceMessageCount > 0)
                    {
                        if (ReceivedResponse == true)
                        {
                            return receivedSequenceSet.Count == sequenceMessageCount;
                        }
                        return false;
                    }
                    return ReceivedResponse;
                }
            }

            /// <summary>
            /// レスポンスのタイムアウト時間
            /// </summary>
            public int ReceiveTimeout { get; set; } = 5000;

            /// <summary>
            /// MessageManagerのコンストラクタ
            /// </summary>
            /// <param name="sentMessageNumber">送信したメッセージのメッセージ番号</param>
            /// <param name="serial">シリアル番号</param>
            public MessageManager(int sentMessageNumber, int serial, AsyncAnalysisResult asyncResult)
            {
                SentMessageNumber = sentMessageNumber;
                Serial = serial;
                AsyncResult = asyncResult;

                receivedDataList = new List<string[]>();
                // IncidentValues is a read-only wrapper over receivedDataList, not a copy, so it
                // shows every notification added later.
                IncidentValues = new ReadOnlyCollection<string[]>(receivedDataList);
                // Null means that no notification has arrived yet, and CollectedAllNotification
                // depends on that.
                receivedSequenceSet = null;
                ReceivedResponse = false;
            }

            /// <summary>
            /// レスポンスを受信したフラグをセットする
            /// </summary>
            public void ReceiveResponse()
            {
                ReceivedResponse = true;
            }

            /// <summary>
            /// タイムアウト時間の計測を開始する
            /// </summary>
            /// <param name="timeout">タイムアウト時間</param>
            /// <param name="callback">Timerコールバック</param>
            public void StartTimeoutCheck(int timeout, TimerCallback callback)
            {
                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._10
                // The timeout is kept so that ResetTimer can restart the same full period. The
                // timer fires once (its period is Infinite) and passes this manager to the
                // callback as its state.
                ReceiveTimeout = timeout;
                Timer = new Timer(callback, this, timeout, Timeout.Infinite);
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._10
            }

            /// <summary>
            /// 通知情報値のリストに通知情報値の配列を追加する
            /// </summary>
            public void AddNotificationResponse(AMessageResult amr)
            {
                if (amr == null)
                    throw new ArgumentNullException("amr");

                // A notification with a different serial is ignored without any error.
                if (Serial != amr.Serial)
                    return;

                #region 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._18_19_22
                // The first notification fixes the expected count for the whole request. Later
                // notifications with a different count still add their values but do not count
                // toward completion.
                if (receivedSequenceSet == null)
                {
                    // A negative count is rejected before any state changes.
                    if (amr.SequenceCount < 0)
                        throw new ArgumentOutOfRangeException("amr");
                    sequenceMessageCount = amr.SequenceCount;
                    receivedSequenceSet = new HashSet<int>();
                }

                // Only non-empty value arrays are kept, so the result holds one array for each
                // notification that had values.
                if (amr.IncidentValues != null
                    && amr.IncidentValues.Length > 0)
                {
                    receivedDataList.Add(amr.IncidentValues);
                }

                // With a count of zero no sequence numbers are tracked. The values are still kept,
                // and completion then depends on the reply alone.
                if (sequenceMessageCount == 0)
                    return;

                // Only numbers from 1 to the count are recorded, and the HashSet ignores repeats,
                // so a duplicate cannot stand in for a missing notification. Example with count 2:
                // arrivals 1, 1, 2 leave the set as {1, 2}, though the values of both copies of 1
                // were appended above.
                if(amr.SequenceCount == sequenceMessageCount
                    && amr.SequenceNumber >= 1
                    && amr.SequenceNumber <= sequenceMessageCount)
                    receivedSequenceSet.Add(amr.SequenceNumber);
                #endregion 仕様：CVPP0040 D-2_基盤_遠隔通信制御機能 -> 2.2.3.A_処理コード機能シーケンス.A_分析機能起動機能シーケンス._18_19_22
            }

            /// <summary>
            /// Destructor
            /// </summary>
            ~MessageManager()
            {
                // Finalizer path: disposing is false, so the timer and the collected values are
                // left alone and only the flag is set.
                Dispose(false);
            }

            #region IDisposable メンバ
            /// <summary>
            /// IDisposable.Disposeの実装
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Disposeの実装本体
            /// </summary>
            /// <param name="disposing">falseならファイナライザから実行</param>
            protected virtual void Dispose(bool disposing)
            {
                // A second call returns at once.
                if (isDisposed)
                    return;

                if (disposing)
                {
                    if (Timer != null)
                        Timer.Dispose();
                    Timer = null;
                    // Clearing the list also empties IncidentValues, because that is a view over
                    // this list.
                    receivedDataList.Clear();
                    receivedSequenceSet = null;
                }
                isDisposed = true;
            }
            #endregion IDisposable メンバ
        }

    }
}
