/*
 * Forwards a file verification on/off flag to whatever ChangeFileVerificationReceiver is assigned,
 * after writing a trace entry with the new value. The default receiver ignores it.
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
        /// ファイル検証状態変更があったときのイベントを宣言します。
        /// </summary>
        public System.Action<bool> ChangeFileVerificationReceiver = (verifyFiles)=> { };

        /// <summary>
        /// ファイル検証状態を変更します。
        /// </summary>
        public void ChangeFileVerification(bool verifyFiles)
        {
            this.LogAccessWrapper.WriteLogFile(Level.TRACE, "Command::ChangeFileVerification::"+verifyFiles.ToString());
            // Synchronous, so the receiver has handled the flag before this method returns.
            this.ChangeFileVerificationReceiver(verifyFiles);
        }
    }
}
