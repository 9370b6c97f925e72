/*
 * Holds the application-wide members of the command hub: exit, status, settings and the analysis
 * device list. Requests go through public delegate fields that the owning code replaces, and the
 * wrapper methods call them on the caller's thread, some after logging. Notifications go the other
 * way: ChangeAppStatus and ChangeTerminateInWork log, then raise their events on a thread-pool
 * thread so subscribers never block the caller. Until wired, status comes back as a zeroed
 * AppStatusInfo and settings as null.
 */
using System;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;
using Logger = Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        /// <summary>
        /// アプリケーションの状態情報です。
        /// </summary>
        public struct AppStatusInfo
        {
            public AppStatus Status;
            public bool IsTerminateInWork;
            public int SuspendCounter;

            public override string ToString()
            {
                // Produces the text for the GetAppStatus trace: the status, then ",
                // IsTerminateInWork=False, SuspendCounter=0" for a default instance.
                return this.Status.ToString() + ", IsTerminateInWork=" + this.IsTerminateInWork.ToString() + ", SuspendCounter=" + this.SuspendCounter.ToString();
            }
        }

        /// <summary>
        /// 各サービスから、コアアプリケーションに終了します。
        /// </summary>
        public Action ExitSoftwareAction = () => { };

        /// <summary>
        /// コアアプリケーションに終了します。
        /// </summary>
        public void ExitSoftware()
        {
            this.LogAccessWrapper.WriteLogFile(Level.TRACE, "Command::ExitSoftware::");
            // Runs on the caller's thread; the default action does nothing.
            this.ExitSoftwareAction();
        }

        /// <summary>
        /// アプリケーションの状態を取得するのイベントを宣言します。
        /// </summary>
        public Func<AppStatusInfo> GetAppStatusReceiver = () => { return default(AppStatusInfo); };

        /// <summary>
        /// 発生したアプリケーション状態変更のイベントを宣言します。
        /// </summary>
        public event Action<AppStatus, AppStatus> ChangeAppStatusEvent = (oldStatus, newStatus) => { };
        /// <summary>
        /// 発生したアプリケーション状態がTerminate要求か変更のイベントを宣言します。
        /// </summary>
        public event Action<bool> ChangeTerminateInWorkEvent = (isTerminateInWork) => { };


        /// <summary>
        /// アプリケーションの状態を取得します。
        /// </summary>
        public AppStatusInfo GetAppStatus()
        {
            // With the default receiver this is default(AppStatusInfo): the zero AppStatus value,
            // false and 0.
            var appstatus = this.GetAppStatusReceiver();
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::GetAppStatus::" + appstatus.ToString());
            return appstatus;
        }

        /// <summary>
        /// アプリケーション状態変更を取得するのイベントを宣言します。
        /// </summary>
        public Func<ApplicationSetting> GetAppSettingReceiver = () => { return null; };

        /// <summary>
        /// アプリケーションの設定を取得します。
        /// </summary>
        public ApplicationSetting GetAppSetting()
        {
            // Returns null while no receiver is assigned, so callers must check.
            return this.GetAppSettingReceiver();
        }


        public Action<Welbetor.LS.CVPP.CVPPSchema.ApplicationSetting> SetAppSettingReceiver = (applicationSetting) => { };
        public void SetAppSetting(Welbetor.LS.CVPP.CVPPSchema.ApplicationSetting applicationSetting)
        {
            // Passed straight through with no trace entry.
            SetAppSettingReceiver(applicationSetting);
        }

        /// <summary>
        /// 発生したアプリケーション状態変更を通知します。
        /// </summary>
        public void ChangeAppStatus(AppStatus oldStatus, AppStatus newStatus)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::ChangeAppStatus::"+ oldStatus.ToString() + " -> "+ newStatus.ToString());
            // The event starts with an empty handler, so this check only matters if the field is
            // set to null inside the class.
            if (this.ChangeAppStatusEvent != null)
            {
                // Queued so subscribers run on a pool thread after this method returns. Separate
                // calls are not guaranteed to reach subscribers in call order.
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // QueueUserWorkItem passes a single state object, so both statuses travel in
                    // one array. Index 0 is the old status and index 1 the new one, each unboxed
                    // back to AppStatus.
                    var args = (object[])obj;
                    this.ChangeAppStatusEvent((AppStatus)args[0], (AppStatus)args[1]);
                }), new object[] { oldStatus, newStatus });
            }
        }

        /// <summary>
        /// 発生したアプリケーションterminateか変更を通知します。
        /// </summary>
        public void ChangeTerminateInWork(bool isTerminateInWork)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::ChangeTerminateInWork::" + isTerminateInWork.ToString());
            if (this.ChangeTerminateInWorkEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // The flag was boxed as the state object and is unboxed here.
                    this.ChangeTerminateInWorkEvent((bool)obj);
                }), isTerminateInWork);
            }
        }

        /// <summary>
        /// 分析解析装置の接続情報を設定するのイベントを宣言します。
        /// </summary>
        public Action<Welbetor.LS.CVPP.CVPPSchema.AnalysisDeviceList> SetAnalysisDeviceListReceiver = (analysisDeviceList) => { };

        /// <summary>
        /// 分析解析装置の接続情報を設定します。
        /// </summary>
        /// <param name="analysisDeviceList"></param>
        public void SetAnalysisDeviceList(Welbetor.LS.CVPP.CVPPSchema.AnalysisDeviceList analysisDeviceList)
        {
            // Forwarded synchronously with no trace entry; the default receiver ignores the list.
            this.SetAnalysisDeviceListReceiver(analysisDeviceList);
        }

    }
}
