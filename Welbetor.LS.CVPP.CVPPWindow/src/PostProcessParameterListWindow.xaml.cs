/*
 * Lists the parameter files in one folder, marks the one matching the current default, and opens
 * the editor through WindowController for a new, copied or edited file. Initialize stores the
 * folder and subscribes to ChangeDefaultPostProcessEvent on the shared CommandBase; that event
 * rebuilds the whole list on the UI thread, and Window_Closed unsubscribes again and saves the
 * position. The set-default click handler never refreshes the list itself, so the default mark
 * changes only when the event runs UpdateListItem.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPWindow.Properties;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// パラメータフォルダの *.ppp を一覧し、新規・編集・デフォルト設定を行う
    /// </summary>
    public partial class PostProcessParameterListWindow : Window
    {
        /// <summary>
        /// Null until Initialize; with a null folder Directory.Exists is false and the list stays
        /// empty.
        /// </summary>
        private string parameterFolder;

        public PostProcessParameterListWindow()
        {
            InitializeComponent();
            WindowController.SetWindowLocation(this, Settings.Default.PostProcessParameterListWindowLocation);
        }

        /// <summary>
        /// Must be set before any button is used, since the handlers call it without a null check.
        /// </summary>
        public WindowController WindowController { get; set; }

        private PostProcessParameterViewModel SelectedItem
        {
            get { return this.parameterListView.SelectedItem as PostProcessParameterViewModel; }
        }

        public void Initialize(string parameterFolderPath)
        {
            this.parameterFolder = parameterFolderPath;
            CommandBase.Instance.ChangeDefaultPostProcessEvent += Instance_ChangeDefaultPostProcessEvent;
            this.UpdateListItem();
        }

        /// <summary>
        /// Re-reads the parameter folder and the current default.
        /// </summary>
        public void UpdateListItem()
        {
            // Read on every refresh, so the default mark follows changes made elsewhere.
            string defaultPath = CommandBase.Instance.GetDefaultPostProcess();
            // Only names matching * plus File_Extension are listed; a missing folder gives an
            // empty array.
            string[] files = Directory.Exists(this.parameterFolder)
                ? Directory.GetFiles(this.parameterFolder, "*" + PostProcessParameter.File_Extension)
                : new string[0];
            // Sorted by full path with the default string comparer, and the default match ignores
            // case, so C:\P\A and c:\p\a match; new row objects replace ItemsSource, so the
            // current selection is lost.
            this.parameterListView.ItemsSource = files.OrderBy(x => x).Select(x => new PostProcessParameterViewModel()
            {
                Name = Path.GetFileNameWithoutExtension(x),
                Path = x,
                IsDefault = string.Equals(x, defaultPath, StringComparison.OrdinalIgnoreCase),
            }).ToList();
        }

        private void Instance_ChangeDefaultPostProcessEvent(string path)
        {
            // Raised on a pool thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(this.UpdateListItem));
        }

        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes no source path, unlike CopyButton_Click, which passes the selected file's
            // path.
            this.WindowController.ShowPostProcessParameterEditorNew(this);
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                this.WindowController.ShowPostProcessParameterEditorNew(this, this.SelectedItem.Path);
            }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                this.WindowController.ShowPostProcessParameterEditorEdit(this, this.SelectedItem.Path);
            }
        }

        private void SetDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                // A failure is shown with its message, while success shows nothing here.
                ResultObj result = CommandBase.Instance.SetDefaultPostProcess(this.SelectedItem.Path);
                if (!result.Result)
                {
                    MessageBox.Show(this, result.Message, MessageResource.Failed_Change_Default_Post_Process, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Unsubscribing first stops the shared event from calling into a closed window.
            CommandBase.Instance.ChangeDefaultPostProcessEvent -= Instance_ChangeDefaultPostProcessEvent;
            // Only the position is saved, and only in the Normal state; this window stores no
            // size.
            if (this.WindowState == WindowState.Normal)
            {
                Settings.Default.PostProcessParameterListWindowLocation = new System.Drawing.Point((int)this.Left, (int)this.Top);
                Settings.Default.Save();
            }
        }
    }
}
