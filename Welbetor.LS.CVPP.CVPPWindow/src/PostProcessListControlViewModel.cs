/*
 * Holds the observable collection of work-list rows that PostProcessListControl binds to, and
 * finds rows by key. Its change notifications follow the same rule as the main window's view
 * model: queued on the dispatcher from background threads, raised directly otherwise.
 */
using Welbetor.LS.CVPP.CVPPModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public class PostProcessListControlViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<PostProcessListWorkItemViewModel> workList = new ObservableCollection<PostProcessListWorkItemViewModel>();
        public ObservableCollection<PostProcessListWorkItemViewModel> WorkList
        {
            get { return this.workList; }
            set
            {
                // Replacing the whole collection notifies bindings here; changes to its contents
                // notify through ObservableCollection itself.
                this.workList = value;
                this.OnPropertyChanged("WorkList");
            }
        }

        public PostProcessListWorkItemViewModel GetItem(int key)
        {
            // Collects every row with the key, then returns the first in list order, or null when
            // none matches. With row keys 3, 5, 3 and key 3, the earlier of the two rows is
            // returned.
            List<PostProcessListWorkItemViewModel> postProcessLists = (from item
                                     in this.WorkList
                                       where item.PostProcess.Key == key
                                       select item).ToList();
            if (postProcessLists.Count > 0)
                return postProcessLists.First();
            else
                return null;
        }

        #region "プロパティ変更通知処理"

        /// <summary>
        /// プロパティの変更内容を通知する為のイベントハンドラです。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, arg) => { };

        /// <summary>
        /// プロパティの変更内容を通知する為のメソッドです。
        /// </summary>
        /// <param name="name">プロパティ名</param>
        public void OnPropertyChanged(String name)
        {
            if (System.Threading.Thread.CurrentThread.IsBackground)
            {
                Action f = () => { this.PropertyChanged(this, new PropertyChangedEventArgs(name)); };
                // BeginInvoke without a priority queues the notification at Normal priority.
                Application.Current.Dispatcher.BeginInvoke(f);
            }
            else
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
