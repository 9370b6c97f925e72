/*
 * Sits between the hosting application and the post-process machinery. It connects the shared
 * ApplicationModel to a JobController, which queues and runs jobs, and to an
 * AnalysisMessageController, which exchanges messages with analysis devices. SetModel must run
 * first, because every other member reaches the model or the two controllers through fields that
 * only SetModel fills. Status events from the model's StatusManager are forwarded to
 * CommandBase.Instance, and UI-facing changes are posted through the WPF dispatcher. Most public
 * methods call one JobController operation and turn its outcome or exception into a ResultObj plus
 * a log entry. Each path that modifies and saves ApplicationSetting does so under one shared lock.
 */
#region using
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Welbetor.LS.CVPP.CVPPModel;
using static Welbetor.LS.CVPP.CVPPModel.CommandBase;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Welbetor.LS.ICT.AccessModel;
using ResultObj = Welbetor.LS.CVPP.MeasurementIPCModel.ResultObj;
using FileMode = Welbetor.LS.CVPP.MeasurementIPCModel.FileMode;
#endregion

namespace Welbetor.LS.CVPP.CVPPController
{
    /// <summary>
    /// Holds no state of its own beyond the wiring made in SetModel.
    /// </summary>
    public class MainController
    {
        #region member value
        /// <summary>
        /// Created with the instance, but its IPCServer is only assigned in SetModel. That same
        /// object's method is handed to the job model as the UpdateRefObject callback.
        /// </summary>
        private RefObjectUpdater refObjectUpdater = new RefObjectUpdater();
        /// <summary>
        /// Stays null until SetModel runs, so every job call before that throws.
        /// </summary>
        private JobController jobController;
        /// <summary>
        /// Stays null until SetModel runs. After that, its Send is used both directly here and as
        /// the JobController.SendMessageToAnalysis delegate.
        /// </summary>
        private AnalysisMessageController analysisController;
        private ApplicationModel Model;
        /// <summary>
        /// Reads through Model on every access, so logging is only possible once SetModel has
        /// assigned Model.
        /// </summary>
        private LogAccessWrapper LogAccessWrapper { get { return Model.LogAccessWrapper; } }
        /// <summary>
        /// Serializes the edit-then-Save sequences on ApplicationSetting in ChangeFileVerification,
        /// SetAnalysisDeviceList, ChangeDefaultPostProcess and ChangeSuspendMode, so two writers
        /// cannot interleave a save.
        /// </summary>
        private object sync_save_application_setting = new object();
        #endregion

