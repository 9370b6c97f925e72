/*
 * Lists log files found one folder level below the log folder, highest name first, and keeps the
 * list current by putting paths reported by AddPostProcessLogEvent at the top. Double-clicking a
 * row loads that file with PostProcess.Load and hands the path and result to
 * DoubleClickPostProcess subscribers; a failed load is shown in a message box and written to the
 * log. Initialize subscribes to the shared CommandBase instance, so Dispose must be called to
 * detach the handler.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// ログフォルダ（LogFolderPath\yyyyMMdd\*）の後処理ログファイルの一覧。
    /// ダブルクリックで読み込んだ PostProcess を DoubleClickPostProcess で通知する。
    /// </summary>
    public partial class PostProcessLogListControl : UserControl, IDisposable
    {
        /// <summary>
        /// Bound as DataContext and changed only inside the dispatcher action, so every change
        /// happens on the UI thread.
        /// </summary>
        private ObservableCollection<FileInfo> logFileList;

        public event Action<string, PostProcess> DoubleClickPostProcess;

        public PostProcessLogListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets its own DataContext (newest file first) and follows AddPostProcessLogEvent.
        /// </summary>
        public void Initialize()
        {
            // Files lying directly in the log folder are not included, and the order is by file
            // name descending rather than by timestamp; a missing folder gives an empty list
            // instead of an exception.
            var files = Directory.Exists(EnvironmentModel.LogFolderPath)
                ? new DirectoryInfo(EnvironmentModel.LogFolderPath).GetDirectories().SelectMany(x => x.GetFiles()).OrderByDescending(x => x.Name)
                : Enumerable.Empty<FileInfo>();
            this.logFileList = new ObservableCollection<FileInfo>(files);
            this.DataContext = this.logFileList;

            // Each call adds one more handler, and Dispose removes one.
            CommandBase.Instance.AddPostProcessLogEvent += Instance_AddPostProcessLogEvent;
        }

        private void Instance_AddPostProcessLogEvent(string path)
        {
            // Raised on a pool thread.
            Action action = () => { this.logFileList.Insert(0, new FileInfo(path)); };
            // The bound collection must be changed on the UI thread, so the insert is queued to
            // the dispatcher; index 0 keeps the newest entry at the top.
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        private void LogFileListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FileInfo file = this.logFileListView.SelectedItem as FileInfo;
            // Without a selection or without a subscriber the file is not loaded at all.
            if (file == null || this.DoubleClickPostProcess == null)
            {
                return;
            }
            try
            {
                this.DoubleClickPostProcess(file.FullName, PostProcess.Load(file.FullName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(Window.GetWindow(this), ex.Message, file.Name, MessageBoxButton.OK, MessageBoxImage.Error);
                // MessageBox.Show blocks, so the error is written to the log only after the user
                // closes the box.
                WindowController.Instance.LogAccessWrapper.WriteLogFile("Load Post-Process(Log)", ex);
            }
        }

        public void Dispose()
        {
            CommandBase.Instance.AddPostProcessLogEvent -= Instance_AddPostProcessLogEvent;
        }
    }
}
