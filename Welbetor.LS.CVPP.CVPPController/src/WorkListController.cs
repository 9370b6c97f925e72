/*
 * Keeps the queue of post-process jobs held in the shared PostProcessJobWorkModel. AddJob checks
 * the input folder, builds a PostProcess with a new key, an output path and its actions, writes
 * the parameter and PostProcess files into the input folder, and only then adds a TargetFolder
 * entry to the work list. Each method that changes the work list saves it to
 * EnvironmentModel.WorkListFilePath and reports the change through CommandBase.Instance. Model and
 * LogAccessWrapper must be assigned before any job method is called, and
 * GetAnalysisSoftInfoFromProtocolName must be set before jobs that send data for analysis are
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;

namespace Welbetor.LS.CVPP.CVPPController
{
    internal class WorkListController
    {
        private PostProcessJobWorkModel model = null;
        private LogAccessWrapper logAccessWrapper = null;
        private bool isCheckMRFFile = false;

        public PostProcessJobWorkModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public LogAccessWrapper LogAccessWrapper
        {
            get { return logAccessWrapper; }
            set { logAccessWrapper = value; }
        }

        public bool IsCheckMRFFile
        {
            get { return isCheckMRFFile; }
            set { isCheckMRFFile = value; }
        }

        /// <summary>
        /// The default lookup returns null for every protocol, so until it is replaced, any job
        /// whose analysis action type is Analysis and which has protocols fails in
        /// SetPostProcessCalcParams with an ApplicationException.
        /// </summary>
        private GetAnalysisSoftInfoFromProtocolNameDelegate getAnalysisSoftInfoFromProtocolNameDelegate = delegate (string protocolName) { return null; };

        public GetAnalysisSoftInfoFromProtocolNameDelegate GetAnalysisSoftInfoFromProtocolName
        {
            get { return this.getAnalysisSoftInfoFromProtocolNameDelegate; }
            set { this.getAnalysisSoftInfoFromProtocolNameDelegate = value; }
        }

        public void AddJob(string path, string paramName, PostProcessParameter param)
        {
            if (!new System.IO.DirectoryInfo(path).Exists)
            {
                throw new Exception
                    (MessageResource.Folder_Does_Not_Exist + " " + path);
            }

            string mrf = System.IO.Path.Combine(path, MeasurementDetail.default_file_name);
            // The measurement file is required only when IsCheckMRFFile is true; otherwise only
            // the folder must exist.
            if (this.IsCheckMRFFile && !System.IO.File.Exists(mrf))
            {
                throw new Exception
                    (MessageResource.Invalid_MeasurementData_Path + " " + path);
            }
            PostProcess postProcess = this.CreatePostProcess(path, paramName, param);
            // When data is moved or corrected, the output folder must differ from the input
            // folder. This check runs after CreatePostProcess, but a rejected job does not use up
            // a key, because LastUsingKey is advanced only in AddWorkList.
            if (param.DoMoveMeasurementData || param.DoCorrectImage)
            {
                if (postProcess.InputPath == postProcess.OutputPath)
                {
                    throw new Exception
                        (MessageResource.Same_Folder_Input_Output + " " + path);
                }
            }
            // Both files are written before the work list entry is added, so an exception while
            // writing leaves the work list unchanged.
            this.WriteFile(path, PostProcess.File_Name, postProcess, param);
            this.AddWorkList(path, postProcess.Key);
        }

        public void RemoveWorkItem(TargetFolder target)
        {
            this.model.RemoveWorkItem(target);
            // The single-item removal saves before it notifies; the list version notifies for each
            // item and saves once at the end.
            this.SaveWorkList(EnvironmentModel.WorkListFilePath);
            CommandBase.Instance.RemovedWorkList(target);
        }

        public void RemoveWorkItem(List<TargetFolder> list)
        {
            foreach (TargetFolder target in list)
            {
                this.model.RemoveWorkItem(target);
                CommandBase.Instance.RemovedWorkList(target);
            }
            this.SaveWorkList(EnvironmentModel.WorkListFilePath);
        }

        public void UpdateWorkItemStatus(TargetFolder target)
        {
            this.model.UpdateWorkItem(target);
            this.SaveWorkList(EnvironmentModel.WorkListFilePath);
        }

        public void UpdateWorkItemStatus(List<TargetFolder> list, StatusEnum status)
        {
            foreach (TargetFolder item in list)
            {
                // A failure on one item is only logged, and the loop goes on with the next. The
                // failed item keeps its old status in the model, because the model update comes
                // after the file save.
                try
                {
                    string filePath = System.IO.Path.Combine(item.Path, PostProcess.File_Name);
                    PostProcess pp = PostProcess.Load(filePath);
                    pp.Status = status;
                    pp.Save(filePath);
                    TargetFolder update = this.model.UpdateWorkItemStatus(item, status);
                    // When the model returns no updated entry, no notification is sent for that
                    // item, although its PostProcess file has already been rewritten.
                    if (update != null)
                    {
                        CommandBase.Instance.UpdateWorkListItem(update);
                    }
                }
                catch
                {
                    this.LogAccessWrapper.WriteLog(CVPPUtil.Logger.Level.WARN, "Failed Change Status", item.Path);
                }
            }
            // The work list is saved once after the loop, even when every item failed.
            this.SaveWorkList(EnvironmentModel.WorkListFilePath);
        }

        public bool ContainsWorkList(string path)
        {
            foreach (TargetFolder target in this.model.WorkList.TargetFolderList)
            {
                // Paths are compared as exact, case-sensitive strings with no normalization, so a
                // path that differs only by a trailing separator or by letter case does not match.
                if (path == target.Path)
                {
                    return true;
                }
            }
            return false;
        }

        public List<TargetFolder> GetWorkList()
        {
            List<TargetFolder> list = new List<TargetFolder>();
            foreach (TargetFolder target in this.model.WorkList.TargetFolderList)
            {
                // Callers receive clones, so changing the returned entries does not change the
                // model.
                list.Add(target.Clone() as TargetFolder);
            }
            return list;
        }

        public List<TargetFolder> GetErrorOrAbortJob()
        {
            List<TargetFolder> list = new List<TargetFolder>();
            foreach (TargetFolder target in this.model.WorkList.TargetFolderList)
            {
                if (target.Status == StatusEnum.Error || target.Status == StatusEnum.Aborted)
                {
                    list.Add(target.Clone() as TargetFolder);
                }
            }
            return list;
        }

        public TargetFolder GetNextWorkItem()
        {
            if (this.model.WorkList.TargetFolderList.Count < 1)
            {
                return null;
            }
            // The oldest entry by DateTime that is Waiting or Working is chosen. An entry still
            // marked Working therefore comes back before newer Waiting entries. When DateTime
            // values are equal, the stable ordering keeps list order.
            var query = from item in this.model.WorkList.TargetFolderList
                        where item.Status == StatusEnum.Waiting || item.Status == StatusEnum.Working
                        orderby item.DateTime
                        select item;
            List<TargetFolder> list = query.ToList();
            if (list.Count <= 0)
            {
                return null;
            }
            return list.First();
        }

        private PostProcess CreatePostProcess(string path, string paramFileName, PostProcessParameter param)
        {
            PostProcess postProcess = PostProcess.GetDefaultValue();

            postProcess.Key = this.GetNextKey();
            postProcess.InputPath = path;
            postProcess.ParameterPath = paramFileName;
            postProcess.Status = StatusEnum.Waiting;
            postProcess.EntryTime = DateTime.Now;
            this.SetPostProcessCalcParams(path, ref postProcess, param);
            return postProcess;
        }

        private void SetPostProcessCalcParams(string inputFolder, ref PostProcess postProcess, PostProcessParameter param)
        {
            string outputFolder = this.GetOutputFolder(inputFolder, param);
            postProcess.OutputPath = outputFolder;
            // Image correction takes precedence: if DoCorrectImage is set, the correct-and-move
            // action is used, and the source is removed only when moving is also enabled. Without
            // correction, a plain move uses the filter "*.*" when none is given.
            if (param.DoCorrectImage)
            {
                CorrectMoveAction action = new CorrectMoveAction()
                {
                    SourcePath = postProcess.InputPath,
                    DestPath = postProcess.OutputPath,
                    RemoveSource = param.DoMoveMeasurementData ? param.MoveSetting.RemoveSource : false,
                    Status = StatusEnum.Waiting,
                    CorrectSetting = param.CorrectSetting
                };
                postProcess.PostProcessActionList.MoveAction = action;
            }
            else if (param.DoMoveMeasurementData)
            {
                MoveAction action = new MoveAction()
                {
                    SourcePath = postProcess.InputPath,
                    DestPath = postProcess.OutputPath,
                    RemoveSource = param.MoveSetting.RemoveSource,
                    FileFilter = param.MoveSetting.FileFilter == null ? "*.*" : param.MoveSetting.FileFilter,
                    Status = StatusEnum.Waiting
                };
                postProcess.PostProcessActionList.MoveAction = action;
            }

            // Each protocol gets one SendAnalysisAction aimed at the first device that the lookup
            // returns. If any protocol has no device, AddJob aborts before any file is written.
            if (param.ToAnalysisSoft && param.AnalysisSoftActionSetting.ActionType == AnalysisActionTypeEnum.Analysis)
            {
                foreach (AnalysisProtocol protocol in param.AnalysisSoftActionSetting.ProtocolList)
                {
                    IEnumerable<AnalysisSoftInfo> infos = this.GetAnalysisSoftInfoFromProtocolName(protocol.Name);
                    if (infos == null || infos.Count() < 1)
                    {
                        throw new ApplicationException("Cannot find analysis device which has protocol name=" + protocol.Name);
                    }
                    AnalysisSoftInfo info = infos.First();
                    SendAnalysisAction action = new SendAnalysisAction()
                    {
                        MeasurementPath = postProcess.OutputPath,
                        Status = StatusEnum.Waiting,
                        ActionType = AnalysisActionTypeEnum.Analysis,
                        ProtocolName = protocol.Name,
                        AnalysisDeviceName = info.DeviceName,
                        LogonUserName = info.LogonUserName,
                    };
                    if (postProcess.PostProcessActionList.SendAnalysisActionList == null)
                    {
                        postProcess.PostProcessActionList.SendAnalysisActionList = new List<SendAnalysisAction>();
                    }
                    postProcess.PostProcessActionList.SendAnalysisActionList.Add(action);
                }
            }

            // The registration action is created whenever a registration setting exists, whatever
            // the move, correct and analysis flags are.
            if (param.DataRegistrationActionSetting != null)
            {
                postProcess.PostProcessActionList.DataRegistrationAction = new DataRegistrationAction()
                {
                    ServerHostName = param.DataRegistrationActionSetting.ServerHostName,
                    LogonUserName = param.DataRegistrationActionSetting.LogonUserName
                };
            }
        }

        private string GetOutputFolder(string inputFolder, PostProcessParameter param)
        {
            // These are default folder names, used for any level that the upward walk below cannot
            // fill; the Schedule default carries the current time.
            Dictionary<TargetFolderTypeEnum, string> folderHierarchyDic = new Dictionary<TargetFolderTypeEnum, string>()
            {
                {TargetFolderTypeEnum.BTSData, "BTSData"},
                {TargetFolderTypeEnum.MeasurementData, "MeasurementData"},
                {TargetFolderTypeEnum.User, "User"},
                {TargetFolderTypeEnum.Schedule, "Schedule_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")},
                {TargetFolderTypeEnum.Plate, "WellPlate"}
            };
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(inputFolder);
            // Walks up from the input folder, pairing levels with enum values in descending
            // numeric order and overwriting their defaults with real folder names. For example,
            // for C:\d\e\f the highest value gets "f", the next "e" and the next "d"; then the
            // loop reaches C:\, whose Parent is null, so it stops and the remaining values keep
            // their defaults.
            List<TargetFolderTypeEnum> checkList = Enum.GetValues(typeof(TargetFolderTypeEnum)).Cast<TargetFolderTypeEnum>().OrderByDescending(target => ((int)target)).ToList();
            foreach (TargetFolderTypeEnum target in checkList)
            {
                if (dirInfo.Parent == null)
                {
                    break;
                }
                folderHierarchyDic[target] = dirInfo.Name;
                dirInfo = dirInfo.Parent;
            }

            if (param.DoMoveMeasurementData)
            {
                // Moving takes precedence over correcting when both are set. Correction alone
                // places its output under the corrected-data folder, below the MeasurementData
                // level.
                return this.CreateOutputFolderPath(param.MoveSetting.DestFolder, param.MoveSetting.TargetInfo, folderHierarchyDic, checkList);
            }
            else if (param.DoCorrectImage)
            {
                return this.CreateOutputFolderPath(EnvironmentModel.CorrectedMeasurementDataFolder, TargetFolderTypeEnum.MeasurementData, folderHierarchyDic, checkList);
            }
            else
            {
                return inputFolder;
            }
        }

        private string CreateOutputFolderPath(string outputBaseFolder, TargetFolderTypeEnum targetRank, Dictionary<TargetFolderTypeEnum, string> folderHierarchyDic, List<TargetFolderTypeEnum> checkList)
        {
            string path = outputBaseFolder;
            // Appends, in ascending numeric order, the names of all levels whose value is greater
            // than targetRank. For example, with levels r1 < r2 < r3 and targetRank r1, the result
            // is base\name(r2)\name(r3).
            foreach (TargetFolderTypeEnum rank in checkList.OrderBy(info => (int)info).ToList())
            {
                if (rank > targetRank)
                {
                    path = System.IO.Path.Combine(path, folderHierarchyDic[rank]);
                }
            }
            return path;
        }

        private void WriteFile(string path, string postProcessName, PostProcess postProcess, PostProcessParameter parameter)
        {
            // Both files go into the input folder: the parameter file under the name given to
            // AddJob, then the PostProcess file.
            string parameterFile = System.IO.Path.Combine(path, postProcess.ParameterPath);
            LogAccessWrapper.WriteLogFile(Logger.Level.Debug, this.GetType().Name, "Write PostProcessParameter:" + parameterFile);
            parameter.Save(parameterFile);
            string postProcessFile = System.IO.Path.Combine(path, postProcessName);
            LogAccessWrapper.WriteLogFile(Logger.Level.Debug, this.GetType().Name, "Write PostProcess:" + postProcessFile);
            postProcess.Save(postProcessFile);
        }

        private void AddWorkList(string path, int key)
        {
            TargetFolder target = new TargetFolder()
            {
                Path = path,
                DateTime = DateTime.Now,
                Key = key,
                Status = StatusEnum.Waiting
            };
            // LastUsingKey is advanced only here, so keys are used up only by jobs that are really
            // added.
            this.model.WorkList.LastUsingKey = key;
            this.model.AddWorkItem(target);
            this.SaveWorkList(EnvironmentModel.WorkListFilePath);
            // The notification receives a clone and not the entry held in the list.
            CommandBase.Instance.AddedWorkList(target.Clone() as TargetFolder);
        }

        private int GetNextKey()
        { 
            int value = this.Model.WorkList.LastUsingKey + 1;
            // After Max_Key_Value the key wraps to 1. For example, if LastUsingKey equals
            // Max_Key_Value, the next key is 1, so this method never yields 0.
            if (value > PostProcess.Max_Key_Value)
            {
                value = 1;
            }
            return value;
        }

        private void SaveWorkList(string path)
        {
            // Save failures are logged and not thrown, so the in-memory change made by the caller
            // stays even when the file is not written.
            try
            {
                this.model.WorkList.Save(path);
            }
            catch (Exception ex)
            {
                this.LogAccessWrapper.WriteLog(MessageResource.Failed_Save_Work_List, ex);
            }
        }
    }
}
