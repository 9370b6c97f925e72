/*
 * Queues post-processing jobs for measurement data folders and hands them to a PostProcessWorker,
 * which runs them on its own thread. Every AddJob overload builds a PostProcessParameter and ends
 * in one private AddJob, which refuses a path that is already queued. ValidateParameter checks
 * externally supplied settings before a job is added. The worker takes and retires work items
 * through delegates set in the constructor, all under sync_work_list, and reports start, end,
 * progress and status back through callbacks. Those callbacks update the running-job fields under
 * sync_working, the shared Model and the StatusManager. Suspend requests are counted in the Model
 * under sync_suspend and become either a paused worker or a lowered thread priority.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Welbetor.LS.ICT.AccessModel;
using FileMode = Welbetor.LS.CVPP.MeasurementIPCModel.FileMode;
using ResultObj = Welbetor.LS.CVPP.MeasurementIPCModel.ResultObj;

namespace Welbetor.LS.CVPP.CVPPController
{
    /// <summary>
    /// ジョブ管理オブジェクト
    /// 作業リスト(WorkListController)と後処理実行(PostProcessWorker)をつなぐ
    /// </summary>
    internal class JobController : IDisposable
    {
        /// <summary>
        /// 作業リスト操作の排他制御用(ワークスレッドと外部からの要求で共有)
        /// </summary>
        private readonly object sync_work_list = new object();

        /// <summary>
        /// 実行中の後処理情報の排他制御用
        /// </summary>
        private readonly object sync_working = new object();

        /// <summary>
        /// 中止状態変更の排他制御用
        /// </summary>
        private readonly object sync_suspend = new object();

        /// <summary>
        /// ワークスレッドが取り出した作業のKey(終了で解除、sync_work_list で保護)
        /// </summary>
        private int? workingKey;

        /// <summary>
        /// 作業リスト
        /// </summary>
        private WorkListController workListController = new WorkListController();

        /// <summary>
        /// 後処理実行オブジェクト
        /// </summary>
        private PostProcessWorker worker = new PostProcessWorker();

        /// <summary>
        /// デフォルトの後処理パラメータ(未登録なら null)
        /// </summary>
        private PostProcessParameter defaultParameter;

        /// <summary>
        /// デフォルトの後処理パラメータのパス
        /// </summary>
        private string defaultParameterPath;

        /// <summary>
        /// 実行中の後処理(実行中でなければ null)
        /// </summary>
        private PostProcess workingPostProcess;

        /// <summary>
        /// 実行中の後処理の進捗値
        /// </summary>
        private decimal workingProgressValue;

        /// <summary>
        /// 実行中の後処理の進捗文言
        /// </summary>
        private string workingMessage;

        /// <summary>
        /// Shared job state: the suspend counter, mode and flag, plus the running job's progress.
        /// It is dereferenced without null checks, so it must be assigned through Model before
        /// starting the worker or calling any suspend method.
        /// </summary>
        private PostProcessJobWorkModel model;

        /// <summary>
        /// Assigned through the LogAccessWrapper property, which hands the same wrapper to the work
        /// list and the worker.
        /// </summary>
        private LogAccessWrapper logAccessWrapper;

        /// <summary>
        /// Only copies the flags onto the worker and the work list and wires the callbacks; no
        /// thread runs until StartCheckPostProcess. diskMargin is stored as the worker's
        /// DiskMarginMB.
        /// </summary>
        public JobController(bool removeOutputFolder, bool checkDiskSpace, int diskMargin, bool verifyFiles, bool isCheckMRFFile)
        {
            this.workListController.IsCheckMRFFile = isCheckMRFFile;

            this.worker.RemoveOutputFolder_CopyMode = removeOutputFolder;
            this.worker.CheckDiskSpace = checkDiskSpace;
            this.worker.DiskMarginMB = diskMargin;
            this.worker.VerifyFiles = verifyFiles;

            // The worker calls these on its own thread. The work list is shared with requests from
            // the UI and IPC threads, so every access takes the same lock.
            this.worker.GetWorkingPostProcessFunc = () =>
            {
                lock (this.sync_work_list)
                {
                    TargetFolder target = this.workListController.GetNextWorkItem();
                    // Records which item the worker now holds, so RemoveWorkList can skip it. When
                    // nothing is waiting, the target is null and so is workingKey.
                    this.workingKey = target?.Key;
                    return target;
                }
            };
            this.worker.RemoveWorkingPostProcessAction = (target) =>
            {
                lock (this.sync_work_list)
                {
                    // Both finishing paths clear workingKey first. Once the worker is done with an
                    // item, RemoveWorkList may delete it again.
                    this.workingKey = null;
                    this.workListController.RemoveWorkItem(target);
                }
            };
            this.worker.UpdateWorkItemAction = (target) =>
            {
                lock (this.sync_work_list)
                {
                    this.workingKey = null;
                    // Unlike the removal path above, the item stays in the work list with the
                    // status the worker gave it.
                    this.workListController.UpdateWorkItemStatus(target);
                }
            };
            // These delegates are assigned and replace any earlier ones, while ChangeStatus is an
            // event and is added to.
            this.worker.StartPostProcess = this.Worker_StartPostProcess;
            this.worker.EndPostProcess = this.Worker_EndPostProcess;
            this.worker.ProgressChange = this.Worker_ProgressChange;
            this.worker.ChangeStatus += this.Worker_ChangeStatus;
        }

        #region Property

        /// <summary>
        /// アプリケーションの状態(後処理実行の状態に追従する)
        /// </summary>
        public AppStatusManager StatusManager { get; set; }

        /// <summary>
        /// ジョブ管理情報
        /// </summary>
        public PostProcessJobWorkModel Model
        {
            get { return this.model; }
            set
            {
                // The same instance goes to the work list, so the list and this controller read
                // and write one model.
                this.model = value;
                this.workListController.Model = value;
            }
        }

        /// <summary>
        /// ログアクセスオブジェクト
        /// </summary>
        public LogAccessWrapper LogAccessWrapper
        {
            get { return this.logAccessWrapper; }
            set
            {
                // One wrapper is shared by this controller, the work list and the worker.
                this.logAccessWrapper = value;
                this.workListController.LogAccessWrapper = value;
                this.worker.LogAccessWrapper = value;
            }
        }

        /// <summary>
        /// プロトコル名から分析ソフトを取得する
        /// </summary>
        public GetAnalysisSoftInfoFromProtocolNameDelegate GetAnalysisSoftInfoFromProtocolName
        {
            // ExistsProtocol calls this delegate. If it is unset, the call throws inside
            // ValidateParameter's try block and is reported as Protocol_Error.
            get { return this.workListController.GetAnalysisSoftInfoFromProtocolName; }
            set { this.workListController.GetAnalysisSoftInfoFromProtocolName = value; }
        }

        /// <summary>
        /// 分析装置へメッセージを送信する
        /// </summary>
        public SendMessageToAnalysisDelegate SendMessageToAnalysis
        {
            get { return this.worker.SendMessageToAnalysis; }
            set { this.worker.SendMessageToAnalysis = value; }
        }

        /// <summary>
        /// 装置名から分析装置を取得する
        /// </summary>
        public GetAnalysisDeviceFromDeviceNameDelegate GetAnalysisDeviceFromDeviceName
        {
            get { return this.worker.GetAnalysisDeviceFromDeviceName; }
            set { this.worker.GetAnalysisDeviceFromDeviceName = value; }
        }

        /// <summary>
        /// 分析装置からプロトコルを取り直す
        /// </summary>
        public Action CollectProtocols { get; set; } = () => { };

        /// <summary>
        /// ファイルの証明チェックを行う場合True
        /// </summary>
        public bool VerifyFiles
        {
            // Forwards to the worker, so it can override the constructor's verifyFiles value at
            // any time.
            get { return this.worker.VerifyFiles; }
            set { this.worker.VerifyFiles = value; }
        }

        #endregion

        #region Default Post-Process

        /// <summary>
        /// デフォルトの後処理パラメータを読み込む。空のパスはデフォルトなしにする。
        /// </summary>
        public bool ChangeDefaultPostProcess(string path, out string message)
        {
            // On success the message is always null.
            message = null;
            if (string.IsNullOrEmpty(path))
            {
                // A null or empty path clears the default, and later AddJob(path, out message)
                // calls fail with Non_Registration_Default_Post_Process.
                this.defaultParameter = null;
                this.defaultParameterPath = path;
                return true;
            }

            // A missing file leaves the previous default and its path unchanged.
            if (!File.Exists(path))
            {
                message = MessageResource.Not_Exist_Post_Process_Parameter + " " + path;
                return false;
            }

            // A file that fails to load throws and leaves the previous default in place.
            this.defaultParameter = PostProcessParameter.Load(path);
            // The path is stored only after a successful load; its file name becomes the parameter
            // name of jobs added with the default.
            this.defaultParameterPath = path;
            return true;
        }

        #endregion

        #region Add Job

        /// <summary>
        /// デフォルトの後処理でジョブを追加する
        /// </summary>
        public bool AddJob(string path, out string message)
        {
            if (this.defaultParameter == null)
            {
                message = MessageResource.Non_Registration_Default_Post_Process;
                return false;
            }
            // With a default path ending in "Default.xml", each job is registered under the name
            // "Default.xml" with the loaded defaultParameter.
            return this.AddJob(path, Path.GetFileName(this.defaultParameterPath), this.defaultParameter, out message);
        }

        /// <summary>
        /// 指定した後処理パラメータファイルでジョブを追加する
        /// </summary>
        public bool AddJob(string dataPath, string postProcessPath, out string message)
        {
            // The file is loaded again on every call, and any exception from Load reaches the
            // caller.
            if (!File.Exists(postProcessPath))
            {
                message = MessageResource.Not_Exist_Post_Process_Parameter + " " + postProcessPath;
                return false;
            }
            return this.AddJob(dataPath, Path.GetFileName(postProcessPath), PostProcessParameter.Load(postProcessPath), out message);
        }

        /// <summary>
        /// アクション指定でジョブを追加する(旧形式)
        /// </summary>
        public bool AddJob(string path, PostProcessAction actions, FileMode fileMode, string destination, List<string> protocolNameList, out string message)
        {
            // The legacy flag word is decoded bit by bit. For example, MoveFile | ToAnalysisSoft
            // gives doMove true and doCorrect false and keeps the protocol list; without
            // ToAnalysisSoft the list is passed as null, so no analysis step is set even when
            // names are given.
            PostProcessParameter param = this.CreateParameter(
                (actions & PostProcessAction.MoveFile) != 0,
                fileMode,
                destination,
                (actions & PostProcessAction.CorrectImage) != 0,
                (actions & PostProcessAction.ToAnalysisSoft) != 0 ? protocolNameList : null);
            // Every parameter built in code is registered under
            // EnvironmentModel.CVPPParameterFileName rather than a file name.
            return this.AddJob(path, EnvironmentModel.CVPPParameterFileName, param, out message);
        }

        /// <summary>
        /// CVPPParameterでジョブを追加する
        /// </summary>
        public bool AddJob(CVPPParameter ppParam, out string message)
        {
            // doMove is always true here; FileOperation only decides move or copy.
            PostProcessParameter param = this.CreateParameter(true, ppParam.FileOperation, ppParam.DestinationPath, ppParam.PerformImageCorrection, ppParam.AnalysisProtocolList);
            if (ppParam.PerformImageCorrection)
            {
                // The two sets of correction enums share their member names, which the correction
                // tool receives as text.
                ImageCorrectionParameter correction = ppParam.ImageCorrection;
                // Enum.Parse throws ArgumentException when a name has no match in the target enum,
                // and the job is then not added.
                param.CorrectSetting.CorrectImageMode = (CorrectImageModeEnum)Enum.Parse(typeof(CorrectImageModeEnum), correction.DarkShading.ToString());
                param.CorrectSetting.GeometricCorrectionMode = (GeometricCorrectionModeEnum)Enum.Parse(typeof(GeometricCorrectionModeEnum), correction.GeometricCorrection.ToString());
                param.CorrectSetting.ChannelRegistrationMode = (ChannelRegistrationModeEnum)Enum.Parse(typeof(ChannelRegistrationModeEnum), correction.ChannelRegistration.ToString());
                param.CorrectSetting.CorrectCrosstalk = correction.PerformCrosstalkCorrection;
            }
            // Without a data registration request, this setting stays as GetDefaultValue left it.
            if (ppParam.PerformDataRegistration)
            {
                param.DataRegistrationActionSetting = new DataRegistrationActionSetting()
                {
                    ServerHostName = ppParam.DataRegistration.ServerHostName,
                    LogonUserName = ppParam.DataRegistration.LogonUserName
                };
            }
            return this.AddJob(ppParam.SourcePath, EnvironmentModel.CVPPParameterFileName, param, out message);
        }

        /// <summary>
        /// 作業リストへの登録
        /// </summary>
        private bool AddJob(string path, string paramName, PostProcessParameter param, out string message)
        {
            // The duplicate check and the add share one lock, so two concurrent requests for the
            // same path cannot both pass the check.
            lock (this.sync_work_list)
            {
                // Duplicates are detected by path, whatever post-process parameter they carry.
                if (this.workListController.ContainsWorkList(path))
                {
                    message = MessageResource.Select_Measurement_Data_Already_Registered + " " + path;
                    return false;
                }

                // Throws when the folder is missing or unusable; the caller reports the text.
                this.workListController.AddJob(path, paramName, param);
            }
            // Set only when the work list accepted the job.
            message = MessageResource.Add_Post_Process;
            return true;
        }

        /// <summary>
        /// 外部から指定された処理内容から後処理パラメータを作成する
        /// </summary>
        private PostProcessParameter CreateParameter(bool doMove, FileMode fileMode, string destination, bool doCorrect, List<string> protocolNameList)
        {
            // Starts from the default parameter, and only the fields below are overwritten.
            PostProcessParameter param = PostProcessParameter.GetDefaultValue();
            param.DoMoveMeasurementData = doMove;
            // Only FileMode.Move removes the source; any other mode keeps it, which makes the
            // transfer a copy.
            param.MoveSetting.RemoveSource = fileMode == FileMode.Move;
            param.MoveSetting.DestFolder = destination;
            param.DoCorrectImage = doCorrect;
            // A null or empty list gives ToAnalysisSoft false and leaves AnalysisSoftActionSetting
            // at its default.
            param.ToAnalysisSoft = protocolNameList != null && protocolNameList.Count > 0;
            if (param.ToAnalysisSoft)
            {
                param.AnalysisSoftActionSetting.ActionType = AnalysisActionTypeEnum.Analysis;
                // Each name becomes a protocol with only its Name set.
                param.AnalysisSoftActionSetting.ProtocolList = protocolNameList.Select(name => new AnalysisProtocol() { Name = name }).ToList();
            }
            return param;
        }

        #endregion

        #region Validate

        /// <summary>
        /// パラメータチェック(旧形式)
        /// </summary>
        public ResultObj ValidateParameter(PostProcessAction actions, string destination, List<string> protocolNameList)
        {
            // The MoveFile bit is passed as isSetFileOperation, so a legacy request without it
            // fails with File_Operation_Is_Not_Set. No correction or registration settings are
            // passed, so those checks are skipped.
            return this.ValidateParameter(
                destination,
                (actions & PostProcessAction.MoveFile) != 0,
                (actions & PostProcessAction.CorrectImage) != 0,
                null,
                (actions & PostProcessAction.ToAnalysisSoft) != 0 ? protocolNameList : null,
                null);
        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        public ResultObj ValidateParameter(CVPPParameter ppParam)
        {
            // FileOperation counts as set only when its value is a defined FileMode member; a cast
            // number outside the enum fails.
            return this.ValidateParameter(
                ppParam.DestinationPath,
                Enum.IsDefined(typeof(FileMode), ppParam.FileOperation),
                ppParam.PerformImageCorrection,
                ppParam.ImageCorrection,
                ppParam.AnalysisProtocolList,
                ppParam.DataRegistration);
        }

        /// <summary>
        /// 最初に該当したエラーのメッセージを返す
        /// </summary>
        private ResultObj ValidateParameter(string destination, bool isSetFileOperation, bool doCorrect, ImageCorrectionParameter correction, List<string> protocolNameList, DataRegistrationParameter dataRegistration)
        {
            // The checks run in this order and the first failure is returned, so the destination
            // is always checked first, even for requests that only correct or analyse.
            try
            {
                // The return value is not used; any exception is reported as Dest_Folder_Error
                // with the exception attached.
                DiskChecker.IsAccessPath(destination);
            }
            catch (Exception e)
            {
                return new ResultObj() { Result = false, Message = MessageResource.Dest_Folder_Error, Exception = e };
            }

            if (!isSetFileOperation)
            {
                return new ResultObj() { Result = false, Message = MessageResource.File_Operation_Is_Not_Set };
            }

            if (doCorrect && !EnvironmentModel.ConditionParameter.ValidCorrectImage)
            {
                return new ResultObj() { Result = false, Message = MessageResource.Correction_Tool_Is_Not_Installed };
            }

            // Crosstalk correction is accepted only together with DarkAndShading plus geometric
            // correction or channel registration. For example, DarkAndShading with both of those
            // off fails, while DarkAndShading with channel registration on passes.
            if (correction != null && correction.PerformCrosstalkCorrection
                && !(correction.DarkShading == DarkShadingCorrectionMode.DarkAndShading && (correction.PerformGeometricCorrection || correction.PerformChannelRegistration)))
            {
                return new ResultObj() { Result = false, Message = MessageResource.CorrectCrosstalk_Combination_Error };
            }

            if (protocolNameList != null)
            {
                try
                {
                    // An empty list passes. Any() stops at the first unknown name, and each lookup
                    // may make ExistsProtocol re-collect protocols from the devices.
                    if (protocolNameList.Any(name => !this.ExistsProtocol(name)))
                    {
                        return new ResultObj() { Result = false, Message = MessageResource.Protocol_Error };
                    }
                }
                catch (Exception e)
                {
                    // Failures in the lookup delegate or in CollectProtocols are reported the same
                    // way as an unknown protocol, with the exception attached.
                    return new ResultObj() { Result = false, Message = MessageResource.Protocol_Error, Exception = e };
                }
            }

            if (dataRegistration != null)
            {
                // Checks happen only when a registration section is present; the host name is
                // checked before the user name.
                if (string.IsNullOrEmpty(dataRegistration.ServerHostName))
                {
                    return new ResultObj() { Result = false, Message = MessageResource.CLInvalidServerName_Error };
                }
                if (string.IsNullOrEmpty(dataRegistration.LogonUserName))
                {
                    return new ResultObj() { Result = false, Message = MessageResource.CLInvalidLoginUserName_Error };
                }
            }

            return new ResultObj() { Result = true };
        }

        /// <summary>
        /// プロトコルを持つ分析装置があるか。未知のプロトコルは分析装置から取り直して確認する。
        /// </summary>
        private bool ExistsProtocol(string protocolName)
        {
            // A null or empty result counts as unknown.
            IEnumerable<AnalysisSoftInfo> infos = this.GetAnalysisSoftInfoFromProtocolName(protocolName);
            if (infos == null || !infos.Any())
            {
                // Protocols are re-collected once and the lookup is retried once; a name that is
                // still unknown gives false.
                this.CollectProtocols();
                infos = this.GetAnalysisSoftInfoFromProtocolName(protocolName);
            }
            return infos != null && infos.Any();
        }

        #endregion

        #region Work List

        public List<TargetFolder> GetWorkList()
        {
            lock (this.sync_work_list)
            {
                // The lock keeps the read from overlapping the worker taking or retiring an item.
                return this.workListController.GetWorkList();
            }
        }

        public List<TargetFolder> GetErrorOrAbortJob()
        {
            lock (this.sync_work_list)
            {
                return this.workListController.GetErrorOrAbortJob();
            }
        }

        /// <summary>
        /// 指定した作業を待機に戻す
        /// </summary>
        public void SetWaitingStatus_FromWorkList(List<TargetFolder> list)
        {
            lock (this.sync_work_list)
            {
                // Returning items to Waiting makes them eligible for the worker's GetNextWorkItem
                // again.
                this.workListController.UpdateWorkItemStatus(list, StatusEnum.Waiting);
            }
        }

        /// <summary>
        /// 指定した作業を作業リストから削除する。実行中の作業は残す。
        /// </summary>
        public void RemoveWorkList(List<TargetFolder> list)
        {
            lock (this.sync_work_list)
            {
                List<TargetFolder> removeList = new List<TargetFolder>();
                foreach (TargetFolder target in list)
                {
                    // Only the item the worker holds is skipped, with a warning; when workingKey
                    // is null, nothing matches and every item is removed.
                    if (this.workingKey == target.Key)
                    {
                        this.LogAccessWrapper.WriteLog(Logger.Level.WARN, MessageResource.This_Item_Is_Working, target.Path);
                        continue;
                    }
                    removeList.Add(target);
                }
                // Everything else is removed in one call under the same lock.
                this.workListController.RemoveWorkItem(removeList);
            }
        }

        /// <summary>
        /// 実行中の後処理の情報
        /// </summary>
        public WorkingPostProcessInfo GetWorkingPostProcessInfo()
        {
            // All three fields are read under one lock, so the progress value and message always
            // belong to the post process returned with them.
            lock (this.sync_working)
            {
                return new WorkingPostProcessInfo()
                {
                    PostProcess = this.workingPostProcess,
                    ProgressValue = this.workingProgressValue,
                    Message = this.workingMessage
                };
            }
        }

        #endregion

        #region Worker

        /// <summary>
        /// ワークスレッドの稼働開始。中止(停止モード)中なら一時停止で開始する。
        /// </summary>
        public void StartCheckPostProcess()
        {
            // A worker started while suspended in Stop mode begins paused. In BackgroundPriority
            // mode, or with no suspend request, it runs normally.
            this.worker.Run(this.Model.SuspendCounter > 0 && this.Model.SuspendMode == SuspendMode.Stop);
            // Applied after Run. When WorkThread is null or not alive, SetWorkThreadPriority does
            // nothing.
            this.SetWorkThreadPriority();
        }

        /// <summary>
        /// ワークスレッドの終了(実行中のジョブは中断する)
        /// </summary>
        public void ExitCheckPostProcess()
        {
            this.worker.Exit();
        }

        /// <summary>
        /// 実行中のジョブ終了後にワークスレッドを終了する
        /// </summary>
        public void TerminateInWork()
        {
            this.worker.TerminateInWork();
        }

        /// <summary>
        /// ジョブ実行中でなければワークスレッドを終了する
        /// </summary>
        public bool TryExitPostProcess()
        {
            // While a job is running, nothing is stopped and false is returned; TerminateInWork
            // waits for the job instead.
            if (this.worker.DoWorkingJob)
            {
                return false;
            }
            this.worker.Exit();
            return true;
        }

        /// <summary>
        /// 実行中のジョブを中断する
        /// </summary>
        public void AbortWorkItem()
        {
            this.worker.Abort();
        }

        #endregion

        #region Suspend

        /// <summary>
        /// 中止要求(カウンタを上げる)
        /// </summary>
        public bool Suspend()
        {
            lock (this.sync_suspend)
            {
                // Suspends nest: after two Suspend calls the counter is 2, and only a second
                // Resume brings it back to 0 and lets the worker continue.
                this.Model.SuspendCounter++;
                this.ChangeSuspendState();
            }
            return true;
        }

        /// <summary>
        /// 再開要求(カウンタを下げる)
        /// </summary>
        public bool Resume()
        {
            lock (this.sync_suspend)
            {
                // The counter never goes below zero. An extra Resume still re-applies the state.
                if (this.Model.SuspendCounter > 0)
                {
                    this.Model.SuspendCounter--;
                }
                this.ChangeSuspendState();
            }
            return true;
        }

        /// <summary>
        /// 強制再開(カウンタを0にする)
        /// </summary>
        public bool ResumeForcibly()
        {
            lock (this.sync_suspend)
            {
                // Clears all outstanding suspend requests at once.
                this.Model.SuspendCounter = 0;
                this.ChangeSuspendState();
            }
            return true;
        }

        /// <summary>
        /// 中止モードを変更する
        /// </summary>
        public bool ChangeSuspendMode(SuspendMode mode)
        {
            // Checked before taking the lock; the exception leaves the mode unchanged.
            if (mode == SuspendMode.BackgroundPriority && !JobControllerParameter.UsingBackgroundPriority())
            {
                throw new NotSupportedException(MessageResource.Not_Available_BackgroundMode);
            }

            lock (this.sync_suspend)
            {
                // When the counter is 0, the new mode is only stored and takes effect at the next
                // Suspend.
                this.Model.SuspendMode = mode;
                this.ChangeSuspendState();
            }
            return true;
        }

        /// <summary>
        /// 中止カウンタとモードをワークスレッドに反映する
        /// Stop = ワークスレッドを一時停止、BackgroundPriority = バックグラウンド優先度で継続
        /// </summary>
        private void ChangeSuspendState()
        {
            // The previous flag is kept to detect the transitions handled at the end.
            bool wasSuspend = this.Model.IsSuspend;
            this.Model.IsSuspend = this.Model.SuspendCounter > 0;
            // Counter 0 resumes at normal priority. A counter above 0 in Stop mode stops the
            // worker. A counter above 0 in BackgroundPriority mode resumes it at background
            // priority.
            bool isBackground = this.Model.IsSuspend && this.Model.SuspendMode == SuspendMode.BackgroundPriority;

            if (this.Model.IsSuspend && !isBackground)
            {
                this.worker.Stop();
            }
            else
            {
                this.worker.Resume();
            }

            // Priority is changed only when the background state actually flips, so repeated calls
            // do not touch the thread or ICTAccessor.
            if (this.worker.IsBackgroundBusy != isBackground)
            {
                // Re-raises the worker status, so a busy worker is shown as Processing_Background.
                this.worker.IsBackgroundBusy = isBackground;
                this.SetWorkThreadPriority();
                ICTAccessor.Instance.ChangePriority(isBackground ? PriorityEnum.Background : PriorityEnum.Normal);
            }

            // The model is pushed to IPC after IsSuspend is updated, so clients see the new flag.
            this.UpdateRefObject();

            // Notifications go out only on transitions. A second Suspend that raises the counter
            // from 1 to 2 sends nothing.
            if (!wasSuspend && this.Model.IsSuspend)
            {
                CommandBase.Instance.EffectiveSuspendMode();
            }
            else if (wasSuspend && !this.Model.IsSuspend)
            {
                CommandBase.Instance.UnEffectiveSuspendMode();
            }
        }

        /// <summary>
        /// バックグラウンド処理中はワークスレッドの優先度を下げる
        /// </summary>
        private void SetWorkThreadPriority()
        {
            Thread thread = this.worker.WorkThread;
            if (thread != null && thread.IsAlive)
            {
                // Lowest while busy in the background, otherwise Normal.
                thread.Priority = this.worker.IsBackgroundBusy ? ThreadPriority.Lowest : ThreadPriority.Normal;
            }
        }

        #endregion

        #region Worker Delegate

        private void Worker_StartPostProcess(PostProcess postProcess)
        {
            // The running job is stored before the notification, so handlers that call
            // GetWorkingPostProcessInfo already see it.
            this.SetWorkingPostProcess(postProcess);
            CommandBase.Instance.StartPostProcess(postProcess);
        }

        private void Worker_EndPostProcess(PostProcess postProcess)
        {
            // The job is cleared before the end notification, so handlers see no running job.
            this.SetWorkingPostProcess(null);
            CommandBase.Instance.EndPostProcess(postProcess);
        }

        /// <summary>
        /// 実行中の後処理を置き換え、進捗を0に戻す(終了時は null)
        /// </summary>
        private void SetWorkingPostProcess(PostProcess postProcess)
        {
            lock (this.sync_working)
            {
                this.workingPostProcess = postProcess;
                // Each job, and the idle state after it, starts from zero progress and an empty
                // message.
                this.workingProgressValue = 0;
                this.workingMessage = "";
            }
            // The model's copy of the progress is written outside sync_working.
            this.Model.WorkingJobProgressValue = 0;
            this.UpdateRefObject();
        }

        /// <summary>
        /// 進捗変化(値が null なら文言のみ更新)
        /// </summary>
        private void Worker_ProgressChange(decimal? value, string message)
        {
            int key;
            decimal progress;
            lock (this.sync_working)
            {
                // Progress reports that arrive when no job is running are dropped.
                if (this.workingPostProcess == null)
                {
                    return;
                }
                if (value != null)
                {
                    this.workingProgressValue = value.Value;
                }
                if (!string.IsNullOrEmpty(message))
                {
                    this.workingMessage = message;
                }
                // Key and progress are copied inside the lock and the notifications run outside
                // it. For example, value null with message "x" updates only the message, and the
                // previous progress is sent again.
                key = this.workingPostProcess.Key;
                progress = this.workingProgressValue;
            }
            this.Model.WorkingJobProgressValue = progress;
            this.UpdateRefObject();
            // The message is forwarded as received, even when it was empty and left workingMessage
            // unchanged.
            CommandBase.Instance.ProgressChange(key, progress, message);
        }

        /// <summary>
        /// 後処理実行の状態をアプリケーションの状態に反映する
        /// </summary>
        private void Worker_ChangeStatus(PostProcessWorkerStatus? status, bool? isTerminateInWork)
        {
            // A null status or flag means that part did not change. StatusManager must be set
            // before the worker raises ChangeStatus.
            if (status != null)
            {
                this.StatusManager.Status = this.CastAppStatus(status.Value);
            }
            if (isTerminateInWork != null)
            {
                this.StatusManager.IsPostProcessTerminateInWork = isTerminateInWork.Value;
            }
        }

        private AppStatus CastAppStatus(PostProcessWorkerStatus status)
        {
            switch (status)
            {
                case PostProcessWorkerStatus.Waiting:
                    return AppStatus.Waiting;
                case PostProcessWorkerStatus.Busy:
                    // Busy maps according to IsBackgroundBusy at the moment of the change.
                    // ChangeSuspendState re-raises the status when that flag flips.
                    return this.worker.IsBackgroundBusy ? AppStatus.Processing_Background : AppStatus.Processing;
                case PostProcessWorkerStatus.Pause:
                    return AppStatus.Pause;
                default:
                    // Any other worker status is shown as Stop.
                    return AppStatus.Stop;
            }
        }

        #endregion

        /// <summary>
        /// ジョブ管理情報をIPCの参照オブジェクトに反映する
        /// </summary>
        private void UpdateRefObject()
        {
            // The model is passed to its own UpdateRefObject.
            this.Model.UpdateRefObject(this.Model);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only the worker is disposed here.
            this.worker.Dispose();
        }
    }
}
