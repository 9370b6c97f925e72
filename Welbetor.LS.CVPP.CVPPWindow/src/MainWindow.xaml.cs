/*
 * Main window of a post-processing controller. It builds a MainWindowViewModel from a snapshot of
 * CommandBase.Instance state and subscribes to the backend's events. Those handlers run under a
 * shared lock and post view-model updates to the UI dispatcher. Buttons and menu items send start,
 * stop, abort, reset, remove and suspend commands back to CommandBase. ViewModel is just
 * DataContext cast, so handlers that touch it rely on Initialize having assigned it.
 * Window_Closing undoes the event subscriptions and disposes the list controls, and Window_Closed
 * saves the window placement.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.CVPPWindow.Properties;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public partial class MainWindow : Window
    {
        #region Fields

        /// <summary>
        /// Created in Initialize to refresh the clock once per second; stopped and set to null when
        /// the window starts closing.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Lock shared by Initialize and every backend event handler. Each handler takes it while
        /// reading CommandBase state and queueing its dispatcher work, so an event raised during
        /// Initialize waits until DataContext is set.
        /// </summary>
        private object syncObject = new object();
        /// <summary>
        /// Number of selected rows from the last SelectedPostProcessItemChanged, kept so a tab
        /// change can recompute item-action availability without asking the list again.
        /// </summary>
        private int selectedPostProcessItemCount;
        /// <summary>
        /// Backing field for WindowController; the double-click handler reads the field and the
        /// menu and button handlers read the property.
        /// </summary>
        private WindowController windowController;

        #endregion

        #region Constructor

        /// <summary>
        /// Placement is restored right after InitializeComponent, so the saved location and size
        /// apply before the window is shown.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            LoadUserSetting();
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Returns null whenever DataContext is not a MainWindowViewModel, so it should not be read
        /// before Initialize runs.
        /// </summary>
        public MainWindowViewModel ViewModel => DataContext as MainWindowViewModel;

        public string ParameterFolder { get; set; }

        public WindowController WindowController { get => windowController; set => windowController = value; }

        #endregion

        #region Public Method

        /// <summary>
        /// Must be called once after construction. Events are subscribed before the state snapshot
        /// is taken, so a change that happens just after the snapshot still arrives later as an
        /// event.
        /// </summary>
        public void Initialize()
        {
            lock (syncObject)
            {
                CommandBase.Instance.ChangeSuspendModeEvent += Instance_ChangeSuspendModeEvent;
                CommandBase.Instance.ChangeAppStatusEvent += Instance_ChangeAppStatusEvent;
                CommandBase.Instance.StartPostProcessEvent += Instance_StartPostProcessEvent;
                CommandBase.Instance.EndPostProcessEvent += Instance_EndPostProcessEvent;
                CommandBase.Instance.EffectiveSuspendModeEvent += Instance_EffectiveSuspendModeEvent;
                CommandBase.Instance.UnEffectiveSuspendModeEvent += Instance_UnEffectiveSuspendModeEvent;
                CommandBase.Instance.ChangeTerminateInWorkEvent += Instance_ChangeTerminateInWorkEvent;

                var applicationInfo = CommandBase.Instance.GetAppStatus();
                var workingPostProcessInfo = CommandBase.Instance.GetWorkingPostProcessInfo();
                var appSetting = CommandBase.Instance.GetAppSetting();

                // Maps the snapshot to button states. IsTerminateInWork true enables Start and
                // disables Stop. Stop Forcibly needs both a running job (DoWork) and
                // IsTerminateInWork. For example, SuspendCounter 2 gives DoCancelSuspendMode true,
                // while 0 gives false. Item actions stay off until rows are selected.
                this.DataContext = new MainWindowViewModel()
                {
                    SuspendMode = CommandBase.Instance.GetSuspendMode(),
                    AppStatus = applicationInfo.Status,
                    DoCancelSuspendMode = (applicationInfo.SuspendCounter > 0),
                    IsEnableStartButton = applicationInfo.IsTerminateInWork,
                    IsEnableStopButton = !applicationInfo.IsTerminateInWork,
                    IsEnableStopForciblyButton = workingPostProcessInfo.DoWork && applicationInfo.IsTerminateInWork,
                    IsEnableAbortButton = workingPostProcessInfo.DoWork,
                    VerifyFiles = appSetting.VerifyFiles,
                    IsEnableSelectItemActions = false
                };

                // A DispatcherTimer ticks on the UI thread, so timer_Tick can write the view model
                // without marshalling.
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += timer_Tick;
                timer.Start();

                // The selection event feeds selectedPostProcessItemCount, which together with the
                // active tab gates the item actions.
                this.postProcessListControl.Initialize();
                this.postProcessListControl.SelectedPostProcessItemChanged += PostProcessListControl_SelectedPostProcessItemChanged;

                this.workLogListControl.Initialize();

                this.postProcessLogListControl.Initialize();
                this.postProcessLogListControl.DoubleClickPostProcess += postProcessLogListControl_DoubleClickPostProcess;
            }
        }

        /// <summary>
        /// Used by both the Remove button and the Remove menu item. With zero selected rows nothing
        /// happens, and with three the prompt reads "Remove Post-Process 3 item."; the work list
        /// changes only after OK.
        /// </summary>
        private void RemoveJob()
        {
            List<TargetFolder> list = GetSelectedItems();
            if (list.Count > 0)
            {
                string mes = "Remove Post-Process " + list.Count.ToString() + " item.";
                if (MessageBox.Show(this, mes, "Remove Post-Process", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    CommandBase.Instance.RemoveWorkList(list);
                }
            }
        }

        #endregion

        #region Private Event Handler

        /// <summary>
        /// Refreshes the clock shown by the view model with the local time.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            ViewModel.DateTime = DateTime.Now;
        }

        /// <summary>
        /// May be raised off the UI thread, so the update is queued with BeginInvoke and returns at
        /// once. The comparison runs later on the UI thread, against whatever value the view model
        /// holds by then.
        /// </summary>
        private void Instance_ChangeSuspendModeEvent(SuspendMode obj)
        {
            lock (syncObject)
            {
                Action action = new Action(() =>
                {
                    if (obj != ViewModel.SuspendMode)
                    {
                        ViewModel.SuspendMode = obj;
                    }
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Only the new status is shown; oldStatus is ignored.
        /// </summary>
        private void Instance_ChangeAppStatusEvent(AppStatus oldStatus, AppStatus newStatus)
        {
            lock (syncObject)
            {
                Action action = new Action(() =>
                {
                    ViewModel.AppStatus = newStatus;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Working info is read under the lock before queueing, so the buttons reflect state at the
        /// time of the event, not when the action runs. Stop Forcibly is enabled only if a
        /// terminate is in work and a job is running.
        /// </summary>
        private void Instance_ChangeTerminateInWorkEvent(bool isTerminateInWork)
        {
            lock (syncObject)
            {
                var workingInfo = CommandBase.Instance.GetWorkingPostProcessInfo();
                Action action = new Action(() =>
                {
                    ViewModel.IsEnableStartButton = isTerminateInWork;
                    ViewModel.IsEnableStopButton = !isTerminateInWork;
                    ViewModel.IsEnableStopForciblyButton = isTerminateInWork && workingInfo.DoWork;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// A job has started, so Abort is enabled. Stop Forcibly follows IsTerminateInWork read at
        /// event time.
        /// </summary>
        private void Instance_StartPostProcessEvent(PostProcess obj)
        {
            lock (syncObject)
            {
                var applicationInfo = CommandBase.Instance.GetAppStatus();
                Action action = new Action(() =>
                {
                    ViewModel.IsEnableAbortButton = true;
                    ViewModel.IsEnableStopForciblyButton = applicationInfo.IsTerminateInWork;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// When a job ends, Abort and Stop Forcibly are both disabled whatever the working info
        /// says.
        /// </summary>
        private void Instance_EndPostProcessEvent(PostProcess obj)
        {
            lock (syncObject)
            {
                var workingInfo = CommandBase.Instance.GetWorkingPostProcessInfo();
                Action action = new Action(() =>
                {
                    ViewModel.IsEnableAbortButton = false;
                    ViewModel.IsEnableStopForciblyButton = false;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Sets the same flag that Initialize derives from SuspendCounter &gt; 0.
        /// </summary>
        private void Instance_EffectiveSuspendModeEvent()
        {
            lock (syncObject)
            {
                Action action = new Action(() =>
                {
                    ViewModel.DoCancelSuspendMode = true;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Clears the flag that Initialize derives from SuspendCounter &gt; 0.
        /// </summary>
        private void Instance_UnEffectiveSuspendModeEvent()
        {
            lock (syncObject)
            {
                Action action = new Action(() =>
                {
                    ViewModel.DoCancelSuspendMode = false;
                });
                System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        #endregion

        #region MainWindow Event Handler

        /// <summary>
        /// Opens the log detail dialog for the double-clicked entry, passing its path and
        /// post-process.
        /// </summary>
        private void postProcessLogListControl_DoubleClickPostProcess(string path, PostProcess obj)
        {
            windowController.ShowLogDetailWindowDialog(path, obj);
        }

        /// <summary>
        /// Item actions also depend on which tab is active, so a tab switch must recompute them.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSelectedItemMenuAvailability();
        }

        /// <summary>
        /// Count() enumerates the keys. The cached count is combined with the current tab right
        /// away.
        /// </summary>
        private void PostProcessListControl_SelectedPostProcessItemChanged(object sender, SelectedPostProcessItemChangedEventArgs e)
        {
            selectedPostProcessItemCount = e.SelectedItemKeys.Count();
            SetSelectedItemMenuAvailability();
        }

        private void SetSelectedItemMenuAvailability()
        {
            // Example: two rows selected while another tab is active gives false; switching back
            // to the work tab gives true.
            ViewModel.IsEnableSelectItemActions = (selectedPostProcessItemCount > 0) && (this.tab_main.SelectedValue == this.tabItemWorkTab);
        }

        /// <summary>
        /// The timer is stopped first so no tick writes to the view model during teardown. Backend
        /// events are then detached so the singleton CommandBase no longer calls into this window,
        /// and the list controls are disposed last.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (timer != null)
            {
                this.timer.Stop();
                this.timer = null;
            }
            this.postProcessLogListControl.DoubleClickPostProcess -= postProcessLogListControl_DoubleClickPostProcess;
            CommandBase.Instance.ChangeSuspendModeEvent -= Instance_ChangeSuspendModeEvent;
            CommandBase.Instance.ChangeAppStatusEvent -= Instance_ChangeAppStatusEvent;
            CommandBase.Instance.StartPostProcessEvent -= Instance_StartPostProcessEvent;
            CommandBase.Instance.EndPostProcessEvent -= Instance_EndPostProcessEvent;
            CommandBase.Instance.EffectiveSuspendModeEvent -= Instance_EffectiveSuspendModeEvent;
            CommandBase.Instance.UnEffectiveSuspendModeEvent -= Instance_UnEffectiveSuspendModeEvent;
            CommandBase.Instance.ChangeTerminateInWorkEvent -= Instance_ChangeTerminateInWorkEvent;
            this.postProcessListControl.Dispose();
            this.workLogListControl.Dispose();
            this.postProcessLogListControl.Dispose();
        }

        /// <summary>
        /// Runs after Closing, so the saved size and location are the final ones.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            SaveUserSetting();
        }

        private void LoadUserSetting()
        {
            WindowController.SetWindowLocation(this, Settings.Default.MainWindowLocatioon);
            WindowController.SetWindowSize(this, Settings.Default.MainWindowSize);
        }

        /// <summary>
        /// Saved only in the Normal state, because when maximized or minimized Left, Top and the
        /// actual size do not describe the restored window. The double values are truncated, for
        /// example a Left of 100.7 becomes 100.
        /// </summary>
        private void SaveUserSetting()
        {
            if (this.WindowState == WindowState.Normal)
            {
                Settings.Default.MainWindowLocatioon = new System.Drawing.Point((int)Left, (int)Top);
                Settings.Default.MainWindowSize = new System.Drawing.Size((int)this.ActualWidth, (int)this.ActualHeight);
                Settings.Default.Save();
            }
        }

        #endregion

        #region WorkTab Event Handler

        /// <summary>
        /// The button disables itself at once to block double clicks. It is enabled again when
        /// ChangeTerminateInWorkEvent reports true.
        /// </summary>
        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.IsEnableStartButton = false;
            CommandBase.Instance.StartCheckPostProcessThread();
        }

        /// <summary>
        /// Disabled at once. ChangeTerminateInWorkEvent with false later sets the Start and Stop
        /// states.
        /// </summary>
        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.IsEnableStopButton = false;
            CommandBase.Instance.TerminateInWork();
        }

        private void AbortButton_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.AbortWorkingJob();
        }

        /// <summary>
        /// Unlike RemoveJob, there is no confirmation or empty check; the selected list is passed
        /// as it is.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            List<TargetFolder> list = GetSelectedItems();
            CommandBase.Instance.ResetStatusWorkList(list);
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            RemoveJob();
        }

        private void NewParameterButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowPostProcessParameterEditorNew(this);
        }

        private void EditTemplateParamButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowPPPEasyEditorEdit(this, EnvironmentModel.TemplatePostProcessParameterPath);
        }

        private void ParameterListButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowParameterListWindow();
        }

        /// <summary>
        /// Builds one TargetFolder per selected row through CreateTargetFolder, in WorkList order.
        /// The list is empty when nothing is selected.
        /// </summary>
        private List<TargetFolder> GetSelectedItems()
        {
            var selectedFolders = new List<TargetFolder>();
            foreach (var item in postProcessListControl.ViewModel.WorkList)
            {
                if(item.IsSelected)
                {
                    selectedFolders.Add(item.PostProcess.CreateTargetFolder());
                }
            }
            return selectedFolders;
        }

        #endregion

        #region Menu Event Handler

        /// <summary>
        /// These three menu items open the same editors and list window as the matching work-tab
        /// buttons.
        /// </summary>
        private void EditTemplatePPPMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowPPPEasyEditorEdit(this, EnvironmentModel.TemplatePostProcessParameterPath);
        }

        private void NewPostProcessParameterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowPostProcessParameterEditorNew(this);
        }

        private void PostProcessParameterListMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowParameterListWindow();
        }

        /// <summary>
        /// Reloading needs the settings file on disk and the analysis message controller stopped
        /// first. Once it stops, the setting is loaded and applied, then the controller is
        /// restarted. Protocols are collected only if the restart succeeds; a failed restart shows
        /// no message.
        /// </summary>
        private void ReloadSettingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (System.IO.File.Exists(EnvironmentModel.ApplicationSettingFilePath))
            {
                if (CommandBase.Instance.StopAnalysisMessageController())
                {
                    var appSetting = ApplicationSetting.Load(EnvironmentModel.ApplicationSettingFilePath);
                    CommandBase.Instance.SetAppSetting(appSetting);
                    if (CommandBase.Instance.StartAnalysisMessageController())
                    {
                        CommandBase.Instance.CollectAnalysisProtocols();
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(MessageResource.Failed_Stop_Analysis_Receiver, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(MessageResource.APP_Reload_Error_Setting_File, VersionInfoCollector.AssemblyTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void EditAnalysisDeviceListMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowAnalysisDeviceListEditor(this);
        }

        /// <summary>
        /// Exit goes through CommandBase rather than closing this window directly.
        /// </summary>
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.ExitSoftware();
        }

        /// <summary>
        /// Opens the log output folder only when a Logger instance exists; the event is marked
        /// handled only in that case.
        /// </summary>
        private void OpenLogFolderMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (Logger.Instance != null)
            {
                WindowController.OpenExplorer(Logger.Instance.OutputFolder);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Both On (Stop) and Off (BackgroundPriority) items share this handler; the item's Tag is
        /// written to the view model, and the backend is called only when it differs, so echoes
        /// from Instance_ChangeSuspendModeEvent do not loop.
        /// </summary>
        private void SuspendModeMenuItem_Checked(object sender, RoutedEventArgs e)
        {
            ViewModel.SuspendMode = (SuspendMode)((MenuItem)sender).Tag;
            if (CommandBase.Instance.GetSuspendMode() != ViewModel.SuspendMode)
            {
                CommandBase.Instance.SetSuspendMode(ViewModel.SuspendMode);
                e.Handled = true;
            }
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.WindowController.ShowAboutDialog();
        }

        /// <summary>
        /// Unlike StartButton_Click, the menu variants here do not change any button state
        /// themselves; they rely on the backend events to do it.
        /// </summary>
        private void StartProcessorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.StartCheckPostProcessThread();
        }

        private void StopProcessorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.TerminateInWork();
        }

        /// <summary>
        /// Unlike the graceful TerminateInWork, this calls ExitCheckPostProcessThread.
        /// </summary>
        private void StopProcessorForciblyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.ExitCheckPostProcessThread();
        }

        private void AbortWorkingItemMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CommandBase.Instance.AbortWorkingJob();
        }

        private void ResetStatusMenuItem_Click(object sender, RoutedEventArgs e)
        {
            List<TargetFolder> list = GetSelectedItems();
            CommandBase.Instance.ResetStatusWorkList(list);
        }

        private void RemoveItemMenuItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveJob();
        }

        /// <summary>
        /// The confirmation defaults to OK, and ResumePostProcessForcibly is called only when OK is
        /// chosen.
        /// </summary>
        private void CancelSuspendModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(this, MessageResource.Cancel_Suspend_Mode_Forcibly, "Cancel Suspend Mode Forcibly", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.OK) == MessageBoxResult.OK)
            {
                CommandBase.Instance.ResumePostProcessForcibly();
            }
        }

        /// <summary>
        /// The view model is flipped first, then its new value is sent to the backend, so both
        /// agree after the click.
        /// </summary>
        private void VerifyFiles_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.VerifyFiles = !ViewModel.VerifyFiles;
            CommandBase.Instance.ChangeFileVerification(ViewModel.VerifyFiles);
        }

        #endregion
    }
}
