/*
 * Runs the WPF application's start and end, with startupModel as the one shared holder of
 * settings, controllers, windows, the IPC server and the mutex. Startup hooks both
 * unhandled-exception handlers and stops if another instance is reported. It then loads settings
 * from the user file, the common file or defaults, and publishes folders and condition parameters
 * to EnvironmentModel. Next it copies a missing template parameter file and opens the log, and
 * only then calls StartupApplication to wire the controller, tray, commands, analysis devices and
 * IPC server. On exit it purges post-process logs, disposes the IPC server, windows and mutex,
 * saves the settings and closes the log last.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Welbetor.LS.BTS.Schema;
using Welbetor.LS.CVPP.CVPPController;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.CVPPWindow;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Path = System.IO.Path;

namespace Welbetor.LS.CVPP.CVPostProcessor {
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application {
        /// <summary>
        /// Created with the instance, so it exists before Application_Startup runs; the startup,
        /// exit and error handlers all read this one object.
        /// </summary>
        private StartupModel startupModel = new StartupModel();

        /// <summary>
        /// Replacing the instance through the setter changes what every later handler, including
        /// Application_Exit, works on.
        /// </summary>
        public StartupModel StartupModel { get => startupModel; set => startupModel = value; }


        /// <summary>
        /// Application_Startup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e) {

            //-- Handling Unhandled Exception     
            // GUI
            DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
            // Domain
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Closing the main window ends the application, which raises Exit and runs
            // Application_Exit for cleanup.
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            Exit += new ExitEventHandler(Application_Exit);

            // Checked before any settings file is read or written. Shutdown(-1) sets the exit code
            // but does not leave this handler, so the return is needed.
            if (startupModel.AlreadyStartingApplication) {
                MessageBox.Show(MessageResource.APP_Already_Running, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                Application.Current.Shutdown(-1);
                return;
            }


            //--- Read Setting..
            try {
                //-- 起動時のモデルを作成する
                var applicationSetting = new ApplicationSetting();

                // Order of sources: the user file first, then the common file, then built-in
                // defaults. A Load that throws lands in the catch below.
                if (File.Exists(EnvironmentModel.ApplicationSettingFilePath)) {
                    applicationSetting = ApplicationSetting.Load(EnvironmentModel.ApplicationSettingFilePath);
                    // BackgroundPriority is downgraded to Stop only for the user settings file. Settings
                    // from the common folder or the defaults keep their mode.
                    if (applicationSetting.JobControllerParameter.SuspendMode == SuspendModeEnum.BackgroundPriority &&
                        !JobControllerParameter.UsingBackgroundPriority()) {
                        //-- バックグラウンド優先度でない場合はアイドルモードで起動しない
                        applicationSetting.JobControllerParameter.SuspendMode = SuspendModeEnum.Stop;
                    }
                    // Published only after the suspend-mode adjustment, so the model never sees
                    // the unadjusted mode.
                    startupModel.ApplicationModel.ApplicationSetting = applicationSetting;

                } else if (File.Exists(EnvironmentModel.CommonApplicationSettingFilePath)) {
                    //-- 共通フォルダからユーザフォルダに設定ファイルをコピ－
                    applicationSetting = ApplicationSetting.Load(EnvironmentModel.CommonApplicationSettingFilePath);
                    // The common settings are adopted, then two user-specific values are
                    // overwritten and the result is saved to the user path, so the next start
                    // takes the first branch.
                    startupModel.ApplicationModel.ApplicationSetting = applicationSetting;

                    //ファイルではなくフォルダパスを書換え
                    startupModel.ApplicationModel.ApplicationSetting.SoftwareLogParameter.LogFolder =
                         Path.Combine(EnvironmentModel.UsersApplicationFolder, "Log");

                    // Only the post-process folder entry is reset to its default value; the other
                    // folder entries keep what the common file had.
                    startupModel.ApplicationModel.ApplicationSetting.FolderInfoList.FolderInfoDic[FolderInfo.PostProcessFolderKey] =
                        FolderInfoList.GetDefaultValue().FolderInfoDic[FolderInfo.PostProcessFolderKey];

                    //ここで一度書き出し
                    startupModel.ApplicationModel.ApplicationSetting.Save(EnvironmentModel.ApplicationSettingFilePath);

                } else {
                    // Defaults are not written here; the file is first created when
                    // Application_Exit saves the setting.
                    applicationSetting = ApplicationSetting.GetDefaultValueApplicationSetting();
                    startupModel.ApplicationModel.ApplicationSetting = applicationSetting;
                }


                // This reads the local applicationSetting. On the catch path the default setting's
                // devices are added there.
                foreach (AnalysisDevice analysisDevice in applicationSetting.ConditionParameter.AnalysisDevices.DeviceList) {
                    // Copies each device of the loaded setting into the analysis control model,
                    // which works from its own list rather than the setting.
                    startupModel.ApplicationModel.AnalysisControlModel.AnalysisDevices.Add(analysisDevice);
                }
            } catch {
                // Reached by any exception in the block, including a failed Save of the copied
                // common settings. OK continues with defaults, and any other answer ends the
                // application.
                var sb = new StringBuilder();
                sb.AppendLine(MessageResource.APP_Read_Error_Setting_File);
                sb.AppendLine(MessageResource.APP_Start_Default_Value);
                if (MessageBox.Show(sb.ToString(), VersionInfoCollector.AssemblyTitle, MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.OK) {
                    // Replaces whatever setting the failed block may already have assigned, so no
                    // partly loaded setting survives.
                    startupModel.ApplicationModel.ApplicationSetting = ApplicationSetting.GetDefaultValueApplicationSetting();

                    //-- 読込エラーの場合はファイルをバックアップして、設定をデフォルトに戻す
                    ErrorApplicationSettingAction(startupModel.ApplicationModel.ApplicationSetting);
                    foreach (AnalysisDevice analysisDevice in startupModel.ApplicationModel.ApplicationSetting.ConditionParameter.AnalysisDevices.DeviceList) {
                        startupModel.ApplicationModel.AnalysisControlModel.AnalysisDevices.Add(analysisDevice);
                    }
                } else {
                    Application.Current.Shutdown(-1);
                    return;
                }
            }

            // BTSフォルダの再設定
            SetBTSSettingFolderToEnvironmentModel(startupModel.ApplicationModel.ApplicationSetting);

            //--EnvironmentModel.ConditionParamper初期化(本体稼働ソフトとの連携で使用される)
            var conditionParam = startupModel.ApplicationModel.ApplicationSetting.ConditionParameter;
            // Passed by ref, so the controller can swap in another object. Whatever comes back is
            // what EnvironmentModel exposes.
            startupModel.MainController.UpdateConditionParameter(ref conditionParam);
            EnvironmentModel.ConditionParameter = conditionParam;

            // Runs after the log folder is known but before the log wrapper is opened, so failures
            // here are reported through Logger.Instance.
            try {
                //--テンプレートパラメータがなければ、ダミーデータをインストールフォルダからコピーする
                if (!File.Exists(EnvironmentModel.TemplatePostProcessParameterPath)) {
                    // The source is the file of the same name in the assembly's own folder.
                    var sourcePath = Path.Combine(VersionInfoCollector.AssemblyFolder, EnvironmentModel.TemplatePostProcessParameterFileName);
                    File.Copy(sourcePath, EnvironmentModel.TemplatePostProcessParameterPath);
                    // File.Copy carries the source attributes over, so a read-only source would
                    // give a read-only copy. Clearing the flag lets the parameter file be written
                    // later.
                    ResetReadOnlyAttributes(EnvironmentModel.TemplatePostProcessParameterPath);

                    // Logger.Instance is used because the LogAccessWrapper is initialised only
                    // further down.
                    Logger.Instance.Write(Logger.Level.Info, "Copy file:" + sourcePath + "," + EnvironmentModel.TemplatePostProcessParameterPath);
                }
            } catch (Exception ex) {
                // ユーザフォルダ等に書込みができない場合テンプレートファイルのコピー処理でエラー発生
                Logger.Instance.Write(Logger.Level.Error, ex.ToString());
                // A template that cannot be copied ends startup with exit code -1.
                MessageBox.Show(MessageResource.Failed_Copy_Template_File, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(-1);
                return;
            }


            //--Log設定
            startupModel.ApplicationModel.LogAccessWrapper.InitializeLogAccessWrapper(startupModel.ApplicationModel.ApplicationSetting.SoftwareLogParameter);
            // The same wrapper instance is shared with the CommandBase and ProcessExecution
            // singletons, so all three write to one log.
            CommandBase.Instance.LogAccessWrapper = startupModel.ApplicationModel.LogAccessWrapper;
            ProcessExecution.Instance.LogAccessWrapper = startupModel.ApplicationModel.LogAccessWrapper;
            // Checked before the window controller is initialised, so startup stops without
            // creating windows when no log file could be opened.
            if (!startupModel.ApplicationModel.LogAccessWrapper.IsOpenLogFile) {
                MessageBox.Show(MessageResource.Create_Log_File_NG, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(-1);
                return;
            }
            // The controller is initialised first and only then given the log wrapper.
            startupModel.WindowController.Initialize();
            startupModel.WindowController.LogAccessWrapper = startupModel.ApplicationModel.LogAccessWrapper;


            // First entry through the wrapper, written only once the log file is known to be open.
            startupModel.ApplicationModel.LogAccessWrapper.WriteLog(Logger.Level.Info, "Start Application", "");

            //--起動処理
            string errorMsg;
            // On failure errorMsg holds the full exception text, which goes to the log file while
            // the user only sees a generic message.
            if (StartupApplication(startupModel, out errorMsg)) {
                startupModel.ApplicationModel.LogAccessWrapper.WriteLog(Logger.Level.Info, "Initialization completed", "");
            } else {
                // Shutdown here is the last statement of the handler, so no return is needed.
                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Error, errorMsg);
                MessageBox.Show(MessageResource.APP_Startup_Error, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(-1);
            }
        }


        /// <summary>
        /// アプリケーション起動：初期化
        /// </summary>
        /// <param name="model"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        bool StartupApplication(StartupModel model, out string errorMsg) {
            // Only the IPC server step can set this to false, and that case is turned into an
            // exception below.
            bool result = true;
            errorMsg = null;

            // The settings are read from the parameter, while the calls go through the
            // startupModel field; Application_Startup passes that same field, so both refer to one
            // model.
            ApplicationModel appModel = model.ApplicationModel;
            ApplicationSetting appSetting = appModel.ApplicationSetting;
            try {
                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Start Controller");
                //--コントローラにモデルをセットする
                startupModel.MainController.SetModel(appModel, model.IPCServer);

                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Read Default Post-Process Paramter");
                // A default post-process file that cannot be read is cleared to an empty path, and
                // the user is warned; startup continues.
                if (!startupModel.MainController.ReadDefaultPostParameter(appSetting.JobControllerParameter.DefaultPostProcessPath)) {
                    startupModel.MainController.ChangeDefaultPostProcess("");
                    MessageBox.Show(MessageResource.Read_Default_Post_Process_File_NG, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }


                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Show Task Tray");
                // The tray is shown before CommandBinder runs, so the controls it binds already
                // exist.
                startupModel.WindowController.ShowTaskTray();

                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Initialize Commands");
                CommandBinder.SetCommand(startupModel);   //-- コントローラと画面中のコントロールをひも付ける。

                //-- 分析デバイスとの通信を開始する。
                if (startupModel.MainController.StartAnalysisMessageControl()) {
                    // Protocols are queried only when analysis message control started; a failed
                    // start is not fatal.
                    startupModel.MainController.GetAnalysisProtocols();
                }


                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Start IPC Server");
                // A false result is turned into an exception, so the catch reports it through
                // errorMsg like other failures.
                result = StartupIPCServer();
                if (!result) {
                    throw new Exception(MessageResource.IPC_Server_Startup_Error);
                }
                // The balloon timeout is 1000 ms. It only notifies; the jobs stay in error or
                // abort state until retried from the main window.
                if (startupModel.MainController.GetErrorOrAbortJob().Count > 0) {
                    // タスクトレイメッセージを表示する
                    startupModel.WindowController.TaskTrayWindow.ShowBalloonTip(1000, "Job is left of error or abort.", "You can retry from main window.", System.Windows.Forms.ToolTipIcon.Info);
                }
                //-- プロセスの存在チェックを開始する。
                startupModel.MainController.StartCheckPostProcess();

            } catch (Exception e) {
                // Any exception in the steps above aborts the remaining steps; e.ToString()
                // includes the type, message and stack trace.
                errorMsg = e.ToString();
                return false;
            }
            // Always true here, since a false result from the IPC step has already thrown.
            return result;
        }


        /// <summary>
        /// 本体稼働ソフトウエアとのIPCを開始する。
        /// </summary>
        /// <returns>true:OK false:NG</returns>
        bool StartupIPCServer() {
            // Each IPC entry point is bound to a controller or window method. The four add actions
            // bind to AddPostProcess and the two validate actions to ValidateParameter, each
            // resolved to the overload matching the field's delegate type.
            ClassRefObject classRefObject = new CVPPRefObject() {
                addPostProcessDefaultAction = startupModel.MainController.AddPostProcess,
                addPostProcessAction = startupModel.MainController.AddPostProcess,
                addPostProcessEditFileAction = startupModel.MainController.AddPostProcess,
                addPostProcessExAction = startupModel.MainController.AddPostProcess,
                suspendPostProcessAction = startupModel.MainController.SuspendPostProcess,
                resumePostProcessPostProcessAction = startupModel.MainController.ResumePostProcess,
                validateParameterAction = startupModel.MainController.ValidateParameter,
                validateParameterActionEx = startupModel.MainController.ValidateParameter,
                changeDefaultPostProcessAction = startupModel.MainController.ChangeDefaultPostProcess,
                changeSuspendModeAction = startupModel.MainController.ChangeSuspendMode,
                showPostProcessorWindowAction = startupModel.WindowController.ShowMainWindow,
                checkAnalysisDevicesFunc = startupModel.MainController.ExistsAnalysisDevices, //-- 分析デバイスが接続されている場合はtureを返却。それ以外はfalse
                getAnalysisProtocolsFunc = startupModel.MainController.GetAnalysisProtocols,
                getJobInformationFunc = startupModel.MainController.GetJobInformation
        };

            // CreateServer takes the object by ref and may replace it. UpdateRefObject is called
            // after it whatever the result, and that result is returned.
            var result = startupModel.IPCServer.CreateServer(ref classRefObject);
            startupModel.MainController.UpdateRefObject();
            return result;
        }


        /// <summary>
        /// EnvironmentModelのBTS設定情報にBTSSetting.xmlの情報を挿げ替え
        ///   1. 本体装置起動後にBTSSetting.xmlが更新された場合に必要
        ///
        /// </summary>
        /// <param name="setting">ApplicationSetting</param>
        private void SetBTSSettingFolderToEnvironmentModel(ApplicationSetting setting) {
            // The data folder comes from the post-process entry's provisional folder, with no BTS
            // lookup.
            EnvironmentModel.DataFolder = setting.FolderInfoList.FolderInfoDic[FolderInfo.PostProcessFolderKey].ProvisionalFolder;

            //初期値をCorrectedFolderにするためApplicationSettingから取得する
            var folderInfo = setting.FolderInfoList.FolderInfoDic[FolderInfo.CorrectedMeasurementDataFolderKey];
            // Set to the provisional folder first, so it keeps that value when BTSSetting cannot
            // be loaded, is null or has no path for the key.
            EnvironmentModel.CorrectedMeasurementDataFolder = folderInfo.ProvisionalFolder;
            try {
                // Any exception from loading or lookup is swallowed, leaving the provisional
                // folder in place.
                var btsSetting = BTSSetting.Load();
                if (btsSetting != null) {
                    var path = btsSetting.GetPath(folderInfo.Key);
                    // The lookup uses the folder entry's own Key, so the BTS path for the same key
                    // replaces the provisional one.
                    EnvironmentModel.CorrectedMeasurementDataFolder = path != null ? path.Value : folderInfo.ProvisionalFolder;
                }
            } catch { }
        }

        /// <summary>
        /// Read Only属性のリセット
        /// </summary>
        /// <param name="path">パス</param>
        private void ResetReadOnlyAttributes(string path) {
            // Clears only the read-only bit and keeps the rest. Example: ReadOnly|Archive
            // (0x01|0x20 = 0x21) becomes 0x21 & ~0x01 = 0x20.
            var attrs = File.GetAttributes(path);
            attrs = attrs & ~FileAttributes.ReadOnly;
            File.SetAttributes(path, attrs);
        }


        #region 終了処理

        /// <summary>
        /// Application_Exit
        /// </summary>
        /// <param name="e"></param>
        private void Application_Exit(object sender, ExitEventArgs e) {
            // Order: purge post-process logs, dispose IPC, windows and mutex, save the setting,
            // then log the end.
            try {
                //-- PostProcessLogのパージ処理を行う。
                //   数が多いので、先にすませておく。
                var setting = startupModel.ApplicationModel.ApplicationSetting;
                // The setting can be null if startup ended early, so both the purge and the save
                // are skipped then.
                if (setting != null) {
                    // Done first, before the controllers are disposed.
                    startupModel.MainController.CheckPostProcessLogFolder(setting.SoftwareLogParameter.MaxPostProcessLogDateCount);
                }

                // Disposal runs before the setting is saved, so a save failure cannot keep the IPC
                // server or mutex alive.
                ExitApplication();


                if (setting != null) {
                    startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Write Application Setting File");
                    // Saved on every normal exit, so changes made while running and defaults
                    // chosen at startup are persisted here.
                    setting.Save(EnvironmentModel.ApplicationSettingFilePath);
                }

                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, MessageResource.APP_END);
            } catch (Exception ex) {
                // Exceptions from purging, disposal or saving are logged here, and the remaining
                // steps after the failing one are skipped.
                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(MessageResource.APP_END, ex);
            }
            // Disposed last and outside the try, because every step above writes through this
            // wrapper.
            startupModel.ApplicationModel.LogAccessWrapper.Dispose();
        }


        /// <summary>
        /// アプリケーション終了
        /// </summary>
        void ExitApplication() {
            startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Exit IPC Server");
            // The IPC server goes first so no IPC call arrives while the windows are being
            // disposed.
            ExitIPCServer();

            startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Info, "Exit Window");
            ExitWindow();

            // The mutex is released last and without a log line.
            ExitMutexManager();
        }


        /// <summary>
        /// 本体稼働ソフトウエアとのIPCを終了する。
        /// </summary>
        void ExitIPCServer() {
            // Each Exit method checks for null, so a part that was never created is skipped.
            if (startupModel.IPCServer != null) {
                startupModel.IPCServer.Dispose();
            }
        }

        /// <summary>
        /// ミューテックス廃棄
        /// </summary>
        void ExitMutexManager() {
            if (startupModel.MutexManager != null) {
                startupModel.MutexManager.Dispose();
            }
        }

        /// <summary>
        /// ウインドウを終了する。
        /// </summary>
        void ExitWindow() {
            if (startupModel.WindowController != null) {
                startupModel.WindowController.Dispose();
            }
        }

        #endregion

        #region エラーハンドリング


        /// <summary>
        /// アプリケーションUIスレッドの問題
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            // Logs the innermost exception; GetInnerException also logs each outer level on its
            // way down.
            startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Fatal, GetInnerException(e.Exception).ToString());

            // The dialog offers continue. Handled = true keeps WPF from ending the process, and
            // AbortQueryToUser shuts down only when the user chooses abort.
            AbortQueryToUser(e.Exception, "Internal error occurred." + Environment.NewLine + "Select continue or abort.", true);
            e.Handled = true;
        }

        /// <summary>
        /// CLRに関する問題
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            string errorText;
            // ExceptionObject is typed object, so a non-Exception value is logged through its own
            // ToString.
            if (e.ExceptionObject is Exception) {
                errorText = GetInnerException(e.ExceptionObject as Exception).ToString();
            } else {
                errorText = e.ExceptionObject.ToString();
            }

            // This handler can run on any thread, but the dialog must be shown on the UI thread.
            Action action = (() => {
                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Fatal, errorText);
                AbortQueryToUser(e.ExceptionObject as Exception,
                    "Internal error occurred." + Environment.NewLine + "Software is forced end.", false);
            });
            // Invoke marshals the logging and dialog to the UI dispatcher and blocks until the
            // dialog is closed. With ViewContinue false, only abort is offered.
            Application.Current.Dispatcher.Invoke(action);
        }


        /// <summary>
        /// 内部エラーの取得を行う。
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>内部の例外</returns>
        private Exception GetInnerException(Exception ex) {
            // Walks the chain recursively. For A wrapping B wrapping C, it logs A and B and
            // returns C.
            if (ex.InnerException == null) {
                return ex;
            } else {
                startupModel.ApplicationModel.LogAccessWrapper.WriteLogFile(Logger.Level.Fatal, ex.ToString());
                return GetInnerException(ex.InnerException);
            }
        }


        /// <summary>
        /// 例外ハンドリングを行う
        /// </summary>
        /// <param name="e">例外</param>
        /// <param name="viewContinue">呼ばれたときに継続か中断か選択可能か</param>
        private static void AbortQueryToUser(Exception e, string message, bool viewContinue) {
            // The continue option is shown only when viewContinue is true; the detail carries the
            // full exception text.
            ErrorMessageDialog errDialog = new ErrorMessageDialog {
                WarningLevel = ErrorMessageDialog.Level.ProcessAbort,
                Title = "Internal Error",
                Message = message,
                Detail = "Unhandled Software Exception:" + Environment.NewLine + e.ToString(),
                ViewContinue = viewContinue ? Visibility.Visible : Visibility.Collapsed
            };

            // ShowDialog returns bool?; only true counts as continue, while false or null ends the
            // application with exit code -1.
            if (errDialog.ShowDialog() == true) {
                Logger.Instance.Write(Logger.Level.Info, MessageResource.DIALOG_RESULT_CONTINUE_SELECTED);
            } else {
                Logger.Instance.Write(Logger.Level.Info, MessageResource.DIALOG_RESULT_ABORT_SELECTED);
                Application.Current.Shutdown(-1);
            }
        }

        /// <summary>
        /// アプリケーションの設定が壊れていた場合はファイルをバックアップして初期化する
        /// </summary>
        /// <param name="newSetting">新しい設定</param>
        private void ErrorApplicationSettingAction(ApplicationSetting newSetting) {
            try {
                // The broken file is renamed in its own folder with a timestamp prefix of the form
                // yyyyMMdd-HHmmss_, and then the new setting is saved under the original name.
                string backupFolder = Path.GetDirectoryName(EnvironmentModel.ApplicationSettingFilePath);
                string backupFileName = DateTime.Now.ToString("yyyyMMdd-HHmmss_") + Path.GetFileName(EnvironmentModel.ApplicationSettingFilePath);
                string backupFilePath = Path.Combine(backupFolder, backupFileName);
                // If the move throws, for example when the file is missing, Save is skipped. The
                // catch swallows the error, and the setting is written at exit instead.
                File.Move(EnvironmentModel.ApplicationSettingFilePath, backupFilePath);
                newSetting.Save(EnvironmentModel.ApplicationSettingFilePath);
            } catch {
            }
        }
        #endregion
    }
}
