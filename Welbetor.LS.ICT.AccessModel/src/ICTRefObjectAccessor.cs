/*
 * Fetches a proxy for the ICTRefObject type from an IPC server named by this assembly's GUID,
 * caches it with the time it was fetched, and forwards status reads and commands (exit, priority,
 * correction parameters, start, stop, pause, resume) to it. UpdateRefObject is the only member
 * that fills the cache and sets availability to true; the constructor calls it once. Each
 * forwarding member checks for a null proxy first and gives a fallback: -1, Unknown, or a failed
 * ResultObj holding RefObjErrorException. IsAvailable probes the proxy and can only clear the
 * flag, so callers such as ICTAccessor call UpdateRefObject before trusting it.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    /// <summary>
    /// Client-side wrapper that caches the remote object and turns every remote failure into a
    /// ResultObj with Result false.
    /// </summary>
    public class ICTRefObjectAccessor
    {
        /// <summary>
        /// Null until UpdateRefObject succeeds, and reset to null whenever a refresh fails.
        /// </summary>
        private ICTRefObject refObject;
        private string serverName;
        private bool isAvailable;

        /// <summary>
        /// Holds default(DateTime) whenever no proxy is cached.
        /// </summary>
        private DateTime getRefObjectTime;
        /// <summary>
        /// Used only by UpdateRefObject to fetch the proxy by server name and type.
        /// </summary>
        IPCClientManager clientManager  = new IPCClientManager();

        public ICTRefObjectAccessor()
        {
            // The IPC port name is the GUID of this assembly, so client and server must agree on
            // that GUID.
            serverName = GUIDGetter.GetGUIDFromThisAssembly();
            // If no server is running yet, this leaves the accessor unavailable rather than
            // throwing, because UpdateRefObject catches every exception.
            this.UpdateRefObject();
        }

        //=============================================
        // IPCサーバー名
        //=============================================
        public string ServerName 
        {
            get
            {
                return this.serverName;
            }
        }

        //=============================================
        // 有効な状態化を確認
        //=============================================
        public bool IsAvailable
        {
            // Every read makes a remote call. With no cached proxy, reading ConnectCheck throws a
            // NullReferenceException, which the catch turns into false.
            get
            {
                try
                {
                    // Any remoting failure marks the cache unavailable; success does not set it
                    // back to true, only UpdateRefObject does.
                    int i = refObject.ConnectCheck;
                }
                catch
                {
                    // Once false, the flag stays false until a later UpdateRefObject succeeds,
                    // even if the server comes back.
                    this.isAvailable = false;
                }
                return this.isAvailable;
            }
        }

        //=============================================
        // オブジェクトを取得した時刻
        //=============================================
        public DateTime GetRefObjectTime
        {
            get
            {
                return this.getRefObjectTime;
            }
        }

        //=============================================
        // プロセスID
        //=============================================
        public int ProcessID
        {
            get
            {
                try
                {
                    // -1 means no server is connected or it could not be reached.
                    return this.refObject == null ? -1 : this.refObject.ProcessID;
                }
                catch
                {
                    return -1;
                }
            }
        }

        //=============================================
        // プロセスの優先度
        //=============================================
        public PriorityEnum Priority
        {
            get
            {
                try
                {
                    // With no cached object this gives Unknown, the same as on a failed call.
                    return this.refObject == null ? PriorityEnum.Unknown : this.refObject.Priority;
                }
                catch
                {
                    return PriorityEnum.Unknown;
                }
            }
        }

        //=============================================
        // 現在の処理の進捗値
        //=============================================
        public decimal WorkingJobProgressValue
        {
            get
            {
                try
                {
                    // -1 is the fallback progress value, both with no proxy and after a failed
                    // remote call.
                    return this.refObject == null ? -1: this.refObject.WorkingJobProgressValue;
                }
                catch
                {
                    return -1;
                }
            }
        }

        //=============================================
        // プロセス強制終了メソッド
        //=============================================
        internal ResultObj ExitApplication()
        {
            // ExitImageCorrectionTool kills the process itself when this returns a failed result.
            try
            {
                if (this.refObject != null)
                {
                    return refObject.ExitApplication();
                }
                else
                {
                    // RefObjErrorException marks the no-proxy case, so callers can tell it apart
                    // from a remote exception returned by the catch below.
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                // The exception is handed back inside the result instead of being rethrown, so the
                // caller's lock-protected steps keep running.
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // プロセスの優先度を変更
        //=============================================
        internal ResultObj ChangePriority(PriorityEnum  priority)
        {
            // ICTAccessor ignores the returned result in both places it calls this.
            try
            {
                if (this.refObject != null)
                {
                    // The server's own ResultObj is passed through unchanged.
                    return refObject.ChangePriority(priority);
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }


        //=============================================
        // オブジェクトを更新する
        //=============================================
        public ResultObj UpdateRefObject()
        {
            try
            {
                //RefoObjのキャッシュ
                this.refObject = (ICTRefObject)clientManager.GetClassRefObject_FromServer(this.serverName, typeof(ICTRefObject));
                // Availability and timestamp are set only after the cast succeeds, so a proxy of
                // the wrong type counts as a failure.
                this.isAvailable = true;
                this.getRefObjectTime = DateTime.Now;
                return new ResultObj { Result = true };
            }
            catch (Exception exp)
            {
                // All three fields are cleared together: afterwards IsAvailable is false,
                // ProcessID is -1 and GetRefObjectTime is default.
                this.refObject = null;
                this.isAvailable = false;
                this.getRefObjectTime = default(DateTime);
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // 画像の補正を実施するには、事前に本メソッドで
        // コンソール起動時のパラメータを送る必要がある
        //=============================================
        public ResultObj SetCorrectParameter(string[] args)
        {
            try
            {
                if (this.refObject != null)
                {
                    // The argument array goes to the server as given; no check is made here.
                    return this.refObject.SetCorrectParameter(args);
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // 画像の補正処理を開始
        //=============================================
        public ResultObj ExecCorrection(string inputPath, string outputPath)
        {
            try
            {
                if (this.refObject != null)
                {
                    // Both paths are passed on unchanged, so their meaning depends on the server's
                    // working directory and rules.
                    return this.refObject.ExecCorrection(inputPath, outputPath);
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // 画像の補正処理を停止
        //=============================================
        public ResultObj StopCorrection()
        {
            try
            {
                if (this.refObject != null)
                {
                    return this.refObject.StopCorrection();
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // 実行中の処理を一時停止
        //=============================================
        public ResultObj Pause()
        {
            try
            {
                if (this.refObject != null)
                {
                    return this.refObject.Pause();
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }

        //=============================================
        // 一時停止した処理を再開
        //=============================================
        public ResultObj Restart()
        {
            try
            {
                if (this.refObject != null)
                {
                    return this.refObject.Restart();
                }
                else
                {
                    return new ResultObj { Result = false, Exception = new RefObjErrorException() };
                }
            }
            catch (Exception exp)
            {
                return new ResultObj { Result = false, Exception = exp };
            }
        }
    }

    /// <summary>
    /// This exception carries no message; only its type tells a caller that no proxy was cached.
    /// </summary>
    [Serializable]
    public class RefObjErrorException : Exception
    {
        public RefObjErrorException() { }
    }


}