        /// <summary>
        /// The analysis controller is built first because its AnalysisControlModel lookups and its
        /// Send are bound below as JobController delegates.
        /// </summary>
        public void SetModel(ApplicationModel model,IPCServerManager ipcServer)
        {
            analysisController = new AnalysisMessageController();
            analysisController.LogAccessWrapper = model.LogAccessWrapper;
            analysisController.AnalysisControlModel = model.AnalysisControlModel;

            // The removal, disk-space and margin options are read once here and passed to the
            // JobController constructor. Later edits to ConditionParameter therefore do not reach
            // the existing controller.
            var setting = model.ApplicationSetting.ConditionParameter;

            jobController = new JobController(
                     removeOutputFolder: setting.RemoveOutputFolder_CopyMode,
                    checkDiskSpace: setting.CheckDiskSpace,
                    diskMargin: setting.DiskMarginMB,
                    verifyFiles: model.ApplicationSetting.VerifyFiles,
                    isCheckMRFFile:model.ApplicationSetting.JobControllerParameter.IsCheckMRFFile);

            Model = model;
            jobController.StatusManager = model.StatusManager;
            // Both subscriptions forward StatusManager changes to CommandBase.Instance through the
            // handlers below.
            model.StatusManager.ChangeStatus += StatusManager_ChangeStatus;

            model.StatusManager.ChangePostProcessTerminateInWork += StatusManager_ChangePostProcessTerminateInWork;
            refObjectUpdater.IPCServer = ipcServer;

            // The job model has to be attached before the next line, which writes WorkList through
            // jobController.Model.
            jobController.Model = model.PostProcessJobWorkModel;
            /// PostProcessJobWorkModelへ代入
            jobController.Model.WorkList = CVPPSchema.PostProcessWorkList.Load(EnvironmentModel.WorkListFilePath);

            // Converts between the two suspend-mode enums by member name. Enum.Parse throws
            // ArgumentException if the stored name has no SuspendMode counterpart.
            jobController.Model.SuspendMode = (SuspendMode)Enum.Parse(typeof(SuspendMode), model.ApplicationSetting.JobControllerParameter.SuspendMode.ToString());
            jobController.Model.UpdateRefObject = refObjectUpdater.UpdateFromPostProcessJobWorkModel;
            jobController.GetAnalysisSoftInfoFromProtocolName = analysisController.AnalysisControlModel.GetAnalysisSoftInfoFromProtocolName;
            jobController.SendMessageToAnalysis = analysisController.Send;
            jobController.GetAnalysisDeviceFromDeviceName = analysisController.AnalysisControlModel.GetAnalysisDeviceFromDeviceName;

            // Lets the job controller trigger the same device-by-device protocol collection that
            // GetAnalysisProtocols uses.
            jobController.CollectProtocols = CollectAnalysisProtocols;

            jobController.LogAccessWrapper = model.LogAccessWrapper;
        }

        /// <summary>
        /// Disposes the controllers and ends the WPF application only when TryExitPostProcess
        /// reports that nothing is pending. Otherwise it logs a warning and the application keeps
        /// running.
        /// </summary>
        public void ShutdownApplication()
        {
            if (TryExitPostProcess())
            {
                jobController.Dispose();
                analysisController.Dispose();
                Application.Current.Shutdown();
            }
            else
            {
                
                LogAccessWrapper.WriteLog(Logger.Level.WARN, CVPPModel.MessageResource.App_Working_Cancel_Exit, null);
            }
        }

        /// <summary>
        /// Loads a default post-process definition into the job controller. The returned message is
        /// discarded, and an exception is logged and turned into false. Unlike
        /// ChangeDefaultPostProcess, it neither saves the path to the settings file nor notifies
        /// the UI.
        /// </summary>
        public bool ReadDefaultPostParameter(string path)
        {
            bool result = true;

            try
            {
                string message;
                result = jobController.ChangeDefaultPostProcess(path,out message);
            }
            catch (Exception e)
            {
                LogAccessWrapper.WriteLog(MessageResource.Failed_Read_Of_Post_Process_Parameter + ":" + path, e);
                result = false;
            }

            return result;
        }

        public List<TargetFolder> GetWorkList()
        {
            return jobController.GetWorkList();
        }

        public List<TargetFolder> GetErrorOrAbortJob()
        {
            return jobController.GetErrorOrAbortJob();
        }

        public string GetDefaultPostProcess()
        {
            return Model.ApplicationSetting.JobControllerParameter.DefaultPostProcessPath;
        }

        public SuspendMode GetSuspendMode()
        {
            return jobController.Model.SuspendMode;
        }

        /// <summary>
        /// Pushes the current job model to the IPC server through the updater, the same path the
        /// job model uses via its UpdateRefObject callback.
        /// </summary>
        public void UpdateRefObject()
        {
            refObjectUpdater.UpdateFromPostProcessJobWorkModel(jobController.Model);
        }

        /// <summary>
        /// Builds a fresh snapshot of status, terminate-in-work flag and suspend counter, read from
        /// the model at call time.
        /// </summary>
        public AppStatusInfo GetAppStatus()
        {
            return new AppStatusInfo()
            {
                Status = Model.StatusManager.Status,
                IsTerminateInWork = Model.StatusManager.IsPostProcessTerminateInWork,
                SuspendCounter = Model.PostProcessJobWorkModel.SuspendCounter,
            };
        }

