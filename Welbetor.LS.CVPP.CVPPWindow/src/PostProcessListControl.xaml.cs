/*
 * Shows the post-processing work list held by CommandBase as rows of a bound view model and keeps
 * those rows in step with CommandBase's events. Initialize creates the view model, subscribes to
 * the add, remove, update, start, end and progress events, and then starts a thread that loads the
 * current list. Each event handler takes workListLock, drops the event once the control is
 * disposed, and queues a dispatcher action that finds the row by key and updates it, so WorkList
 * changes only run on the dispatcher. Dispose stops the loader, marks the control disposed and
 * unsubscribes. Selection changes are mirrored into the rows and reported with the selected keys.
 */
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// PostProcessListControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PostProcessListControl : UserControl, IDisposable
    {
        /// <summary>
        /// Raised after each selection change, carrying the keys of every row whose IsSelected flag
        /// is set.
        /// </summary>
        public delegate void SelectedPostProcessItemChangedEventHandler(Object sender, SelectedPostProcessItemChangedEventArgs e);

        public event SelectedPostProcessItemChangedEventHandler SelectedPostProcessItemChanged;

        /// <summary>
        /// Runs ReadWorkList once per Initialize; Dispose waits on it for at most one second.
        /// </summary>
        Thread readThread;
        /// <summary>
        /// The loader holds this lock for its whole run, and so does every CommandBase handler.
        /// Events that fire during the initial load therefore wait until all snapshot rows are
        /// queued, and their dispatcher actions run after those adds.
        /// </summary>
        object workListLock = new object();
        /// <summary>
        /// Set by Dispose to make ReadWorkList stop after the item it is currently adding.
        /// </summary>
        Boolean stopReadFile = false;

        public PostProcessListControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Cleared by Initialize and set by Dispose; the handlers check it inside the lock and drop
        /// events once it is true.
        /// </summary>
        Boolean isDisposed = false;

        /// <summary>
        /// The finalizer runs the same Dispose, which unsubscribes from CommandBase and suppresses
        /// further finalization.
        /// </summary>
        ~PostProcessListControl()
        {
            this.Dispose();
        }


        /// <summary>
        /// Null until Initialize sets DataContext, or whenever DataContext holds another type.
        /// </summary>
        public PostProcessListControlViewModel ViewModel
        {
            get
            {
                return (this.DataContext as PostProcessListControlViewModel);
            }
        }

        /// <summary>
        /// Must run before the control receives events or is disposed; each call replaces
        /// DataContext with a fresh, empty view model.
        /// </summary>
        public void Initialize()
        {
            this.DataContext = new PostProcessListControlViewModel();

            CommandBase.Instance.AddedWorkListEvent += this.Instance_AddedWorkListEvent;
            CommandBase.Instance.RemovedWorkListEvent += this.Instance_RemovedWorkListEvent;
            CommandBase.Instance.StartPostProcessEvent += this.Instance_StartPostProcessEvent;
            CommandBase.Instance.EndPostProcessEvent += this.Instance_EndPostProcessEvent;
            CommandBase.Instance.ProgressChangeEvent += this.Instance_ProgressChangeEvent;
            CommandBase.Instance.UpdateWorkListItemEvent += this.Instance_UpdateWorkListItemEvent;
            this.postProcessListView.SelectionChanged += PostProcessListView_SelectionChanged;
            this.isDisposed = false;

            // The loader starts after the subscriptions, so a folder added meanwhile is in the
            // snapshot, in an event, or in both (then added once).
            this.readThread = new Thread(ReadWorkList);
            this.readThread.Start();
        }

        private void ReadWorkList()
        {
            // The lock covers both the snapshot and the lookup of the running job, so no handler
            // action can be queued between them.
            lock (this.workListLock)
            {
                foreach (TargetFolder target in CommandBase.Instance.GetWorkList())
                {
                    AddWorkListItem(target);
                    // The stop flag is checked after each add, so a row that is already queued to
                    // the dispatcher is still added.
                    if (this.stopReadFile)
                        break;
                }

                if (!this.stopReadFile)
                {
                    // Restores the state of the job that is running when the list loads: its row
                    // is marked working and gets the current message and progress.
                    WorkingPostProcessInfo workingItem = CommandBase.Instance.GetWorkingPostProcessInfo();
                    if (workingItem.DoWork)
                    {
                        Action action = () =>
                        {
                            PostProcessListWorkItemViewModel item = this.ViewModel.GetItem(workingItem.PostProcess.Key);
                            // If that job's key is not in the list, its working state is simply
                            // not shown.
                            if (item != null)
                            {
                                item.IsWorking = true;
                                item.PostProcess.Status = StatusEnum.Working;
                                item.ViewMessage = true;
                                item.Message = workingItem.Message;
                                item.ProgressValue = workingItem.ProgressValue;
                            }
                        };
                        // The synchronous Invoke is given the same Normal priority as the earlier
                        // BeginInvoke adds, so it runs after them and GetItem can find the working
                        // job's item.
                        Application.Current.Dispatcher.Invoke(action, System.Windows.Threading.DispatcherPriority.Normal, null);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the row view model on the calling thread and queues its insertion on the
        /// dispatcher, so WorkList itself is only changed there.
        /// </summary>
        private void AddWorkListItem(TargetFolder target)
        {
            Action<PostProcessListWorkItemViewModel> addItem = (model) =>
            {
                // A key that is already present is skipped. This is what makes a folder that
                // arrives both in the snapshot and through AddedWorkListEvent appear only once.
                if (this.ViewModel.GetItem(model.PostProcess.Key) == null)
                    this.ViewModel.WorkList.Add(model);
            };
            try
            {
                PostProcessListWorkItemViewModel postProcessListItem = new PostProcessListWorkItemViewModel(target, false);
                Application.Current.Dispatcher.BeginInvoke(addItem, postProcessListItem);
            }
            catch (Exception ex)
            {
                // If building the row from the folder throws, the row is built from the exception
                // instead, so the folder is still listed; the error is logged with its path.
                PostProcessListWorkItemViewModel postProcessListItem = new PostProcessListWorkItemViewModel(target, ex);
                Application.Current.Dispatcher.BeginInvoke(addItem, postProcessListItem);

                WindowController.Instance.LogAccessWrapper.WriteLogFile(Level.Error, $"Error file:{target.Path}", ex.ToString());
            }
        }

        private void Instance_AddedWorkListEvent(TargetFolder obj)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                AddWorkListItem(obj);
            }
        }

        private void Instance_RemovedWorkListEvent(TargetFolder obj)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                // Removes the first row whose key matches; if none matches, the list is left
                // unchanged.
                Action<int> action = (key) =>
                {
                    PostProcessListWorkItemViewModel item = null;

                    foreach (PostProcessListWorkItemViewModel workItem in this.ViewModel.WorkList)
                    {
                        if (workItem.PostProcess.Key == key)
                        {
                            item = workItem;
                            break;
                        }
                    }

                    if (item != null)
                        this.ViewModel.WorkList.Remove(item);
                };
                // The key is read from the event's TargetFolder when the action is queued, and is
                // passed to the action as its argument.
                Application.Current.Dispatcher.BeginInvoke(action, obj.Key);
            }
        }

        private void Instance_UpdateWorkListItemEvent(TargetFolder obj)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                // Re-reads the first matching row from the event's folder. A failed read re-reads
                // it with the exception and logs the path; if no row matches, nothing changes.
                Action<TargetFolder> action = (target) =>
                {
                    foreach (PostProcessListWorkItemViewModel workItem in this.ViewModel.WorkList)
                    {
                        if (workItem.PostProcess.Key == target.Key)
                        {
                            try
                            {
                                workItem.ReadItem(obj, false);
                            }
                            catch (Exception ex)
                            {
                                workItem.ReadItem(obj, ex);

                                WindowController.Instance.LogAccessWrapper.WriteLogFile(Level.Error, $"Error file:{obj.Path}", ex.ToString());
                            }
                            break;
                        }
                    }
                };
                Application.Current.Dispatcher.BeginInvoke(action, obj);
            }
        }

        private void Instance_StartPostProcessEvent(PostProcess obj)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                // Copies only BeginTime and Status onto the row's existing PostProcess, then shows
                // the row as working with its message visible.
                Action action = () =>
                {
                    PostProcessListWorkItemViewModel listItem = this.ViewModel.GetItem(obj.Key);
                    if (listItem != null)
                    {
                        listItem.PostProcess.BeginTime = obj.BeginTime;
                        listItem.PostProcess.Status = obj.Status;
                        listItem.IsWorking = true;
                        listItem.ViewMessage = true;
                    }
                };
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        private void Instance_EndPostProcessEvent(PostProcess obj)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                Action action = () =>
                {
                    PostProcessListWorkItemViewModel listItem = this.ViewModel.GetItem(obj.Key);
                    if (listItem != null)
                    {
                        // Replaces the item's PostProcess with the finished instance. The message
                        // stays visible only for Error, and an empty error message keeps the
                        // previous text.
                        listItem.PostProcess = obj;
                        listItem.IsWorking = false;
                        listItem.ViewMessage = obj.Status == StatusEnum.Error;
                        if (obj.LastErrorMessage != null && obj.LastErrorMessage != "")
                        {
                            listItem.Message = obj.LastErrorMessage;
                        }
                        // Recomputes the row's colour from the new status.
                        listItem.UpdateColorBrush();

                        if (listItem.PostProcess is not null) {
                            // Folder existence is checked from scratch here; Directory.Exists
                            // returns false for a missing, null or invalid path.
                            listItem.ExistsInputFolder = Directory.Exists(listItem.PostProcess.InputPath);
                            listItem.ExistsOutputFolder = Directory.Exists(listItem.PostProcess.OutputPath);
                        }
                    }
                };
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        private void Instance_ProgressChangeEvent(int key, decimal progress, string message)
        {
            lock (this.workListLock)
            {
                if (this.isDisposed)
                    return;
                Action action = () =>
                {
                    PostProcessListWorkItemViewModel listItem = this.ViewModel.GetItem(key);
                    if (listItem != null)
                    {
                        // Progress is always set; a null or empty message keeps the previous text.
                        listItem.ProgressValue = progress;
                        if (message != null && message != "")
                            listItem.Message = message;
                        if (listItem.PostProcess is not null) {
                            // These flags can only be raised here. Once true, they stay true until
                            // EndPostProcessEvent rechecks them; for example, an output folder
                            // created mid-run turns its flag on at the next progress report.
                            listItem.ExistsInputFolder = listItem.ExistsInputFolder || Directory.Exists(listItem.PostProcess.InputPath);
                            listItem.ExistsOutputFolder = listItem.ExistsOutputFolder || Directory.Exists(listItem.PostProcess.OutputPath);
                        }
                    }
                };
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        private void PostProcessListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Mirrors the ListView selection into each row's IsSelected, clearing removed rows
            // before marking added ones.
            foreach (PostProcessListWorkItemViewModel item in e.RemovedItems.Cast<PostProcessListWorkItemViewModel>())
            {
                item.IsSelected = false;
            }

            foreach (PostProcessListWorkItemViewModel item in e.AddedItems.Cast<PostProcessListWorkItemViewModel>())
            {
                item.IsSelected = true;
            }

            var handler = this.SelectedPostProcessItemChanged;
            if (handler != null)
            {
                // The keys are a deferred LINQ query, evaluated each time the receiver enumerates
                // them, so they reflect WorkList at that moment rather than at the time of the
                // event.
                IEnumerable<int> selectedKeys = this.ViewModel.WorkList.Where(x => x.IsSelected).Select(x => x.PostProcess.Key);
                handler(this, new SelectedPostProcessItemChangedEventArgs(selectedKeys));
            }
        }

        private void InputHyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperLink = sender as Hyperlink;
            // The click opens the row's input folder and is marked handled only when the sender is
            // a hyperlink bound to a row view model.
            PostProcessListWorkItemViewModel model = hyperLink?.DataContext as PostProcessListWorkItemViewModel;
            if (model is not null) {
                WindowController.OpenExplorer(model.PostProcess.InputPath);
                e.Handled = true;
            }
        }

        private void OutputHyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperLink = sender as Hyperlink;
            // Same as the input link, but for the row's output path.
            PostProcessListWorkItemViewModel model = hyperLink?.DataContext as PostProcessListWorkItemViewModel;
            if (model is not null) {
                WindowController.OpenExplorer(model.PostProcess.OutputPath);
                e.Handled = true;
            }
        }

        public void Dispose()
        {
            // The loader is asked to stop only while it is still running, and is given at most one
            // second; after that, disposal continues whether or not it has finished.
            if (this.readThread != null)
            {
                if (this.readThread.IsAlive)
                {
                    this.stopReadFile = true;
                    readThread.Join(1000);
                }
            }
            // From here on the handlers ignore events; then each CommandBase subscription made in
            // Initialize is removed.
            this.isDisposed = true;
            CommandBase.Instance.AddedWorkListEvent -= this.Instance_AddedWorkListEvent;
            CommandBase.Instance.RemovedWorkListEvent -= this.Instance_RemovedWorkListEvent;
            CommandBase.Instance.StartPostProcessEvent -= this.Instance_StartPostProcessEvent;
            CommandBase.Instance.EndPostProcessEvent -= this.Instance_EndPostProcessEvent;
            CommandBase.Instance.ProgressChangeEvent -= this.Instance_ProgressChangeEvent;
            CommandBase.Instance.UpdateWorkListItemEvent -= this.Instance_UpdateWorkListItemEvent;
            // Keeps the finalizer from calling Dispose a second time.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// SelectedPostProcessItemChangedEventArgs
    /// </summary>
    public class SelectedPostProcessItemChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Holds the key sequence exactly as it was passed in.
        /// </summary>
        public IEnumerable<int> SelectedItemKeys { get; set; }

        public SelectedPostProcessItemChangedEventArgs(IEnumerable<int> keys)
        {
            this.SelectedItemKeys = keys;
        }
    }
}
