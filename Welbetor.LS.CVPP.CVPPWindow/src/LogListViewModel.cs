using System;
using System.Collections.ObjectModel;
using System.Windows;
using Welbetor.LS.CVPP.CVPPModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 作業ログ一覧。WindowController の生成時に作られるので、コンストラクタでは
    /// Application.Current に触れない。
    /// </summary>
    public class LogListViewModel
    {
        public ObservableCollection<LogDataModel> LogList { get; } = new ObservableCollection<LogDataModel>();

        /// <summary>
        /// Called on a pool thread; the item is added on the UI thread.
        /// </summary>
        public void AddLogData(LogDataModel log)
        {
            Action action = () => { this.LogList.Add(log); };
            Application.Current.Dispatcher.BeginInvoke(action);
        }
    }
}
