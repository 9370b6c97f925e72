/*
 * Detects a second running instance by creating a system-wide named mutex and trying to own it,
 * keeping ownership until Dispose.
 */
using System;
using System.Threading;

namespace Welbetor.LS.CVPP.CVPostProcessor {
    /// <summary>
    /// 名前付きミューテックスで二重起動を検出する。
    /// </summary>
    public class MutexManager : IDisposable {
        private Mutex mutex;
        private bool hasHandle;

        /// <summary>
        /// ミューテックスを取得する。既に他のプロセスが持っている場合は所有しない。
        /// </summary>
        /// <param name="name">ミューテックス名</param>
        public MutexManager(string name) {
            // With initiallyOwned true, hasHandle is true only when this call created the mutex;
            // if another process already created it, this handle does not own it.
            mutex = new Mutex(true, name, out hasHandle);
        }

        /// <summary>
        /// このインスタンスがミューテックスを所有しているか（false:既に起動中）
        /// </summary>
        public bool HasHandle {
            get { return hasHandle; }
        }

        /// <summary>
        /// 所有している場合のみ解放する。
        /// </summary>
        public void Dispose() {
            // A second Dispose returns here, so the mutex is never released twice.
            if (mutex == null) {
                return;
            }
            if (hasHandle) {
                // ReleaseMutex must run on the thread that ran the constructor, because only the
                // owning thread may release it.
                mutex.ReleaseMutex();
                hasHandle = false;
            }
            mutex.Dispose();
            mutex = null;
        }
    }
}
