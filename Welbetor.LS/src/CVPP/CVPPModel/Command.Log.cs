/*
 * Pushes log records and post-process log paths out to subscribers, each on a thread-pool thread
 * so the caller never waits on a view. Neither method writes a trace entry of its own.
 */
using System;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        /// <summary>
        /// ログ情報のイベントを宣言します。
        /// </summary>
        public event Action<LogDataModel> AddLogToViewEvent = (log) => { };

        /// <summary>
        /// ログ情報を送信します。
        /// </summary>
        public void AddLogToView(LogDataModel log)
        {
            // There is no null check before queuing; the event's empty initial handler keeps it
            // invocable.
            System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    this.AddLogToViewEvent((LogDataModel)obj);
                }), log);
        }

        public event Action<string> AddPostProcessLogEvent = (path) => { };
        public void AddPostProcessLog(string path)
        {
            if (this.AddPostProcessLogEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // The path was passed as the boxed state and is cast back to string.
                    this.AddPostProcessLogEvent((string)obj);
                }), path);
            }
        }
    }
}
