/*
 * Starts an executable with a hidden window and redirected standard streams. It then waits until
 * the child's standard output reports that its server has initialised or failed, or until the
 * child exits. Output is read in two phases: first a handler looks for the success or failure
 * marker in the last comma-separated field, and only after success a second handler forwards every
 * line to SendLog and LastMessage. waitingInitialize and completeInitialize carry the outcome from
 * the output thread back to the waiting call. Dispose detaches the handlers and releases the
 * Process handle, and only ExitProcess kills the child.
 */
using System;
using System.Diagnostics;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Threading;


namespace Welbetor.LS.ICT.AccessModel
{
        public class ProcessManager : IDisposable
        {
            /// <summary>
            /// Both flags are set from the output-reading thread and polled by
            /// InitializeProcessManager.
            /// </summary>
            bool waitingInitialize = true;

            bool completeInitialize = false;

            /// <summary>
            /// Set while the child's output is read asynchronously; only then may the read be cancelled.
            /// </summary>
            bool readingOutput = false;

            /// <summary>
            /// ICTAccessor sets this before InitializeProcessManager, so startup lines also reach
            /// its message queue.
            /// </summary>
            public Action<string> SendLog = delegate(string message)
            {
                return;
            };


            /// <summary>
            /// Null before the first start and after Dispose; ICTAccessor compares its Id with the
            /// server's process ID to reuse a running tool.
            /// </summary>
            Process target;

            public Process Target
            {
                get
                {
                    return this.target;
                }
            }

            /// <summary>
            /// Each received line overwrites this, and in the normal phase that includes the null
            /// that marks end of output.
            /// </summary>
            private string lastMessage;

            public string LastMessage
            {
                get
                {
                    return this.lastMessage;
                }
                set
                {
                    lastMessage = value;
                }
            }

            public bool InitializeProcessManager(string path, string args)
            {
                // The flags are reset so a reused manager does not carry over the outcome of an
                // earlier start.
                this.waitingInitialize = true;
                this.completeInitialize = false;
                this.readingOutput = false;
                this.target = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = path,
                        UseShellExecute = false,

                        //コンソールを表示したくない
                        CreateNoWindow = true,

                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,

                        Arguments = args
                    }
                };

                try
                {
                    // The handler is attached before Start so no early output line is missed.
                    this.target.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataInitializeReceived);
                    this.target.Start();
                    this.target.BeginOutputReadLine();
                    this.readingOutput = true;

                    // Blocks until the child prints its success or failure line or exits; no
                    // timeout applies, so a child that never prints either keeps waiting.
                    while (this.waitingInitialize && !this.target.HasExited)
                        Thread.Sleep(100);

                }
                catch
                {
                    // The failure is reported through SendLog in the same comma-separated form the
                    // child uses (type, level, quoted text), so ICTAccessor parses it like a line
                    // from the child.
                    SendLog(MessageType.Message + ", " + MessageLevelEnum.Error + ",\"" + CosoleMessage_IPCMode.Failed_Initialized + "\"");
                    completeInitialize = false;
                }
                finally
                {
                    // Initial reading is stopped before the normal handler is attached, so each
                    // line goes to one handler only. A start that threw began no reading.
                    if (this.readingOutput) this.target.CancelOutputRead();
                    this.readingOutput = false;
                    this.target.OutputDataReceived -= new DataReceivedEventHandler(process_OutputDataInitializeReceived);
                }

                // A child that exits without printing either marker leaves this false.
                if (completeInitialize)
                {
                    this.target.OutputDataReceived += new DataReceivedEventHandler(process_OutputDataReceived);
                    // Reading restarts on the same stream after the cancel above, now with only
                    // the normal handler attached.
                    this.target.BeginOutputReadLine();
                    this.readingOutput = true;
                }
                else
                {
                    // On failure the handle is released, but the child process itself is not
                    // killed here.
                    this.Dispose();
                }


                // True only means the child reported success; ICTAccessor still polls for the
                // remote object afterwards.
                return completeInitialize;
            }



            //プロセス強制終了
            public void ExitProcess()
            {
                // Nothing to do when no process was started or it was already disposed.
                if (this.target == null) return;
                try
                {
                    this.target.Kill();
                }
                catch
                {
                }
                finally
                {
                    // Dispose runs even if Kill throws, for example when the process has already
                    // ended.
                    this.Dispose();
                }
            }


            //標準出力の受取（初期化のみ）
            private void process_OutputDataInitializeReceived(object sender, DataReceivedEventArgs e)
            {
                // A null line marks end of output; it is ignored here, so the wait loop ends
                // through HasExited instead.
                if (e.Data == null) return;

                LastMessage = e.Data;
                this.SendLog(e.Data);

                string[] receivedData = ConsoleMessageUtil.SplitReceivedData(e.Data);

                // Only the last field is compared, so the marker counts after any prefix fields;
                // for a line of three fields, receivedData[2] is checked. Lines ending in other
                // text leave both flags unchanged, and the wait goes on.
                if (receivedData != null && receivedData.Length > 0)
                {
                    //戻り値が送られてきたので、サーバーの初期化は正常完了している
                    if (receivedData[receivedData.Length - 1] == CosoleMessage_IPCMode.Success_Initialized)
                    {
                        completeInitialize = true;
                        waitingInitialize = false;
                    }
                    else if (receivedData[receivedData.Length - 1] == CosoleMessage_IPCMode.Failed_Initialized)
                    {
                        completeInitialize = false;
                        waitingInitialize = false;
                    }
                }
            }

            //標準出力の受取（通常動作）
            private void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
            {
                // No null check here; the end-of-output null is passed on, and ICTAccessor drops
                // empty or null messages.
                LastMessage = e.Data;
                this.SendLog(e.Data);
            }            



            //=======================================================================================
            //
            // Dispose
            //
            //=======================================================================================
            public void Dispose()
            {
                if (this.target != null)
                {
                    // Both handlers are removed, since Dispose may run after either phase;
                    // removing a handler that is not attached has no effect.
                    if (this.readingOutput) this.target.CancelOutputRead();
                    this.readingOutput = false;
                    this.target.OutputDataReceived -= new DataReceivedEventHandler(process_OutputDataReceived);
                    this.target.OutputDataReceived -= new DataReceivedEventHandler(process_OutputDataInitializeReceived);
                    this.target.Dispose();
                    this.target = null;
                }
                GC.SuppressFinalize(this);

            }
        }
}
