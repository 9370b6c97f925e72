/*
 * Creates the application's core objects once, as field initializers: the single-instance mutex
 * first, then the application model, main controller and IPC server. Read-only properties expose
 * them, along with the WindowController singleton.
 */
using Welbetor.LS.CVPP.CVPPController;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPWindow;
using Welbetor.LS.CVPP.MeasurementIPCModel;

namespace Welbetor.LS.CVPP.CVPostProcessor {
    /// <summary>
    /// 起動時のモデル
    ///   App のフィールド初期化子で作成されるため、ここで作るものは Application.Current に触れない。
    /// </summary>
    public class StartupModel {
        /// <summary>
        /// Created first, yet the other objects below are still created even when another instance
        /// already holds the mutex.
        /// </summary>
        private MutexManager mutexManager = new MutexManager("Welbetor.LS.CVPP.CVPostProcessor");
        private ApplicationModel applicationModel = new ApplicationModel();
        private MainController mainController = new MainController();
        private IPCServerManager ipcServer = new IPCServerManager();

        /// <summary>
        /// 既に起動中の場合はtrue
        /// </summary>
        public bool AlreadyStartingApplication {
            // True when another process already held the mutex at construction.
            get { return !mutexManager.HasHandle; }
        }

        public ApplicationModel ApplicationModel {
            get { return applicationModel; }
        }

        public MainController MainController {
            get { return mainController; }
        }

        /// <summary>
        /// コンストラクタが private のため Instance を返す。
        /// </summary>
        public WindowController WindowController {
            get { return WindowController.Instance; }
        }

        public IPCServerManager IPCServer {
            get { return ipcServer; }
        }

        public MutexManager MutexManager {
            get { return mutexManager; }
        }
    }
}
