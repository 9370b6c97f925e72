/*
 * Turns comma-separated analysis notification text into AMessageResult objects and back into text,
 * and holds the UdpState a message arrived on. The constructor splits the text into eight fixed
 * fields plus a variable tail, and AnalysisMessageBase.ToString writes the same order, so a parsed
 * message formats back into the same field layout. Alongside it are application-wide holders:
 * ApplicationModel owns default sub-model instances, AppStatusManager raises an event when its
 * terminate flag changes, EnvironmentModel builds settings, data and log paths from static state
 * that must be set first, MessageResource supplies fixed English texts, and WorkingPostProcessInfo
 * reports the progress of a post process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;

namespace Welbetor.LS.CVPP.CVPPModel {

    /// <summary>
    /// A parsed notification message together with the UDP context it came from. The constructor
    /// fills all eight header fields and IncidentValues. Clone copies the header fields into a new
    /// object, but the copy shares the same IncidentValues array reference, so changing an element
    /// of one is seen through the other; CommObject and Description are not copied.
    /// </summary>
    public class AMessageResult : AnalysisMessageBase, ICloneable {

        #region プロパティ

        /// <summary>
        /// 通知データのUdpStateインスタンス
        /// </summary>
        public UdpState CommObject { get; set; }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// Clone needs this constructor to build the copy with an object initializer, without
        /// parsing any text.
        /// </summary>
        public AMessageResult() {}

        /// <summary>
        /// AMessageResult instance construction by receive message.
        /// </summary>
        /// <param name="receivedMessage">Received message.</param>
        public AMessageResult(string receivedMessage, UdpState commState) {
            this.CommObject = commState;

            // 可変長のプロトコルデータが乗ってくるので、, が8個以上でも受信できるように。

            var splitMessage = receivedMessage.Split(',');
            // The check accepts any message with at least eight fields. For example,
            // "3,1,A,MP,user,0,1,0" splits into exactly eight fields and leaves IncidentValues
            // empty. An empty string splits into one field and throws here.
            if (splitMessage.Length < 8) {
                throw new ArgumentException(MessageResource.InvalidAnalysisMessageResult);
            }

            // int.Parse throws FormatException on non-numeric text and OverflowException on values
            // outside the int range, so one bad header field rejects the whole message.
            this.MessageNumber = int.Parse(splitMessage[0]);
            this.Serial = int.Parse(splitMessage[1]);
            // Enum.Parse without ignoreCase needs the exact names "MP" or "A". A numeric string
            // such as "1" is also accepted, even when it matches no defined member.
            this.Sender = (MessageCommunicator)Enum.Parse(typeof(MessageCommunicator), splitMessage[2]);
            this.Receiver = (MessageCommunicator)Enum.Parse(typeof(MessageCommunicator), splitMessage[3]);
            this.LogonUser = splitMessage[4];
            this.SequenceNumber = int.Parse(splitMessage[5]);
            this.SequenceCount = int.Parse(splitMessage[6]);
            // Data is stored as a plain int rather than AnalysisMessageData, so codes outside that
            // enum are still accepted.
            this.Data = int.Parse(splitMessage[7]);

            // Every field from index 8 onward is copied in order. For example, ten fields ending
            // in "P1,P2" give ["P1","P2"]. A trailing comma adds one empty string, because Split
            // keeps empty entries.
            this.IncidentValues = new string[splitMessage.Length - 8];
            for (int i = 8; i < splitMessage.Length; i++) {
                this.IncidentValues[i - 8] = splitMessage[i];
            }

        }

        /// <summary>
        /// The result is typed as object, as ICloneable requires, so callers cast it back to
        /// AMessageResult.
        /// </summary>
        public object Clone() {

            return new AMessageResult {
                Data = this.Data,
                LogonUser = this.LogonUser,
                MessageNumber = this.MessageNumber,
                Receiver = this.Receiver,
                Sender = this.Sender,
                SequenceCount = this.SequenceCount,
                SequenceNumber = this.SequenceNumber,
                Serial = this.Serial,
                IncidentValues = this.IncidentValues
            };
        }
        #endregion コンストラクタ
    }

    /// <summary>
    /// Holds the message fields in their order on the wire. IsSendMessageFromMeasurement is true
    /// only when MessageNumber % 2 equals 1: 3 gives true and 4 gives false. For -3 the C#
    /// remainder is -1, so the result is false. HasValue is false when IncidentValues is null or
    /// empty.
    /// </summary>
    public class AnalysisMessageBase {

        #region プロパティ

        /// <summary>
        /// MessageNumber
        /// </summary>
        public int MessageNumber { get; set; }
        
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Judge direction of message
        /// </summary>
        // 偶数だったら、parent（解析アプリ）からの通信なので、false。
        public bool IsSendMessageFromMeasurement { get { return (this.MessageNumber % 2 == 1); } }

        /// <summary>
        /// True : If incident values are found
        /// </summary>
        public bool HasValue { get { return this.IncidentValues != null && this.IncidentValues .Length > 0; } }

        /// <summary>
        /// Serial
        /// </summary>
        public int Serial { get; set; }

        /// <summary>
        /// Sender
        /// </summary>
        public MessageCommunicator Sender { get; set; }

        /// <summary>
        /// Receiver
        /// </summary>
        public MessageCommunicator Receiver { get; set; }

        /// <summary>
        /// LogonUser
        /// </summary>
        public string LogonUser { get; set; }

        /// <summary>
        /// Sequence number
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Sequence count
        /// </summary>
        public int SequenceCount { get; set; }

        /// <summary>
        /// Data
        /// </summary>
        public int Data { get; set; }

        /// <summary>
        /// Incident values
        /// </summary>
        // Need to the above data isn't included
        public string[] IncidentValues { get; set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// If you wnat to know the number of character AMessage consists of detail,
        /// read "AMessage protocol details" at the bottom of
        /// "ANALYSIS.BTS_通知処理仕様書_cs00104_004.xlsx".
        /// </summary>
        public override string ToString() {
            // Fields 0 to 7 are written in the same order the AMessageResult constructor reads
            // them, and Sender and Receiver are written as enum names, so the text parses back. A
            // null LogonUser becomes an empty field. A comma inside LogonUser would shift every
            // later field when the text is parsed again.
            string message = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", this.MessageNumber, this.Serial, this.Sender, this.Receiver, this.LogonUser, this.SequenceNumber, this.SequenceCount, this.Data);
            // Without incident values the message has exactly eight fields, for example
            // "12,5,MP,A,user,1,1,0". With values ["P1","P2"] it becomes
            // "12,5,MP,A,user,1,1,0,P1,P2".
            if (this.IncidentValues != null && this.IncidentValues.Length > 0) {
                message += "," + string.Join(",", this.IncidentValues);
            }
            return message;
        }

        #endregion メソッド

    }

    /// <summary>
    /// Groups the device name, the remote endpoint and the UdpClient for one exchange. This class
    /// only stores them and does not open, close or dispose the client.
    /// </summary>
    public class UdpState {
        #region プロパティ
        public string DeviceName { get; set; }
        public IPEndPoint ReceiveEndPoint { get; set; }
        public UdpClient Udp { get; set; }
        #endregion プロパティ
    }

    /// <summary>
    /// Lookup signatures by protocol name and by device name; the lookup itself is supplied by
    /// whoever creates the delegate.
    /// </summary>
    public delegate IEnumerable<AnalysisSoftInfo> GetAnalysisSoftInfoFromProtocolNameDelegate(string protocolName);
    public delegate AnalysisDevice GetAnalysisDeviceFromDeviceNameDelegate(string deviceName);

    /// <summary>
    /// 解析アプリケーションへの通知メッセージの送信先のアプリケーション名称
    /// </summary>
    public enum MessageCommunicator {
        /// <summary>
        /// 測定アプリ：判定アプリから通知ソフトへのメッセージ時に使用します
        /// </summary>
        MP,
        /// <summary>
        /// 解析アプリ：通知ソフトから判定アプリへのメッセージ時に使用します
        /// </summary>
        A,
    }

    /// <summary>
    /// 通知メッセージのData値。応答結果(NormalEnd, WarnEnd, ERROR)と分析状態(WaitingForStartAnalysis～Cancel)です。
    /// </summary>
    public enum AnalysisMessageData {
        /// <summary>
        /// Holds two groups: response results 0 to 2 and analysis states 10 to 15. ERROR (2) and
        /// Error (14) are different values whose names differ only in letter case.
        /// </summary>
        NormalEnd = 0,
        WarnEnd = 1,
        ERROR = 2,
        WaitingForStartAnalysis = 10,
        WaitingForData = 11,
        StartedAnalysis = 12,
        FinishedAnalysis = 13,
        Error = 14,
        Cancel = 15,
    }

    public delegate AsyncAnalysisResult SendMessageToAnalysisDelegate(string deviceName, int msgNo, string logon, int data, params string[] info);

}


/// <summary>
/// Model情報を保存するモデル
/// </summary>
namespace Welbetor.LS.CVPP.CVPPModel {
    
    /// <summary>
    /// Model情報を保存するモデルクラス
    /// </summary>
    public class ApplicationModel 
    {
		#region プロパティ

		/// <summary>
		/// No initializer, so this stays null until assigned, unlike the three sub-models below,
		/// which each get a new instance when an ApplicationModel is created.
		/// </summary>
		public ApplicationSetting ApplicationSetting { get; set; }

        /// <summary>
        /// Each ApplicationModel creates its own instance. The setter accepts any value, including
        /// null, without a check.
        /// </summary>
        private PostProcessJobWorkModel postProcessJobWorkModel = new PostProcessJobWorkModel();
        public PostProcessJobWorkModel PostProcessJobWorkModel
        {
            get { return postProcessJobWorkModel;}
            set { postProcessJobWorkModel = value;}
        }

        private LogAccessWrapper logAccessWrapper = new LogAccessWrapper();
        public LogAccessWrapper LogAccessWrapper
        {
            get { return logAccessWrapper; }
            set { logAccessWrapper = value; }
        }

        /// <summary>
        /// Replacing this instance through the setter drops any handlers that were subscribed to
        /// the old manager's events.
        /// </summary>
        private AppStatusManager statusManager = new AppStatusManager();
        public AppStatusManager StatusManager
        {
            get { return statusManager; }
            set { statusManager = value; }
        }

        /// <summary>
        /// Same pattern as the other sub-models: an eager default instance that the setter can
        /// replace.
        /// </summary>
        private AnalysisControlModel analysisControlModel = new AnalysisControlModel();
        public AnalysisControlModel AnalysisControlModel
        {
            set
            {
                analysisControlModel = value;
            }

            get
            {
                return analysisControlModel;
            }
        }

        #endregion プロパティ
    }
}



namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// None is 0 and is the default value of the enum. The remaining members count up from it:
    /// Waiting 1, Processing 2, Processing_Background 3, Pause 4, Stop 5.
    /// </summary>
    public enum AppStatus
    {
        /// <summary>
        /// 未設定
        /// </summary>
        None = 0,
        /// <summary>
        /// 待機
        /// </summary>
        Waiting,
        /// <summary>
        /// 処理実行
        /// </summary>
        Processing,
        /// <summary>
        /// 処理実行（バックグラウンド）
        /// </summary>
        Processing_Background,
        /// <summary>
        /// 一時停止
        /// </summary>
        Pause,
        /// <summary>
        /// 停止
        /// </summary>
        Stop
    }

    /// <summary>
    /// 状態を管理するクラス。
    /// </summary>
    public class AppStatusManager : StatusManager<AppStatus>
    {
        #region 変数

        /// <summary>
        /// Starts as false, so the first assignment of false raises no event.
        /// </summary>
        private bool isPostProcessTerminateInWork;
        public bool IsPostProcessTerminateInWork
        {
            get { return isPostProcessTerminateInWork; }
            set
            {
                // The event fires only when the value actually changes. Setting true twice raises
                // it once, with true.
                if (isPostProcessTerminateInWork != value)
                {
                    isPostProcessTerminateInWork = value;
                    // The event is initialized with an empty handler that outside code cannot
                    // remove, so this call never hits a null delegate. Subscribers run
                    // synchronously on the thread that sets the property.
                    ChangePostProcessTerminateInWork(isPostProcessTerminateInWork);
                }
            }
        }

        #endregion 変数
        
        #region イベント

        /// <summary>
        /// 後処理終了事前通知フラグ通知用イベント
        /// </summary>
        public event Action<bool> ChangePostProcessTerminateInWork = (isPostProcessTerminateInWork) =>
        {
        };
               
        #endregion イベント
 	}
}




namespace Welbetor.LS.CVPP.CVPPModel {
    /// <summary>
    /// All members are static, so the paths are shared by the whole process. The DataFolder-based
    /// paths need DataFolder to be set first.
    /// </summary>
    public class EnvironmentModel {

        #region メソッド

        /// <summary>
        /// 設定ファイルを保存するディレクトリのパスを取得する。
        /// </summary>
        public static string UsersApplicationFolder {
            get {
                // ApplicationData is the per-user roaming folder. The result is
                // "<ApplicationData>\Welbetor\<AssemblyProduct>" on Windows.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string applicationPath = path + DSC.ToString() + "Welbetor" + DSC.ToString() + VersionInfoCollector.AssemblyProduct;
                // Every read of this property creates the folder if it is missing, and
                // CreateDirectory also creates missing parent folders. So simply reading the path
                // has a side effect on disk.
                if (!Directory.Exists(applicationPath))
                {
                    Directory.CreateDirectory(applicationPath);
                }
                return applicationPath;
            }
        }

        /// <summary>
        /// 設定ファイルのパスを取得する。
        /// </summary>
        public static string ApplicationSettingFilePath {
            // Reading this path also creates the per-user folder, because it goes through
            // UsersApplicationFolder.
            get { return UsersApplicationFolder + DSC.ToString() + ApplicationSetting.File_Name; }
        }

        /// <summary>
        /// 共通の設定ファイルのパスを取得する。
        /// </summary>
        public static string CommonApplicationSettingFilePath {
            // The folder part is joined with DSC and only the file name is added with
            // Path.Combine. Unlike the per-user path, no directory is created here.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) 
                                    + DSC.ToString() + "Welbetor"
                                    + DSC.ToString() + VersionInfoCollector.AssemblyProduct,
                                      ApplicationSetting.File_Name); }
        }

        /// <summary>
        /// Null until set. WorkListFilePath, ParameterFolderPath and LogFolderPath pass it to
        /// Path.Combine, which throws ArgumentNullException while it is still null.
        /// </summary>
        private static string dataFolder = null;
        /// <summary>
        /// 本アプリケーションが取り扱うデータを保存するフォルダのパスを取得する
        /// </summary>
        public static string DataFolder
        {
            get { return dataFolder;}
            set { dataFolder = value;}
        }

        public static string WorkListFilePath
        {
            get { return Path.Combine(DataFolder, PostProcessWorkList.File_Name); }
        }

        public static string ParameterFolderPath
        {
            get { return Path.Combine(DataFolder, "Parameters"); }
        }

        public static string TemplatePostProcessParameterPath
        {
            // This path is based on the per-user folder, not on DataFolder, so it works before
            // DataFolder is set.
            get { return Path.Combine(UsersApplicationFolder, TemplatePostProcessParameterFileName); }
        }

        public static string TemplatePostProcessParameterFileName
        {
            get { return "MeasurementTemplate.ppp"; }
        }

        public static string CVPPParameterFileName
        {
            get { return "CVPPParam.ppp"; }
        }

        public static string LogFolderPath
        {
            get { return Path.Combine(DataFolder, "Log"); }
        }

        /// <summary>
        /// Null until set. Nothing in this class derives a value for it.
        /// </summary>
        private static string correctedMeasurementDataFolder = null;
        public static string CorrectedMeasurementDataFolder
        {
            get { return correctedMeasurementDataFolder;}
            set{ correctedMeasurementDataFolder = value;}
        }
        
        #endregion

        #region プロパティ
        /// <summary>
        /// Static and null until assigned, so it is shared by the whole process.
        /// </summary>
        public static ConditionParameter ConditionParameter { get; set; }
        /// <summary>
        /// This is '\\' on Windows and '/' on Unix-like systems, and it is used to build the paths
        /// above.
        /// </summary>
        public static char DSC { get { return Path.DirectorySeparatorChar; } }
        #endregion

    }
}


namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// ログメッセージ定義クラス
    /// </summary>
    public class MessageResource
    {
        /// <summary>
        /// Each property returns a fresh reference to a fixed literal. Changing a text here changes
        /// every log line and dialog that uses it.
        /// </summary>
        public static string APP_START { get { return "Application Start"; } }

        public static string APP_END { get { return "Application End"; } }

        public static string APP_Already_Running { get { return "This application is already running."; } }

        public static string APP_Start_Default_Value { get { return "Do you want to start the application by default values ?"; } }

        public static string APP_Startup_Error { get { return "Failed to start application."; } }

        public static string Failed_Copy_Template_File { get { return "Failed to copy template file."; } }
        public static string IPC_Server_Startup_Error { get { return "Failed startup IPC server."; } }

        public static string Create_Log_File_NG { get { return "Failed to create a log file."; } }

        public static string App_Working_Cancel_Exit { get { return "You can not quit the application because it is still running."; } }

        public static string DIALOG_RESULT_ABORT_SELECTED { get { return "[Abort] Selected."; } }

        public static string DIALOG_RESULT_CONTINUE_SELECTED { get { return "[Continue] Selected."; } }

        public static string MeasurementFile_NG { get { return "It is invalid measuement file."; } }

        public static string MeasurementRecord_NG { get { return "It is invalid record."; } }

        public static string Source_Folder_Does_Not_Exist { get { return "Source folder does not exist"; } }
        public static string Read_File_NG { get { return "Failed to read the source file."; } }
        public static string Copy_File_NG { get { return "Failed to copy the file."; } }

        public static string Disk_Space_Is_Short { get { return "There is not enough storage space."; } }

        public static string Removed_Output_Folder { get { return "Removed the output folder."; } }

        public static string APP_Read_Error_Setting_File { get { return "Failed to load an application setting file."; } }

        public static string APP_Reload_Error_Setting_File { get { return "Failed to reload setting."; } }

        public static string APP_Save_Error_Setting_File { get { return "Failed to save an pplication setting file."; } }

        /// <summary>
        /// Environment.NewLine splits this text into two lines.
        /// </summary>
        public static string Read_Default_Post_Process_File_NG { get { return "Failed to load a default post-process file." + Environment.NewLine + "Reset default post-process."; } }

        public static string Failed_Save_Work_List { get { return "Failed to save a work list file."; } }

        public static string Success { get { return "Succeeded"; } }

        public static string Failed { get { return "Failed"; } }

        public static string Add_Post_Process { get { return "Added post process"; } }

        public static string Non_Registration_Default_Post_Process { get { return "Default Post-Process is not registered."; } }

        public static string Not_Exist_Post_Process_Parameter { get { return "Post-Process parameter does not exist."; } }

        public static string Failed_Read_Of_Post_Process_Parameter { get { return "Failed to load a Post-Process parameter."; } }

        public static string Select_Measurement_Data_Already_Registered { get { return "Selected measurement data is already registered."; } }

        public static string This_Item_Is_Working { get { return "This item is working."; } }

        /// <summary>
        /// The text ends with MeasurementDetail.default_file_name, read each time the property is
        /// accessed.
        /// </summary>
        public static string Invalid_MeasurementData_Path { get { return "Invalid path " + MeasurementDetail.default_file_name; } }

        public static string Folder_Does_Not_Exist { get { return "The folder does not exist."; } }
        public static string Same_Folder_Input_Output { get { return "Input and output folder path is same."; } }

        public static string Validation_Parameter_Error { get { return "Parameter validation error"; } }
        public static string File_Operation_Is_Not_Set { get { return "File operation is not set."; } }
        public static string Correction_Tool_Is_Not_Installed { get { return "CorrectionTool is not installed"; } }

        public static string CorrectCrosstalk_Combination_Error
        {
            get { return "The Correct Crosstalk needs Dark and Shading correction and Registration(geometory or channel) correction."; }
        }

        public static string CLInvalidServerName_Error { get { return "A server name of CellLibrarian is invalid."; } }
        public static string CLInvalidLoginUserName_Error { get { return "A user name to login CellLibrarian is invalid."; } }
        public static string CLAgentSoftNotLogin_Error { get { return "A user does not login to the Agent Software."; } }
        public static string CLAgentSoftNotRunning_Error { get { return "The Agent Software is not running or not installed."; } }
        public static string CLDestinationPathIsNotCLServer_Error { get { return "The destination of the data is not CellLibrarian server."; } }
        public static string CLLoginUserNameDoesNotMatch_Error { get { return "A user name to login CellLibrarian does not match."; } }
        public static string CLServerNameDoesNotMatch_Error { get { return "The server name of CellLibrarian does not match."; } }

        /// <summary>
        /// Gives display text for all six AppStatus members. Processing_Background is shown as
        /// "Processing (Slow)". Looking up a value cast from an undefined number throws
        /// KeyNotFoundException. The field is public and mutable, so any caller can change the
        /// entries.
        /// </summary>
        public static Dictionary<AppStatus, string> APP_Status_Str_Dic = new Dictionary<AppStatus, string>() 
        {
             { AppStatus.None, "None" }
            ,{ AppStatus.Pause, "Pause" }
            ,{ AppStatus.Stop, "Stop" }
            ,{ AppStatus.Processing, "Processing" }
            ,{ AppStatus.Waiting, "Waiting" }
            ,{ AppStatus.Processing_Background, "Processing (Slow)" }
        };

        public static string Failed_Suspend { get { return "Failed to suspend."; } }
        public static string Failed_Resume { get { return "Failed to resume."; } }
        public static string Change_Suspend_Mode { get { return "Changed suspend mode."; } }
        public static string Failed_Change_Suspend_Mode { get { return "Failed to change suspend Mode."; } }
        public static string Cancel_Suspend_Mode_Forcibly { get { return "If you cancel the suspend mode, other application may not work correctly." + Environment.NewLine + "Are you sure you want to cancel suspend mode ?"; } }

        public static string Not_Available_BackgroundMode { get { return "This OS does not support Background mode."; } }

        public static string Failed_Change_File_Verification_Mode { get { return "Failed to change file verification mode."; } }

        public static string Failed_Change_Default_Post_Process { get { return "Failed to change Default Post Process"; } }
        public static string Change_Default_Post_Process { get { return "Changed Default Post Process"; } }

        public static string Dest_Folder_Error { get { return "Destination folder path is invalid."; } }

        public static string Protocol_Error { get { return "Selected protocol is invalid."; } }

        public static string Overwrite_Output_File { get { return "There is a file which has a same name. Are you sure you want to overwrite it ?"; } }

        public static string Start_Post_Process_Engine { get { return "Start Post Process Engine"; } }
        public static string Stopped_Post_Process_Engine { get { return "Stoped Post Process Engine"; } }

        public static string FailedToOpenDirectory { get { return "Failed to open Directory."; } }

        public static string FailedToGetJobInfo { get { return "Failed to get job information."; } }

        public static string Set_Correction_Parameter { get { return "Set the correction parameter."; } }
        public static string Failed_Set_Correction_Parameter { get { return "Failed to set the correction parameter."; } }

        public static string Failed_Start_Correction { get { return "Failed to start correction."; } }

        public static string Exited_Without_ICT_Expecting { get { return "Exited without Image Correction Tool unexpectedlly."; } }
        public static string End_Message_From_Image_Correction_Tool_TimeOut { get { return "End message from Image Correction Tool timed out."; } }

        public static string Unexpected_Error { get { return "Unexpected Error"; } }

        /// <summary>
        /// This is the ArgumentException message thrown by AMessageResult when a message has fewer
        /// than eight fields.
        /// </summary>
        public static string InvalidAnalysisMessageResult { get { return "Invalid analysis message result."; } }

        public static string FailedToSendMessageToAnalysis { get { return "Failed to send message to analysis device."; } }

        public static string CommObjectIsNotCreated { get { return "Communication object is not created."; } }

        public static string InvalidProtocolResponse { get { return "The protocol data is missing."; } }

        public static string Failed_Check_Analysis_Device_Existence { get { return "Failed to check existence of the Analysis device."; } }

        public static string Couldnt_Find_Analysis_Device { get { return "Couldn't find a analysis device."; } }
        public static string Failed_Get_Analysis_Soft_Mode { get { return "Failed to get analysis software mode."; } }
        public static string Failed_Change_Analysis_Soft_Mode { get { return "Failed to change analysis software mode."; } }
        public static string Failed_Set_Job_To_Analysis_Soft { get { return "Failed to set job to analysis software"; } }
        public static string Connection_Reset { get { return "Connection reset by peer."; } }
        public static string No_Analysis_Device { get { return "No analysis devices."; } }
        public static string Failed_Start_Analysis_Receiver { get { return "Failed to start analysis receiver."; } }
        public static string Failed_Stop_Analysis_Receiver { get { return "Failed to stop analysis receiver."; } }
        public static string No_IPAddress { get { return "No IP Address."; } }
        public static string Failed_Collect_Protocols { get { return "Failed to collect analysis protocols."; } }
        public static string Failed_Register_Job { get { return "Failed to register a analysis job."; } }
    }
}

namespace Welbetor.LS.CVPP.CVPPModel {
    /// <summary>
    /// A struct, so a default instance has PostProcess null, DoWork false and ProgressValue 0.
    /// Copies are by value.
    /// </summary>
    public struct WorkingPostProcessInfo {
        #region プロパティ
        public bool DoWork { get { return this.PostProcess != null; } }
        public PostProcess PostProcess { get; set; }
        public decimal ProgressValue { get; set; }
        public string Message { get; set; }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// ToString()のオーバーライドメソッド
        /// </summary>
        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            // The default instance gives "DoWork = False, 0, Message = ". With work it gives
            // "DoWork = True, Name = <InputPath>, 50, Message = text". The progress value is
            // written without a label.
            builder.Append("DoWork = " + DoWork.ToString() + ", ");
            // InputPath is read only when PostProcess is non-null, so an idle instance never
            // dereferences null here.
            if (DoWork) {
                builder.Append("Name = " + this.PostProcess.InputPath + ", ");
            }
            builder.Append(this.ProgressValue.ToString() + ", Message = " + this.Message);

            return builder.ToString();
        }
        #endregion メソッド
    }
}
