/*
 * Turns callbacks from an ICTAccessor into log entries and progress reports for one named action.
 * The constructor stores its arguments and hooks three private handlers onto the accessor. Each
 * handler goes through SetMessage, which takes a lock and, when asked, writes the log and adds the
 * entry to the PostProcess target. It then hands a scaled progress value and a prefixed message to
 * the ProgressChange delegate. The end-of-job handler records the status and clears the flag that
 * callers poll, and ResetItems unhooks the handlers and drops the references once the work is
 * finished.
 */
using System;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.ICT.AccessModel;


namespace Welbetor.LS.CVPP.CVPPController
{
    /// <summary>
    /// ImageCorrectionTool処理の進捗状況インスタンス
    /// </summary>
    class ImageCorrectionToolReceiver
    {
        private LogAccessWrapper logAccessWrapper = null;
        private ICTAccessor accessor = null;
        private PostProcess target = null;
        private string actionName = "";
        private decimal progressRatio = 0;
        private decimal progressOffset = 0;
        /// <summary>
        /// Highest progress value received so far. SetDelegate and ResetItems set it back to zero,
        /// and SetProgressChange raises it, so the reported position never moves backwards.
        /// </summary>
        private decimal maxProgressValue = 0; //進捗状況の表記位置を統一するための最大値保持項目
        private EndJobStatusEnum? endStatus = null;
        /// <summary>
        /// Field initializers run before this body, so the progressChange argument replaces the
        /// no-op default. SetDelegate runs last, after every field it relies on has been set.
        /// </summary>
        public ImageCorrectionToolReceiver(LogAccessWrapper logAccessWrapper, Action<decimal?, string> progressChange, ICTAccessor accessor, PostProcess target, string actionName, decimal progressRatio, decimal progressOffset)
        {
            this.logAccessWrapper = logAccessWrapper;
            this.progressChange = progressChange;
            this.accessor = accessor;
            this.target = target;
            this.actionName = actionName;
            this.progressRatio = progressRatio;
            this.progressOffset = progressOffset;

            // デリゲート格納
            SetDelegate(this.accessor);
        }
        /// <summary>
        /// ログ処理
        /// </summary>
        public LogAccessWrapper LogAccessWrapper
        {
            get
            {
                return logAccessWrapper;
            }
        }
        /// <summary>
        /// 進捗報告処理
        /// </summary>
        public Action<decimal?, string> ProgressChange
        {
            get
            {
                return progressChange;
            }
            set
            {
                progressChange = value;
            }
        }
        /// <summary>
        /// ICTのアクセスインスタンス
        /// </summary>
        public ICTAccessor Accessor
        {
            get
            {
                return accessor;
            }
        }
        /// <summary>
        /// 後処理情報
        /// </summary>
        public PostProcess Target
        {
            get
            {
                return target;
            }
        }
        private object message_lock_object = new object();
        /// <summary>
        /// Always overwritten by the constructor argument before any handler can run.
        /// </summary>
        private Action<decimal?, string> progressChange = (value, message) => { };
        /// <summary>
        /// True from construction until ReceiveEndJob runs; nothing sets it back to true.
        /// </summary>
        private bool do_working_correction_tool = true;
        /// <summary>
        /// 処理実行を継続するか
        /// Jobが終了したことを確認するまではTrueを返す
        /// </summary>
        public bool Do_working_correction_tool
        {
            get
            {
                return do_working_correction_tool;
            }
        }
        /// <summary>
        /// 呼び出し元のアクション名
        /// </summary>
        public string ActionName
        {
            get
            {
                return actionName;
            }
        }
        /// <summary>
        /// ログメッセージなどListにして一覧表記するときメッセージ内容アイテム数変化により表示位置が分からなくなることを防止するための
        /// 表示の進捗割合
        /// </summary>
        public decimal ProgressRatio
        {
            get
            {
                return progressRatio;
            }
        }
        /// <summary>
        /// ログメッセージなどListにして一覧表記するときメッセージ内容アイテム数変化により表示位置が分からなくなることを防止するための
        /// 表示の進捗割合オフセット値
        /// </summary>
        public decimal ProgressOffset
        {
            get
            {
                return progressOffset;
            }
        }
        /// <summary>
        /// ログメッセージなどListにして一覧表記するときメッセージ内容アイテム数変化により表示位置が分からなくなることを防止するための
        /// 最大値保持項目
        /// </summary>
        public decimal MaxProgressValue
        {
            get
            {
                return maxProgressValue;
            }
            set
            {
                maxProgressValue = value;
            }
        }
        /// <summary>
        /// 実行済みのマクロの終了ステータス
        /// </summary>
        public EndJobStatusEnum? EndStatus
        {
            get
            {
                return endStatus;
            }
            set
            {
                endStatus = value;
            }
        }

        /// <summary>
        /// Plain assignment replaces whatever handlers the accessor already held, so only the
        /// latest receiver gets the callbacks.
        /// </summary>
        private void SetDelegate(ICTAccessor accessor)
        {
            // 処理の実装
            accessor.SendMessageAction = ReceiveSendMessage;
            accessor.ProgressChangeAction = ReceiveProgressChange;
            accessor.EndJobAction = ReceiveEndJob;
            //進捗状況の表記位置を統一するための最大値リセット
            maxProgressValue = 0;
        }
        /// <summary>
        /// 最終実行時の内部の設定項目のリセット
        /// </summary>
        public void ResetItems()
        {
            // 処理削除
            accessor.SendMessageAction = null;
            accessor.ProgressChangeAction = null;
            accessor.EndJobAction = null;
            // The handlers are cleared before the accessor reference is dropped, because they can
            // only be reached through it.
            accessor = null;
            target = null;
            logAccessWrapper = null;
            maxProgressValue = 0;
        }

