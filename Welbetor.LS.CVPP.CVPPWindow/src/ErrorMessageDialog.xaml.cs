using System.Windows;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 内部エラーを表示し、処理を継続するか中断するかを選択させるダイアログ。
    /// ShowDialog() が true のとき継続。Abort（IsCancel）と閉じるボタンは false / null。
    /// </summary>
    public partial class ErrorMessageDialog : Window
    {
        public enum Level
        {
            ProcessAbort,
        }

        public ErrorMessageDialog()
        {
            InitializeComponent();
        }

        public Level WarningLevel { get; set; }

        public string Message
        {
            get { return this.messageText.Text; }
            set { this.messageText.Text = value; }
        }

        public string Detail
        {
            get { return this.detailText.Text; }
            set { this.detailText.Text = value; }
        }

        /// <summary>
        /// Collapsed hides the Continue button, so the only choice left is Abort.
        /// </summary>
        public Visibility ViewContinue
        {
            get { return this.continueButton.Visibility; }
            set { this.continueButton.Visibility = value; }
        }

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
