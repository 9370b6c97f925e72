/*
 * Gives derived view models one method to raise a change by property name.
 */
using System.ComponentModel;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 変更通知の基底クラス。通知は呼び出したスレッドで行います。
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty default handler keeps PropertyChanged non-null, so OnPropertyChanged needs no
        /// null check even with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, arg) => { };

        public void OnPropertyChanged(string name)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
