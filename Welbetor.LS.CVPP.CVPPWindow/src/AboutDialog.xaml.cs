/*
 * Fills the about window's title, product and version text from the entry assembly's attributes
 * when the window is constructed.
 */
using System.Windows;
using Welbetor.LS.CVPP.CVPPUtil;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// アプリケーションの情報を表示します。
    /// </summary>
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();

            this.titleText.Text = VersionInfoCollector.AssemblyTitle;
            this.productText.Text = VersionInfoCollector.AssemblyProduct;
            this.versionText.Text = "Version " + VersionInfoCollector.AssemblyVersion;
        }
    }
}
