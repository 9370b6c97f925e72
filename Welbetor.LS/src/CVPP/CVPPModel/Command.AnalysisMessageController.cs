/*
 * Routes analysis message controller start and stop, and protocol collection, through the shared
 * command hub to delegate fields that other code assigns. Start and stop write a trace entry, then
 * return whatever their receiver returns. Until the receivers are replaced, start and stop return
 * false and collection does nothing.
 */
using System;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.MeasurementIPCModel;
using Logger = Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// Commandクラスです。
    /// </summary>
    public partial class CommandBase
    {
        /// <summary>
        /// メッセージコントローラ情報取得のイベントを宣言します。
        /// </summary>
        public Func<bool> StartAnalysisMessageControllerReceiver = () => { return false; };

        /// <summary>
        /// メッセージコントローラを起動します。
        /// </summary>
        /// <returns>
        /// 成功の場合はtruen、それ以外はfalseを返却します。
        /// </returns>
        public bool StartAnalysisMessageController()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::StartAnalysisMessageController::");
            // The default receiver also returns false, so a false result alone does not tell a
            // failed start from an unassigned receiver.
            return this.StartAnalysisMessageControllerReceiver();
        }

        /// <summary>
        /// メッセージコントローラ情報取得のイベントを宣言します。
        /// </summary>
        public Func<bool> StopAnalysisMessageControllerReceiver = () => { return false; };

        /// <summary>
        /// メッセージコントローラを終了します。
        /// </summary>
        /// <returns>
        /// 成功の場合はtruen、それ以外はfalseを返却します。
        /// </returns>
        public bool StopAnalysisMessageController()
        {
            this.LogAccessWrapper.WriteLogFile(Logger.Level.TRACE, "Command::StopAnalysisMessageController::");
            return this.StopAnalysisMessageControllerReceiver();
        }

        /// <summary>
        /// アナリシスのガイド情報収集のイベントを宣言します。
        /// </summary>
        public Action CollectAnalysisProtocolsReceiver = () => { };

        /// <summary>
        /// アナリシスのガイド情報を収集します
        /// </summary>
        public void CollectAnalysisProtocols()
        {
            // Runs synchronously on the caller's thread and writes no trace entry.
            this.CollectAnalysisProtocolsReceiver();
        }
    }
}
