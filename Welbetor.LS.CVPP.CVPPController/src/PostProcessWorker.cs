/*
 * Runs a worker thread that repeatedly asks a supplied callback for the next queued folder. For
 * each folder it loads the saved post-process definition and checks disk space. It then runs a
 * copy/move or correction-tool step, a data registration step and analysis-software job requests,
 * in that order, and stops early on failure or abort. Callers steer the thread with Run, Stop,
 * Resume, Abort, TerminateInWork and Exit. The flags doStop, doAbort and doRunningThread and one
 * shared AutoResetEvent carry those requests into the main loop and into the long copy and
 * correction waits. Results go out through replaceable delegates and the ChangeStatus event, and
 * the job file is saved to the input, output and dated log folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.ICT.AccessModel;
using System.IO;
using AgentSoftware.Api;
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CellLibrarianAgent;
using System.Security.Cryptography;

namespace Welbetor.LS.CVPP.CVPPController
{
    /// <summary>
    /// 後処理実行オブジェクト
    /// </summary>
    internal class PostProcessWorker : IDisposable
    {
        /// <summary>
        /// 分析装置取得用
        /// </summary>
        private GetAnalysisDeviceFromDeviceNameDelegate getAnalysisDevice;

        /// <summary>
        /// 停止可能な状態の場合に開始を一時停止するために利用
        /// </summary>
        private readonly object thread_lock_object = new object();

        /// <summary>
        /// ワークスレッドでの中断処理フラグ状態変更時の排他制御用
        /// </summary>
        private readonly object abort_lock_object = new object();

        /// <summary>
        /// CV-PPの状態変更時の排他制御用
        /// </summary>
        private readonly object status_lock_object = new object();

        /// <summary>
        /// 待機ミリ秒数
        /// </summary>
        private int Thread_Sleep_MillSec = 1000;

        /// <summary>
        /// 状態変更通知(状態, 終了フラグ)
        /// </summary>
        public event Action<PostProcessWorkerStatus?, bool?> ChangeStatus = (status, isTerminateInWork) => { };

        /// <summary>
        /// 一時停止のスレッド処理のロック用
        /// </summary>
        private bool doStop;

        /// <summary>
        /// 停止からの再開用
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// ログアクセスオブジェクト
        /// </summary>
        private LogAccessWrapper logAccessWrapper;

        /// <summary>
        /// ワークスレッド
        /// </summary>
        private Thread workThread;

        /// <summary>
        /// スレッドの稼働フラグ状態
        /// </summary>
        private bool doRunningThread;

        /// <summary>
        /// ジョブ中断フラグ
        /// </summary>
        private bool doAbort;

        /// <summary>
        /// バックグラウンド処理中? 
        /// </summary>
        private bool isBackgroundBusy;

        /// <summary>
        /// ジョブ実行中?
        /// </summary>
        private bool doWorkingJob;

        /// <summary>
        /// CopyするときにOutputフォルダを事前に削除するかどうかのフラグ
        /// </summary>
        private bool removeOutputFolder_CopyMode = true;

        /// <summary>
        /// ディスク容量チェックを行うなら true
        /// </summary>
        private bool checkDiskSpace = true;

        /// <summary>
        /// ディスク容量のマージン数
        /// </summary>
        private int diskMarginMB = 1024;


        /// <summary>
        /// 稼働中、実行中アイテム取得
        /// </summary>
        private Func<TargetFolder> getWorkingPostProcessFunc = () => null;

        /// <summary>
        /// 稼働中、実行中管理情報削除
        /// </summary>
        private Action<TargetFolder> removeWorkingPostProcessAction = (target) => { return; };

        /// <summary>
        /// 稼働中、実行中状態変更
        /// </summary>
        private Action<TargetFolder> updateWorkItemAction = (target) => { return; };

        /// <summary>
        /// 後処理開始処理
        /// </summary>
        private Action<PostProcess> startPostProcess = (target) => { return; };

        /// <summary>
        /// 後処理終了処理
        /// </summary>
        private Action<PostProcess> endPostProcess = (target) => { return; };

        /// <summary>
        /// 進捗状況変化
        /// </summary>
        private Action<decimal?, string> progressChange = (value, message) => { return; };

        /// <summary>
        /// 分析にメッセージを送信するのに使用するデリゲート定義
        /// </summary>
        private SendMessageToAnalysisDelegate sendMessageToAnalysis = (deviceName, msgNo, logon, data, info) =>
        {
            // Default reply is null, and ExecSendAnalysisAction calls Wait on the reply directly,
            // so a real sender must be assigned before any job with analysis actions runs.
            return null;
        };

        /// <summary>
        /// 実行状態
        /// </summary>
        private PostProcessWorkerStatus status = PostProcessWorkerStatus.Stop;

        /// <summary>
        /// 実行状態
        /// </summary>
        public PostProcessWorkerStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // The old value is kept so that ChangeStatus fires only on a real change; the
                // Waiting status set on every idle pass of CheckItem raises nothing after the
                // first time.
                var beforeStatus = status;
                status = value;

                if (beforeStatus != status)
                {
                    // The second argument is true once the thread has been told to end, so
                    // listeners learn the status and whether it is the last one before Stop.
                    ChangeStatus?.Invoke(status, !doRunningThread);
                }
            }
        }

        /// <summary>
        /// 稼働状態フラグ状態変更時の処理
        /// </summary>
        private bool DoRunningThread
        {
            get
            {
                return doRunningThread;
            }

            set
            {
                // Only a real change is stored and announced, so repeated Run calls on a live
                // thread raise no extra events.
                if (doRunningThread != value)
                {
                    doRunningThread = value;

                    // Status is passed as null because only the ending flag changed, not the
                    // worker status.
                    ChangeStatus?.Invoke(null, !doRunningThread);
                }
            }
        }

        /// <summary>
        /// 中断状態フラグ状態変更時の排他制御
        /// </summary>
        private bool DoAbort
        {
            get
            {
                return this.doAbort;
            }
            set
            {
                // Writes take abort_lock_object, while the getter and several methods read the
                // doAbort field without it.
                lock (this.abort_lock_object)
                {
                    this.doAbort = value;
                }
            }
        }

        /// <summary>
        /// 稼働中、実行中アイテムを取得する関数
        /// [引数] なし
        /// [戻値] 稼働中、実行中アイテム = 取得時
        ///        null                    = 稼働中、実行中情報がない場合
        /// </summary>
        public Func<TargetFolder> GetWorkingPostProcessFunc { get => getWorkingPostProcessFunc; set => getWorkingPostProcessFunc = value; }

        /// <summary>
        /// 稼働中、実行中管理情報を削除する処理を処理する関数
        /// [引数] 削除する情報
        /// [戻値] なし
        /// </summary>
        public Action<TargetFolder> RemoveWorkingPostProcessAction { get => removeWorkingPostProcessAction; set => removeWorkingPostProcessAction = value; }

        /// <summary>
        /// 稼働中、実行中管理情報を完了に変更する処理を関数
        /// [引数] 削除する情報
        /// [戻値] なし
        /// </summary>
        public Action<TargetFolder> UpdateWorkItemAction { get => updateWorkItemAction; set => updateWorkItemAction = value; }

        /// <summary>
        /// 後処理開始時の処理を実行
        /// [引数] 後処理情報
        /// [戻値] なし
        /// </summary>
        public Action<PostProcess> StartPostProcess { get => startPostProcess; set => startPostProcess = value; }

        /// <summary>
        /// 後処理終了時の処理を実行
        /// [引数] 後処理情報
        /// [戻値] なし
        /// </summary>
        public Action<PostProcess> EndPostProcess { get => endPostProcess; set => endPostProcess = value; }

        /// <summary>
        /// 進捗状況変化時の処理を実行
        /// [引数1] 進捗値
        ///         null = 値は更新しないで、文言のみ
        /// [引数2] 進捗文言
        /// [戻値] なし
        /// </summary>
        public Action<decimal?, string> ProgressChange { get => progressChange; set => progressChange = value; }

        /// <summary>
        /// 前処理中?
        /// </summary>
        public bool IsBackgroundBusy { get => isBackgroundBusy; set
            {
                this.isBackgroundBusy = value;

                // While a job is Busy, the current status is raised again with no ending-flag
                // value so listeners can redraw the background-busy state; in other states nothing
                // is raised.
                if(Status == PostProcessWorkerStatus.Busy)
                {
                    ChangeStatus?.Invoke(this.Status, null);
                }
            } }

        /// <summary>
        /// ジョブ実行中?
        /// true = 実行中
        /// </summary>
        public bool DoWorkingJob { get => doWorkingJob; set => doWorkingJob = value; }

        /// <summary>
        /// ワークスレッドを 終了中?
        /// </summary>
        public bool IsTerminateInWork { get => !doRunningThread; }

        /// <summary>
        /// ファイルの証明チェックを行う場合True
        /// CopyModeの場合のみ有効。
        /// </summary>
        private bool verifyFiles;

        /// <summary>
        /// ファイルの証明チェックを行う場合True
        /// CopyModeの場合のみ有効。
        /// </summary>
        public bool VerifyFiles { get => verifyFiles; set => verifyFiles = value; }

        /// <summary>
        /// CopyするときにOutputフォルダを事前に削除するかどうかのフラグ
        /// </summary>
        public bool RemoveOutputFolder_CopyMode { get => removeOutputFolder_CopyMode; set => removeOutputFolder_CopyMode = value; }

        /// <summary>
        /// ディスク容量チェックを行うなら true
        /// </summary>
        public bool CheckDiskSpace { get => checkDiskSpace; set => checkDiskSpace = value; }

        /// <summary>
        /// ディスク容量のマージン数
        /// </summary>
        public int DiskMarginMB { get => diskMarginMB; set => diskMarginMB = value; }

        /// <summary>
        /// ログアクセスオブジェクト
        /// </summary>
        public LogAccessWrapper LogAccessWrapper { get => logAccessWrapper; set => logAccessWrapper = value; }

        /// <summary>
        /// ワークスレッド
        /// </summary>
        public Thread WorkThread { get => workThread; set => workThread = value; }

        /// <summary>
        /// 一時停止フラグ状態
        /// </summary>
        private bool DoStop { get => doStop; set => doStop = value; }

        #region Public Method

        /// <summary>
        /// 分析装置取得デリゲート
        /// </summary>
        public GetAnalysisDeviceFromDeviceNameDelegate GetAnalysisDeviceFromDeviceName { get => getAnalysisDevice; set => getAnalysisDevice = value; }

        /// <summary>
        /// 分析装置送信デリゲート
        /// </summary>
        public SendMessageToAnalysisDelegate SendMessageToAnalysis { get => sendMessageToAnalysis; set => sendMessageToAnalysis = value; }

        /// <summary>
        /// 分析ソフトへのアクション実行
        /// </summary>
        /// <param name="postProcess">実行中の後処理の情報</param>
        /// <param name="progressRatio">0～ 1 での比率</param>
        /// <param name="progressOffset">0～100 での比率</param>
        private bool ExecSendAnalysisAction(PostProcess postProcess, decimal progressRatio, decimal progressOffset)
        {
            // Starts true and is cleared by any failed group or job, so one failure makes the
            // whole step false while later groups are still tried.
            bool isSuccess = true;

            try
            {
                // Actions are grouped by device name and logon user, so the mode check and mode
                // change below run once per group before that group's jobs are sent.
                var grouping = postProcess.PostProcessActionList.SendAnalysisActionList.GroupBy(x => new AnalysisSoftInfo(x.AnalysisDeviceName, x.LogonUserName));

                //分析ソフト・ユーザー名單位で通知
                foreach (var group in grouping)
                {
                    var analysisSoft = group.Key;

                    // The device is looked up only to confirm it exists and to name it in logs;
                    // the messages themselves are sent by device name.
                    AnalysisDevice device = this.GetAnalysisDeviceFromDeviceName.Invoke(analysisSoft.DeviceName);

                    // A device that is not found fails the step but does not stop the other
                    // groups.
                    if (device == null)
                    {
                        LogAccessWrapper.WriteLog(Logger.Level.WARN, "AutoAnalysis", string.Format("{0}(Name={1})", MessageResource.Couldnt_Find_Analysis_Device, analysisSoft.DeviceName));
                        isSuccess = false;
                        continue;
                    }

                    AsyncAnalysisResult asyncAnalysisResult = null;

                    //現在の分析ソフトの実行モードを確認する
                    asyncAnalysisResult = this.SendMessageToAnalysis.Invoke(analysisSoft.DeviceName, MessageNumber.CheckAnalysisSoftMode, analysisSoft.LogonUserName, 0, new string[] { });
                    // Blocks the worker thread until the analysis software answers, so these
                    // requests run strictly one after another.
                    asyncAnalysisResult.Wait();

                    AnalysisCommunicationResult result = asyncAnalysisResult.Result;

                    // A failed mode query skips all jobs of this group.
                    if (!result.Result)
                    {
                        //失敗
                        LogAccessWrapper.WriteLog(Logger.Level.WARN, "AutoAnalysis", string.Format("{0}({1})", MessageResource.Failed_Get_Analysis_Soft_Mode, device.Name));
                        isSuccess = false;
                        continue;
                    }
                    else if (result.AttachedData[0][0] != "1")
                    {
                        //Remoteでなかったら Remoteに変更
                        asyncAnalysisResult = this.SendMessageToAnalysis.Invoke(analysisSoft.DeviceName, MessageNumber.ChangeAnalysisSoftMode, analysisSoft.LogonUserName, 0, new string[] { });
                        // Any first attached value other than "1" leads to a change-mode request;
                        // if that request fails, the group's jobs are not sent.
                        asyncAnalysisResult.Wait();
                        result = asyncAnalysisResult.Result;
                        if (!result.Result)
                        {
                            LogAccessWrapper.WriteLog(Logger.Level.WARN, "AutoAnalysis", string.Format("{0}({1})", MessageResource.Failed_Change_Analysis_Soft_Mode, device.Name));
                            isSuccess = false;
                            continue;
                        }
                    }

                    // Each action of the group sends its measurement path and protocol name as
                    // attached data and waits for the reply before sending the next one.
                    foreach (var sendAnalysisAction in group)
                    {
                        //ジョブ追加処理リクエスト
                        asyncAnalysisResult = this.SendMessageToAnalysis.Invoke(sendAnalysisAction.AnalysisDeviceName, MessageNumber.ExecuteAnalysis, sendAnalysisAction.LogonUserName, 0, new string[] { sendAnalysisAction.MeasurementPath, sendAnalysisAction.ProtocolName });
                        asyncAnalysisResult.Wait();

                        if(!asyncAnalysisResult.Result.Result)
                        {
                            string targetData = FormattableString.Invariant(
                                $"ProtocolName={sendAnalysisAction.MeasurementPath},DataPath={sendAnalysisAction.ProtocolName}");

                            // The exception is logged when the reply carries one; otherwise a
                            // warning with only the target data is written.
                            if (asyncAnalysisResult.Result.Exception != null)
                            {
                                LogAccessWrapper.WriteLog(MessageResource.Failed_Register_Job, asyncAnalysisResult.Result.Exception, targetData);
                            }
                            else
                            {
                                LogAccessWrapper.WriteLog(Logger.Level.WARN, MessageResource.Failed_Register_Job, targetData);
                            }
                        }

                        result = asyncAnalysisResult.Result;

                        // With &=, a single rejected job leaves the result false even if later
                        // jobs succeed; for example, ok, failed, ok gives false.
                        isSuccess &= result.Result;
                    }
                }
            }
            catch(Exception ex)
            {
                // An exception ends the loop over all remaining groups and jobs, and the step
                // counts as failed.
                LogAccessWrapper.WriteLog(MessageResource.Failed_Set_Job_To_Analysis_Soft, ex);
                isSuccess = false;
            }

            return isSuccess;
        }
        #endregion


        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PostProcessWorker()
        {
            // The finalizer runs the same Dispose path, which joins the worker thread through Exit
            // before releasing the event.
            this.Dispose();
        }

        #region PublicMethod

        /// <summary>
        /// スレッドの稼働開始
        /// </summary>
        /// <param name="isPauseStart">
        /// true  = 生成前の状態と同等の設定（一時停止）
        /// false = 一時停止の解除処理をしない稼働開始
        /// </param>
        public void Run(bool isPauseStart)
        {
            // A new thread is made only when none is alive; otherwise only the running flag is
            // restored, which cancels an earlier TerminateInWork.
            if (this.workThread == null || !this.workThread.IsAlive)
            {
                //スレッドの起動中ではない
                lock(thread_lock_object)
                {
                    // The flags are reset under thread_lock_object before the thread starts, so
                    // the new loop sees a clean running and abort state.
                    this.DoRunningThread = true;
                    this.DoAbort = false;
                    this.DoWorkingJob = false;

                    // Stop sets doStop and resets the event, so the new thread enters Pause on its
                    // first pass and waits for Resume.
                    if (isPauseStart)
                    {
                        //再開処理で呼ばれていない時は一時停止
                        this.Stop();
                    }

                    // CheckItem is the whole body of the thread; the thread ends when that loop
                    // returns.
                    this.workThread = new Thread(new ThreadStart(this.CheckItem));
                    this.workThread.Start();
                }

                this.LogAccessWrapper.WriteLog(Logger.Level.Info, MessageResource.Start_Post_Process_Engine, "");
            }
            else
            {
                //以前、終了中フラグを立てていたら取り消し
                this.DoRunningThread = true;
            }
        }

        /// <summary>
        /// スレッドの終了
        /// </summary>
        public void Exit()
        {
            // Does nothing when no thread is alive, so Dispose can call it more than once.
            if (this.workThread != null && this.workThread.IsAlive)
            {
                //スレッドの起動中
                lock (thread_lock_object)
                {
                    // Running is cleared and abort is set first, so a woken wait in the loop or in
                    // a copy or correction step sees both and ends.
                    this.DoRunningThread = false;
                    this.DoAbort = true;

                    // Resume signals the event so a thread blocked in Pause can wake; without it,
                    // Join below would wait forever.
                    this.Resume();

                    // Blocks the caller until CheckItem returns, so the thread is fully stopped
                    // before the reference is cleared.
                    this.workThread.Join();
                    this.workThread = null;
                }
            }
        }

        /// <summary>
        /// 終了準備
        /// </summary>
        public void TerminateInWork()
        {
            lock (thread_lock_object)
            {
                // The current job is allowed to finish; the loop leaves at its next check of
                // DoRunningThread.
                this.DoRunningThread = false;

                // A thread paused between jobs is woken so it can see the cleared flag and leave;
                // a thread paused inside a job stays paused until Resume.
                if(!this.DoWorkingJob && this.Status == PostProcessWorkerStatus.Pause)
                {
                    this.Resume();
                }
            }
        }

        /// <summary>
        /// 中断
        /// </summary>
        public void Abort()
        {
            // Acts only once per job and only while Busy or Paused; in Waiting or Stop there is no
            // job to abort.
            if(!this.doAbort)
            {
                if(this.Status == PostProcessWorkerStatus.Busy
                    || this.Status == PostProcessWorkerStatus.Pause)
                {
                    this.DoAbort = true;

                    if(this.doStop || this.Status == PostProcessWorkerStatus.Pause)
                    {
                        // The event is set without clearing doStop, so a pause wait wakes, sees
                        // doAbort and cancels instead of going on.
                        this.autoResetEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// スレッドの一時停止
        /// </summary>
        public void Stop()
        {
            //停止フラグ設定
            //ON = 現在のジョブ終了後に一時停止・閉じる処理が動作した時
            //OFF = 通常稼働時
            if (!this.DoStop)
            {
                // Only the first Stop changes anything; the worker does not halt here but at its
                // next check of doStop, which is at the top of the loop, between files and folders
                // in a copy, or while polling the correction tool.
                this.DoStop = true;

                // Clears any leftover signal from an earlier Resume, so the next WaitOne really
                // blocks.
                this.autoResetEvent.Reset();
            }
        }

        /// <summary>
        /// スレッドの再稼働
        /// </summary>
        public void Resume()
        {
            //停止フラグ解除
            //ON = 現在のジョブ終了後に一時停止・閉じる処理が動作した時
            //OFF = 通常稼働時
            this.DoStop = false;

            // If no thread is waiting, the signal stays set until a WaitOne uses it or a later
            // Stop resets it.
            this.autoResetEvent.Set();
        }

        #endregion

        /// <summary>
        /// 後処理実行確認処理
        /// </summary>
        private void CheckItem()
        {
            // Each pass either runs one job or sleeps, then checks the stop and running flags
            // again.
            while (this.DoRunningThread)
            {
                //停止中かチェック
                if (this.doStop)
                {
                    //一時停止中はそのまま待機
                    this.Status = PostProcessWorkerStatus.Pause;
                    // Stays blocked until Resume, Abort or Exit sets the event.
                    this.autoResetEvent.WaitOne();
                    // Leaves at once when the pause ended because Exit or TerminateInWork cleared
                    // the running flag.
                    if(!this.DoRunningThread)
                    {
                        break;
                    }
                }

                //処理対象取得
                TargetFolder target = this.getWorkingPostProcessFunc();

                //終了フラグセットされたらそのまま抜ける
                if (!this.DoRunningThread)
                {
                    // Checked again because the running flag may have been cleared while the
                    // callback fetched the next item.
                    break;
                }

                if (target != null)
                {
                    //ジョブ実行
                    
                    //処理中・中止ON
                    this.Status = PostProcessWorkerStatus.Busy;

                    // Clears any abort left over from an earlier job so it does not cancel this
                    // one.
                    this.DoAbort = false;
                    // DoWorkingJob tells TerminateInWork that a job is in progress, so it does not
                    // wake a pause inside the job.
                    this.DoWorkingJob = true;

                    this.ExecuteJob(target);
                    
                    //処理中・終了
                    this.DoWorkingJob = false;
                }
                else
                {
                    //処理対象事項目なしで、ジョブ実行を確認したら
                    this.Status = PostProcessWorkerStatus.Waiting;
                    // With no item to run, the worker polls once per Thread_Sleep_MillSec, 1000 ms
                    // by default.
                    Thread.Sleep(Thread_Sleep_MillSec);
                }
            }

            // Reached only after the running flag is cleared, so listeners get Stop with the
            // ending flag true.
            this.Status = PostProcessWorkerStatus.Stop;
        }

        /// <summary>
        /// 後処理を実行
        /// </summary>
        /// <param name="target">実行対象</param>
        private void ExecuteJob(TargetFolder target)
        {
            // The view log shows only the path; the log file also records the key.
            LogAccessWrapper.WriteLogView(Logger.Level.Info, "Start Post-Process", target.Path);
            LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Start Post-Process", target.Key + "," + target.Path);

            var startTrigger = CommandBase.Instance.GetAppSetting().EventTrigger.StartJobTrigger;

            //StartJob
            if (startTrigger.IsValid)
            {
                // The start-job trigger gets the input folder path.
                ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.StartJobTrigger, startTrigger, target.Path);
            }

            DateTime beginTime = DateTime.Now;
            bool actionComplete = true;

            // A default object is filled from the target first, so that if Load or the disk check
            // throws, the error path and finally still have a key, input path and times.
            PostProcess postProcess = PostProcess.GetDefaultValue();
            postProcess.Key = target.Key;
            postProcess.InputPath = target.Path;
            postProcess.EntryTime = target.DateTime;
            postProcess.BeginTime = beginTime;
            postProcess.Status = StatusEnum.Working;

            postProcess.AddLog(LogLevelEnum.Information, "Start Post-Process", target.Path);
            // The start callback gets this first object, not the one loaded from the file.
            this.StartPostProcess(postProcess);
            try
            {
                // Ten percent of progress is given to loading before any action runs.
                decimal progress_0_1 = 0.1M;

                //Post-Process作成
                string filepath = Path.Combine(target.Path, PostProcess.File_Name);
                this.ProgressChange(progress_0_1, "Load Post-Process");
                this.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Load Post-Process", filepath);
                // Load replaces the object, so every step after this works on the stored
                // definition.
                postProcess = PostProcess.Load(filepath, false);
                // The key from the queue item wins over the key stored in the file.
                if (postProcess.Key != target.Key)
                {
                    postProcess.Key = target.Key;
                }
                postProcess.AddLog(LogLevelEnum.Information, "Start Post-Process", target.Path);
                // Clears the error text of an earlier run of the same job.
                postProcess.LastErrorMessage = "";

                //出力先ドライブの空き容量がある?
                if (checkDiskSpace)
                {
                    // Compares the input folder size with the free space at the output path,
                    // keeping a margin of diskMarginMB (1024 MB by default).
                    var diskResult = DiskChecker.IsWriteData(postProcess.InputPath, postProcess.OutputPath, diskMarginMB, DiskChecker.GetFolderMB);

                    postProcess.AddLog(LogLevelEnum.Information, "Input data size ", diskResult.InputDataMB.ToString("0.00") + " MB");
                    postProcess.AddLog(LogLevelEnum.Information, "Output disk space ", diskResult.FreeSpaceMB.ToString("0.00") + " MB");
                    if (!diskResult.Result)
                    {
                        // A short disk is raised as an IOException, so the catch below marks the
                        // job Error and no action runs.
                        throw new IOException(MessageResource.Disk_Space_Is_Short + " " + diskResult.FreeSpaceMB.ToString("0.00") + " MB " + postProcess.OutputPath);
                    }
                }

                postProcess.Status = StatusEnum.Working;
                postProcess.BeginTime = beginTime;
                // With ratio 0.989 and offset 0.1, a finished copy reports 0.9 × 0.989 × 100 + 0.1
                // = 89.11.
                actionComplete = this.DoActions(postProcess, 0.989M, progress_0_1);
                postProcess.EndTime = DateTime.Now;

                // The step result from DoActions decides the branch, not the statuses of the
                // single actions.
                if (actionComplete)
                {
                    // Only a Working status becomes Completed; any other status already set on the
                    // object is kept.
                    postProcess.Status = postProcess.Status == StatusEnum.Working ? StatusEnum.Completed : postProcess.Status;
                }
                else
                {
                    // A false result is Aborted only when the abort flag is set; any other failure
                    // is Error.
                    postProcess.Status = doAbort ? StatusEnum.Aborted : StatusEnum.Error;
                }

                // Saved to the output folder only if that folder exists.
                this.WritePostProcessFile(postProcess.OutputPath, postProcess);
                this.ProgressChange(100, "Save Post-Process");
            }
            catch (Exception e)
            {
                // Sets actionComplete to false through ref, so the finally block updates the work
                // item instead of removing it.
                this.ErrorPostProcess(target, postProcess, e, ref actionComplete);
                // The return still runs the finally block, so finishing and the end callback
                // happen on failure too.
                return;
            }
            finally
            {
                // Runs for success, failure and abort alike, so the queue bookkeeping, logs and
                // end trigger always take place.
                this.FinalizePostProcess(target, postProcess, actionComplete);
                this.EndPostProcess(postProcess);
            }
        }

        /// <summary>
        /// 失敗時の後処理
        /// </summary>
        /// <param name="target">対象フォルダ</param>
        /// <param name="postProcess">後処理の情報</param>
        /// <param name="e">例外情報</param>
        /// <param name="actionComplete">>各アクションの正常終了フラグ</param>
        /// <returns>なし</returns>
        private void ErrorPostProcess(TargetFolder target, PostProcess postProcess, Exception e, ref bool actionComplete)
        {
            // Set through ref because the caller's finally reads this value after the catch.
            actionComplete = false;

            // The key is set again because the object may still be the one built before Load.
            postProcess.Key = target.Key;
            postProcess.EndTime = DateTime.Now;
            postProcess.Status = StatusEnum.Error;
            // A null progress value updates only the message text and not the progress value.
            this.ProgressChange(null, e.Message);
            postProcess.AddLog(LogLevelEnum.Error, "Root Action", e.Message);
            this.logAccessWrapper.WriteLog("Root Action", e);
        }

        /// <summary>
        /// 正常終了・中止・失敗時の後処理
        /// </summary>
        /// <param name="target">対象フォルダ</param>
        /// <param name="postProcess">後処理の情報</param>
        /// <param name="actionComplete">全てのアクションの実行の状態</param>
        /// <returns>なし</returns>
        private void FinalizePostProcess(TargetFolder target, PostProcess postProcess, bool actionComplete)
        {
            try
            {
                //終了状態を出力
                if (Directory.Exists(postProcess.InputPath))
                {
                    // After a move the input folder may be gone; then the job file is written only
                    // to the output and log folders.
                    this.WritePostProcessFile(postProcess.InputPath, postProcess);
                }
            }
            catch (Exception e)
            {
                // A failed write is only logged, so removing or updating the work item below still
                // happens.
                this.logAccessWrapper.WriteLog(null, e);
            }

            //作業中情報を除外
            TargetFolder workingItem = postProcess.CreateTargetFolder();

            // A finished job leaves the working list; a failed or aborted one stays there and is
            // updated.
            if (actionComplete)
            {
                this.RemoveWorkingPostProcessAction(workingItem);
            }
            else
            {
                this.UpdateWorkItemAction(workingItem);
            }

            var logLevel = Logger.Level.Info;
            // Error and Aborted are logged as warnings, everything else as information.
            if (postProcess.Status == StatusEnum.Error || postProcess.Status == StatusEnum.Aborted)
            {
                logLevel = Logger.Level.WARN;
            }

            postProcess.AddLog(PostProcessLog.CastLogLevel(logLevel), "Exit Post-Process", target.Path, false);
            // EndTime has been set on both the success path and the error path before this call,
            // and the log folder path uses it.
            this.WritePostProcessToLogFolder(postProcess);
            this.LogAccessWrapper.WriteLogView(logLevel, "Exit Post-Process", target.Path);
            this.LogAccessWrapper.WriteLogFile(logLevel, "Exit Post-Process", target.Key + "," + target.Path);

            var endTrigger = CommandBase.Instance.GetAppSetting().EventTrigger.EndJobTrigger;
            //EndJob
            if (endTrigger.IsValid)
            {
                // The end-job trigger gets the output path, whereas the start trigger got the
                // input path.
                ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.EndJobTrigger, endTrigger, postProcess.OutputPath);
            }
        }

        /// <summary>
        /// Post-Process情報の出力
        /// </summary>
        /// <param name="dir">出力フォルダ</param>
        /// <param name="data">出力情報</param>
        private void WritePostProcessFile(string dir, PostProcess data)
        {
            // A missing folder is skipped without any error.
            if (Directory.Exists(dir))
            {
                string filepath = Path.Combine(dir , PostProcess.File_Name);
                // The log entry is added before Save, so the saved file includes a record of its
                // own saving.
                data.AddLog(LogLevelEnum.Information, "Save Post-Process", filepath);
                this.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Save Post-Process", filepath);
                data.Save(filepath);
            }
        }

        /// <summary>
        /// ログフォルダに保存する
        /// </summary>
        /// <param name="postProcess">後処理情報</param>
        private void WritePostProcessToLogFolder(PostProcess postProcess)
        {
            try
            {
                // The file goes into a yyyyMMdd folder under the log folder and is named
                // yyyyMMdd_HHmmss, an underscore, the input folder name, and the extension of
                // File_Name.
                string dateFolder = postProcess.EndTime.Value.ToString("yyyyMMdd");
                string timeStamp = postProcess.EndTime.Value.ToString("yyyyMMdd_HHmmss");
                DirectoryInfo inputDir = new DirectoryInfo(postProcess.InputPath);
                string extension = Path.GetExtension(PostProcess.File_Name);
                string fileName = timeStamp + "_" + inputDir.Name + extension;
                string filepath = Path.Combine(EnvironmentModel.LogFolderPath, Path.Combine(dateFolder, fileName));

                this.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Save Post-Process(Log)", fileName);

                postProcess.Save(filepath);
                // The saved path is registered so the log file can be found later.
                CommandBase.Instance.AddPostProcessLog(filepath);
            }
            catch (Exception e)
            {
                // A failure to save the log copy is logged only and does not change the job
                // result.
                this.LogAccessWrapper.WriteLog("Save Post-Process(Log)", e);
            }
        }

        /// <summary>
        /// 全アクションの実施
        /// </summary>
        /// <param name="postProcess">実行対象の後処理情報</param>
        /// <param name="progressRatio">0～ 1 での比率</param>
        /// <param name="progressOffset">0～100 での比率</param>
        private bool DoActions(PostProcess postProcess, decimal progressRatio, decimal progressOffset)
        {
            bool isSuccess = true;

            // A move action already marked Completed is skipped, so a job loaded again goes
            // straight to registration and analysis.
            if (postProcess.PostProcessActionList.MoveAction != null && postProcess.PostProcessActionList.MoveAction.Status != StatusEnum.Completed)
            {
                string moveAction = postProcess.PostProcessActionList.MoveAction.ActionText;

                LogAccessWrapper.WriteLog(Logger.Level.Info, "Start " + moveAction, "");
                this.ProgressChange(progressOffset, "Start " + moveAction);

                // Only in copy mode (RemoveSource false) with the option on is the whole output
                // folder deleted first; CopyDir then finds no existing files, so the size-and-time
                // skip applies only when this option is off or in move mode.
                if (removeOutputFolder_CopyMode && !postProcess.PostProcessActionList.MoveAction.RemoveSource)
                {
                    //Copyモードで、Moveの時はアクションで削除するので不要
                    if (RemoveFileInOutputFolder(postProcess.OutputPath))
                    {
                        postProcess.AddLog(LogLevelEnum.Information, "Copy", MessageResource.Removed_Output_Folder);
                        LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Copy", MessageResource.Removed_Output_Folder);
                    }
                }

                postProcess.PostProcessActionList.MoveAction.BeginTime = DateTime.Now;

                // A MoveAction does a plain file copy; any other move type is cast to
                // CorrectMoveAction and handed to the correction tool.
                if(postProcess.PostProcessActionList.MoveAction is MoveAction)
                {
                    // The copy gets 90 percent of this step's progress share.
                    isSuccess = this.ExecMoveAction(postProcess, (postProcess.PostProcessActionList.MoveAction as MoveAction), 0.9M *progressRatio, progressOffset, verifyFiles);
                }
                else
                {
                    isSuccess = this.ExecCorrectMoveAction(postProcess, (postProcess.PostProcessActionList.MoveAction as CorrectMoveAction), 0.9M * progressRatio, progressOffset);
                }

                postProcess.PostProcessActionList.MoveAction.EndTime = DateTime.Now;

                var logLevel = Logger.Level.Info;
                var status = postProcess.PostProcessActionList.MoveAction.Status;
                if (status == StatusEnum.Error || status == StatusEnum.Aborted)
                {
                    logLevel = Logger.Level.WARN;
                }
                // The final status of the move step is logged, for example "Completed Copy".
                LogAccessWrapper.WriteLog(logLevel, status.ToString() + " " + moveAction, "");
            }

            // A failed or aborted move stops the job before registration and analysis.
            if(doAbort || !isSuccess)
            {
                return false;
            }

            // Registration is optional and runs only when the definition contains it.
            if (postProcess.PostProcessActionList.DataRegistrationAction != null)
            {
                isSuccess = this.ExecDataRegistration(postProcess);
            }

            // A failed registration also stops the job before any analysis jobs are sent.
            if (doAbort || !isSuccess)
            {
                return false;
            }

            //アクションみたいに正常終了しているかを見ないで実行
            if (postProcess.PostProcessActionList.SendAnalysisActionList != null && postProcess.PostProcessActionList.SendAnalysisActionList.Count > 0)
            {
                // decimal.One × progressRatio is just progressRatio.
                isSuccess = this.ExecSendAnalysisAction(postProcess, decimal.One * progressRatio, progressOffset);
            }

            return isSuccess;
        }

        /// <summary>
        /// Outputフォルダの配下のファイルを削除する
        /// </summary>
        /// <param name="folder">事前に削除するフォルダ</param>
        /// <returns>true = 削除した</returns>
        private bool RemoveFileInOutputFolder(string folder)
        {
            bool result = false;

            if (Directory.Exists(folder))
            {
                // Deletes the folder itself with all its content, not only the files inside; an
                // error here goes up to ExecuteJob and fails the job.
                Directory.Delete(folder, true);
                result = true;
            }

            return result;
        }

        #region IDisposeインターフェース

        /// <inheritdoc/>
        public void Dispose()
        {
            // The thread is stopped first so it cannot call delegates after they are cleared.
            this.Exit();

            this.ChangeStatus = null;

            this.removeWorkingPostProcessAction = null;
            this.updateWorkItemAction = null;

            this.startPostProcess = null;
            this.endPostProcess = null;

            this.startPostProcess = null;
            this.endPostProcess = null;

            this.progressChange = null;

            // Closed after Exit so that no thread still waits on the event.
            this.autoResetEvent.Close();

            // The finalizer is not needed once Dispose has run.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// コピーのアクション
        /// </summary>
        /// <param name="postProcess">実行中の後処理の情報</param>
        /// <param name="moveAction">処理するアクション</param>
        /// <param name="progressRatio">0～ 1 での比率</param>
        /// <param name="progressOffset">0～100 での比率</param>
        /// <param name="verifyFiles">ファイルの証明チェックを行う</param>
        private bool ExecMoveAction(PostProcess postProcess, MoveAction moveAction, decimal progressRatio, decimal progressOffset, bool verifyFiles)
        {
            string moveActionName = moveAction.ActionText;
            decimal jobCount = 0;
            decimal maxJobCount = 0;
            // Every step and log line goes through this local function; Error lines also go to the
            // view log, other lines go only to the log file, and the post-process log gets each
            // one that is written.
            Action<LogLevelEnum, string, decimal, bool> setMessage = (level, message, addJob, writeLog) =>
            {
                if (writeLog)
                {
                    if (level == LogLevelEnum.Error)
                    {
                        //エラーの時は出力先に記録する目的でWriteLog
                        this.LogAccessWrapper.WriteLog(PostProcessLog.CastLogLevel(level), moveActionName, message);
                    }
                    else
                    {
                        //エラー以外はログファイルのみの記録
                        this.LogAccessWrapper.WriteLogFile(PostProcessLog.CastLogLevel(level), moveActionName, message);
                    }

                    postProcess.AddLog(level, moveActionName, message);
                }

                // addJob is 1 for each copied or skipped file and 0 for plain messages, so the
                // count tracks files handled.
                jobCount += addJob;

                // Guards against zero files; for example, after 10 of 40 files the value is 25,
                // and with ratio 0.8901 and offset 0.1 the progress is 22.3525.
                var value = maxJobCount == 0 ? 0 : (jobCount / maxJobCount) * 100M;

                this.ProgressChange(progressRatio * value + progressOffset, moveActionName + ":" + message);

            };

            // No files are counted yet, so this message reports the offset alone.
            setMessage(LogLevelEnum.Information, "Start", 0, true);

            var moveTrigger = CommandBase.Instance.GetAppSetting().EventTrigger.StartCopyMoveTrigger;

            //StartCopyMove　作成
            if (moveTrigger.IsValid)
            {
                // The start-copy trigger gets the source path.
                ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.StartCopyMoveTrigger, moveTrigger, moveAction.SourcePath);
            }

            moveAction.Status = StatusEnum.Working;

            //コピー元の存在確認
            if (!Directory.Exists(moveAction.SourcePath))
            {
                this.LogAccessWrapper.WriteLog(Logger.Level.WARN, moveActionName, MessageResource.Source_Folder_Does_Not_Exist + ":" + moveAction.SourcePath);
                postProcess.AddLog(LogLevelEnum.Error, moveActionName, MessageResource.Source_Folder_Does_Not_Exist);
                moveAction.Status = StatusEnum.Error;
                return false;
            }

            // Counted over all subfolders with the same filter that CopyDir applies at each level,
            // so the count matches the files CopyDir visits.
            int fileCount = Directory.GetFiles(moveAction.SourcePath, moveAction.FileFilter, SearchOption.AllDirectories).Count();
            setMessage(LogLevelEnum.Information, "File Count:" + fileCount.ToString(), 0, true);

            maxJobCount = fileCount;
            
            //コピー処理開始
            bool returnValue = true;

            try
            {
                // Set through ref by CopyDir at any depth when an abort is seen.
                bool isCancel = false;

                this.CopyDir(moveAction.SourcePath, moveAction.DestPath, moveAction.FileFilter, moveAction.RemoveSource, setMessage, ref isCancel, moveActionName);

                // An abort during the copy makes the step Aborted and returns false.
                if (isCancel)
                {
                    returnValue = false;
                    moveAction.Status = StatusEnum.Aborted;
                    setMessage(LogLevelEnum.Error, StatusEnum.Aborted.ToString(), 0, true);
                }
                else
                {
                    //コピー元フォルダが空なら、消す
                    if (moveAction.RemoveSource)
                    {
                        // CopyDir already removed emptied source folders; here the parent of the
                        // source is also removed if it is now empty.
                        DirectoryInfo targetDir = new DirectoryInfo(moveAction.SourcePath);

                        if (targetDir.Parent != null)
                        {
                            this.RemoveDir(targetDir.Parent);
                        }
                    }

                    // Completed is set only when CopyDir ended without abort or exception.
                    moveAction.Status = StatusEnum.Completed;
                    setMessage(LogLevelEnum.Information, StatusEnum.Completed.ToString(), 0, true);

                    //Moveが成功したら
                    var endMoveTrigger = CommandBase.Instance.GetAppSetting().EventTrigger.EndCopyMoveTrigger;
                    if (endMoveTrigger.IsValid)
                    {
                        // The end-copy trigger gets the destination path and fires only on
                        // success.
                        ProcessExecution.Instance.StartTrigger(ProcessExecution.TriggerKindsEnum.EndCopyMoveTrigger, endMoveTrigger, moveAction.DestPath);
                    }
                }
            }
            catch (Exception e)
            {
                //エラー終了
                moveAction.Status = StatusEnum.Error;
                LogAccessWrapper.WriteLog(moveActionName, e);
                postProcess.AddLog(LogLevelEnum.Error, moveActionName, e.Message);

                returnValue = false;
            }


            return returnValue;
        }

        /// <summary>
        /// フォルダの中のファイルを指定したフォルダにコピーする
        /// </summary>
        /// <param name="source">コピー元フォルダ</param>
        /// <param name="dest">コピー先フォルダ</param>
        /// <param name="filter">ファイル名のフィルター</param>
        /// <param name="isRemove">Copy後Delete</param>
        /// <param name="setMessage">ログ出力先</param>
        /// <param name="isCancel">キャンセルされたかどうか</param>
        /// <param name="actionName">ログ出力アクション名</param>
        private void CopyDir(
            string source,
            string dest,
            string filter,
            bool isRemove,
            Action<LogLevelEnum, string, decimal, bool> setMessage,
            ref bool isCancel,
            string actionName
            )
        {
            //出力先確認
            if (!Directory.Exists(dest))
            {
                // The destination folder is created at every level before its files are copied.
                Directory.CreateDirectory(dest);
            }

            //フォルダ内のファイルをコピー
            DirectoryInfo sourceDir = new DirectoryInfo(source);
            // Only the files of this level; subfolders are handled by the recursion below.
            FileInfo[] sourceFiles = sourceDir.GetFiles(filter, SearchOption.TopDirectoryOnly);

            foreach (FileInfo sourceFile in sourceFiles)
            {
                // A pause is honoured before each file, so Stop halts the copy between files.
                if (this.doStop)
                {
                    //中断処理
                    this.Status = PostProcessWorkerStatus.Pause;
                    this.autoResetEvent.WaitOne();
                    // Busy is shown again after waking, whether by Resume or by Abort.
                    this.Status = PostProcessWorkerStatus.Busy;
                }

                // Checked after the pause wait, so an Abort that woke the wait cancels here.
                if (this.doAbort)
                {
                    isCancel = true;
                    break;
                }

                bool isActionNeed = true;

                //出力先のファイル情報取得
                string destFilePath = Path.Combine(dest, sourceFile.Name);

                // An existing destination file is copied again only if its size or write time
                // differs.
                if (File.Exists(destFilePath))
                {
                    FileInfo destFileInfo = new FileInfo(destFilePath);

                    //サイズと更新日時チェック
                    isActionNeed = this.IsCopyFile(sourceFile, destFileInfo);
                }

                bool isRemoveFile = false;
                if (isActionNeed)
                {
                    setMessage(LogLevelEnum.Information, sourceFile.Name, 1, true);
                    // Each file is tried up to 3 times; if all tries fail, the exception leaves
                    // CopyDir.
                    isRemoveFile = this.CopyFile(sourceFile, destFilePath, 3, actionName, this.verifyFiles);
                }
                else
                {
                    // A file skipped because it already matches counts as handled and may be
                    // deleted in move mode.
                    isRemoveFile = true;
                    setMessage(LogLevelEnum.Information, "Skip File:" + sourceFile.Name, 1, true);
                }

                // The source file is deleted only in move mode and only after a copy or skip.
                if (isRemoveFile && isRemove)
                {
                    try
                    {
                        sourceFile.Delete();
                    }
                    catch (Exception e)
                    {
                        // A failed delete is logged as an error, and the copy goes on.
                        setMessage(LogLevelEnum.Error, "Remove Error:" + sourceFile.Name + ":" + e.Message, 0, true);
                    }
                }
            }

            //フォルダ内を再帰処理
            DirectoryInfo[] sourceDirs = sourceDir.GetDirectories();
            foreach (DirectoryInfo sourceTempDir in sourceDirs)
            {
                // Subfolders get the same pause and abort checks as files.
                if (this.doStop)
                {
                    //中断処理
                    this.Status = PostProcessWorkerStatus.Pause;
                    this.autoResetEvent.WaitOne();
                    this.Status = PostProcessWorkerStatus.Busy;
                }

                if (this.doAbort)
                {
                    isCancel = true;
                    break;
                }

                string nextSource = sourceTempDir.FullName;
                string nextDest = Path.Combine(dest, sourceTempDir.Name);

                // A cancel in the child leaves doAbort set, so this loop also stops at its next
                // check.
                this.CopyDir(nextSource, nextDest, filter, isRemove, setMessage, ref isCancel, actionName);
            }

            //コピー元のフォルダが空の場合は削除
            if (isRemove)
            {
                // Removes this source folder only if it ended up empty; files left by the filter
                // or a failed delete keep it.
                this.RemoveDir(sourceDir);
            }
        }

        /// <summary>
        /// ファイルのコピーの必要な情報か確認する
        /// </summary>
        /// <param name="source">コピー元</param>
        /// <param name="dest">コピー先</param>
        /// <returns>true = コピー必要、false = コピー不要</returns>
        private bool IsCopyFile(FileInfo source, FileInfo dest)
        {
            bool isSameLength = source.Length == dest.Length;
            bool isSameWriteTime = source.LastWriteTime == dest.LastWriteTime;

            // A copy is needed unless both length and last write time match; same size with a
            // different time is copied again.
            return !(isSameLength && isSameWriteTime);
        }

        /// <summary>
        /// ファイルのコピー
        /// </summary>
        /// <param name="source">コピー元ファイル情報</param>
        /// <param name="destPath">コピー先ファイルパス</param>
        /// <param name="retry">リトライ回数</param>
        /// <param name="actionName">アクション名</param>
        /// <param name="verifyFiles">ファイルの証明チェックを行う</param>
        /// <exception cref="Exception">コピー失敗時</exception>
        private bool CopyFile(FileInfo source, string destPath, int retry, string actionName, bool verifyFiles)
        {
            int retryCount = 0;
            bool isActionComplete = false;
            List<string> srcHash = null;

            // The source hash is computed once, before any copy attempt.
            if(verifyFiles)
            {
                srcHash = this.GetFileHash(source);
            }

            Exception lastException = null;

            // Loops until a copy succeeds or retry attempts have failed.
            while (retryCount < retry)
            {
                try
                {
                    // The destination file is overwritten if it exists.
                    FileInfo destFile = source.CopyTo(destPath, true);

                    if (verifyFiles)
                    {
                        var destHash = this.GetFileHash(destFile);

                        // The hash lists are compared first by count and then item by item;
                        // GetFileHash returns one item per file.
                        if (srcHash.Count == destHash.Count)
                        {
                            bool isSameFile = true;
                            for (int hashIndex = 0; hashIndex < srcHash.Count; hashIndex++)
                            {
                                if (srcHash[hashIndex] != destHash[hashIndex])
                                {
                                    isSameFile = false;
                                    break;
                                }
                            }

                            if (!isSameFile)
                            {
                                // A mismatch is thrown inside the try, so it counts as a failed
                                // attempt and the copy is retried.
                                throw new Exception("Hash Error :" + destFile.FullName);
                            }
                            else
                            {
                                isActionComplete = true;
                                break;
                            }
                        }
                        else
                        {
                            throw new Exception("Hash Error :" + destFile.FullName);
                        }
                    }
                    else
                    {
                        // Without verification a finished copy is enough; the break after the try
                        // ends the loop.
                        isActionComplete = true;
                    }
                }
                catch (Exception e)
                {
                    this.logAccessWrapper.WriteLogFile(Logger.Level.WARN, actionName + " :", source.Name + ":" + e.ToString());
                    lastException = e;
                    retryCount++;
                    // Records the failure and tries again; for example fail, fail, success leaves
                    // retryCount at 2 and returns true.
                    continue;
                }

                break;
            }

            // Three failures leave retryCount at 3, so the last exception is thrown to the caller.
            if (retryCount >= retry)
            {
                throw lastException;
            }

            // True whenever the loop ended by break, since both success paths set this before
            // breaking.
            return isActionComplete;
        }

        /// <summary>
        /// ハッシュ値取得
        /// </summary>
        /// <param name="info">取得ファイル情報</param>
        private List<string> GetFileHash(FileInfo info)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            var hashList = new List<string>();
            using (FileStream file = info.OpenRead())
            {
                // The MD5 hash of the whole file, turned into hex pairs joined by hyphens.
                byte[] hash = md5.ComputeHash(file);
                hashList.Add(BitConverter.ToString(hash));

                file.Close();
                file.Dispose();
            }

            return hashList;
        }

        /// <summary>
        /// フォルダが空だったら消す
        /// </summary>
        /// <param name="dir">消す候補のフォルダ情報</param>
        private void RemoveDir(DirectoryInfo dir)
        {
            var fileCount = dir.GetFiles().Count();
            var dirCount = dir.GetDirectories().Count();

            // Deletes the folder without recursion and only when it holds no files and no
            // subfolders.
            if (fileCount == 0 && dirCount == 0)
            {
                dir.Delete();
            }
        }

        /// <summary>
        /// アクション開始
        /// </summary>
        /// <param name="postProcess">実行中の後処理</param>
        /// <param name="moveAction">実行中のアクション</param>
        /// <param name="progressRatio">0～ 1 での比率</param>
        /// <param name="progressOffset">0～100 での比率</param>
        /// <returns>false = 処理中断 true= 処理終了</returns>
        private bool ExecCorrectMoveAction(PostProcess postProcess, CorrectMoveAction moveAction, decimal progressRatio, decimal progressOffset)
        {
            string correctName = moveAction.ActionText;

            //receiverにwrapper渡せば自動でログなどしてくれる
            ImageCorrectionToolReceiver receiver = new ImageCorrectionToolReceiver(this.logAccessWrapper, this.progressChange, ICTAccessor.Instance, postProcess, "Correction Tool", progressRatio, progressOffset);

            // The receiver writes the log lines and progress for the correction-tool step.
            receiver.SetMessage(LogLevelEnum.Information, "Start", 0, true);

            moveAction.Status = StatusEnum.Working;

            //1回も起動したことがないなら最初に起動させる
            if (!ICTAccessor.Instance.RunImageCorrectionTool())
            {
                // If the tool cannot be started, the step fails before any parameter is set.
                moveAction.Status = StatusEnum.Error;
                return false;
            }

            // The correction is not started when the parameters are rejected.
            if (!this.SetParameter(moveAction, receiver))
            {
                moveAction.Status = StatusEnum.Error;
                return false;
            }

            // The start request is waited on through Result; a refused start fails the step.
            if (!ICTAccessor.Instance.RefObjectAccessor.ExecCorrection(moveAction.SourcePath, moveAction.DestPath).Result)
            {
                moveAction.Status = StatusEnum.Error;
                receiver.SetMessage(LogLevelEnum.Error, MessageResource.Failed_Start_Correction, null, true);
                return false;
            }

            // Polls every 50 ms while the tool is available and either still reports work or has
            // not yet sent an end status.
            while (ICTAccessor.Instance.RefObjectAccessor.IsAvailable && (receiver.Do_working_correction_tool || receiver.EndStatus == null))
            {
                if (this.doStop)
                {
                    this.Status = PostProcessWorkerStatus.Pause;

                    // The tool is paused before the worker blocks, so no correction runs during a
                    // pause.
                    ICTAccessor.Instance.RefObjectAccessor.Pause();
                    this.autoResetEvent.WaitOne();

                    // The tool is restarted only when the pause ended without an abort; an abort
                    // falls through to StopCorrection below.
                    if (!this.DoAbort)
                    {
                        ICTAccessor.Instance.RefObjectAccessor.Restart();
                    }

                    this.Status = PostProcessWorkerStatus.Busy;
                }

                if (this.DoAbort)
                {
                    // Asks the tool to stop and leaves the polling loop; the end status is then
                    // read below.
                    ICTAccessor.Instance.RefObjectAccessor.StopCorrection();
                    break;
                }

                Thread.Sleep(50);
            }

            // Starts as Error, so every path that gets no end status from the tool ends as Error.
            EndJobStatusEnum status = EndJobStatusEnum.Error;

            // Unavailable means the tool ended on its own, and the status stays Error.
            if (!ICTAccessor.Instance.RefObjectAccessor.IsAvailable)
            {
                //強制終了された場合
                receiver.SetMessage(LogLevelEnum.Error, MessageResource.Exited_Without_ICT_Expecting, null, true);
            }
            else
            {
                //終了情報はMessage経由で取得するが、Messageは非同期処理で動作。
                //終了情報がMessage経由で届いていなければ、終了情報の受信を待ち合わせる
                int count = 0;
                // Waits up to 31 × 100 ms, about 3 seconds, for the end status sent by the tool.
                while(receiver.EndStatus == null)
                {
                    Thread.Sleep(100);
                    count++;

                    // The check is count > 30, so the timeout is logged after the 31st sleep.
                    if(count > 30)
                    {
                        //3秒待機
                        receiver.SetMessage(LogLevelEnum.Error, MessageResource.End_Message_From_Image_Correction_Tool_TimeOut, null, true);
                        break;
                    }
                }

                // Error is used when no end status arrived within the wait.
                status = receiver.EndStatus != null ? receiver.EndStatus.Value : EndJobStatusEnum.Error;
            }

            // The tool's end status is changed into the action status that DoActions and the file
            // use.
            moveAction.Status = ImageCorrectionToolReceiver.CastStatusEnum(status);

            // The source folder is passed to the tool with /RemoveSource. Here only its parent is
            // removed, only on Completed and only if empty.
            if (moveAction.RemoveSource && moveAction.Status == StatusEnum.Completed)
            {
                // The tool itself gets /RemoveSource; here only the parent of the source folder is
                // removed, only on Completed and only if it is empty.
                DirectoryInfo targetDir = new DirectoryInfo(moveAction.SourcePath);

                if (targetDir.Parent != null)
                {
                    this.RemoveDir(targetDir.Parent);
                }
            }

            // The tool is closed after each job, and the receiver is reset for the next one.
            ICTAccessor.Instance.ExitImageCorrectionTool();
            receiver.ResetItems();

            // Only Completed counts as success for DoActions.
            return moveAction.Status == StatusEnum.Completed;
        }

        /// <summary>
        /// 補正ツールの処理のパラメーターを設定
        /// </summary>
        /// <param name="moveAction">実行中のアクション情報</param>
        /// <param name="receiver">補正ツールの結果受取用</param>
        private bool SetParameter(CorrectMoveAction moveAction, ImageCorrectionToolReceiver receiver)
        {
            // The arguments are also joined below into the log message.
            string[] args = this.CreateArgs(moveAction);

            var result = ICTAccessor.Instance.RefObjectAccessor.SetCorrectParameter(args);

            // Joins the arguments with a space after each one, for the log line only.
            StringBuilder parameters = new StringBuilder();
            foreach (string arg in args)
            {
                parameters.Append(arg + " ");
            }

            if (result.Result)
            {
                receiver.SetMessage(LogLevelEnum.Information, MessageResource.Set_Correction_Parameter + " " + parameters.ToString(), null, true);
            }
            else
            {
                // The tool's own message is preferred; the generic message is used only when it
                // sent none.
                string message = result.Message != null ? result.Message : MessageResource.Failed_Set_Correction_Parameter;

                receiver.SetMessage(LogLevelEnum.Error, message + " " + parameters.ToString(), null, true);
            }

            // The tool's result decides whether the correction is started.
            return result.Result;
        }

        /// <summary>
        /// 補正ツールの引数を作成
        /// </summary>
        /// <param name="moveAction">実行中のアクション情報</param>
        /// <returns>引数情報</returns>
        private string[] CreateArgs(CorrectMoveAction moveAction)
        {
            // The order is fixed: three switches, each followed by its mode, then the optional
            // switches; for example, with crosstalk on and RemoveSource off there are 7 entries.
            List<string> correctArgs = new List<string>();
            correctArgs.Add("/Correct");
            correctArgs.Add(moveAction.CorrectSetting.CorrectImageMode.ToString());

            correctArgs.Add("/CorrectGeometry");
            correctArgs.Add(moveAction.CorrectSetting.GeometricCorrectionMode.ToString());

            correctArgs.Add("/CHReg");
            correctArgs.Add(moveAction.CorrectSetting.ChannelRegistrationMode.ToString());

            // Switches with no value are added only when their setting is true.
            if (moveAction.CorrectSetting.CorrectCrosstalk)
            {
                correctArgs.Add("/CorrectCrosstalk");
            }

            if (moveAction.RemoveSource)
            {
                correctArgs.Add("/RemoveSource");
            }

            return correctArgs.ToArray();
        }

        /// <summary>
        /// データ登録処理
        /// </summary>
        /// <param name="postProcess">処理対象の後処理の情報</param>
        private bool ExecDataRegistration(PostProcess postProcess)
        {
            // Only the OK status sets this to true; every other status and every exception returns
            // false.
            bool isSucceed = false;

            try
            {
                DataRegistrationAction action = postProcess.PostProcessActionList.DataRegistrationAction;
                // The client is disposed when the registration finishes or fails.
                using (var agentClient = new AgentClient())
                {
                    // The output path is turned into its UNC name before it is sent to the agent.
                    string destPath = Win32Wrapper.GetUniversalName(postProcess.OutputPath);
                    LogAccessWrapper.WriteLogFile(Logger.Level.Info, action.ActionText, $"The UNC name of the destination path=\"{destPath}\"");
                    // The check returns a status and the current session, whose server and user
                    // names are used in the mismatch messages.
                    CLDataRegistrationResult checkResult = agentClient.CheckDataRegistration(destPath, action.ServerHostName, action.LogonUserName);

                    OmeroSessionDetails omeroSessionDetails = checkResult.SessionInfo;
                    String detailMessage = "";
                    switch (checkResult.Status)
                    {
                        // Each failing status writes its own detail to the log file and a common
                        // message to the view.
                        case CLDataRegistrationCheckStatus.AgentSoftwareIsNotRunning:
                            SetRegistrationFailedErrorMessage(postProcess, MessageResource.CLAgentSoftNotRunning_Error);
                            break;
                        case CLDataRegistrationCheckStatus.LogoutFromAgentSoftware:
                            SetRegistrationFailedErrorMessage(postProcess, "A user logged out from Agent Software.");
                            break;
                        case CLDataRegistrationCheckStatus.ServerNameDoesNotMatch:
                            detailMessage =
                                  " (Specified server=" + action.ServerHostName
                                + ", Current logged in server=" + omeroSessionDetails.ServerHostName
                                + ")";

                            SetRegistrationFailedErrorMessage(postProcess, MessageResource.CLServerNameDoesNotMatch_Error + detailMessage);
                            break;
                        case CLDataRegistrationCheckStatus.UserNameDoesNotMatch:
                            detailMessage =
                                  " (Specified user=" + action.LogonUserName
                                + ", Current logged in user=" + omeroSessionDetails.UserName
                                + ")";

                            SetRegistrationFailedErrorMessage(postProcess, MessageResource.CLLoginUserNameDoesNotMatch_Error + detailMessage);
                            break;
                        case CLDataRegistrationCheckStatus.DataPathIsNotInServer:

                            detailMessage =
                                  " (Specified path=" + postProcess.OutputPath
                                + ", Current logged in server name=" + omeroSessionDetails.ServerHostName
                                + ")";

                            SetRegistrationFailedErrorMessage(postProcess, MessageResource.CLDestinationPathIsNotCLServer_Error + detailMessage);
                            break;
                        // Registration is requested only after the check says OK, and success is
                        // set only if the call returns without throwing.
                        case CLDataRegistrationCheckStatus.OK:
                            SetMessage(LogLevelEnum.Information, true, postProcess, "The system starts data registration to CellLibrarian.");
                            agentClient.RegisterMeasurementData(destPath);
                            isSucceed = true;
                            break;
                        default:
                            SetRegistrationFailedErrorMessage(postProcess, "Unknown status.");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the check or the register call, is turned into
                // a failed-registration message.
                SetRegistrationFailedErrorMessage(postProcess, "An error occured." + e.Message);
            }

            return isSucceed;
        }

        /// <summary>
        /// 後処理, ログ, ログ画面出力処理
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="showOnView">真ならログ画面にも出力する</param>
        /// <param name="postProcess">後処理情報</param>
        /// <param name="message">メッセージ内容</param>
        private void SetMessage(LogLevelEnum level, bool showOnView, PostProcess postProcess, string message)
        {
            // The registration action's text is used as the log name, so this method needs
            // DataRegistrationAction to be set.
            string actionName = postProcess.PostProcessActionList.DataRegistrationAction.ActionText;
            // With showOnView the line also goes to the view log; otherwise it goes only to the
            // log file.
            if (showOnView)
            {
                LogAccessWrapper.WriteLog(PostProcessLog.CastLogLevel(level), actionName, message);
            }
            else
            {
                LogAccessWrapper.WriteLogFile(PostProcessLog.CastLogLevel(level), actionName, message);
            }

            // The post-process log gets the message in both cases.
            postProcess.AddLog(level, actionName, message);

        }

        /// <summary>
        /// エラーメッセージ送信処理
        /// </summary>
        /// <param name="postProcess">処理対象の後処理の情報</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        private void SetRegistrationFailedErrorMessage(PostProcess postProcess, string errorMessage)
        {
            LogLevelEnum level = LogLevelEnum.Error;
            // The detail goes only to the log file, the common sentence also to the view, and both
            // go into the post-process log.
            SetMessage(level, false, postProcess, errorMessage);
            SetMessage(level, true, postProcess, "The measurement data is not registered to CellLibrarian.");
        }
    }
}
