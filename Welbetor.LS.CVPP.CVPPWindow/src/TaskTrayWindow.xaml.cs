/*
 * Runs a hidden tool window that owns the post processor's tray icon, its context menu and its
 * answer to session-end queries. The constructor loads every icon into iconDic, builds the menu
 * and subscribes to the shared CommandBase status event. Each status change swaps the tray icon
 * and tooltip; the two processing states start a one-second timer that cycles four frames, and
 * iconLock keeps those pool-thread ticks apart from stopping the timer. Menu and icon clicks
 * forward to the WindowController assigned after construction. Close requests are cancelled, and
 * Dispose stops the timer before disposing icons, then unhooks the status event and releases the
 * message hook on the UI thread.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPUtil;
using Timer = System.Timers.Timer;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// TaskTrayWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class TaskTrayWindow : Window, System.IDisposable
    {
        /// <summary>
        /// Prepended to the status text when the tooltip is updated; the initial tooltip has no
        /// status part.
        /// </summary>
        private string toolTipPrefix = "CV Post Processor - ";
        private NotifyIcon notifyIcon;

        /// <summary>
        /// Keyed by icon resource name without the .ico extension; filled once in Initialize and
        /// emptied by Dispose.
        /// </summary>
        private Dictionary<string, Icon> iconDic = new Dictionary<string, Icon>();
        private string idleIconName = "idle";
        private string suspendIconName = "suspend";
        private string stopIconName = "stop";
        /// <summary>
        /// Frames shown in array order while processing; IconTimer_Elapsed wraps at the array
        /// length, so each set may hold any number of frames.
        /// </summary>
        private string[] busyIconNames = new string[] { "busy1", "busy2", "busy3", "busy4" };
        private string[] busyBackIconNames = new string[] { "busy_back1", "busy_back2", "busy_back3", "busy_back4" };

        // アイコン点滅用
        private Timer iconTimer;
        /// <summary>
        /// Index of the next frame to show; starts at 1 because frame 0 is shown as soon as
        /// blinking begins.
        /// </summary>
        private int iconCounter = 0;
        /// <summary>
        /// Read by timer ticks to pick the foreground or background frame set.
        /// </summary>
        private AppStatus currentStatus;
        // Timer ticks run on pool threads; this lock keeps a tick and DisposeIconTimer in turn.
        private readonly object iconLock = new object();
        /// <summary>
        /// Created in OnSourceInitialized, so it stays null if no window handle was ever created;
        /// Dispose checks for that.
        /// </summary>
        private WndProcWrapper wndProcWrapper;

        #region 初期化・終了処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TaskTrayWindow()
        {
            InitializeComponent();
            // False creates the Post-Process Parameters menu item hidden.
            Initialize(false);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~TaskTrayWindow()
        {
            // Dispose suppresses finalization, so this runs only when Dispose was never called.
            Dispose();
        }

        /// <summary>
        /// Assigned by the owner after construction; the menu and icon click handlers do nothing
        /// while it is null.
        /// </summary>
        private WindowController windowController;
        /// <summary>
        /// ウィンドウ制御クラスを取得します。
        /// </summary>
        public WindowController WindowController
        {
            get { return windowController; }
            set
            {
                windowController = value;
            }
        }

        public void ShowBalloonTip(int time, string title, string message, ToolTipIcon icon)
        {
            if (notifyIcon == null)
            {
                return;
            }
            notifyIcon.ShowBalloonTip(time, title, message, icon);
        }

        #endregion

        #region イベント処理

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            // ウィンドウをツールウィンドウスタイル (WS_EX_TOOLWINDOW) にします。
            HwndSource hwnd = HwndSource.FromHwnd((PresentationSource.FromVisual(this) as HwndSource).Handle);
            // ORs in the tool-window bit so the existing extended styles are kept; a tool window
            // does not appear in the taskbar or the Alt+Tab list.
            uint newStyle = WinAPI.GetWindowLong_GWL_EXSTYLE(hwnd.Handle) | 0x80u;
            WinAPI.SetWindowLong_GWL_EXSTYLE(hwnd.Handle, (int)newStyle);

            // Needs the window handle, which exists only from OnSourceInitialized on.
            wndProcWrapper = new WndProcWrapper(this);
            wndProcWrapper.SetFunc_WM_QUERYENDSESSION(OnQueryEndSession);
        }

        /// <summary>
        /// Registered as the session-end callback; its value comes from TryExitPostProcess, with
        /// true meaning the app may end.
        /// </summary>
        private bool OnQueryEndSession()
        {
            return CheckExitSoftware();
        }

        #endregion

        #region パラメータサーチ関連

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="viewParameterList"></param>
        private void Initialize(bool viewParameterList)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Icons are embedded resources named after this window's namespace plus .Resource,
            // each file named by its dictionary key plus .ico.
            string resourceString = this.GetType().Namespace + ".Resource";
            iconDic.Add(idleIconName, ResourceLoader.LoadIcon(assembly, resourceString, idleIconName + ".ico"));
            iconDic.Add(suspendIconName, ResourceLoader.LoadIcon(assembly, resourceString, suspendIconName + ".ico"));
            iconDic.Add(stopIconName, ResourceLoader.LoadIcon(assembly , resourceString, stopIconName + ".ico"));
            foreach (var name in busyIconNames)
            {
                iconDic.Add(name, ResourceLoader.LoadIcon(assembly, resourceString, name + ".ico"));
            }
            foreach (var name in busyBackIconNames)
            {
                iconDic.Add(name, ResourceLoader.LoadIcon(assembly, resourceString, name + ".ico"));
            }

            // Shows the idle icon until the first status change event arrives.
            notifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Text = "CV Post Processor",
                Icon = iconDic[idleIconName],
                Visible = true
            };

            notifyIcon.BalloonTipClicked += new System.EventHandler(this.notifyIcon_BalloonTipClicked);
            notifyIcon.ContextMenuStrip = CreateMenuStrip(viewParameterList);
            notifyIcon.MouseClick += notifyIcon_MouseClick;
            // Subscribed after every icon is loaded, since the handler looks icons up by key;
            // Dispose removes this handler again.
            CommandBase.Instance.ChangeAppStatusEvent += Instance_ChangeAppStatusEvent;
        }

        /// <summary>
        /// 右クリック時のメニューストリップを作成します。
        /// </summary>
        /// <returns></returns>
        private ContextMenuStrip CreateMenuStrip(bool viewParameterList)
        {
            ToolStripMenuItem workListItem = new ToolStripMenuItem
            {
                Text = "Main Window"
            };
            workListItem.Click += workListItem_Click;

            ToolStripMenuItem ppListItem = new ToolStripMenuItem
            {
                Text = "Post-Process Parameters",
                Visible = viewParameterList
            };
            ppListItem.Click += ppListItem_Click;

            ToolStripSeparator menuItemSep0 = new ToolStripSeparator();

            ToolStripMenuItem aboutItem = new ToolStripMenuItem
            {
                Text = "About"
            };
            aboutItem.Click += aboutItem_Click;

            ToolStripSeparator menuItemSep1 = new ToolStripSeparator();

            ToolStripMenuItem exitItem = new ToolStripMenuItem
            {
                Text = "Exit"
            };
            exitItem.Click += exitItem_Click;

            ContextMenuStrip contextMenu = new ContextMenuStrip();
            // Menu order: Main Window, Post-Process Parameters, separator, About, separator, Exit.
            contextMenu.Items.AddRange(new ToolStripItem[] { workListItem, ppListItem, menuItemSep0, aboutItem, menuItemSep1, exitItem });
            return contextMenu;

        }

        #endregion

        #region イベント

        /// <summary>
        /// 後処理状態変更時の処理
        /// </summary>
        /// <param name="oldStatus"></param>
        /// <param name="newStatus"></param>
        private void Instance_ChangeAppStatusEvent(AppStatus oldStatus, AppStatus newStatus)
        {
            // 点滅中のアイコンを解放
            DisposeIconTimer();

            // Any previous blink timer is disposed first, so at most one timer advances
            // iconCounter. currentStatus tells the timer handler which frame sequence to use.
            currentStatus = newStatus;
            // Waiting shows idle, Pause shows suspend, the two processing states blink, and any
            // other status shows stop.
            if (newStatus == AppStatus.Waiting)
            {
                notifyIcon.Icon = iconDic[idleIconName];
            }
            else if (newStatus == AppStatus.Pause)
            {
                notifyIcon.Icon = iconDic[suspendIconName];
            }
            else if (newStatus == AppStatus.Processing)
            {
                // Frame 0 is shown now and iconCounter 1 makes the first tick show frame 1; with
                // four frames and 1000 ms each frame lasts one second and the cycle repeats every
                // four seconds.
                notifyIcon.Icon = iconDic[busyIconNames[0]];
                iconCounter = 1;
                // With AutoReset the timer keeps ticking until DisposeIconTimer stops it at the
                // next status change or in Dispose.
                iconTimer = new Timer
                {
                    Interval = 1000,
                    AutoReset = true,
                    Enabled = true,
                };
                iconTimer.Elapsed += IconTimer_Elapsed;
                iconTimer.Start();
            }
            else if (newStatus == AppStatus.Processing_Background)
            {
                // Same as the processing branch but with the background frame set, which
                // IconTimer_Elapsed selects through currentStatus.
                notifyIcon.Icon = iconDic[busyBackIconNames[0]];
                iconCounter = 1;
                iconTimer = new Timer
                {
                    Interval = 1000,
                    AutoReset = true,
                    Enabled = true,
                };
                iconTimer.Elapsed += IconTimer_Elapsed;
                iconTimer.Start();
            }
            else
            {
                notifyIcon.Icon = iconDic[stopIconName];
            }

            // APP_Status_Str_Dic needs an entry for every status raised, or this lookup throws.
            notifyIcon.Text = toolTipPrefix + MessageResource.APP_Status_Str_Dic[newStatus];
        }

        /// <summary>
        /// Raised on a thread pool thread, not the UI thread.
        /// </summary>
        private void IconTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (iconLock)
            {
                // A tick of a timer already stopped for a newer status, or for Dispose, is
                // dropped, so it cannot overwrite that status's icon or use disposed icons.
                if (sender != iconTimer)
                {
                    return;
                }
                // Example: during Processing with iconCounter 4, the counter wraps to 0, busy1 is
                // shown, and the counter becomes 1.
                var names = (currentStatus == AppStatus.Processing) ? busyIconNames : busyBackIconNames;
                if (iconCounter >= names.Length)
                {
                    iconCounter = 0;
                }
                notifyIcon.Icon = iconDic[names[iconCounter]];
                iconCounter++;
            }
        }

        /// <summary>
        /// バルーン通知がクリックされた際の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon_BalloonTipClicked(object sender, System.EventArgs e)
        {
            // Opens the main window when a balloon shown by ShowBalloonTip is clicked.
            windowController.ShowMainWindow();
        }


        /// <summary>
        /// ウィンドウが閉じる前のイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Every close request is cancelled, so a user close never takes the tray window or
                // its icon away.
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// ウィンドウが閉じた際のイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_Closed(object sender, System.EventArgs e)
        {
            // Reached only if a close was not cancelled.
            Dispose();
        }

        /// <summary>
        /// タスクトレイアイコン Click時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the left button opens the main window; the right button opens the context menu
            // attached to notifyIcon.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (windowController != null)
                {
                    this.WindowController.ShowMainWindow();
                }
            }
        }

        /// <summary>
        /// 作業リストメニュー Click時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void workListItem_Click(object sender, System.EventArgs e)
        {
            if (windowController != null)
            {
                this.WindowController.ShowMainWindow();
            }
        }

        /// <summary>
        /// サーチ結果メニュー Click時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ppListItem_Click(object sender, System.EventArgs e)
        {
            if (windowController != null)
            {
                this.WindowController.ShowParameterListWindow();
            }

        }

        /// <summary>
        /// アプリケーションの情報メニュー Click時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aboutItem_Click(object sender, System.EventArgs e)
        {
            if (windowController != null)
            {
                this.WindowController.ShowAboutDialog();
            }
        }

        /// <summary>
        /// 終了メニュー Click時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitItem_Click(object sender, System.EventArgs e)
        {
            CommandBase.Instance.ExitSoftware();

            // メインウィンドウを非表示にしている場合はタスクトレイのみ残るので
            // 後処理が終了しなかったことを知らせるためメッセージを表示する
            if (this.WindowController.MainWindow == null)
            {
                // Shown with this window as owner, since no main window is open to show it.
                System.Windows.MessageBox.Show(this, MessageResource.App_Working_Cancel_Exit, 
                    this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// ソフトウェアを終了できるかを確認します。
        /// </summary>
        /// <returns>終了できる場合は true</returns>
        private bool CheckExitSoftware()
        {
            // Delegates to the shared command object; true means post-processing allows the app to
            // end.
            return CommandBase.Instance.TryExitPostProcess();
        }

        #endregion

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            // The timer is stopped first, so no tick uses the icons disposed below.
            DisposeIconTimer();

            try
            {
                // Hiding first removes the icon from the tray at once, and clearing Icon detaches
                // it before the dictionary's icons are disposed.
                notifyIcon.Visible = false;
                notifyIcon.Icon = null;
                notifyIcon.BalloonTipClicked -= new System.EventHandler(notifyIcon_BalloonTipClicked);
                notifyIcon.Dispose();
                // Disposes every loaded icon, including the one the tray was showing.
                foreach (KeyValuePair<string, Icon> ico in iconDic)
                {
                    ico.Value.Dispose();
                }
                iconDic.Clear();

            }
            catch
            {
            }

            // Keeps the shared CommandBase from calling into this window after its icons are gone.
            CommandBase.Instance.ChangeAppStatusEvent -= Instance_ChangeAppStatusEvent;

            System.Action action = new System.Action(() =>
            {
                if (wndProcWrapper != null)
                {
                    wndProcWrapper.Dispose();
                }
            });
            // Invoke runs the lambda on the UI thread and waits for it, since the message hook
            // belongs to that thread; Application.Current must still exist here.
            System.Windows.Application.Current.Dispatcher.Invoke(action);

            // Dispose has finished, so the finalizer need not run it again.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing iconTimer under iconLock means a tick either finishes before the timer is
        /// dropped or sees a different timer and returns.
        /// </summary>
        private void DisposeIconTimer()
        {
            lock (iconLock)
            {
                if (iconTimer != null)
                {
                    iconTimer.Stop();
                    // Unhooking Elapsed keeps later ticks from reaching the handler; a tick
                    // already waiting on the lock is dropped by the sender check.
                    iconTimer.Elapsed -= IconTimer_Elapsed;
                    iconTimer.Dispose();
                    iconTimer = null;
                }
            }
        }
    }
}