        #region ICTデリゲート
        private void ReceiveSendMessage(MessageLevelEnum level, string message)
        {
            // A log entry is written only when the message is non-empty. A call with an empty
            // message still reaches SetProgressChange, which then returns without reporting
            // because there is no progress either.
            SetMessage(CastLogLevelEnum(level), message, null, message != null && message != "");
        }
        private void ReceiveProgressChange(decimal progress, MessageLevelEnum level, string message)
        {
            // With an empty message the log is skipped but the progress value is still forwarded
            // to ProgressChange.
            SetMessage(CastLogLevelEnum(level), message, progress, message != null && message != "");
        }
        private void ReceiveEndJob(EndJobStatusEnum result, string message)
        {
            if (message != null && message != "")
            {
                // The end message passes false for isUpdateLastMessage. Its level comes from the
                // result: Completed gives Information and any other status gives Error.
                SetMessage(CastLogLevelEnum(result), message, null, true, false);
            }
            // Do_working_correction_tool stays true until this point, so callers polling it keep
            // waiting until the job reports its end; the end status is set after the message is
            // written and before the flag is cleared, so a poller that sees the end also sees it.
            endStatus = result;
            do_working_correction_tool = false;
        }
        #endregion

        /// <summary>
        /// Convenience overload that always asks the target to update its last message.
        /// </summary>
        public void SetMessage(LogLevelEnum level, string message, decimal? progress, bool writeLog)
        {
            SetMessage(level, message, progress, writeLog, true);
        }

        public void SetMessage(LogLevelEnum level, string message, decimal? progress, bool writeLog, bool isUpdateLastMessage)
        {
            // Keeps the log write, the target entry, the maxProgressValue update and the delegate
            // call for one message together, so concurrent callers do not interleave them.
            lock (message_lock_object)
            {
                //ログを記録
                if (writeLog == true)
                {
                    // Error entries go through WriteLog, while Information and Warning entries go
                    // only through WriteLogFile.
                    if (level == LogLevelEnum.Error)
                    {
                        LogAccessWrapper.WriteLog(PostProcessLog.CastLogLevel(level), actionName, message);
                    }
                    else
                    {
                        LogAccessWrapper.WriteLogFile(PostProcessLog.CastLogLevel(level), actionName, message);
                    }

                    // Runs only when writeLog is true, so entries without text never reach the
                    // target.
                    target.AddLog(level, actionName, message, isUpdateLastMessage);
                }

                //イベントに登録するデリゲートを呼び出す。(Form表示をするメソッドを呼ぶ)
                SetProgressChange(progress, message);
            }
        }

        /// <summary>
        /// イベントに登録するデリゲートを呼び出す(Form表示をするメソッドを呼ぶ)
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="message"></param>
        private void SetProgressChange(decimal? progress, string message = "")
        {
            //進捗状況の値の設定処理

            //Check
            if (progress == null && (message == null || message == ""))
            {
                // Neither a value nor text is present, so the delegate is not called at all.
                return;
            }
            decimal? setResultCurrentValue = null;
            if (progress != null)
            {
                //ログメッセージなどListにして一覧表記するときメッセージ内容アイテム数変化により表示位置が分からなくなることを防止するための
                //最大値チェック
                if (maxProgressValue < progress)
                {
                    maxProgressValue = progress.Value;
                }
                // Example with ratio 0.5 and offset 20: progress 40 gives 0.5*40+20 = 40. A later
                // progress of 30 leaves the maximum at 40, so the result is still 40 rather than
                // 35.
                setResultCurrentValue = (progressRatio * maxProgressValue) + progressOffset;
            }
            //WorkFlowのメッセージ形式を作る
            string setMessage = null;
            if (message != null && message != "")
            {
                // The action name prefix identifies which action produced the line, e.g.
                // "Correct:done" for actionName "Correct".
                setMessage = actionName + ":" + message;
            }
            //Form側のデリゲートメソッドの実行
            ProgressChange(setResultCurrentValue, setMessage);
        }

        public static LogLevelEnum CastLogLevelEnum(MessageLevelEnum level)
        {
            if (level == MessageLevelEnum.Information)
            {
                return LogLevelEnum.Information;
            }
            else if (level == MessageLevelEnum.Warning)
            {
                return LogLevelEnum.Warning;
            }
            else
            {
                // Every level other than Information and Warning, including undefined enum values,
                // is treated as an error.
                return LogLevelEnum.Error;
            }
        }

        public static LogLevelEnum CastLogLevelEnum(EndJobStatusEnum endStatus)
        {
            if (endStatus == EndJobStatusEnum.Completed)
            {
                return LogLevelEnum.Information;
            }
            else
            {
                // Aborted, and any other non-Completed status, is logged at Error level.
                return LogLevelEnum.Error;
            }
        }

        public static StatusEnum CastStatusEnum(EndJobStatusEnum endStatus)
        {
            if (endStatus == EndJobStatusEnum.Completed)
            {
                return StatusEnum.Completed;
            }
            else if (endStatus == EndJobStatusEnum.Aborted)
            {
                return StatusEnum.Aborted;
            }
            else
            {
                // Every status other than Completed and Aborted, including undefined values,
                // becomes Error.
                return StatusEnum.Error;
            }
        }

    }
}
