/*
 * Connects the delegate slots of the shared CommandBase instance to methods of the MainController
 * held by the StartupModel. After SetCommand, a call through any of these receivers runs the
 * matching controller method directly. Plain assignment is used, not +=, so calling SetCommand
 * again overwrites the same slots instead of adding handlers.
 */
using Welbetor.LS.CVPP.CVPPModel;

namespace Welbetor.LS.CVPP.CVPostProcessor {
    /// <summary>
    /// 画面のコマンド(CommandBase)をコントローラ(MainController)にひも付ける。
    /// </summary>
    public static class CommandBinder {
        public static void SetCommand(StartupModel model) {
            // The controller must already exist; StartupModel creates it in its field
            // initializers.
            var controller = model.MainController;
            var command = CommandBase.Instance;

            //-- 分析デバイスとの通信
            command.StartAnalysisMessageControllerReceiver = controller.StartAnalysisMessageControl;
            command.StopAnalysisMessageControllerReceiver = controller.StopAnalysisMessageControl;
            command.CollectAnalysisProtocolsReceiver = controller.CollectAnalysisProtocols;

            //-- アプリケーション
            command.ExitSoftwareAction = controller.ShutdownApplication;
            command.GetAppStatusReceiver = controller.GetAppStatus;
            command.GetAppSettingReceiver = controller.GetApplicationSetting;
            command.SetAppSettingReceiver = controller.SetApplicationSetting;
            command.SetAnalysisDeviceListReceiver = controller.SetAnalysisDeviceList;
            command.ChangeFileVerificationReceiver = controller.ChangeFileVerification;

            //-- デフォルトの後処理
            command.SetDefaultPostProcessReceiver = controller.ChangeDefaultPostProcess;
            command.GetDefaultPostProcessReceiver = controller.GetDefaultPostProcess;

            //-- サスペンド
            command.SetSuspendModeReceiver = controller.ChangeSuspendMode;
            command.GetSuspendModeReceiver = controller.GetSuspendMode;
            command.ResumePostProcessForciblyReceiver = controller.ResumePostProcessForcibly;

            //-- 作業リスト
            command.GetWorkListReceiver = controller.GetWorkList;
            command.ResetStatusWorkListReceiver = controller.ResetStatusWorkList;
            command.RemoveWorkListReceiver = controller.RemoveWorkList;

            //-- 後処理スレッド
            command.GetWorkingPostProcessInfoReceiver = controller.GetWorkingPostProcessInfo;
            command.StartCheckPostProcessThreadReceiver = controller.StartCheckPostProcess;
            command.ExitCheckPostProcessThreadReceiver = controller.ExitCheckPostProcess;
            command.TerminateInWorkReceiver = controller.TerminateInWork;
            command.TryExitPostProcessReceiver = controller.TryExitPostProcess;
            // The slot name and the method name differ here: AbortWorkingJobReceiver calls
            // AbortWorkItems.
            command.AbortWorkingJobReceiver = controller.AbortWorkItems;
        }
    }
}