        /// <summary>
        /// Forwards to CommandBase only when the two status values differ, passing them in the same
        /// order as they arrive.
        /// </summary>
        private void StatusManager_ChangeStatus(StatusObject<AppStatus> arg1, StatusObject<AppStatus> arg2)
        {
            if (arg1.Status != arg2.Status)
            {
                CommandBase.Instance.ChangeAppStatus(arg1.Status, arg2.Status);
            }
        }

        private void StatusManager_ChangePostProcessTerminateInWork(bool obj)
        {
            CommandBase.Instance.ChangeTerminateInWork(obj);
        }

        public WorkingPostProcessInfo GetWorkingPostProcessInfo()
        {
            return jobController.GetWorkingPostProcessInfo();
        }

        /// <summary>
        /// Trims the log folder down to maxCount subfolders by deleting the first names in sorted
        /// order. If the folder does not exist, nothing happens. Example: 12 subfolders with
        /// maxCount 10 gives removeCount 2, so the first two sorted names are deleted recursively.
        /// </summary>
        public void CheckPostProcessLogFolder(int maxCount)
        {
            if (!Directory.Exists(EnvironmentModel.LogFolderPath))
            {
                return;
            }

            var directories = Directory.GetDirectories(EnvironmentModel.LogFolderPath);
            if (directories.Length > maxCount)
            {
                var removeCount = directories.Length - maxCount;
                // OrderBy uses the default string comparer on full paths. Deletion order follows
                // the folder names, not their timestamps.
                var sort_directories = directories.OrderBy(dir => dir).ToList();
                foreach (var item in sort_directories)
                {
                    if(removeCount < 1)
                    {
                        break;
                    }

                    try
                    {
                        Directory.Delete(item, true);
                    }
                    catch (Exception e)
                    {
                        LogAccessWrapper.WriteLogFile($"Remove Error:{item}", e);
                    }
                    finally
                    {
                        // This runs in finally, so a delete that throws still uses up one of the
                        // removals. The folder can stay above maxCount until the next call.
                        removeCount--;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the two image-correction fields from ICTAccessor. A null executable path is stored
        /// as an empty string.
        /// </summary>
        public void UpdateConditionParameter(ref ConditionParameter parameter)
        {

            parameter.ValidCorrectImage = ICTAccessor.Instance.IsInstalled;
            parameter.CorrectionImageToolPath = ICTAccessor.Instance.EXEFilePath ?? "";
        }

        public void ChangeFileVerification(bool verifyFiles)
        {
            try
            {
                // The in-memory setting and the job controller are both switched before saving. If
                // the save fails, only that failure is logged, and the new mode stays in effect
                // for this run.
                Model.ApplicationSetting.VerifyFiles = verifyFiles;
                jobController.VerifyFiles = verifyFiles;

                lock (sync_save_application_setting)
                {
                    try
                    {
                        Model.ApplicationSetting.Save(EnvironmentModel.ApplicationSettingFilePath);
                    }
                    catch (Exception e)
                    {
                        LogAccessWrapper.WriteLog(MessageResource.APP_Save_Error_Setting_File, e);
                    }
                }
            }
            catch (Exception e)
            {
                LogAccessWrapper.WriteLog(MessageResource.Failed_Change_File_Verification_Mode, e);
            }
        }

        public ApplicationSetting GetApplicationSetting()
        {
            // Returns the result of DeepCopy rather than the live setting object handed around
            // elsewhere in this class.
            return Model.ApplicationSetting.DeepCopy();
        }

        public void SetApplicationSetting(ApplicationSetting applicationSetting)
        {
            // The reference is replaced outside the lock. SetAnalysisDeviceList then writes the
            // same device list back into it, saves it, and refreshes AnalysisControlModel's device
            // list.
            Model.ApplicationSetting = applicationSetting;
            SetAnalysisDeviceList(applicationSetting.ConditionParameter.AnalysisDevices);
        }

        /// <summary>
        /// Stops at the first device/user pair that answers. Each probe blocks on a round trip, so
        /// a long list with no answering device costs one wait per pair. An empty device list gives
        /// false.
        /// </summary>
        public bool ExistsAnalysisDevices()
        {
            foreach (var device in Model.ApplicationSetting.ConditionParameter.AnalysisDevices.DeviceList)
            {
                foreach (var logonUser in device.LogonUserList)
                {
                    if (ExistsAnalysisDevice(device, logonUser))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool ExistsAnalysisDevice(AnalysisDevice device, LogonUser logonUser)
        {
            bool isExists = false;
            try
            {
                // The CheckAnalysisSoftMode request serves only as a probe here. The pair counts
                // as present when the awaited result carries no Exception.
                AsyncAnalysisResult ar = analysisController.Send(device.Name, MessageNumber.CheckAnalysisSoftMode, logonUser.Name, 0);




                ar.Wait();
                if (ar.Result.Exception == null)
                {
                    isExists = true;
                }
            }
            catch (Exception e)
            {
                // A send or wait that throws is logged and reported as not existing, so callers
                // simply skip that pair.
                LogAccessWrapper.WriteLog(MessageResource.Failed_Check_Analysis_Device_Existence, e);
            }

            return isExists;
        }

        /// <summary>
        /// Refreshes the protocol dictionary and flattens all of its lists into one array.
        /// Dictionary entries are replaced but never removed, so lists stored by earlier calls for
        /// devices that no longer answer are still included. Result is true in every path.
        /// </summary>
        public ResultObj GetAnalysisProtocols()
        {
            CollectAnalysisProtocols();

            /// 応答結果を取得
            List<AnalysisProtocolInfo> protocols = new List<AnalysisProtocolInfo>();
            foreach (var values in Model.AnalysisControlModel.ProtocolDict.Values)
            {
                foreach (var item in values)
                {
                    protocols.Add(item);
                }
            }

            return new ResultObj() { Result = true, Data = protocols.ToArray() };
        }

        /// <summary>
        /// For each device and logon user, probes the device, asks it for its protocols, and stores
        /// the parsed list under an AnalysisSoftInfo key built from device and user name. Each pair
        /// that answers the probe costs two blocking round trips.
        /// </summary>
        public void CollectAnalysisProtocols()
        {
            try
            {
                var modelDict = Model.AnalysisControlModel.ProtocolDict;

                /// デバイスリスト回して順番に通信
                foreach (var device in Model.ApplicationSetting.ConditionParameter.AnalysisDevices.DeviceList)
                {
                    foreach (var logonUser in device.LogonUserList)
                    {
                        // The existence probe runs before the protocol request, so pairs that do
                        // not answer are skipped without a GetAnalysisProtocols message being
                        // sent.
                        if (!ExistsAnalysisDevice(device, logonUser)) continue;


                        AsyncAnalysisResult ar = analysisController.Send(device.Name, MessageNumber.GetAnalysisProtocols, logonUser.Name, 0);

                        ar.Wait();

                        // A device that answers but reports failure keeps whatever list an earlier
                        // call stored for it.
                        if (ar.Result.Result == false) continue;

                        // Replacing an existing entry depends on how AnalysisSoftInfo compares as
                        // a Dictionary key, since a new instance is built on every pass.
                        var analysis_software = new AnalysisSoftInfo(device.Name, logonUser.Name);
                        var protocols = ar.Result.AttachedData;

                        var protocolList = new List<AnalysisProtocolInfo>();

                        foreach (var item in protocols)
                        {
                            // Each row is expected to hold at least a protocol name and a
                            // timestamp string. Shorter rows are logged and dropped while the rest
                            // of the response is still used.
                            if (item.Length < 2)
                            {
                                LogAccessWrapper.WriteLog(Logger.Level.Error, "Invalid Response", MessageResource.InvalidProtocolResponse);
                                continue;
                            }
                            // ParseExact throws when the timestamp is not exactly in "yyyy-MM-dd
                            // HH:mm:ss" form. That lands in the outer catch and abandons every
                            // remaining device, not just this row. The invariant culture keeps the
                            // colon whatever the current culture's time separator is.
                            protocolList.Add(new AnalysisProtocolInfo(item[0] /* プロトコル */, logonUser.Name, DateTime.ParseExact(item[1], "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                        }

                        /// 応答結果を格納
                        if (modelDict.ContainsKey(analysis_software))
                        {
                            modelDict[analysis_software] = protocolList;
                        }
                        else
                        {
                            modelDict.Add(analysis_software, protocolList);
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // Entries already stored for the pairs handled before the failure remain in
                // ProtocolDict.
                LogAccessWrapper.WriteLogFile(MessageResource.Failed_Collect_Protocols, e);
                return;
            }

        }

        /// <summary>
        /// Returns the queued jobs as JobInformation, ordered by registration time. Any exception
        /// yields an empty array with Result false.
        /// </summary>
        public ResultObj GetJobInformation()
        {
            ResultObj result = new ResultObj();

            JobInformation[] items = null;
            bool isSucceeded = false;

            try
            {
                // GetWorkList returns a list that is marked and projected here, so the Working
                // flag set below is only applied to this list.
                var workList = GetWorkList();


                /// 待機状態の中から現在実行中のものを取得し、実行中に変更する。
                var workingItem = CommandBase.Instance.GetWorkingPostProcessInfo();
                // The running job is marked Working on the list copy that was just fetched, so the
                // UI sees which queued folder is being processed.
                if (workingItem.DoWork)
                {
                    // SingleOrDefault throws if two entries share the running job's key. That
                    // lands in the catch and returns an empty result.
                    var ppItem = workList.SingleOrDefault(x => x.Key == workingItem.PostProcess.Key);
                    if (ppItem != null)
                    {
                        ppItem.Status = StatusEnum.Working;
                    }
                }
                // SourceFolderPath is the parent of each entry's path. For example, a Path of
                // D:\in\run1\data gives D:\in\run1. IsActive is true only for entries whose status
                // is Working, including the one marked above.
                items = workList.OrderBy(t => t.DateTime).Select(
                      x => new JobInformation
                      {
                          SourceFolderPath = Path.GetDirectoryName(x.Path),
                          IsActive = x.Status == StatusEnum.Working,
                          RegisteredDateTime = x.DateTime,
                      }).ToArray();
                isSucceeded = true;
            }
            catch (Exception e)
            {
                items = new JobInformation[0];
                LogAccessWrapper.WriteLogFile(MessageResource.FailedToOpenDirectory, e);
            }

            return new ResultObj() { Result = isSucceeded, Data = items };
        }

        public bool StartAnalysisMessageControl()
        {
            return analysisController.StartReceiver();
        }

        public bool StopAnalysisMessageControl()
        {
            return analysisController.StopReceiver();
        }

        /// <summary>
        /// Saves a copy of the list into the settings under the lock, then rebuilds
        /// AnalysisControlModel's device list from per-device copies.
        /// </summary>
        public void SetAnalysisDeviceList(AnalysisDeviceList analysisDeviceList)
        {
            try
            {
                lock (sync_save_application_setting)
                {
                    Model.ApplicationSetting.ConditionParameter.AnalysisDevices = analysisDeviceList.DeepCopy();


                    Model.ApplicationSetting.Save(EnvironmentModel.ApplicationSettingFilePath);
                }
                // This runs only after the save succeeds. If Save throws, the settings object
                // already holds the new list, but the analysis model keeps its old devices.
                Model.AnalysisControlModel.AnalysisDevices.Clear();
                foreach (var device in analysisDeviceList.DeviceList)
                {
                    Model.AnalysisControlModel.AnalysisDevices.Add(device.DeepCopy());
                }
            }
            catch (Exception e)
            {
                LogAccessWrapper.WriteLog(MessageResource.APP_Save_Error_Setting_File, e);
            }
        }

        /// <summary>
        /// Each AddPostProcess overload follows the same pattern: log the request, call the
        /// matching JobController.AddJob, copy its result and message into a ResultObj, and convert
        /// any exception into Result false with the exception attached.
        /// </summary>
        public ResultObj AddPostProcess(string path)
        {
            ResultObj result = new ResultObj();
            try
            {
                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, "AddPostProcessStart::" + path);

                string message;
                result.Result = jobController.AddJob(path, out message);
                result.Message = message;

                if (result.Result)
                {
                    // AddJob may succeed with a null message, in which case a fixed text is logged
                    // instead.
                    string logMessage = result.Message != null ? result.Message : "Add Post Process";
                    LogAccessWrapper.WriteLog(Logger.Level.Debug, logMessage, path);
                }
                else
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Error, "Failed Add Post Process", message);
                }
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;

                LogAccessWrapper.WriteLog("Failed Add Post Process", e);
            }

            return result;
        }

        public ResultObj AddPostProcess(string dataPath, string postProcessPath)
        {
            ResultObj result = new ResultObj();
            try
            {


                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, "Add PostProcess Start::" + dataPath + ", "+ postProcessPath);

                string message;
                result.Result = jobController.AddJob(dataPath,postProcessPath, out message);
                result.Message = message;

                if (result.Result)
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Debug, "Add Post Process", dataPath);
                }
                else
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Error, "Failed Add Post Process", message);
                }
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;

                LogAccessWrapper.WriteLog("Failed Add Post Process", e);
            }

            return result;
        }

        /// <summary>
        /// <para>ポストプロセス管理情報をポストプロセスリストに追加する。</para>
        /// </summary>
        /// <param name="path"></param>
        /// <param name="actions"></param>
        /// <param name="fileMode"></param>
        /// <param name="destination"></param>
        /// <param name="protocolNameList"></param>
        /// <returns></returns>
        [Obsolete("Welbetor.LS.CVPP.MeasurementIPCModel.CVPPParameterオブジェクトを引数にとるAddPostProcessメソッドを使用してください。", false)]
        public ResultObj AddPostProcess(string path, PostProcessAction actions, FileMode fileMode, string destination, List<string> protocolNameList)
        {
            ResultObj result = new ResultObj();

            try
            {
                // A null protocol list is logged as (NoProtocol) and is still passed to AddJob as
                // null.
                string protocol = (protocolNameList != null) ? string.Join(",", protocolNameList.ToArray()) : "(NoProtocol)";
                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, $"AdddPostProcessStart::{path}, {actions}, {fileMode}, {destination}, Protocols={protocol}");

                string message;
                result.Result = jobController.AddJob(path, actions, fileMode, destination, protocolNameList, out message);
                result.Message = message;

                if (result.Result)
                    LogAccessWrapper.WriteLog(Logger.Level.Debug, "Add Post Process", path);
                else
                    LogAccessWrapper.WriteLog(Logger.Level.Error, "Failed Add Post Process", message);
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Exception = e;
                result.Message = e.Message;
                LogAccessWrapper.WriteLog("Failed Add Post Process", e);
            }

            return result;
        }

        public ResultObj AddPostProcess(CVPPParameter ppParam)
        {
            ResultObj result = new ResultObj();
            try
            {
                // The protocol list is only joined when auto analysis is requested. In that case a
                // null AnalysisProtocolList throws before AddJob and comes back as a failed
                // ResultObj.
                string protocol = ppParam.PerformAutoAnalysis ? string.Join(",", ppParam.AnalysisProtocolList.ToArray()) : "(NoProtocol)";
                var dataReg = ppParam.DataRegistration;
                // A missing data-registration block is allowed and only shows up in the log text.
                string dataregStr = (dataReg == null) ? "(NoDataRegistration)" : $"{dataReg.ServerHostName} (User={dataReg.LogonUserName})";
                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, $"AdddPostProcessStart::{ppParam.SourcePath}, {ppParam.GetImageCorrectionModeString()}, {ppParam.FileOperation}, {ppParam.DestinationPath}, Protocols={protocol}, DataRegistration={dataregStr}");

                string message;
                result.Result = jobController.AddJob(ppParam, out message);
                result.Message = message;

                if (result.Result)
                    LogAccessWrapper.WriteLog(Logger.Level.Debug, "Add Post Process", ppParam.SourcePath);
                else
                    LogAccessWrapper.WriteLog(Logger.Level.Error, "Failed Add Post Process", message);
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Exception = e;
                result.Message = e.Message;
                LogAccessWrapper.WriteLog("Failed Add Post Process", e);
            }

            return result;
        }

        public void StartCheckPostProcess()
        {
            jobController.StartCheckPostProcess();
        }

        public void ExitCheckPostProcess()
        {
            jobController.ExitCheckPostProcess();
        }

        public void TerminateInWork()
        {
            jobController.TerminateInWork();
        }

        public bool TryExitPostProcess()
        {
            // The && short-circuits, so the job controller is not even asked to exit while the
            // analysis controller is still awaiting a response.
            return !analysisController.IsWaitingResponse && jobController.TryExitPostProcess();
        }

        [Obsolete("CVPPParameterオブジェクトを引数にとるValidateParameterメソッドを使用してください。", false)]
        public ResultObj ValidateParameter(PostProcessAction actions, string destination, List<string> protocolNameList)
        {
            // A failed validation is logged to the view when it carries an exception, and
            // otherwise logged with its message. The ResultObj is returned unchanged either way.
            ResultObj result = jobController.ValidateParameter(actions, destination, protocolNameList);
            if (!result.Result)
            {
                if (result.Exception != null)
                {
                    LogAccessWrapper.WriteLogView(MessageResource.Validation_Parameter_Error, result.Exception);
                }
                else
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Error, CVPPModel.MessageResource.Validation_Parameter_Error, result.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// <para>JobControllerに渡されるパラメータをチェックする。</para>
        /// </summary>
        /// <param name="cvpp"></param>
        /// <returns></returns>
        public ResultObj ValidateParameter(CVPPParameter cvpp)
        {
            ResultObj result = jobController.ValidateParameter(cvpp);
            if (!result.Result)
            {
                if (result.Exception != null)
                {
                    LogAccessWrapper.WriteLogView(CVPPModel.MessageResource.Validation_Parameter_Error, result.Exception);
                }
                else
                {
                    LogAccessWrapper.WriteLog(Logger.Level.Error, CVPPModel.MessageResource.Validation_Parameter_Error, result.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// <para>処理中の作業を中断する。</para>
        /// </summary>
        public void AbortWorkItems()
        {
            jobController.AbortWorkItem();
        }

        public void ResetStatusWorkList(List<TargetFolder> list)
        {
            jobController.SetWaitingStatus_FromWorkList(list);
        }

        public void RemoveWorkList(List<TargetFolder> list)
        {
            jobController.RemoveWorkList(list);
        }

        /// <summary>
        /// Suspend and both resume methods wrap a single JobController call, turning exceptions
        /// into Result false with the exception and message attached.
        /// </summary>
        public ResultObj SuspendPostProcess()
        {
            ResultObj result = new ResultObj();
            try
            {
                result.Result = jobController.Suspend();
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;
                LogAccessWrapper.WriteLog(MessageResource.Failed_Suspend, e);
            }

            return result;
        }

        public ResultObj ResumePostProcess()
        {
            ResultObj result = new ResultObj();
            try
            {
                result.Result = jobController.Resume();
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;
                LogAccessWrapper.WriteLog(MessageResource.Failed_Resume, e);
            }

            return result;
        }

        public ResultObj ResumePostProcessForcibly()
        {
            ResultObj result = new ResultObj();
            try
            {
                result.Result = jobController.ResumeForcibly();
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;
                LogAccessWrapper.WriteLog(MessageResource.Failed_Resume, e);
            }

            return result;
        }

        /// <summary>
        /// The new default path is saved and announced only after the job controller accepts it. A
        /// save failure replaces Message and Exception but leaves Result true, so callers see
        /// success together with a save error.
        /// </summary>
        public ResultObj ChangeDefaultPostProcess(string path)
        {
            ResultObj result = new ResultObj();
            try
            {
                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, "ChangeDefaultPostProcessStart", path);

                string message;
                result.Result = jobController.ChangeDefaultPostProcess(path,out message);
                result.Message = message;
            }
            catch(Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;
                LogAccessWrapper.WriteLog(MessageResource.Failed_Change_Default_Post_Process, e);
            }

            if(result.Result)
            {
                try
                {
                    /// デフォルトのポストプロセス情報を保存
                    lock(sync_save_application_setting)
                    {

                        Model.ApplicationSetting.JobControllerParameter.DefaultPostProcessPath = path;
                        Model.ApplicationSetting.Save(EnvironmentModel.ApplicationSettingFilePath);
                    }
                }
                catch (Exception e)
                {
                    result.Message = MessageResource.APP_Save_Error_Setting_File;
                    result.Exception = e;
                    LogAccessWrapper.WriteLog(result.Message, e);
                }

                // BeginInvoke queues the CommandBase update on the UI dispatcher and returns at
                // once, so the UI may update after this method has returned.
                var command = new Action(() =>
                {
                    CommandBase.Instance.ChangeDefaultPostProcess(path);
                });
                Application.Current.Dispatcher.BeginInvoke(command);

                LogAccessWrapper.WriteLog(Logger.Level.Debug, MessageResource.Change_Default_Post_Process, path);
            }
            return result;
        }

        /// <summary>
        /// <para>中止モードを変更する</para>
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public ResultObj ChangeSuspendMode(SuspendMode mode)
        {
            ResultObj result = new ResultObj();

            try
            {
                LogAccessWrapper.WriteLogFile(Logger.Level.Debug, "ChangeSuspendModeStart", mode.ToString());

                result.Result = jobController.ChangeSuspendMode(mode);
            }
            catch (Exception e)
            {
                result.Result = false;
                result.Message = e.Message;
                result.Exception = e;
                LogAccessWrapper.WriteLog(MessageResource.Failed_Change_Suspend_Mode, e);
            }

            if(result.Result)
            {
                try
                {
                    /// 中止モードを保存

                    lock (sync_save_application_setting)
                    {
                        if (result.Result)
                        {
                            // If the schema enum lacks a member with this name, Enum.Parse throws.
                            // That is handled as a save error, so the job controller and UI still
                            // get the new mode while the settings file does not.
                            CVPPSchema.SuspendModeEnum suspendModeEnum = (CVPPSchema.SuspendModeEnum)Enum.Parse(typeof(CVPPSchema.SuspendModeEnum), mode.ToString());

                            Model.ApplicationSetting.JobControllerParameter.SuspendMode = suspendModeEnum;
                            Model.ApplicationSetting.Save(EnvironmentModel.ApplicationSettingFilePath);

                        }
                    }
                }
                catch (Exception e)
                {
                    result.Message = MessageResource.APP_Save_Error_Setting_File;
                    result.Exception = e;
                    LogAccessWrapper.WriteLog(MessageResource.APP_Save_Error_Setting_File, e);
                }

                if(result.Result)
                {
                    var command = new Action(() =>
                    {
                        CommandBase.Instance.ChangeSuspendMode(mode);
                    });
                    Application.Current.Dispatcher.BeginInvoke(command);
                }

                LogAccessWrapper.WriteLog(Logger.Level.Debug, MessageResource.Change_Suspend_Mode, mode.ToString());
            }

            return result;
        }

    }
}
