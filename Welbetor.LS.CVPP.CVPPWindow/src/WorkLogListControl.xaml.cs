/*
 * Shows the shared work log by binding the view model from WindowController.Instance, and unbinds
 * it on Dispose.
 */
using System;
using System.Windows.Controls;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// WindowController.LogListViewModel の作業ログを表示する
    /// </summary>
    public partial class WorkLogListControl : UserControl, IDisposable
    {
        public WorkLogListControl()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            this.DataContext = WindowController.Instance.LogListViewModel;
        }

        public void Dispose()
        {
            // Clearing DataContext releases the bindings to the shared LogListViewModel.
            this.DataContext = null;
        }
    }
}
