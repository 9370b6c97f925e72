/*
 * Launches an external program when a job trigger fires, putting the measurement data path into
 * the trigger's argument template, and logs the outcome. One shared instance is exposed through
 * Instance. LogAccessWrapper must be set before StartTrigger is called, because the log call at
 * the end runs in every case. StartTrigger counts a launch as successful once the process starts
 * and does not wait for it to exit.
 */
using System;
using System.Diagnostics;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;

namespace Welbetor.LS.CVPP.CVPPController {
    /// <summary>
    /// プロセス実行
    /// </summary>
    public class ProcessExecution {

        /// <summary>
        /// シーケンスのインスタンス
        /// </summary>
        static ProcessExecution processExecution = new ProcessExecution();

        /// <summary>
        /// シーケンスのインスタンス
        /// </summary>
        public static ProcessExecution Instance {
            get {
                return processExecution;
            }
        }

        /// <summary>
        /// 実際の計測結果格納先パス
        /// </summary>
        private static readonly string MeasurementDataPathWord = "<MeasurementDataPath>";

        /// <summary>
        /// トリガーの発生種別
        /// </summary>
        public enum TriggerKindsEnum{
            /// <summary>
            /// ジョブ開始トリガー
            /// </summary>
            StartJobTrigger,
            /// <summary>
            /// ジョブ終了トリガー
            /// </summary>
            EndJobTrigger,
            /// <summary>
            /// コピー移動開始トリガー
            /// </summary>
            StartCopyMoveTrigger,
            /// <summary>
            /// コピー移動終了トリガー
            /// </summary>
            EndCopyMoveTrigger,
            /// <summary>
            /// 解析開始トリガー
            /// </summary>
            StartAnalysisTrigger,
            /// <summary>
            /// 解析終了トリガー
            /// </summary>
            EndAnalysisTrigger
        }

        /// <summary>
        /// ログアクセス
        /// </summary>
        private LogAccessWrapper logAccessWrapper;

        /// <summary>
        /// ログアクセス
        /// </summary>
        public LogAccessWrapper LogAccessWrapper {
            get {
                return logAccessWrapper;
            }
            set {
                logAccessWrapper = value;
            }
        }

        /// <summary>
        /// トリガー処理開始
        /// </summary>
        /// <param name="triggerKind">発生したトリガーの種類</param>
        /// <param name="jobTrigger">ジョブトリガーオブジェクト</param>
        /// <param name="targetPath">ファイルパス</param>
        /// <returns>処理の開始が成功か</returns>
        public bool StartTrigger(TriggerKindsEnum triggerKind, JobTrigger jobTrigger, string targetPath) {
          
            bool ret = false;
            // A successful launch is logged at TRACE; the catch block raises this to Error.
            Logger.Level level = Logger.Level.TRACE;
            // Starts empty so the log line can still be built if Replace throws.
            string argument = "";
            string errMg = "";

            try {
                // Every occurrence of the placeholder is replaced, e.g. "-in
                // <MeasurementDataPath>" with targetPath "D:\data" becomes "-in D:\data".
                argument = jobTrigger.Argument.Replace(MeasurementDataPathWord, targetPath);
                // Process.Start can return null when no new process is started, so the
                // null-conditional skips Dispose then; disposing releases only the handle, not the
                // program.
                System.Diagnostics.Process.Start(jobTrigger.ExecutableFilePath, argument)?.Dispose();
                ret = true;
            }
            catch (Exception e) {
                // Any failure, such as a missing executable or a null Argument, is logged and
                // turned into a false result instead of being thrown.
                errMg = e.Message;
                level = Logger.Level.Error;
            }

            // The message joins the trigger kind, the error text (empty on success), the
            // executable path and the final argument.
            LogAccessWrapper.WriteLog(level, "",
                triggerKind.ToString() + " " + errMg + " " + jobTrigger.ExecutableFilePath + " " + argument);

            return ret;

        }

    }
}
