/*
 * Reports the life cycle of individual post-process runs. GetWorkingPostProcessInfo asks an
 * assignable receiver for the current run and logs it. StartPostProcess and EndPostProcess log the
 * run's Key and InputPath and raise their events on pool threads. ProgressChange raises progress
 * updates the same way but writes no trace entry.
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
        /// 現在実行中の後処理の情報取得のイベントを宣言します。
        /// </summary>
        public Func<WorkingPostProcessInfo> GetWorkingPostProcessInfoReceiver = () => { return default(WorkingPostProcessInfo); };

        /// <summary>
        /// 現在実行中の後処理の情報を取得します。
        /// </summary>
        public WorkingPostProcessInfo GetWorkingPostProcessInfo()
        {
            // An unassigned receiver returns default(WorkingPostProcessInfo).
            var info = this.GetWorkingPostProcessInfoReceiver();
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::GetWorkingPostProcessInfo::" + info.ToString());
            return info;
        }

        /// <summary>
        /// 後処理開始のイベントを宣言します。
        /// </summary>
        public event Action<PostProcess> StartPostProcessEvent = (postProcess) => { };

        /// <summary>
        /// 後処理開始を通知します。
        /// </summary>
        public void StartPostProcess(PostProcess postProcess)
        {
            // Key and InputPath are read on the caller's thread before queuing, so the log shows
            // their values at call time.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::StartPostProcessEvent::"+postProcess.Key.ToString()+","+ postProcess.InputPath);
            // No null check is made, unlike ProgressChange; the event's empty initial handler
            // keeps it invocable.
            System.Threading.ThreadPool.QueueUserWorkItem(
            (obj => {
                this.StartPostProcessEvent((PostProcess)obj);
            }), postProcess);
        }

        /// <summary>
        /// 後処理終了のイベントを宣言します。
        /// </summary>
        public event Action<PostProcess> EndPostProcessEvent = (postProcess) => { };

        /// <summary>
        /// 後処理終了を通知します。
        /// </summary>
        public void EndPostProcess(PostProcess postProcess)
        {
            // Queued separately from StartPostProcess, so subscribers are not guaranteed to see
            // the end after the start for the same run.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::EndPostProcessEvent::" + postProcess.Key.ToString()+","+ postProcess.InputPath);
            System.Threading.ThreadPool.QueueUserWorkItem(
            (obj => {
                this.EndPostProcessEvent((PostProcess)obj);
            }), postProcess);
        }

        /// <summary>
        /// 後処理進捗のイベントを宣言します。
        /// </summary>
        public event Action<int, decimal, string> ProgressChangeEvent = (key, value, message) => { };

        /// <summary>
        /// 後処理進捗を通知します。
        /// </summary>
        public void ProgressChange(int key, decimal value, string message)
        {
            if (this.ProgressChangeEvent != null)
            {
                // Each update is queued on its own, so a subscriber can receive a later value
                // first, e.g. 50 before 40.
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // The three arguments share one state array: index 0 key, 1 value, 2 message.
                    // key and value are unboxed to int and decimal, so the array order must match
                    // these casts.
                    var args = (object[])obj;
                    this.ProgressChangeEvent((int)args[0], (decimal)args[1], (string)args[2]);
                }), new object[] { key, value, message});
            }
        }
    }
}
