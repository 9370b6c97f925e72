/*
 * Is the object shared over IPC between the post-processor and its clients. Every public method
 * only calls the matching delegate field, so the hosting side supplies the real behaviour by
 * assigning those fields. Until a field is replaced, its default answers ResultObj.FalseDefault,
 * false, or does nothing, so a call never reaches a null delegate before Dispose. The status
 * properties are plain settable values that clients read through the proxy.
 */
using System;
using System.Collections.Generic;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// Deriving from ClassRefObject makes this a MarshalByRefObject with a lease that never
    /// expires, so clients always work on the one published instance.
    /// </summary>
    public class CVPPRefObject : ClassRefObject
    {
        #region Delegate
        /// <summary>
        /// Named delegate types for the five-argument and the CVPPParameter overloads of
        /// AddPostProcess. The other handlers use Func and Action.
        /// </summary>
        public delegate ResultObj AddPostProcessDelegateEdit(string path, PostProcessAction actions, FileMode fileMode, string destination, List<string> protocolNameList);
        public delegate ResultObj AddPostProcessDelegateEx(CVPPParameter ppParam);

        #endregion

        #region Field

        /// <summary>
        /// An unset handler answers with the shared FalseDefault instance: Result false and a
        /// DummyException as Exception.
        /// </summary>
        public Func<string, ResultObj> addPostProcessDefaultAction = path => ResultObj.FalseDefault;
        public Func<string, string, ResultObj> addPostProcessAction = (dataPath, postProcessPath) => ResultObj.FalseDefault;
        public AddPostProcessDelegateEdit addPostProcessEditFileAction = (path, actions, fileMode, destination, protocolNameList) => ResultObj.FalseDefault;
        public AddPostProcessDelegateEx addPostProcessExAction = ppParam => ResultObj.FalseDefault;

        /// <summary>
        /// The obsolete three-argument validation path, kept beside the CVPPParameter version
        /// below. Each ValidateParameter overload calls only its own delegate.
        /// </summary>
        [Obsolete("validateParameterActionExを使用してください。")]
        public Func<PostProcessAction, string, List<string>, ResultObj> validateParameterAction = (actions, destination, protocolNameList) => ResultObj.FalseDefault;

        public Func<CVPPParameter, ResultObj> validateParameterActionEx = (cvppParam) => ResultObj.FalseDefault;
        public Func<ResultObj> suspendPostProcessAction = () => ResultObj.FalseDefault;
        public Func<ResultObj> resumePostProcessPostProcessAction = () => ResultObj.FalseDefault;
        public Func<string, ResultObj> changeDefaultPostProcessAction = path => ResultObj.FalseDefault;
        public Func<SuspendMode, ResultObj> changeSuspendModeAction = mode => ResultObj.FalseDefault;
        /// <summary>
        /// The default does nothing, so ShowPostProcessorWindow quietly does nothing when no
        /// handler is assigned.
        /// </summary>
        public Action showPostProcessorWindowAction = () => { };

        /// <summary>
        /// Unlike most defaults this one answers plain false, so a missing handler reads as "no
        /// analysis devices".
        /// </summary>
        public Func<bool> checkAnalysisDevicesFunc = () => false;
        public Func<ResultObj> getAnalysisProtocolsFunc = () => ResultObj.FalseDefault;
        public Func<ResultObj> getJobInformationFunc = () => ResultObj.FalseDefault;

        #endregion

        #region Property

        /// <summary>
        /// Plain status values with no logic. CVPPRefObjectAccessor reads them through the proxy
        /// and maps read failures to fallback values.
        /// </summary>
        public bool IsSuspend { get; set; }

        public int SuspendCounter { get; set; }

        public SuspendMode SuspendMode { get; set; }

        public int WorkJobCount { get; set; }

        public decimal WorkingJobProgressValue { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// The AddPostProcess overloads differ only in which delegate they call; the argument list
        /// alone picks the handler.
        /// </summary>
        public ResultObj AddPostProcess(string path)
        {
            return addPostProcessDefaultAction(path);
        }

        public ResultObj AddPostProcess(string dataPath, string postProcessPath)
        {
            return addPostProcessAction(dataPath, postProcessPath);
        }

        /// <summary>
        /// Forwards to the same-shaped delegate field. The host must assign
        /// addPostProcessEditFileAction for this overload to do anything.
        /// </summary>
        [Obsolete("CVPPParameterオブジェクトを引数にとるAddPostProcessメソッドを使用してください。")]
        public ResultObj AddPostProcess(string path, PostProcessAction actions, FileMode fileMode, string destination,
            List<string> protocolNameList)
        {
            return addPostProcessEditFileAction(path, actions, fileMode, destination, protocolNameList);
        }

        public ResultObj AddPostProcess(CVPPParameter ppParam)
        {
            return addPostProcessExAction(ppParam);
        }

        [Obsolete("CVPPParameterオブジェクトを引数にとるValidateParameterメソッドを使用してください。")]
        public ResultObj ValidateParameter(PostProcessAction actions, string destination, List<string> protocolNameList)
        {
            return validateParameterAction(actions, destination, protocolNameList);
        }

        public ResultObj ValidateParameter(CVPPParameter ppParam)
        {
            return validateParameterActionEx(ppParam);
        }

        public ResultObj SuspendPostProcess()
        {
            return suspendPostProcessAction();
        }

        public ResultObj ResumePostProcess()
        {
            return resumePostProcessPostProcessAction();
        }

        public ResultObj ChangeDefaultPostProcess(string path)
        {
            return changeDefaultPostProcessAction(path);
        }

        public ResultObj ChangeSuspendMode(SuspendMode mode)
        {
            return changeSuspendModeAction(mode);
        }

        public void ShowPostProcessorWindow()
        {
            showPostProcessorWindowAction();
        }

        /// <summary>
        /// 解析ソフトが利用可能なデバイスが存在するかどうか
        /// </summary>
        /// <returns>解析ソフトが利用可能なデバイスが存在するかどうか</returns>
        public bool ExistsAnalysisDevices()
        {
            return checkAnalysisDevicesFunc();
        }

        public ResultObj GetAnalysisProtocols()
        {
            return getAnalysisProtocolsFunc();
        }

        public ResultObj GetJobInformation()
        {
            return getJobInformationFunc();
        }

        #endregion

        #region Method

        /// <summary>
        /// Nulls every delegate so whatever the handlers captured can be released. After this every
        /// public method throws NullReferenceException, including for remote callers still holding
        /// a proxy. The status properties keep their last values.
        /// </summary>
        public override void Dispose()
        {
            addPostProcessDefaultAction = null;
            addPostProcessAction = null;
            addPostProcessEditFileAction = null;
            addPostProcessExAction = null;
            suspendPostProcessAction = null;
            resumePostProcessPostProcessAction = null;
            validateParameterAction = null;
            validateParameterActionEx = null;
            changeDefaultPostProcessAction = null;
            changeSuspendModeAction = null;
            showPostProcessorWindowAction = null;

            checkAnalysisDevicesFunc = null;
            getAnalysisProtocolsFunc = null;
            getJobInformationFunc = null;
        }

        #endregion
    }
}
