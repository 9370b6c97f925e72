/*
 * Shows one post-process log entry by binding a PostProcess as DataContext, and keeps the window's
 * position and size in application settings between sessions.
 */
using System;
using System.Windows;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPWindow.Properties;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 後処理ログ一件の詳細。Initialize を再度呼ぶと表示内容を置き換える。
    /// </summary>
    public partial class PostProcessLogDetailWindow : Window
    {
        public PostProcessLogDetailWindow()
        {
            InitializeComponent();
            // Position and size come from the saved settings before the window is shown.
            WindowController.SetWindowLocation(this, Settings.Default.PostProcessLogDetailWindowLocation);
            WindowController.SetWindowSize(this, Settings.Default.PostProcessLogDetailWindowSize);
        }

        public void Initialize(string fileName, PostProcess postProcess)
        {
            this.Title = fileName;
            this.DataContext = postProcess;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Bounds are stored only in the Normal state, so a window closed maximized or
            // minimized leaves the earlier saved bounds untouched; doubles are truncated, e.g.
            // Left 120.7 is saved as 120.
            if (this.WindowState == WindowState.Normal)
            {
                Settings.Default.PostProcessLogDetailWindowLocation = new System.Drawing.Point((int)this.Left, (int)this.Top);
                Settings.Default.PostProcessLogDetailWindowSize = new System.Drawing.Size((int)this.ActualWidth, (int)this.ActualHeight);
                Settings.Default.Save();
            }
        }
    }
}
