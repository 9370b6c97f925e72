/*
 * Exposes suspend mode control and forced resumption of post-processing through the command hub.
 * SetSuspendMode, GetSuspendMode and ResumePostProcessForcibly log a trace entry and call their
 * receivers synchronously. Each returns what its receiver returns: a null ResultObj or the zero
 * SuspendMode by default. ChangeSuspendMode, EffectiveSuspendMode and UnEffectiveSuspendMode are
 * notifications that log, then queue their event on the thread pool. The last two carry no state,
 * so subscribers learn only that one fired.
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
        /// サスペンド設定のイベントを宣言します。
        /// </summary>
        public Func<SuspendMode, ResultObj> SetSuspendModeReceiver = (mode) => { return null; };

        /// <summary>
        /// サスペンド設定を変更します。
        /// </summary>
        public ResultObj SetSuspendMode(SuspendMode args)
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::SetSuspendMode::" + args.ToString());
            // The mode is logged before the receiver runs, so the trace keeps the request even if
            // the receiver throws.
            return this.SetSuspendModeReceiver(args);
        }

        /// <summary>
        /// サスペンド設定を取得のイベントを宣言します。
        /// </summary>
        public Func<SuspendMode> GetSuspendModeReceiver = () => { return default(SuspendMode); };

        /// <summary>
        /// サスペンド設定を取得を取得します。
        /// </summary>
        public SuspendMode GetSuspendMode()
        {
            // An unassigned receiver yields default(SuspendMode), which is then logged and
            // returned.
            var ret = this.GetSuspendModeReceiver();
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::GetSuspendMode::" + ret.ToString());
            return ret;
        }

        /// <summary>
        /// Resume後処理のイベントを宣言します。
        /// </summary>
        public Func<ResultObj> ResumePostProcessForciblyReceiver = () => { return null; };

        /// <summary>
        /// Resume後処理設定を変更します。
        /// </summary>
        public ResultObj ResumePostProcessForcibly()
        {
            var ret = this.ResumePostProcessForciblyReceiver();
            // A null ResultObj, the default, logs as the bare prefix.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::ResumePostProcessForcibly::" + ret);
            return ret;
        }

        /// <summary>
        /// サスペンドモードの変更のイベントを宣言します。
        /// </summary>
        public event Action<SuspendMode> ChangeSuspendModeEvent = (mode) => { };

        /// <summary>
        /// サスペンドモードが変更されたことを通知します。
        /// </summary>
        public void ChangeSuspendMode(SuspendMode mode)
        {
            // Logs only the event name; the mode itself is not traced.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::ChangeSuspendMode::");
            if (this.ChangeSuspendModeEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    // The mode was queued as the state object and is cast back to SuspendMode
                    // here.
                    this.ChangeSuspendModeEvent((SuspendMode)obj);
                }), mode);
            }
        }
        /// <summary>
        /// サスペンドモードが変更されたことを通知するイベントを宣言します。
        /// </summary>
        public event Action EffectiveSuspendModeEvent = () => { };

        /// <summary>
        /// サスペンドモードが変更されたことを通知します。
        /// </summary>
        public void EffectiveSuspendMode()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::EffectiveSuspendMode::");
            if (this.EffectiveSuspendModeEvent != null)
            {
                // This QueueUserWorkItem overload passes null as state, and the lambda ignores
                // obj.
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    this.EffectiveSuspendModeEvent();
                }));
            }
        }

        /// <summary>
        /// サスペンドモードが変更されたことを通知するイベントを宣言します。
        /// </summary>
        public event Action UnEffectiveSuspendModeEvent = () => { };

        /// <summary>
        /// サスペンドモードが変更されたことを通知します。
        /// </summary>
        public void UnEffectiveSuspendMode()
        {
            // The trace text reads UnEffectiveSuspendModeEvent, unlike the method name, so log
            // searches must use that form.
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Event::UnEffectiveSuspendModeEvent::");
            if (this.UnEffectiveSuspendModeEvent != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(
                (obj => {
                    this.UnEffectiveSuspendModeEvent();
                }));
            }
        }

    }
}
