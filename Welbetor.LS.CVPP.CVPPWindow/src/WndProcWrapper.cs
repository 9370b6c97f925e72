using System;
using System.Windows;
using System.Windows.Interop;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// ウィンドウプロシージャをフックし、WM_QUERYENDSESSION に応答します。
    /// </summary>
    public class WndProcWrapper
    {
        private const int WM_QUERYENDSESSION = 0x0011;

        private HwndSource source;
        private HwndSourceHook hook;
        private Func<bool> queryEndSession;

        /// <summary>
        /// The window's handle must exist, so this is created in or after OnSourceInitialized.
        /// </summary>
        public WndProcWrapper(Window window)
        {
            this.source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
            this.hook = new HwndSourceHook(WndProc);
            this.source.AddHook(this.hook);
        }

        /// <summary>
        /// When func returns false the end of the session is refused.
        /// </summary>
        public void SetFunc_WM_QUERYENDSESSION(Func<bool> func)
        {
            this.queryEndSession = func;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_QUERYENDSESSION && this.queryEndSession != null && !this.queryEndSession())
            {
                // 0 を返すとログオフ・シャットダウンを拒否する
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Called by TaskTrayWindow.Dispose. May be called more than once; only the first call removes the hook.
        /// </summary>
        public void Dispose()
        {
            if (this.source != null)
            {
                this.source.RemoveHook(this.hook);
                this.source = null;
            }
        }
    }
}
