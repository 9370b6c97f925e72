/*
 * Remote object whose public methods each forward to a matching public Func field; its properties
 * carry a process ID, a priority and a job progress value. The Func fields start as delegates that
 * return ResultObj.FalseDefault, so a call made before the serving side assigns its handlers
 * reports failure instead of throwing. Dispose sets every delegate to null, after which the
 * forwarding methods can no longer be called; the stored values are kept.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    [Serializable]
    public class ICTRefObject : ClassRefObject, IDisposable
    {

        /// <summary>
        /// The three values below are plain stored properties with no checks; nothing in this class
        /// ties them to a running process.
        /// </summary>
        private int processID;

        /// <summary>
        /// Setting Priority does not change any process priority. Only ChangePriority runs a
        /// handler, and that path does not update this value here.
        /// </summary>
        private PriorityEnum priority;

        /// <summary>
        /// Progress is kept exactly as given, with no range check.
        /// </summary>
        private decimal workingJobProgressValue;

        //================================================================================
        //
        // 以下のアクションには絶対に値を設定をしないこと
        //
        //================================================================================
        public Func<ResultObj> exitApplicationAction = delegate()
        {
            // Every unassigned handler returns the same shared FalseDefault object, which has
            // Result false and carries a DummyException.
            return ResultObj.FalseDefault;
        };
        public Func<string[], ResultObj> setCorrectParameterAction = delegate(string[] args)
        {
            return ResultObj.FalseDefault;
        };
        /// <summary>
        /// Arguments reach the handler in the order ExecCorrection receives them: input path first,
        /// then output path.
        /// </summary>
        public Func<string, string, ResultObj> execCorrectionAction = delegate(string input, string output)
        {
            return ResultObj.FalseDefault;
        };
        public Func<ResultObj> stopCorrectionAction = delegate()
        {
            return ResultObj.FalseDefault;
        };   
        public Func<ResultObj> pauseAction = delegate()
        {
            return ResultObj.FalseDefault;
        };
        public Func<ResultObj> restartAction = delegate()
        {
            return ResultObj.FalseDefault;
        };
        /// <summary>
        /// The requested priority is passed through, and the Priority property is left unchanged.
        /// </summary>
        public Func<PriorityEnum, ResultObj> changePriorityAction = delegate(PriorityEnum priority)
        {
            return ResultObj.FalseDefault;
        };


        //================================================================================
        //
        // プロセスID
        //
        //================================================================================
        public int ProcessID
        {
            get
            {
                return this.processID;
            }
            set
            {
                this.processID = value;
            }
        }

        //================================================================================
        //
        // プロセスの優先度
        //
        //================================================================================
        public PriorityEnum Priority
        {
            get
            {
                return this.priority;
            }
            set
            {
                this.priority = value;
            }
        }

        //================================================================================
        //
        // 実行中のジョブの進捗
        //
        //================================================================================
        public decimal WorkingJobProgressValue
        {
            get
            {
                return this.workingJobProgressValue;
            }
            set
            {
                this.workingJobProgressValue = value;
            }
        }


        //================================================================================
        //
        // プロセス終了メソッド
        //
        //================================================================================
        public ResultObj ExitApplication()
        {
            // Returns whatever the handler returns; with the default handler, that is a false
            // Result.
            return exitApplicationAction();
        }

        //================================================================================
        //
        // 補正パラメータを設定
        //
        //================================================================================
        public ResultObj SetCorrectParameter(string[] args)
        {
            // The args array goes to the handler unchanged and unchecked, including when it is
            // null.
            return setCorrectParameterAction(args);
        }

        //================================================================================
        //
        // 補正を実施（処理開始）
        //
        //================================================================================
        public ResultObj ExecCorrection(string inputPath, string outputPath)
        {
            return execCorrectionAction(inputPath, outputPath);
        }

        //================================================================================
        //
        // 処理の停止
        //
        //================================================================================
        public ResultObj StopCorrection()
        {
            // Stop, Pause and Restart each just call their handler; any ordering between them,
            // such as pausing before restarting, is left to the handler.
            return stopCorrectionAction();
        }


        //================================================================================
        //
        // 処理の一時停止
        //
        //================================================================================
        public ResultObj Pause()
        {
            return pauseAction();
        }

        //================================================================================
        //
        // 一時停止した処理を再開
        //
        //================================================================================
        public ResultObj Restart()
        {
            return restartAction();
        }

        //================================================================================
        //
        // プロセスの優先度を変更
        //
        //================================================================================
        public ResultObj ChangePriority(PriorityEnum priority)
        {
            return changePriorityAction(priority);
        }


        /// <summary>
        /// Overrides ClassRefObject's abstract Dispose and clears all seven handlers; ProcessID,
        /// Priority and WorkingJobProgressValue keep their values.
        /// </summary>
        public override void Dispose()
        {
            this.exitApplicationAction = null;
            this.setCorrectParameterAction = null;
            this.execCorrectionAction = null;
            this.stopCorrectionAction = null;
            this.pauseAction = null;
            this.restartAction = null;
            this.changePriorityAction = null;
            GC.SuppressFinalize(this);

        }
    }
}
