/*
 * Hosts the dialog that edits one post-process parameter set and writes it as a file in
 * ParameterFolder. One of the public Initialize methods must run before the window is used. Each
 * builds a view model from a default or loaded parameter, fills the correction mode lists and sets
 * it as DataContext, which every handler then reads through ViewModel. Every save first runs the
 * view model's validation. New items and Save As go through a name-check dialog, while edit-mode
 * Save writes to a path built from the current name and removes the old file when the name
 * changed. After a successful write, WriteFilePath and IsSaveAs tell the caller where and how the
 * file was written, and DialogResult becomes true.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DW = System.Windows;
using System.Windows.Media;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using Welbetor.LS.CVPP.CVPPWindow.Properties;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// PostProcessParameterEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class PostProcessParameterEditor : Window
    {
        public PostProcessParameterEditor()
        {
            InitializeComponent();
            // Places the window at the position stored in user settings; Window_Closed stores it
            // again through SaveUserSetting.
            LoadUserSetting();
        }

        /// <summary>
        /// ViewModel取得
        /// </summary>
        public PostProcessParameterEditorViewModel ViewModel
        {
            // Null until InitializeNew or InitializeEdit has set DataContext, so every handler
            // that dereferences it relies on one of them having run first.
            get { return this.DataContext as PostProcessParameterEditorViewModel; }
        }

        /// <summary>
        /// Parameter フォルダパス
        /// </summary>
        public string ParameterFolder { get; set; }

        /// <summary>
        /// 新規時のデフォルト設定
        /// </summary>
        public void InitializeNew()
        {
            // Starts from built-in default values and hides the name block, since no source file
            // exists to show.
            this.InitializeNew(PostProcessParameter.GetDefaultValue(), Visibility.Collapsed);
        }

        /// <summary>
        /// 新規時のデフォルト設定
        /// </summary>
        public void InitializeNew(string path)
        {
            // The loaded file serves only as a template: the window still opens in new mode, so
            // saving goes through the name-check dialog rather than overwriting this path.
            var param = PostProcessParameter.Load(path);
            this.InitializeNew(param, Visibility.Visible);
            // Set after the private overload because that overload replaces DataContext; with
            // IsEditMode false, SaveButton_Click still calls Save, not SaveOverwrite.
            ViewModel.Path = path;

        }

        private void InitializeNew(PostProcessParameter param, Visibility nameBlockVisibility)
        {
            // Shared by both public InitializeNew overloads, which differ only in the parameter
            // source and in the name block visibility.
            PostProcessParameterEditorViewModel model = new PostProcessParameterEditorViewModel(param)
            {
                IsEditMode = false,
                NameBlockVisibility = nameBlockVisibility,
            };
            SetViewModelDefaultValue(model);

            // A parameter without protocols gets one blank protocol row so the list is never shown
            // empty; InitializeEdit does the same.
            if (model.ToAnalysisSoftViewModel.ProtocolList.Count == 0)
            {
                model.ToAnalysisSoftViewModel.AddProtocolViewModelNew();
            }

            this.DataContext = model;
        }

        /// <summary>
        /// Editモードの設定
        /// </summary>
        /// <param name="path">The path.</param>
        public void InitializeEdit(string path)
        {
            var param = PostProcessParameter.Load(path);
            // Edit mode keeps the source path so that SaveOverwrite can replace that file or
            // remove it after a rename.
            PostProcessParameterEditorViewModel model = new PostProcessParameterEditorViewModel(param)
            {
                IsEditMode = true,
                Path = path,
            };
            SetViewModelDefaultValue(model);

            if (model.ToAnalysisSoftViewModel.ProtocolList.Count == 0)
            {
                model.ToAnalysisSoftViewModel.AddProtocolViewModelNew();
            }

            this.DataContext = model;
        }

        /// <summary>
        /// Offers every enum value except None in both mode lists, so None can never be picked.
        /// Each Initialize method builds a fresh model, so the lists are filled once per model.
        /// </summary>
        private void SetViewModelDefaultValue(PostProcessParameterEditorViewModel model)
        {
            // Correct Image
            foreach (GeometricCorrectionModeEnum value in Enum.GetValues(typeof(GeometricCorrectionModeEnum)).Cast<GeometricCorrectionModeEnum>())
            {
                if (value != GeometricCorrectionModeEnum.None)
                {
                    model.CorrectImageModel.GeometricCorrectionModeList.Add(value);
                }
            }

            foreach (ChannelRegistrationModeEnum value in Enum.GetValues(typeof(ChannelRegistrationModeEnum)).Cast<ChannelRegistrationModeEnum>())
            {
                if (value != ChannelRegistrationModeEnum.None)
                {
                    model.CorrectImageModel.ChannelRegistrationModeList.Add(value);
                }
            }
        }

        #region [IO操作]

        /// <summary>
        /// 参照ボタン押下時
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens at the current destination folder; a null result means no folder
            // was chosen, and DestFolder keeps its value.
            string destFolder = ControlUtil.OpenFolderDialog(
                "Select destination folder. This is folder hierarchy same as \"MeasurementData\".",
                this.ViewModel.MoveModel.DestFolder,
                true);

            if (destFolder != null)
            {
                this.ViewModel.MoveModel.DestFolder = destFolder;
            }
        }

        #endregion

        #region イベントハンドラー

        private void TextBox_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Marking the event handled when file data is present keeps the TextBox's own drag
            // handling from refusing the drop, so textBox_Drop can receive it.
            e.Handled = e.Data.GetData(DataFormats.FileDrop) != null;
        }

        private void textBox_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Null when the dropped data yields no path; DestFolder then stays unchanged.
            string folderName = ControlUtil.GetPathString(e);
            if (folderName != null)
            {
                this.ViewModel.MoveModel.DestFolder = folderName;
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ToAnalysisSoftViewModel.AddProtocolViewModelNew();
        }

        private void DelButton_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside a protocol row, so its DataContext is that row's
            // ProtocolViewModel, which is the item removed.
            var protocolViewModel = (sender as FrameworkElement).DataContext as ProtocolViewModel;
            this.ViewModel.ToAnalysisSoftViewModel.RemoveProtocolViewModelSelect(protocolViewModel);
        }

        #endregion

        #region [Save / SaveAs / Close]

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Validate has already shown the error message, so the window just stays open for
            // correction.
            if (!Validate())
            {
                return;
            }

            // Save
            try
            {
                // Edit mode writes under the current name at the loaded file's place; new mode
                // asks for a name first. False means the user cancelled, so the window stays open.
                bool complete = ViewModel.IsEditMode ? SaveOverwrite(ViewModel.Path) : Save();
                if (complete)
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Errors from writing or deleting are shown in full and logged, and the window
                // stays open with the edited values intact.
                System.Windows.MessageBox.Show(ex.ToString(), "Save Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                WindowController.Instance.LogAccessWrapper.WriteLogFile("Save Error", ex);
            }
        }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Validate())
            {
                return;
            }

            // Save
            try
            {
                // Save As always uses the name-check dialog, even in edit mode, so the loaded file
                // is never deleted here.
                if (Save())
                {
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {

                System.Windows.MessageBox.Show(ex.ToString(), "Save Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                WindowController.Instance.LogAccessWrapper.WriteLogFile("Save Error", ex);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the name-check dialog for ParameterFolder with the current name prefilled, and
        /// writes only if the dialog reports SaveOK, using the path the dialog returns.
        /// </summary>
        private bool Save()
        {
            // PostProcessParameter Name Check
            PostProcessParameterNameCheckWindow window = new PostProcessParameterNameCheckWindow();
            window.Initialize(ParameterFolder);

            // Name
            window.ViewModel.FileName = this.ViewModel.Name;
            window.ShowDialog();

            bool isSaveOk = window.ViewModel.SaveOK;
            if (isSaveOk)
            {
                // Save後はNameが更新されているので再格納する。
                this.ViewModel.Name = window.ViewModel.FileName;
                // Copies the edited values into Target before Target is written.
                this.ViewModel.ToTargetParameter();
                this.ViewModel.Target.Save(window.ViewModel.WritePath);
                // 参照時にこのパスを使用する
                this.WriteFilePath = window.ViewModel.WritePath;
                // True because the file went to a name chosen in the dialog rather than the loaded
                // file.
                this.IsSaveAs = true;
            }

            return isSaveOk;
        }
        /// <summary>
        /// Builds the target as ParameterFolder plus the current name plus File_Extension; for
        /// example, name A in folder D gives D\A followed by that extension. oldFilePath is the
        /// file the editor loaded.
        /// </summary>
        private bool SaveOverwrite(string oldFilePath)
        {
            bool isSaveOk = true;

            // PostProcessParameter Name Check
            string newName = this.ViewModel.Name;
            string ppFileName = newName + PostProcessParameter.File_Extension;
            string ppFilePath = System.IO.Path.Combine(ParameterFolder, ppFileName);

            // 上書きは、すでにファイルが存在する場合は上書き確認
            if (!string.Equals(oldFilePath, ppFilePath, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(ppFilePath))
            {
                // A different file already holding the new name is replaced only after OK. When
                // the target equals the loaded path, ignoring case, no prompt appears.
                isSaveOk = (System.Windows.MessageBoxResult.OK == System.Windows.MessageBox.Show(
                    this,
                    MessageResource.Overwrite_Output_File,
                    "File Exists",
                    System.Windows.MessageBoxButton.OKCancel,
                    System.Windows.MessageBoxImage.Question));

                if (!isSaveOk)
                {
                    return false;
                }
            }

            // Save
            this.ViewModel.ToTargetParameter();
            // The new file is written before the old one is deleted, so an exception here leaves
            // the original file in place.
            this.ViewModel.Target.Save(ppFilePath);

            // 参照時にこのパスを使用する
            this.WriteFilePath = ppFilePath;
            this.IsSaveAs = false;

            // 上書きの場合、名前が変わっていると古いEditorファイルを消す必要がある
            // Paths are compared ignoring case as Windows does, so a case-only rename keeps the
            // file just saved.
            if (!string.Equals(oldFilePath, ppFilePath, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(oldFilePath))
            {
                // Reached only after the write succeeded, so a rename never leaves both files
                // missing.
                System.IO.File.Delete(oldFilePath);
            }

            // Always true here, since the cancel path returned early.
            return isSaveOk;
        }


        /// <summary>
        /// Any exception from the view model's validation counts as invalid; only its message is
        /// shown, unlike the full text shown for save errors.
        /// </summary>
        private bool Validate()
        {
            bool valid = true;
            try
            {
                // 検証
                ViewModel.Validate();
            }
            catch (Exception ex)
            {
                // エラー
                // Messageで出力
                System.Windows.MessageBox.Show(ex.Message, "Validation Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                valid = false;
            }

            return valid;
        }

        #endregion

        /// <summary>
        /// 閉じた後の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, saved or not, so the position is always kept.
            SaveUserSetting();
        }

        /// <summary>
        /// ユーザ設定の読み込み
        /// </summary>
        private void LoadUserSetting()
        {
            WindowController.SetWindowLocation(this, Settings.Default.PostProcessParameterEditorLocation);
        }

        /// <summary>
        /// ユーザ設定の保存
        /// </summary>
        private void SaveUserSetting()
        {
            // 通常表示の場合のみ保存する
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                // Left and Top are truncated to whole pixels. A maximized or minimized window is
                // skipped, so the next open uses the last normal position.
                Settings.Default.PostProcessParameterEditorLocation = new System.Drawing.Point((int)this.Left, (int)this.Top);
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Gets or sets the post save file path.
        /// AnalysisData File + AnalysisSoft による保存の場合は、
        /// D&amp;Dボックスへの再格納パスとして使用する。
        /// </summary>
        /// <value>
        /// The post save file path.
        /// </value>
        public string WriteFilePath
        {
            // Set by Save and SaveOverwrite only after a successful write; stays null when the
            // window closes without saving.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether write file path is SaveAs path.
        /// 入力されたファイル名がSave As であれば true. 元のファイル名に上書きされる場合は false.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is save as; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaveAs
        {
            // False after an edit-mode overwrite at the built path, true after a write to the path
            // returned by the name-check dialog.
            get;
            set;
        }
    }
}
