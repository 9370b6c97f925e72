/*
 * Gives client code one process-wide entry point to the post-processor. The singleton finds the
 * install through the registry, fetches a proxy to the published CVPPRefObject over IPC, and can
 * launch the executable and wait until the proxy answers. Every forwarding method checks the
 * cached proxy and calls through it. A missing proxy (RefObjErrorException) or any thrown
 * exception is turned into a ResultObj with Result false, so callers never see remoting
 * exceptions. The cached proxy is replaced only by UpdateRefObject, so after the server restarts a
 * caller must refresh it; RunPostProcessor does this while it waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    public class CVPPRefObjectAccessor
    {
        /// <summary>
        /// Created when the type is first used, so the registry check and the first connection
        /// attempt run at that moment. CheckInstall is never called again, so the install state is
        /// fixed for the life of the process.
        /// </summary>
        private static CVPPRefObjectAccessor instance = new CVPPRefObjectAccessor();
        /// <summary>
        /// Source of the proxy object fetched in UpdateRefObject.
        /// </summary>
        private IPCClientManager clientManager = new IPCClientManager();
        /// <summary>
        /// Cached proxy; null until a fetch succeeds and after any failed fetch. Every forwarding
        /// method tests it first.
        /// </summary>
        private CVPPRefObject refObject;
        private bool isInstalled;
        private string installedPath;
        private string exeFilePath;
        private string serverName;
        /// <summary>
        /// Cached connection flag. UpdateRefObject sets it either way, and the IsAvailable getter
        /// can only clear it.
        /// </summary>
        private bool isAvailable;
        /// <summary>
        /// Time of the last successful proxy fetch, or default(DateTime) after a failed one.
        /// </summary>
        private DateTime getRefObjectTime;

        public static CVPPRefObjectAccessor Instance
        {
            get { return instance; }
        }

        public bool IsInstalled
        {
            get { return isInstalled; }
        }

        public String InstalledPath
        {
            get { return installedPath; }
        }

        public string EXEFilePath
        {
            get { return exeFilePath; }
        }

        public String ServerName
        {
            get { return serverName; }
        }

        public bool IsAvailable
        {
            get
            {
                try
                {
                    // Reading a field of a remote proxy is a round trip to the server, so an
                    // unreachable server throws here; the discard exists only to force that read.
                    // A null refObject throws NullReferenceException, which is caught the same way
                    // and leaves the flag false.
                    var _ = refObject.ConnectCheck;
                }
                catch (Exception)
                {
                    isAvailable = false;
                }
                // A successful probe does not set the flag. Once it is false it stays false until
                // UpdateRefObject succeeds.
                return isAvailable;
            }
        }

        public DateTime GetRefObjectTime
        {
            get { return getRefObjectTime; }
        }

        /// <summary>
        /// ポスト処理一時停止中かどうか
        /// </summary>
        public bool IsSuspend
        {
            get
            {
                try
                {
                    // Both a missing proxy and a failed remote read report false, so "not
                    // suspended" and "unreachable" look the same.
                    return refObject != null ? refObject.IsSuspend : false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// ポスト処理一時停止状態カウンター
        /// </summary>
        public int SuspendCounter
        {
            get
            {
                try
                {
                    // -1 is returned both when no proxy is held and when the remote read fails.
                    return refObject != null ? refObject.SuspendCounter : -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// ポスト処理の一時停止状態
        /// </summary>
        public SuspendMode SuspendMode
        {
            get
            {
                try
                {
                    // Unknown doubles as the answer for "no proxy" and "read failed".
                    return refObject != null ? refObject.SuspendMode : SuspendMode.Unknown;
                }
                catch (Exception)
                {
                    return SuspendMode.Unknown;
                }
            }
        }

        /// <summary>
        /// 処理中ジョブ数
        /// </summary>
        public int WorkJobCount
        {
            get
            {
                try
                {
                    return refObject != null ? refObject.WorkJobCount : -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// 処理中ジョブの進捗割合
        /// </summary>
        public decimal WorkingJobProgressValue
        {
            get
            {
                try
                {
                    // Falls back to -1 like the integer counters above.
                    return refObject != null ? refObject.WorkingJobProgressValue : -1;
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }

        private CVPPRefObjectAccessor()
        {
            // The server name is the GuidAttribute value of this assembly, the same name
            // IPCServerManager.CreateServer uses by default. So client and server meet on one
            // channel when both load this assembly.
            serverName = GUIDGetter.GetGUIDFromThisAssembly();

            CheckInstall();

            // The post-processor may not be running yet; a failed fetch is only recorded in the
            // fields and does not throw.
            UpdateRefObject();
        }

        private bool CheckInstall()
        {

            // State is cleared first, so a failed check leaves all three values unset.
            isInstalled = false;
            installedPath = null;
            exeFilePath = null;

            string path;
            var ret = InstallChecker.CheckInstall("Welbetor", "CVPostProcessor", out path);
            if (ret)
            {
                var exePath = Path.Combine(path, "CVPostProcessor.exe");
                // The registry flag alone is not enough: the executable must also exist in the
                // registered folder before the install counts.
                if (File.Exists(exePath))
                {
                    isInstalled = ret;
                    installedPath = path;
                    exeFilePath = exePath;
                }
            }

            return isInstalled;

        }

        /// <summary>
        /// Returns true once the server answers within timeout seconds. An install is required, and
        /// an already reachable server gives true at once without starting another process.
        /// </summary>
        public bool RunPostProcessor(int timeout)
        {
            if (!isInstalled) return false;

            // This only probes the cached proxy. If that proxy is null or stale, a new process is
            // started even when a server is running.
            if (IsAvailable)
            {
                return true;
            }

            var ret = false;

            try
            {
                using Process process = new Process();
                // With UseShellExecute true the process is started through the shell; the redirect
                // flags must stay false, because redirection is not allowed in that mode.
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = exeFilePath,
                    UseShellExecute = true,
                    CreateNoWindow = false,
                    RedirectStandardInput = false,
                    RedirectStandardOutput = false,
                    RedirectStandardError = false,
                };
                process.Start();



                var startTime = DateTime.Now;
                TimeSpan timeSpan = TimeSpan.Zero;
                // Polls about every 50 ms plus the time each fetch takes, so a timeout of 10
                // allows at most about 200 attempts. Each attempt re-fetches the proxy because the
                // cached one may point at no server.
                while (timeSpan.TotalSeconds < timeout)
                {
                    // If the launched process exits, waiting stops and the result stays false,
                    // even if some other process is serving the channel.
                    if (process.HasExited) break;

                    UpdateRefObject();

                    if (IsAvailable)
                    {
                        ret = true;
                        break;
                    }
                    Thread.Sleep(50);

                    timeSpan = (DateTime.Now - startTime);
                }

                if (!ret)
                {
                    // Only a process still running after a failed wait is killed. The using block
                    // disposes the Process object on every path.
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }

            }
            catch (Exception)
            {
                // Start failures and errors from Kill all end as false, with no error detail kept.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Replaces the cached proxy. On failure the cache is set to null, so every forwarding
        /// method reports RefObjErrorException instead of calling through an old proxy. Success
        /// here only means a proxy was obtained; IsAvailable is what probes it.
        /// </summary>
        public ResultObj UpdateRefObject()
        {
            try
            {
                refObject = (CVPPRefObject)clientManager.GetClassRefObject_FromServer(serverName, typeof(CVPPRefObject));
                isAvailable = true;
                getRefObjectTime = DateTime.Now;
                return new ResultObj() { Result = true };
            }
            catch (Exception e)
            {
                refObject = null;
                isAvailable = false;
                getRefObjectTime = default(DateTime);
                return new ResultObj() { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// This is the pattern for every forwarding method below. A null proxy gives Result false
        /// with RefObjErrorException, and a thrown exception is wrapped with Result false.
        /// Otherwise the server's ResultObj is returned as it arrives.
        /// </summary>
        public ResultObj AddPostProcess(string path)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.AddPostProcess(path);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }

        }

        public ResultObj AddPostProcess(string dataPath, string postProcessPath)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.AddPostProcess(dataPath, postProcessPath);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// この１ポストのポスト処理を行うよう登録
        /// </summary>
        /// <param name="path">データフォルダのパス</param>
        /// <returns></returns>
        [Obsolete("CVPPParameterオブジェクトを引数にとるAddPostProcessメソッドを使用してください。")]
        public ResultObj AddPostProcess(string path, PostProcessAction actions, FileMode fileMode, string destination,
            List<string> protocolNameList)
        {
            try
            {
                if (refObject != null)
                {
                    // Calls the obsolete overload on the proxy, so the server must have assigned
                    // its matching delegate; otherwise the FalseDefault answer comes back.
                    return refObject.AddPostProcess(path, actions, fileMode, destination, protocolNameList);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }

        }

        public ResultObj AddPostProcess(CVPPParameter ppParam)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.AddPostProcess(ppParam);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// ポスト処理が可能かどうか判定する
        /// </summary>
        /// <param name="destination">目的地のパス</param>
        /// <returns></returns>
        [Obsolete("CVPPParameterオブジェクトを引数にとるValidateParameterメソッドを使用してください。")]
        public ResultObj ValidateParameter(PostProcessAction actions, String destination, List<string> protocolNameList)
        {
            try
            {
                if (refObject != null)
                {
                    // Calls the obsolete three-argument validation on the proxy, which reaches
                    // only validateParameterAction on the server.
                    return refObject.ValidateParameter(actions, destination, protocolNameList);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }

        }

        public ResultObj ValidateParameter(CVPPParameter ppParam)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.ValidateParameter(ppParam);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        public ResultObj SuspendPostProcess()
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.SuspendPostProcess();
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        public ResultObj ResumePostProcess()
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.ResumePostProcess();
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        public ResultObj ChangeDefaultPostProcess(string path)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.ChangeDefaultPostProcess(path);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }

        }

        public ResultObj ChangeSuspendMode(SuspendMode mode)
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.ChangeSuspendMode(mode);
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// Returns ResultObj, unlike the void method it calls, so callers can tell a missing or
        /// failed proxy from success.
        /// </summary>
        public ResultObj ShowPostProcessorWindow()
        {
            try
            {
                if (refObject != null)
                {
                    refObject.ShowPostProcessorWindow();
                    // The remote handler returns nothing, so success is reported with the shared
                    // TrueDefault instance.
                    return ResultObj.TrueDefault;
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// 解析ソフトが利用可能なデバイスが存在するかどうか
        /// </summary>
        /// <returns>解析ソフトが利用可能なデバイスが存在するかどうか</returns>
        public bool ExistsAnalysisDevices()
        {
            // Unlike the other calls, failures collapse to false with no error detail, so "no
            // devices" and "server unreachable" give the same answer.
            var ret = false;
            try
            {
                if (refObject != null)
                {
                    ret = refObject.ExistsAnalysisDevices();
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        public ResultObj GetAnalysisProtocols()
        {
            try
            {
                if (refObject != null)
                {
                    // The server's ResultObj is passed through unchanged; what its Data holds is
                    // set by the server-side handler.
                    return refObject.GetAnalysisProtocols();
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

        /// <summary>
        /// ジョブ情報を返す
        /// </summary>
        /// <returns></returns>
        public ResultObj GetJobInformation()
        {
            try
            {
                if (refObject != null)
                {
                    return refObject.GetJobInformation();
                }

                return new ResultObj() { Result = false, Exception = new RefObjErrorException() };
            }
            catch (Exception e)
            {
                return new ResultObj { Result = false, Exception = e };
            }
        }

    }
}
