/*
 * Connects the default post-process setting to the command hub: a setter and a getter forwarded to
 * assignable receivers, and a change notification raised on a pool thread. Both request wrappers
 * write a trace entry. With the default receivers the setter returns a null ResultObj and the
 * getter returns null.
 */
using System;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;
using Logger = Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        /// <summary>
        /// デフォルトの後処理設定のイベントを宣言します。
        /// </summary>
        public Func<string, ResultObj> SetDefaultPostProcessReceiver = (path) => { return null; };

        /// <summary>
        /// デフォルトの後処理設定を変更します。
        /// </summary>
        public ResultObj SetDefaultPostProcess(string args)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::SetDefaultPostProcess::" + args);
            // The string goes to the receiver unchanged; any parsing or checking belongs to
            // whoever assigns SetDefaultPostProcessReceiver.
            return this.SetDefaultPostProcessReceiver(args);
        }

        /// <summary>
        /// デフォルトの後処理を取得するのイベントを宣言します。
        /// </summary>
        public Func<string> GetDefaultPostProcessReceiver = () => { return null; };

        /// <summary>
        /// デフォルトの後処理を取得します。
        /// </summary>
        public string GetDefaultPostProcess()
        {
            var ret = this.GetDefaultPostProcessReceiver();
            // Concatenating a null result is legal in C#, so an unassigned receiver logs the bare
            // prefix.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::GetDefaultPostProcess::" + ret);
            return ret;
        }

        /// <summary>
        /// デフォルトの後処理が変更されたことを通知するイベントを宣言します。
        /// </summary>
        public event Action<string> ChangeDefaultPostProcessEvent = (path) => { };

        /// <summary>
        /// デフォルトの後処理が変更されたことを通知します。
        /// </summary>
        public void ChangeDefaultPostProcess(string path)
        {
            // Logs only the event name, not the path.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::ChangeDefaultPostProcess::");
            if (this.ChangeDefaultPostProcessEvent != null)
            {
                // The path is the queued state and is cast back to string in the worker;
                // subscribers run after this method returns.
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    this.ChangeDefaultPostProcessEvent((string)obj);
                }), path);
            }
        }
    }
}
