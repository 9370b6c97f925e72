/*
 * Acts as a single shared coordinator that creates, shows, reactivates and tears down the
 * application's windows and dialogs. Each Show method builds its window only when the matching
 * field is null, running on the application dispatcher; it hooks Closed so the field is cleared
 * again, and otherwise just activates the window that already exists. While a modal easy editor or
 * about dialog is open, the suspendShowWindow flag makes most Show calls return at once. The
 * parameter editor calls also report the written file path, so the default post-process setting
 * can be refreshed. Initialize subscribes to log events feeding LogListViewModel, and Dispose
 * closes the open windows on the dispatcher and removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

using System.Windows;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;

using Threading = System.Windows.Threading;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// Postprocess Parameter Editorの画面全体の制御
    ///   TaskTrayWindow
    ///   MainWindow
    ///   ListWindow
    ///   Editor
    /// のShowDialog()などを行う
    /// </summary>
    public class WindowController : IDisposable
    {
        /// <summary>
        /// Sentinel that marks an unset window position or size; it matches the "-10000, -10000"
        /// defaults in Settings.
        /// </summary>
        public static readonly int Non_Setting_User_Property_Value = -10000;

        /// <summary>
        /// Created eagerly in the static initializer; together with the private constructor, this
        /// makes Instance the only object of this class.
        /// </summary>
        private static WindowController controller = new WindowController();
        /// <summary>
        /// When true, every Show method except ShowLogDetailWindowDialog returns without opening
        /// anything.
        /// </summary>
        private bool suspendShowWindow = false;
        private LogAccessWrapper logAccessWrapper = null;

        // Entire sub-function view model
        private LogListViewModel logListViewModel = new LogListViewModel();

        // sub-function windows
        private TaskTrayWindow taskTrayWindow = null;
        private MainWindow mainWindow = null;
        private PostProcessParameterListWindow parameterListWindow = null;
        private PostProcessParameterEditor postProcessParameterEditor = null;
        private AnalysisDeviceListEditor analysisDeviceListEditor = null;
        private PPPEasyEditor pppEasyEditor = null;
        private PostProcessLogDetailWindow logDetailWindow = null;
        private AboutDialog aboutDialog = null;

        /// <summary>
        /// Private so that outside code must go through Instance.
        /// </summary>
        WindowController()
        {
        }

        /// <summary>
        /// Makes sure windows are closed if Dispose was never called; Dispose then suppresses
        /// finalization, so this path does not run a second time.
        /// </summary>
        ~WindowController()
        {
            this.Dispose();
        }

        public static WindowController Instance
        {
            get { return WindowController.controller; }
        }

        public bool SuspendShowWindow
        {
            get { return this.suspendShowWindow; }
            set { this.suspendShowWindow = value; }
        }

        public LogAccessWrapper LogAccessWrapper
        {
            get { return this.logAccessWrapper; }
            set { this.logAccessWrapper = value; }
        }

        public LogListViewModel LogListViewModel
        {
            get { return this.logListViewModel; }
            set { this.logListViewModel = value; }
        }

        public TaskTrayWindow TaskTrayWindow
        {
            get { return this.taskTrayWindow; }
            set { this.taskTrayWindow = value; }
        }

        public MainWindow MainWindow
        {
            get { return this.mainWindow; }
            set { this.mainWindow = value; }
        }

        // parameter list
        public PostProcessParameterListWindow ParameterListWindow
        {
            get { return this.parameterListWindow; }
            set { this.parameterListWindow = value; }
        }

        // parameter editor
        public PostProcessParameterEditor PostProcessParameterEditor
        {
            get { return this.postProcessParameterEditor; }
            set { this.postProcessParameterEditor = value; }
        }

        // analysis device editor
        public AnalysisDeviceListEditor AnalysisDeviceListEditor
        {
            get { return this.analysisDeviceListEditor; }
            set { this.analysisDeviceListEditor = value; }
        }

        // easy editor
        public PPPEasyEditor PPPEasyEditor
        {
            get { return this.pppEasyEditor; }
            set { this.pppEasyEditor = value; }

        }

        // log detail
        public PostProcessLogDetailWindow LogDetailWindow
        {
            get { return this.logDetailWindow; }
            set { this.logDetailWindow = value; }
        }

        //about
        public AboutDialog AboutDialog
        {
            get { return this.aboutDialog; }
            set { this.aboutDialog = value; }
        }

        //-----------
        // functions
        //-----------

        public void Initialize()
        {
            // add event
            CommandBase.Instance.AddLogToViewEvent += Instance_AddLogToViewEvent;
        }

        /// <summary>
        /// If the tray window already exists it is only activated; a second tray window is never
        /// created while the field is set.
        /// </summary>
        public void ShowTaskTray()
        {
            if( this.suspendShowWindow ) return;
            if (this.taskTrayWindow == null)
            {
                // Handing over this controller lets the window call back into it; the Closed
                // handler undoes both the handler and the reference.
                Action act = () =>
                {
                    this.taskTrayWindow = new TaskTrayWindow() { WindowController = this };
                    this.taskTrayWindow.Closed += new EventHandler(taskTrayWindow_Closed);
                    this.taskTrayWindow.Show();
                };
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() => { this.taskTrayWindow.Activate(); });
            }
        }

        /// <summary>
        /// Initialize must run before Show so the window has its contents ready when it first
        /// appears.
        /// </summary>
        public void ShowMainWindow()
        {
            if( this.suspendShowWindow ) return;

            if (this.mainWindow == null)
            {
                Action act = () =>
                {
                    this.mainWindow = new MainWindow() { WindowController = this };
                    this.mainWindow.Closed += new EventHandler(mainWindow_Closed);
                    this.mainWindow.Initialize();
                    this.mainWindow.Show();
                };
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() =>
                    {
                        this.mainWindow.Activate();
                    });
            }
        }

        public void ShowParameterListWindow()
        {
            if( this.suspendShowWindow ) return;

            if (this.parameterListWindow == null)
            {
                Action act = () =>
                {
                    this.parameterListWindow = new PostProcessParameterListWindow() { WindowController = this };
                    this.parameterListWindow.Closed += new EventHandler(parameterListWindow_Closed);
                    // The list window is filled from the configured parameter folder before it is
                    // shown.
                    this.parameterListWindow.Initialize(EnvironmentModel.ParameterFolderPath);
                    this.parameterListWindow.Show();
                };
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() =>
                {
                    this.parameterListWindow.Activate();
                });
            }
        }

        /// <summary>
        /// Opens the easy editor modally for the given file, or brings the existing one forward
        /// when it is already open.
        /// </summary>
        public void ShowPPPEasyEditorEdit(Window owner, string path)
        {
            if( this.suspendShowWindow ) return;
            if (this.pppEasyEditor == null)
            {
                var act = new Action(() =>
                {
                    // The flag is raised for the whole time ShowDialog blocks, so other Show calls
                    // made meanwhile return instead of opening windows over the modal dialog; the
                    // earlier value is restored once it closes.
                    bool oldSuspend = this.suspendShowWindow;
                    this.SuspendShowWindow = true;

                    this.pppEasyEditor = new PPPEasyEditor() { Owner = owner };
                    this.pppEasyEditor.Initialize(path);

                    this.pppEasyEditor.Closed += new EventHandler(pppEasyEditor_Closed);
                    this.pppEasyEditor.ShowDialog();

                    this.SuspendShowWindow = oldSuspend;
                });
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() =>
                {
                    this.pppEasyEditor.Activate();
                });
            }
        }

        /// <summary>
        /// A null path makes the editor start from InitializeNew() with no source file.
        /// </summary>
        public bool ShowPostProcessParameterEditorNew(Window owner)
        {
            return this.ShowPostProcessParameterEditorNew(owner, null);
        }

        /// <summary>
        /// Opens the editor for a new parameter file. When the dialog reports success and the
        /// written path equals the current default post process, that path is passed back to
        /// SetDefaultPostProcess so the default is updated.
        /// </summary>
        public bool ShowPostProcessParameterEditorNew(Window owner, string path)
        {
            string writePath = null;
            bool isSaveAs = false;
            // writePath and isSaveAs are filled in from the editor after the dialog closes;
            // writePath stays null if nothing was saved.
            bool ret = this.ShowPostProcessParameterEditor(owner, false, path, ref writePath, ref isSaveAs);
            
            if ( ret )
            {
                // DefaultPostProcessに保存されている場合、Updateする
                if ( CommandBase.Instance.GetDefaultPostProcess() == writePath ) 
                    CommandBase.Instance.SetDefaultPostProcess( writePath );
            }

            return ret;
        }

        /// <summary>
        /// Opens an existing file in the editor. Because &amp;&amp; binds tighter than ||, the
        /// default is re-set when it was the original file and was overwritten in place (default
        /// "A", edit "A", plain save gives writePath "A"), or when it equals the path just written.
        /// With default "A" and "A" saved as "B", neither test holds and the default stays "A".
        /// </summary>
        public bool ShowPostProcessParameterEditorEdit(Window owner, string path)
        {
            string oldPath = path;
            string writePath = null;
            bool isSaveAs = false;
            bool ret = this.ShowPostProcessParameterEditor(owner, true, path, ref writePath, ref isSaveAs);

            if (ret)
            {
                // DefaultPostProcessに保存されている場合、Updateする
                string defaultPostProcess = CommandBase.Instance.GetDefaultPostProcess();

                // 上書きで元のパスが保存されている場合か、別名で保存されていて、元のファイルがデフォルトだった場合
                if (defaultPostProcess == oldPath && !isSaveAs ||
                    defaultPostProcess == writePath )
                    CommandBase.Instance.SetDefaultPostProcess(writePath);
            }

            return ret;
        }

        /// <summary>
        /// Shared core of the new and edit entry points. It returns false when showing is suspended
        /// or an editor is already open (which is then only activated), and otherwise returns the
        /// dialog result.
        /// </summary>
        private bool ShowPostProcessParameterEditor(Window owner, bool isEdit, string path, ref string writePath, ref bool isSaveAs)
        {
            if( this.suspendShowWindow ) return false;
            if (this.postProcessParameterEditor == null)
            {
                Func<bool> act = () =>
                {
                    this.postProcessParameterEditor = new PostProcessParameterEditor()
                    {
                        Owner = owner,
                        ParameterFolder = EnvironmentModel.ParameterFolderPath
                    };
                    this.postProcessParameterEditor.Closed += new EventHandler(postProcessParameterEditor_Closed);
                    if (!isEdit)
                    {
                        if (path == null)
                            this.postProcessParameterEditor.InitializeNew();
                        else
                            this.postProcessParameterEditor.InitializeNew(path);
                    }
                    else
                        this.postProcessParameterEditor.InitializeEdit(path);

                    
                    // A null dialog result, for example when the window closes without
                    // DialogResult being set, is treated as false.
                    bool? res = this.postProcessParameterEditor.ShowDialog();
                    return res != null ? res.Value : false;
                };
                // This overload checks whether the thread is a background thread, not whether it
                // has dispatcher access.
                bool ret = this.RunCurrentDispatcher(act);

                // エディタで保存された場合、書き込み先ファイルパスを取得する(保存されていないと値は返ってこない)
                writePath = this.postProcessParameterEditor.WriteFilePath;
                isSaveAs = this.postProcessParameterEditor.IsSaveAs;

                // Cleared here rather than in postProcessParameterEditor_Closed, so the next call
                // creates a fresh editor.
                this.postProcessParameterEditor = null;

                // 保存が完了した場合
                if (ret && this.parameterListWindow != null)
                    this.parameterListWindow.UpdateListItem();

                return ret;
            }
            else
            {
                // An editor that is already open is only brought forward; returning false makes
                // both callers skip the default post-process update.
                this.RunCurrentDispatcher(() =>
                    {
                        this.postProcessParameterEditor.Activate();
                    });
                return false;
            }
        }

        /// <summary>
        /// Opens the analysis device list modally. After a confirmed edit, the analysis message
        /// controller is restarted and protocols are collected again.
        /// </summary>
        public void ShowAnalysisDeviceListEditor(Window owner)
        {
            if( this.suspendShowWindow ) return;
            if (this.analysisDeviceListEditor == null)
            {
                var act = new Action(() =>
                {
                    this.analysisDeviceListEditor = new AnalysisDeviceListEditor() { Owner = owner };
                    this.analysisDeviceListEditor.Initialize();
                    this.analysisDeviceListEditor.Closed += new EventHandler(analysisDeviceListEditor_Closed);

                    // A null dialog result becomes false, so nothing is restarted.
                    var retEditor = this.analysisDeviceListEditor.ShowDialog().GetValueOrDefault();

                    // Short-circuit order matters: Start runs only if Stop succeeded, and
                    // CollectAnalysisProtocols runs only if both return true.
                    if ( retEditor && CommandBase.Instance.StopAnalysisMessageController() &&
                                        CommandBase.Instance.StartAnalysisMessageController())
                    {
                        CommandBase.Instance.CollectAnalysisProtocols();
                    }
                });
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() =>
                {
                    this.analysisDeviceListEditor.Activate();
                });
            }
         }

        /// <summary>
        /// Unlike the other Show methods, this one ignores suspendShowWindow and shows a modeless
        /// window. When the window is already open, it is re-initialized with the new file and post
        /// process rather than activated.
        /// </summary>
        public void ShowLogDetailWindowDialog(string fileName, PostProcess postProcess)
        {
            if (this.logDetailWindow == null)
            {
                Action act = () =>
                    {
                        this.logDetailWindow = new PostProcessLogDetailWindow();
                        this.logDetailWindow.Initialize(fileName, postProcess);
                        this.logDetailWindow.Closed += new EventHandler(logDetailWindow_Closed);
                        this.logDetailWindow.Show();
                    };
                this.RunCurrentDispatcher(act);
            }
            else
            {
                Action act = () =>
                    {
                        this.logDetailWindow.Initialize(fileName, postProcess);
                    };
                this.RunCurrentDispatcher(act);
            }
        }

        /// <summary>
        /// Modal about dialog owned by the main window; suspending is raised around ShowDialog in
        /// the same way as in ShowPPPEasyEditorEdit.
        /// </summary>
        public void ShowAboutDialog()
        {
            if( this.suspendShowWindow ) return;
            if (this.aboutDialog == null)
            {
                var act = new Action(() =>
                {
                    bool oldSuspend = this.suspendShowWindow;
                    this.SuspendShowWindow = true;

                    this.aboutDialog = new AboutDialog();
                    this.aboutDialog.Owner = this.mainWindow;
                    this.aboutDialog.Closed += new EventHandler(aboutDialog_Closed);
                    this.aboutDialog.ShowDialog();

                    this.SuspendShowWindow = oldSuspend;
                });
                this.RunCurrentDispatcher(act);
            }
            else
            {
                this.RunCurrentDispatcher(() =>
                {
                    this.aboutDialog.Activate();
                });
            }
         }

        /// <summary>
        /// Processes pending dispatcher work on the calling thread's dispatcher. It pushes a nested
        /// frame and queues ExitFrames at Background priority, so the frame ends only after the
        /// queued work of higher priority has run.
        /// </summary>
        public static void DoEvents()
        {
            var f = new Threading.DispatcherFrame();

            Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                Threading.DispatcherPriority.Background, new Threading.DispatcherOperationCallback(ExitFrames), f);

            Threading.Dispatcher.PushFrame(f);
        }

        /// <summary>
        /// Setting Continue to false makes PushFrame return to DoEvents.
        /// </summary>
        private static object ExitFrames(object f)
        {
            ((Threading.DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// Starts Explorer on a thread-pool thread so the caller does not wait. Any failure,
        /// including a missing folder, ends in a message box shown on the UI dispatcher.
        /// </summary>
        public static void OpenExplorer(string path)
        {
            System.Threading.ThreadPool.QueueUserWorkItem((obj) =>
            {
                try
                {
                    // The folder arrives as the work item's state object, which is the same string
                    // as path.
                    string folderPath = (string)obj;
                    if (Directory.Exists(folderPath))
                        Process.Start("Explorer.exe", folderPath);
                    else
                        throw new DirectoryNotFoundException(folderPath);
                }
                catch
                {
                    Action act = () => { MessageBox.Show(path, MessageResource.FailedToOpenDirectory, MessageBoxButton.OK, MessageBoxImage.Hand); };
                    Application.Current.Dispatcher.BeginInvoke(act, null);  // not needs activate main window
                }
            },
            path);
        }

        /// <summary>
        /// Moves a window to a saved top-left point unless either coordinate is the sentinel, in
        /// which case the window keeps its own placement. A point outside every screen's working
        /// area falls back to (0, 100). Otherwise negative parts are clamped to 0; for example,
        /// (-8, 200) lying on some screen gives Left 0 and Top 200.
        /// </summary>
        public static void SetWindowLocation(Window window, System.Drawing.Point point)
        {
            // デフォルト値を使用するか判定する
            if (point.X != WindowController.Non_Setting_User_Property_Value && point.Y != WindowController.Non_Setting_User_Property_Value)
            {
                // ウィンドウが表示できる座標であるか判定する
                int onAnyCount = System.Windows.Forms.Screen.AllScreens.Where(scr => scr.WorkingArea.Contains(new System.Drawing.Point(point.X, point.Y))).Count();
                // Zero means the point lies on no screen's working area, for example after a
                // monitor has been removed.
                if (onAnyCount < 1)
                {
                    window.Left = 0;
                    window.Top = 100;
                }
                else
                {
                    //Moved, but there's a possibility to be rejected by window frame.
                    window.Left = point.X < 0 ? 0 : point.X;
                    window.Top = point.Y < 0 ? 0 : point.Y;
                }
            }
        }

        /// <summary>
        /// Applies each saved dimension only when it is strictly larger than the window's minimum.
        /// For example, 300 by 500 with MinWidth 400 and MinHeight 300 changes only Height, to 500;
        /// the sentinel in either part skips both.
        /// </summary>
        public static void SetWindowSize(Window window, System.Drawing.Size size)
        {
            // Use defalt size?
            if ( size.Width != WindowController.Non_Setting_User_Property_Value && size.Height != WindowController.Non_Setting_User_Property_Value)
            {
                if (size.Width > window.MinWidth)
                {
                    window.Width = size.Width;
                }
                if (size.Height > window.MinHeight)
                {
                    window.Height = size.Height;
                }
            }
        }

        // main window以外からは呼ばれない前提
        private void RunCurrentDispatcher(Action act)
        {
            // From a thread without dispatcher access, the action runs synchronously on the UI
            // thread through Invoke; otherwise it runs directly.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(act);
            }
            else
                act.Invoke();
        }

        /// <summary>
        /// Result-returning variant used by the parameter editor. A background thread marshals
        /// through Invoke, while any foreground thread runs the function directly, so it is meant
        /// to be called from the UI thread or from background threads.
        /// </summary>
        private bool RunCurrentDispatcher(Func<bool> act)
        {
            if (System.Threading.Thread.CurrentThread.IsBackground)
            {
                return Application.Current.Dispatcher.Invoke(act);
            }
            else
                return act.Invoke();
        }

        //------------
        // event
        //------------   

        private void taskTrayWindow_Closed(object sender, EventArgs e)
        {
            // Unhooking the handler and clearing the field lets the next ShowTaskTray build a
            // fresh window instead of activating a closed one.
            this.taskTrayWindow.Closed -= new EventHandler(taskTrayWindow_Closed);
            this.taskTrayWindow.WindowController = null;
            this.taskTrayWindow = null;
        }

        private void mainWindow_Closed(object sender, EventArgs e)
        {
            // Dropping the reference makes ShowMainWindow create a new window next time, and makes
            // ShowAboutDialog pass a null owner while no main window exists.
            this.mainWindow.Closed -= new EventHandler(mainWindow_Closed);
            this.mainWindow.WindowController = null;
            this.mainWindow = null;
        }

        private void parameterListWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field also stops ShowPostProcessParameterEditor from asking a closed
            // list to refresh.
            this.parameterListWindow.Closed -= new EventHandler(parameterListWindow_Closed);
            this.parameterListWindow.WindowController = null;
            this.parameterListWindow = null;
        }

        private void pppEasyEditor_Closed(object sender, EventArgs e)
        {
            // Resetting the field lets the next ShowPPPEasyEditorEdit open a new editor.
            this.pppEasyEditor.Closed -= new EventHandler(pppEasyEditor_Closed);
            this.pppEasyEditor = null;
        }

        /// <summary>
        /// Only unhooks here; the field is cleared in ShowPostProcessParameterEditor after
        /// ShowDialog returns, so WriteFilePath and IsSaveAs can still be read from the closed
        /// editor.
        /// </summary>
        private void postProcessParameterEditor_Closed(object sender, EventArgs e)
        {
            this.postProcessParameterEditor.Closed -= new EventHandler(postProcessParameterEditor_Closed);
        }

        private void analysisDeviceListEditor_Closed(object sender, EventArgs e)
        {
            // Resetting the field lets ShowAnalysisDeviceListEditor create a new editor next time.
            this.analysisDeviceListEditor.Closed -= new EventHandler(analysisDeviceListEditor_Closed);
            this.analysisDeviceListEditor = null;
        }

        private void logDetailWindow_Closed(object sender, EventArgs e)
        {
            // Once cleared, the next ShowLogDetailWindowDialog creates a new window instead of
            // re-initializing this one.
            this.logDetailWindow.Closed -= new EventHandler(logDetailWindow_Closed);
            this.logDetailWindow = null;
        }

        private void aboutDialog_Closed(object sender, EventArgs e)
        {
            this.aboutDialog.Closed -= new EventHandler(aboutDialog_Closed);
            // Resetting the field lets the next ShowAboutDialog build a new dialog.
            this.aboutDialog = null;
        }

        /// <summary>
        /// Receives each log entry raised through CommandBase after Initialize has subscribed, and
        /// appends it to the shared list view model.
        /// </summary>
        private void Instance_AddLogToViewEvent(LogDataModel obj)
        {
            this.LogListViewModel.AddLogData(obj);
        }

        //--------------
        // Dispose
        //--------------
        #region Dispose

        public void Dispose()
        {
            // Window teardown has to run on the UI thread, so DisposeMain goes through the
            // dispatcher helper before finalization is suppressed.
            Action act = new Action(DisposeMain);
            this.RunCurrentDispatcher(act);
            
            // remove event
            // no events

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes each window that is still open. Each Close raises the matching Closed handler,
        /// which unhooks it and clears its field; the log event subscription is removed last.
        /// </summary>
        private void DisposeMain()
        {
            // task tray view
            if (this.taskTrayWindow != null)
            {
                // The tray window is disposed before it is closed.
                this.taskTrayWindow.Dispose();
                this.taskTrayWindow.Close();
            }

            if (this.mainWindow != null)
            {
                this.mainWindow.Close();
            }

            if( this.parameterListWindow != null )
            {
                this.parameterListWindow.Close();
            }

            if (this.postProcessParameterEditor != null)
            {
                this.postProcessParameterEditor.Close();
            }

            if (this.logDetailWindow != null)
            {
                this.logDetailWindow.Close();
            }

            if (this.aboutDialog != null)
            {
                this.aboutDialog.Close();
            }

            // remove event
            CommandBase.Instance.AddLogToViewEvent -= Instance_AddLogToViewEvent;
        }
        #endregion
    }
}
