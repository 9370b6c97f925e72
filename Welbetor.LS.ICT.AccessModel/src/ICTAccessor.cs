/*
 * Singleton that finds the tool through its registry entry, launches it with /IPCServerMode
 * through ProcessManager, and controls it through the remote object wrapped by
 * ICTRefObjectAccessor. Start, exit and priority changes are serialized on action_sync_object.
 * RunImageCorrectionTool reuses a tool already running under the launched process and ends any
 * other one first. Text lines reported through ProcessManager.SendLog go to SendMessage, which
 * queues them in order on the thread pool. SendMessage_Main splits each line on commas and calls
 * the progress, end-job or message callback according to its first field; callback replacement and
 * line handling share message_sync_object.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Welbetor.LS.ICT.AccessModel.Properties;


//###################################################################################
//
//  アクセスクラス
//
//###################################################################################
namespace Welbetor.LS.ICT.AccessModel
{
    public class ICTAccessor : IDisposable
    {
        /// <summary>
        /// Serializes RunImageCorrectionTool, ExitImageCorrectionTool and ChangePriority.
        /// RunImageCorrectionTool calls ExitImageCorrectionTool while holding this lock, which
        /// works because C# locks are reentrant on the same thread.
        /// </summary>
        private object action_sync_object = new object();
        /// <summary>
        /// Held while a line is handled and while a callback is replaced, so a setter waits until
        /// the line in progress has finished with the old callback.
        /// </summary>
        private object message_sync_object = new object();

        /// <summary>
        /// CheckInstall sets these three fields together; the public setters of IsInstalled and
        /// InstalledPath change only their own field and leave exeFilePath as it was.
        /// </summary>
        private bool isInstalled;

        private string installedPath;

        private string exeFilePath;

        /// <summary>
        /// Records the last priority request. It is true after ChangePriority(Background), so a
        /// tool started afterwards by RunImageCorrectionTool is lowered too.
        /// </summary>
        private bool isSuspending;

        /// <summary>
        /// The last queued output line; each line waits for the one before it.
        /// </summary>
        private Task messageTask = Task.CompletedTask;

        //=======================================================
        //  シングルトンインスタンス
        //=======================================================
        private static ICTAccessor instance = new ICTAccessor();

        //=======================================================
        //  各メンバ
        //=======================================================
        ProcessManager processManager = new ProcessManager();
        /// <summary>
        /// RunImageCorrectionTool and ExitImageCorrectionTool call UpdateRefObject before reading
        /// IsAvailable or ProcessID; ChangePriority reads IsAvailable as it was last refreshed.
        /// </summary>
        ICTRefObjectAccessor refObjectAccessor = new ICTRefObjectAccessor();

        //=======================================================
        //
        // ディフォルトアクション
        // （何も処理しないアクションをここで設定しておく）
        //
        //=======================================================
        System.Action<MessageLevelEnum, string> sendMessageAction = delegate(MessageLevelEnum level, string message)
        {
            // The three default actions ignore their arguments, so messages can be delivered
            // before any handler is set. A property set to null makes SendMessage_Main skip that
            // message type.
            return;
        };

        System.Action<decimal, MessageLevelEnum, string> progressChangeAction = delegate(decimal progress, MessageLevelEnum level, string message)
        {
            return;
        };

        System.Action<EndJobStatusEnum, string> endJobAction = delegate(EndJobStatusEnum result, string message)
        {
            return;
        };


        /// <summary>
        /// Runs once, when the static instance is created, so the registry is read only then. A
        /// later install is not picked up, but RunImageCorrectionTool(string) accepts any path.
        /// </summary>
        private ICTAccessor()
        {
            //インストールの確認
            CheckInstall();
        }

        public static ICTAccessor Instance
        {
            get { return ICTAccessor.instance; }
        }

        //======================================================
        //
        // IsInstalled
        // インストールの有無
        //
        //======================================================
        public bool IsInstalled
        {
            get
            {
                return this.isInstalled;
            }
            set
            {
                this.isInstalled = value;
            }
        }

        //======================================================
        //
        // InstalledPath
        // インストール先
        //
        //======================================================
        public string InstalledPath 
        {
            get
            {
                return this.installedPath;
            }
            set
            {
                this.installedPath = value;
            }
        }

        //======================================================
        //
        // EXEFilePath
        // 実行ファイルのパス
        //
        //======================================================
        public string EXEFilePath
        {
            // Null unless CheckInstall found both the registry entry and the exe file.
            get
            {
                return this.exeFilePath;
            }
        }

        //======================================================
        //
        // IsSuspending
        // プロセス実行優先度を下げているかどうか
        //
        //======================================================
        public bool IsSuspending
        {
            get
            {
                return this.isSuspending;
            }
        }

        //======================================================
        //
        // RefObjectAccessor
        // 外部からアクセスオブジェクトを呼び出したい場合
        //
        //======================================================
        public ICTRefObjectAccessor RefObjectAccessor
        {
            get
            {
                return this.refObjectAccessor;
            }
        }

        //======================================================
        //
        // SendMessageAction
        // アクセスモジュールからのメッセージを受け取る処理
        //
        //======================================================
        public System.Action<MessageLevelEnum, string> SendMessageAction
        {
            // Reads take no lock; only the setter waits on message_sync_object.
            get
            {
                return this.sendMessageAction;
            }
            set
            {
                lock (message_sync_object)
                {
                    this.sendMessageAction = value;
                }
            }
        }

        //======================================================
        //
        // ProgressChangeAction
        // プログレスバー制御用
        //
        //======================================================
        public System.Action<decimal, MessageLevelEnum, string> ProgressChangeAction
        {
            get
            {
                return this.progressChangeAction;
            }
            set
            {
                lock (message_sync_object)
                {
                    this.progressChangeAction = value;
                }
            }
        }

        //======================================================
        //
        // EndJobAction
        // アクセスモジュールからの処理終了メッセージ
        //
        //======================================================
        public System.Action<EndJobStatusEnum, string> EndJobAction
        {
            get
            {
                return this.endJobAction;
            }
            set
            {
                lock (message_sync_object)
                {
                    this.endJobAction = value;
                }
            }   
        }


        //======================================================
        //
        // CheckInstall
        // インストールの確認
        // （レジストリから情報を取得）
        //
        //======================================================
        private bool CheckInstall()
        {
            // Cleared first so that a failed check leaves false, null and null rather than a
            // partial result.
            this.isInstalled = false;
            this.installedPath = null;
            this.exeFilePath = null;

            string path;
            bool check = InstallChecker.CheckInstall("Welbetor", "CVImageCorrectionTool", out path);
            if (check)
            {
                string exePath = Path.Combine(path, "CVImageCorrectionTool.exe");
                // A registry entry alone is not enough; the exe must also exist. For example, a
                // Path value of P gives P\CVImageCorrectionTool.exe to test.
                if (File.Exists(exePath))
                {
                    this.isInstalled = check;
                    this.installedPath = path;
                    this.exeFilePath = exePath;
                }
            }

            // The constructor ignores this return value and relies on the fields.
            return this.isInstalled;
        }


        //======================================================
        //
        // RunImageCorrectionTool
        // 実行ファイルの起動（インストール先のファイル）
        //
        //======================================================
        public bool RunImageCorrectionTool()
        {
            // When the tool is not installed, exeFilePath is null; File.Exists(null) returns
            // false, so this sends a File not found error and returns false.
            return RunImageCorrectionTool(this.exeFilePath);
        }

        //======================================================
        //
        // RunImageCorrectionTool
        // 実行ファイルの起動（カスタマイズしたパスを指定）
        //
        //======================================================
        public bool RunImageCorrectionTool(string path)
        {
            lock (action_sync_object)
            {
                if (!File.Exists(path))
                {
                    // This error goes to sendMessageAction directly on the calling thread, not
                    // through the SendMessage queue.
                    sendMessageAction(MessageLevelEnum.Error ,"File not found. " + path);
                    return false;
                }

                this.refObjectAccessor.UpdateRefObject();

                // A reachable remote object is reused only when its ProcessID matches
                // processManager.Target. One served by any other process is asked to exit so that
                // a fresh instance can be started.
                if (this.refObjectAccessor.IsAvailable)
                {
                    //アプリがすでに起動していたら、いまのプロセスIDを使用する
                    if (processManager.Target != null && processManager.Target.Id == this.refObjectAccessor.ProcessID)
                    {
                        return true;
                    }
                    else
                    {
                        // The launch below goes ahead whether or not this exit succeeded.
                        this.ExitImageCorrectionTool();
                    }
                }

                //通知メッセージの受け取り失敗時に、エラーメッセージを表示
                this.processManager.SendLog = SendMessage;

                // A false result from the launch skips the wait loop below and is returned as is.
                bool result = this.processManager.InitializeProcessManager(path, "/IPCServerMode");
                if (result)
                {
                    // Refreshed once right after launch; if the remote object is already up, the
                    // loop below does not run.
                    this.refObjectAccessor.UpdateRefObject();
                    
                }

                //実体化されるまで待つ
                int count = 0;
                // The remote object can appear a little after the startup line, so this polls
                // every 100 ms; after about 31 tries, roughly 3.1 seconds, the start is treated as
                // failed and the launched tool is ended.
                while(result && !this.refObjectAccessor.IsAvailable)
                {
                    Thread.Sleep(100);
                    count++;
                    this.refObjectAccessor.UpdateRefObject();
                    if (count > 30)
                    {
                        result = false;
                        this.processManager.ExitProcess();
                    }
                }

                //優先度を下げたい場合は下げておく
                if (result && this.isSuspending)
                {
                    // Reapplies a Background request made before this start; isSuspending itself
                    // is not changed here.
                    this.refObjectAccessor.ChangePriority(PriorityEnum.Background);
                }

                return result;
            }
        }

        //======================================================
        //
        // ExitImageCorrectionTool
        // プロセスの終了
        //
        //======================================================
        public void ExitImageCorrectionTool()
        {
            lock (action_sync_object)
            {
                // Does nothing when no remote object answers, including when no tool was ever
                // started.
                this.refObjectAccessor.UpdateRefObject();
                if (this.refObjectAccessor.IsAvailable)
                {
                    // The handle is opened before the exit request so the process can still be
                    // waited on afterwards; GetProcessById throws ArgumentException if that ID is
                    // no longer running.
                    Process target = Process.GetProcessById(this.refObjectAccessor.ProcessID);
                    ResultObj callResult = this.refObjectAccessor.ExitApplication();
                    if (!callResult.Result)
                    {
                        // If the polite exit request fails, the tool's process is killed instead,
                        // whoever started it; either way the wait below is capped at 3 seconds.
                        try
                        {
                            target.Kill();
                        }
                        catch
                        {
                        }
                    }
                    // WaitForExit(3000) returns after at most 3 seconds whether or not the process
                    // ended; Dispose then releases only the handle.
                    target.WaitForExit(3000);
                    target.Dispose();
                }

            }
        }


        //======================================================
        //
        // ChangePriority
        // プロセスの優先度を変更する
        //
        //======================================================
        public void ChangePriority(PriorityEnum priority)
        {
            lock (action_sync_object)
            {
                // Recorded even when no tool is reachable, so the next RunImageCorrectionTool
                // applies it; any value other than Background counts as not suspending.
                this.isSuspending = priority == PriorityEnum.Background;
                if (this.RefObjectAccessor.IsAvailable)
                {
                    this.refObjectAccessor.ChangePriority(priority);
                }
            }
        }

        //======================================================
        //
        // SendMessage
        // メッセージ処理をコール
        //
        //======================================================
        private void SendMessage(string message)
        {
            // Each output line is handled on the thread pool so a slow callback never blocks the
            // reader of the child's standard output; the lines are handled in the order they came.
            WaitCallback callback = new WaitCallback(
                delegate(object obj)
                {
                    this.SendMessage_Main((string)obj);
                }
                );
            // ContinueWith with no options runs after the previous task finishes in any state, so
            // one failed line does not stop the chain. TaskScheduler.Default runs each step on the
            // thread pool.
            this.messageTask = this.messageTask.ContinueWith(task => callback(message), TaskScheduler.Default);
        }


        //======================================================
        //
        // SendMessage_Main
        // メッセージを処理する
        //
        //======================================================
        private void SendMessage_Main(string message)
        {
            // Every exception is swallowed, including failed parsing and exceptions thrown by the
            // caller's callbacks, so a bad line is dropped and later lines still run.
            try
            {
                lock (message_sync_object)
                {
                    // Null and empty lines are skipped before parsing, since UTF8.GetBytes would
                    // throw on null.
                    if (message == null || message == "")
                    {
                        return;
                    }

                    string[] receivedData = ConsoleMessageUtil.SplitReceivedData(message);
                    // Each line kind needs its type tag and a minimum field count, or the line is
                    // skipped. For example, text with no comma splits into one field and is
                    // dropped here. Fields beyond the ones read are ignored.
                    if (receivedData.Length <= 1)
                    {
                        return;
                    }

                    //---------------------------
                    // プログレス
                    //---------------------------
                    if (receivedData[0] == MessageType.Progress && receivedData.Length>=4)
                    {
                        // A progress line has the form Progress,value,level,text. For example,
                        // Progress,42.5,Warning,Saving calls progressChangeAction(42.5, Warning,
                        // Saving).
                        if (this.progressChangeAction != null)
                        {
                            // Level names match ignoring case, so warning also gives Warning; an
                            // unknown name throws and drops the line.
                            MessageLevelEnum? level = ConsoleMessageUtil.ToEnum<MessageLevelEnum>(receivedData[2]);
                            if (level == null)
                            {
                                level = MessageLevelEnum.Information;
                            }
                            // decimal.Parse uses the current culture's number format; text it
                            // cannot parse throws and drops the line.
                            this.progressChangeAction(decimal.Parse(receivedData[1]), level.Value, receivedData[3]);
                        }
                    }
                    //---------------------------
                    // 処理完了
                    //---------------------------
                    else if (receivedData[0] == MessageType.EndJob && receivedData.Length >= 3)
                    {
                        // An end-job line has the form EndJob,status,text. For example,
                        // EndJob,Aborted,Stopped calls endJobAction(Aborted, Stopped).
                        if (this.endJobAction != null)
                        {
                            EndJobStatusEnum? jobStatus = ConsoleMessageUtil.ToEnum<EndJobStatusEnum>(receivedData[1]);
                            if (jobStatus != null)
                            {
                                this.endJobAction(jobStatus.Value, receivedData[2]);
                            }

                        }
                    }
                    //---------------------------
                    // メッセージ
                    //---------------------------
                    else if (receivedData[0] == MessageType.Message && receivedData.Length >= 3)
                    {
                        // A message line has the form Message,level,text. For example,
                        // Message,error,Disk full calls sendMessageAction(Error, Disk full).
                        if (this.sendMessageAction != null)
                        {

                            MessageLevelEnum? level = ConsoleMessageUtil.ToEnum<MessageLevelEnum>(receivedData[1]);
                            if (level == null)
                            {
                                level = MessageLevelEnum.Information;
                            }
                            this.sendMessageAction(level.Value, receivedData[2]);
                        }
                    }
                }
            }
            catch
            {
                //例外発生時には何もしない
            }
        }

        //=======================================================================================
        //
        // Dispose
        //
        //=======================================================================================
        public void Dispose()
        {
            // Disposes the ProcessManager and nulls the three callbacks, after which
            // SendMessage_Main skips every line; refObjectAccessor and the install fields stay as
            // they were.
            this.processManager.Dispose();
            this.progressChangeAction = null;
            this.sendMessageAction    = null;
            this.endJobAction         = null;
            GC.SuppressFinalize(this);

        }
    }
}
