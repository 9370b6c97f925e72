/*
 * Holds the main window's bindable state: suspend mode, application status with its text and
 * brush, the button and menu flags, and the default post-process parameters. Each setter stores
 * its field and raises PropertyChanged for its own name. It also raises it for every read-only
 * property computed from that field, so bindings on derived values such as IsEnableBackgroundMode
 * and ViewEditSettingFileItem refresh too. Every notification goes through OnPropertyChanged. When
 * the caller is a background thread, it queues the notification on the application dispatcher
 * instead of raising it directly.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Threading;

using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        private PostProcessParameterViewModel defaultPostProcess;

        public PostProcessParameterViewModel DefaultPostProcess
        {
            get { return this.defaultPostProcess; }
            set 
            {
                // The setter stores and notifies even when the same instance is assigned again.
                this.defaultPostProcess = value;
                this.OnPropertyChanged("DefaultPostProcess");
            }
        }

        /// <summary>
        /// Read once, when the view model is created: true when the operating system's major
        /// version number is 6 or higher. For example, version 6.1 gives true and version 5.1 gives
        /// false.
        /// </summary>
        private Boolean isUsingBackgroundMode=System.Environment.OSVersion.Version.Major >= 6;
        public Boolean IsUsingBackgroundMode
        {
            get { return this.isUsingBackgroundMode; }
            set
            {
                this.isUsingBackgroundMode = value;
                this.OnPropertyChanged("IsUsingBackgroundMode");
                // IsEnableBackgroundMode reads this field, so its binding must be told to refresh
                // as well.
                this.OnPropertyChanged("IsEnableBackgroundMode");
            }
        }

        private SuspendMode suspendMode;
        public SuspendMode SuspendMode
        {
            get { return this.suspendMode; }
            set
            {
                this.suspendMode = value;
                this.OnPropertyChanged("SuspendMode");
                // Both IsEnableBackgroundMode and IsEnableStopMode are derived from the suspend
                // mode, so each gets its own notification.
                this.OnPropertyChanged("IsEnableBackgroundMode");
                this.OnPropertyChanged("IsEnableStopMode");
            }
        }

        /// <summary>
        /// Captured once when the view model is created; it changes only through the setter.
        /// </summary>
        private DateTime dateTime = DateTime.Now;
        public DateTime DateTime
        {
            get { return this.dateTime; }
            set 
            { 
                this.dateTime = value;
                this.OnPropertyChanged("DateTime");
            }
        }
            
        /// <summary>
        /// Maps each status to the brush of its status text; Processing and Processing_Background
        /// share Goldenrod. The map has six entries, and AppStatusBrush throws KeyNotFoundException
        /// for a status outside it.
        /// </summary>
        private Dictionary<AppStatus, System.Windows.Media.Brush> statusBrush = new Dictionary<AppStatus, System.Windows.Media.Brush>()
        {
            {AppStatus.Stop, Brushes.Black},
            {AppStatus.Waiting, Brushes.Blue},
            {AppStatus.Processing, Brushes.Goldenrod},
            {AppStatus.Pause, Brushes.ForestGreen},
            {AppStatus.Processing_Background, Brushes.Goldenrod},
            {AppStatus.None, Brushes.Gray},
        };
        private AppStatus appStatus;
        public AppStatus AppStatus
        {
            get { return this.appStatus; }
            set { 
                this.appStatus = value;
                this.OnPropertyChanged("AppStatus");
                // The text, the brush and the analysis-device edit flag are all computed from
                // appStatus, so each of them is notified here.
                this.OnPropertyChanged("AppStatusStr");
                this.OnPropertyChanged("AppStatusBrush");
                this.OnPropertyChanged("IsEnableAnalysisDeviceEdit");
            }
        }

        public String AppStatusStr
        {
            get 
            {
                // Looks the current status up in MessageResource's table each time a binding reads
                // it; nothing is cached in this class.
                return MessageResource.APP_Status_Str_Dic[this.appStatus];
            }
        }

        public Brush AppStatusBrush
        {
            get
            {
                return this.statusBrush[this.appStatus];
            }
        }

        /// <summary>
        /// The four button flags start enabled, and their setters notify on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private bool isEnableStartButton = true;
        public bool IsEnableStartButton
        {
            get { return this.isEnableStartButton; }
            set
            {
                this.isEnableStartButton = value;
                this.OnPropertyChanged("IsEnableStartButton");
            }
        }

        private bool isEnableStopButton = true;
        public bool IsEnableStopButton
        {
            get { return this.isEnableStopButton; }
            set 
            { 
                this.isEnableStopButton = value;
                this.OnPropertyChanged("IsEnableStopButton");
            }
        }

        private bool isEnableStopForciblyButton = true;
        public bool IsEnableStopForciblyButton
        {
            get { return this.isEnableStopForciblyButton; }
            set 
            { 
                this.isEnableStopForciblyButton = value;
                this.OnPropertyChanged("IsEnableStopForciblyButton");
            }
        }

        private bool isEnableAbortButton = true;
        public bool IsEnableAbortButton
        {
            get { return this.isEnableAbortButton; }
            set
            {
                this.isEnableAbortButton = value;
                this.OnPropertyChanged("IsEnableAbortButton");
            }
        }

        private bool doCancelSuspendMode = false;
        public bool DoCancelSuspendMode
        {
            get { return this.doCancelSuspendMode; }
            set 
            { 
                this.doCancelSuspendMode = value;
                this.OnPropertyChanged("DoCancelSuspendMode");
            }
        }

        private bool isEnableSelectItemActions = true;
        public bool IsEnableSelectItemActions
        {
            get { return this.isEnableSelectItemActions; }
            set
            {
                this.isEnableSelectItemActions = value;
                this.OnPropertyChanged("IsEnableSelectItemActions");
            }
        }

        /// <summary>
        /// The three menu-item visibility flags start hidden.
        /// </summary>
        private Boolean viewEditTemplateParameterFileItem = false;
        public Boolean ViewEditTemplateParameterFileItem
        {
            get { return this.viewEditTemplateParameterFileItem; }
            set
            {
                this.viewEditTemplateParameterFileItem = value;
                this.OnPropertyChanged("ViewEditTemplateParameterFileItem");
            }
        }

        private Boolean viewManualParameterFileItem = false;
        public Boolean ViewManualParameterFileItem
        {
            get { return this.viewManualParameterFileItem; }
            set
            {
                this.viewManualParameterFileItem = value;
                this.OnPropertyChanged("ViewManualParameterFileItem");
            }
        }

        private Boolean viewReloadSettingFileItem = false;
        public Boolean ViewReloadSettingFileItem
        {
            get { return this.viewReloadSettingFileItem; }
            set
            {
                this.viewReloadSettingFileItem = value;
                this.OnPropertyChanged("ViewReloadSettingFileItem");
                // ViewEditSettingFileItem is the negation of this flag, so the reload item and the
                // edit item are never visible at the same time.
                this.OnPropertyChanged("ViewEditSettingFileItem");
            }
        }

        public Boolean ViewEditSettingFileItem
        {
            get { return !this.viewReloadSettingFileItem; }
        }

        public Boolean IsEnableBackgroundMode
        {
            // True only when the suspend mode is not BackgroundPriority and background mode is in
            // use. For example, Stop with IsUsingBackgroundMode true gives true, while
            // BackgroundPriority gives false either way.
            get { return this.SuspendMode != MeasurementIPCModel.SuspendMode.BackgroundPriority && this.IsUsingBackgroundMode; }
        }

        public Boolean IsEnableStopMode
        {
            // False only for SuspendMode.Stop; every other mode enables it.
            get { return this.SuspendMode != MeasurementIPCModel.SuspendMode.Stop; }
        }

        private bool verifyFiles=true;
        public bool VerifyFiles
        {
            get
            {
                return verifyFiles;
            }
            set
            {
                // Unlike the other setters, assigning the current value returns early and raises
                // no notification.
                if (verifyFiles == value)
                    return;
                verifyFiles = value;
                OnPropertyChanged("VerifyFiles");
            }
        }

        public Boolean IsEnableAnalysisDeviceEdit
        {
            // Editing is allowed only while the status is None; any other status, Stop included,
            // disables it.
            get { return this.AppStatus == CVPPModel.AppStatus.None; }
        }


        #region "プロパティ変更通知処理"

        /// <summary>
        /// プロパティの変更内容を通知する為のイベントハンドラです。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, arg) => { };

        /// <summary>
        /// プロパティの変更内容を通知する為のメソッドです。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        public void OnPropertyChanged(String name)
        {
            // A background thread raises the event asynchronously through Application.Current's
            // dispatcher, so its handlers run there later. Any other thread, including the UI
            // thread, raises it synchronously before the setter returns.
            if (System.Threading.Thread.CurrentThread.IsBackground)
            {
                Action a = () => { this.PropertyChanged(this, new PropertyChangedEventArgs(name)); };
                Application.Current.Dispatcher.BeginInvoke(a, null);
            }
            else
            {
                // PropertyChanged starts with an empty handler, so it is never null and needs no
                // check before it is invoked.
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }
        #endregion

    }
}
