/*
 * Dialog that edits the move or copy settings and destination folder of a post-process parameter
 * file. Initialize must run before the window is used: it loads the file into a view model that
 * becomes the DataContext, and ViewModel is null until then. The folder button writes the chosen
 * folder into the move model. Save validates, copies the view model back into its target parameter
 * and overwrites the file. The window position is restored from settings when the window is
 * created and stored on close.
 */
using System;
using System.Windows;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPWindow.Properties;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// テンプレートのパラメータファイル（移動・コピーと保存先）を編集する簡易エディタ
    /// </summary>
    public partial class PPPEasyEditor : Window
    {
        public PPPEasyEditor()
        {
            InitializeComponent();
            WindowController.SetWindowLocation(this, Settings.Default.PPPEasyEditorLocation);
        }

        public PostProcessParameterEditorViewModel ViewModel
        {
            get { return this.DataContext as PostProcessParameterEditorViewModel; }
        }

        public void Initialize(string path)
        {
            // The path is kept on the view model so that Save writes back to the same file.
            this.DataContext = new PostProcessParameterEditorViewModel(PostProcessParameter.Load(path)) { Path = path };
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            string destFolder = ControlUtil.OpenFolderDialog(
                "Select destination folder. This is folder hierarchy same as \"MeasurementData\".",
                this.ViewModel.MoveModel.DestFolder,
                true);
            // A cancelled dialog returns null and leaves the destination unchanged.
            if (destFolder != null)
            {
                this.ViewModel.MoveModel.DestFolder = destFolder;
            }
        }

        /// <summary>
        /// Overwrites the file given to Initialize. On an error the window stays open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Validation runs first so invalid input never reaches the file. ToTargetParameter
                // must run before Save, because Save writes Target.
                this.ViewModel.Validate();
                this.ViewModel.ToTargetParameter();
                this.ViewModel.Target.Save(this.ViewModel.Path);
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
                WindowController.Instance.LogAccessWrapper.WriteLogFile("Save Error", ex);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Positions are saved only in the normal state, so a maximized or minimized window
            // keeps the previous saved position.
            if (this.WindowState == WindowState.Normal)
            {
                Settings.Default.PPPEasyEditorLocation = new System.Drawing.Point((int)this.Left, (int)this.Top);
                Settings.Default.Save();
            }
        }
    }
}
