/*
 * Passes post-process thread control from callers to assignable receivers: starting and exiting
 * the checking thread, a stop request during running work, an exit check, and aborting the current
 * job. Each method writes a trace entry and calls its receiver on the caller's thread. All
 * receivers do nothing by default, and the exit check returns false.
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
        /// 後処理スレッド開始イベントを宣言します。
        /// </summary>
        public Action StartCheckPostProcessThreadReceiver = () => { };

        /// <summary>
        /// 後処理スレッドを開始します。
        /// </summary>
        public void StartCheckPostProcessThread()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::StartCheckPostProcessThread::");
            this.StartCheckPostProcessThreadReceiver();
        }

        /// <summary>
        /// 後処理スレッド終了イベントを宣言します。
        /// </summary>
        public Action ExitCheckPostProcessThreadReceiver = () => { };

        /// <summary>
        /// 後処理スレッドを終了します。
        /// </summary>
        public void ExitCheckPostProcessThread()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::ExitCheckPostProcessThread::");
            this.ExitCheckPostProcessThreadReceiver();
        }

        /// <summary>
        /// 後処理停止リクエストイベントを宣言します。
        /// </summary>
        public Action TerminateInWorkReceiver = () => { };

        /// <summary>
        /// 後処理実行中の終了リクエストを実行します。
        /// </summary>
        public void TerminateInWork()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::TerminateInWork::");
            // Only forwards the request; whether work stops, and when, is up to the receiver.
            this.TerminateInWorkReceiver();
        }

        /// <summary>
        /// 後処理プロセスの終了確認のイベントを宣言します。
        /// </summary>
        public Func<bool> TryExitPostProcessReceiver = () => { return false; };

        /// <summary>
        /// 後処理プロセスの終了を確認します。
        /// </summary>
        public bool TryExitPostProcess()
        {
            // The receiver is called first so the trace records its answer; false is also what an
            // unassigned receiver returns.
            var ret = this.TryExitPostProcessReceiver();
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::TryExitPostProcess::" + ret.ToString());
            return ret;
        }

        /// <summary>
        /// 作業リーダを閉じるイベントを宣言します。
        /// </summary>
        public Action AbortWorkingJobReceiver = () => { };

        /// <summary>
        /// 作業リーダを閉じます。
        /// </summary>
        public void AbortWorkingJob()
        {
            // The trace text spells the name AbortWokingJob, so log searches must use that
            // spelling.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::AbortWokingJob::");
            this.AbortWorkingJobReceiver();
        }
    }
}
