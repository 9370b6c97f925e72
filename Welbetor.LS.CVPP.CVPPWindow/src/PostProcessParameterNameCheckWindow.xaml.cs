/*
 * Asks for a parameter file name, checks it, and confirms an overwrite before returning. The
 * window owns its view model, which Initialize creates with the target folder; without Initialize,
 * ViewModel is null. On acceptance OKButton_Click fills WritePath and SaveOK and sets
 * DialogResult, which closes the dialog, and the caller reads ViewModel afterwards; WritePath
 * stays null unless OK went through.
 */
using System.IO;
using System.Windows;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 保存するパラメータファイル名を確認するダイアログ
    /// </summary>
    public partial class PostProcessParameterNameCheckWindow : Window
    {
        public PostProcessParameterNameCheckWindow()
        {
            InitializeComponent();
        }

        public PostProcessParameterNameCheckViewModel ViewModel
        {
            get { return this.DataContext as PostProcessParameterNameCheckViewModel; }
        }

        public void Initialize(string parameterFolder)
        {
            this.DataContext = new PostProcessParameterNameCheckViewModel() { ParameterFolder = parameterFolder };
        }

        /// <summary>
        /// An existing file is overwritten only after confirmation. SaveOK stays false when the
        /// dialog is cancelled.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            string fileName = this.ViewModel.FileName;
            // Empty names, and names holding any character not allowed in a file name such as a
            // slash or colon, are rejected before a path is built.
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.Show(this, "Invalid name.", this.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // e.g. folder C:\P and name Daily give C:\P\Daily followed by File_Extension.
            string writePath = Path.Combine(this.ViewModel.ParameterFolder, fileName + PostProcessParameter.File_Extension);
            // The question is asked only when the file exists; any answer but OK keeps the dialog
            // open for another name.
            if (File.Exists(writePath) &&
                MessageBox.Show(this, MessageResource.Overwrite_Output_File, "File Exists", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            this.ViewModel.WritePath = writePath;
            this.ViewModel.SaveOK = true;
            // SaveOK and WritePath are set before DialogResult closes the dialog, so both are
            // final when the caller resumes.
            this.DialogResult = true;
        }
    }

    public class PostProcessParameterNameCheckViewModel : ViewModelBase
    {
        public string ParameterFolder { get; set; }

        private string fileName;
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                this.fileName = value;
                this.OnPropertyChanged("FileName");
            }
        }

        public bool SaveOK { get; set; }

        public string WritePath { get; set; }
    }
}
