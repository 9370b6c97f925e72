/*
 * Wraps the shared Logger and the log view so a caller can send one message to the log file, the
 * screen list, or both. InitializeLogAccessWrapper must run first: it points Logger at the log
 * folder, checks that the file can be opened, and records the result in IsOpenLogFile. For the
 * file, the Write overloads join title, detail and exception with tabs; for the view, they build a
 * LogDataModel and hand it to CommandBase.
 */
using System;
using System.IO;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPUtil;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// ログ出力クラスです。
    /// WriteLogFile はログファイルのみ、WriteLogView はログ画面のみ、WriteLog は両方に出力します。
    /// 初期化前のファイル出力は Logger の出力先が未設定のため行われません。
    /// </summary>
    public class LogAccessWrapper : IDisposable
    {
        /// <summary>
        /// ログファイルを作成できた場合に true
        /// </summary>
        public bool IsOpenLogFile { get; private set; }

        /// <summary>
        /// ログの出力先フォルダを設定し、ログファイルを作成します。
        /// </summary>
        public void InitializeLogAccessWrapper(SoftwareLogParameter parameter)
        {
            try
            {
                // The folder is assigned before the directory is created, so if a later step
                // fails, Logger keeps this folder anyway.
                Logger.Instance.OutputFolder = parameter.LogFolder;
                Directory.CreateDirectory(parameter.LogFolder);
                // Opening for append and disposing at once creates an empty file when none exists
                // and leaves existing content alone. Any failure here or above is caught, and its
                // only effect is that IsOpenLogFile becomes false.
                using (File.AppendText(Logger.Instance.LogFilePath))
                {
                }
                this.IsOpenLogFile = true;
            }
            catch
            {
                this.IsOpenLogFile = false;
            }
        }

        public void WriteLogFile(Level level, string message)
        {
            Logger.Instance.Write(level, message);
        }

        public void WriteLogFile(Level level, string title, string message)
        {
            Logger.Instance.Write(level, title + "\t" + message);
        }

        public void WriteLogFile(string message, Exception e)
        {
            // Concatenating the exception calls its ToString, so the file line holds the exception
            // type, message and stack trace.
            Logger.Instance.Write(Level.Error, message + "\t" + e);
        }

        public void WriteLogFile(string message, Exception e, string detail)
        {
            Logger.Instance.Write(Level.Error, message + "\t" + detail + "\t" + e);
        }

        public void WriteLogView(Level level, string title, string message)
        {
            CommandBase.Instance.AddLogToView(new LogDataModel() { DateTime = DateTime.Now, Level = level, Title = title, Message = message });
        }

        public void WriteLogView(string message, Exception e)
        {
            // The message becomes the view title, and only the exception's Message text reaches
            // the screen.
            this.WriteLogView(Level.Error, message, e.Message);
        }

        public void WriteLog(Level level, string title, string message)
        {
            this.WriteLogFile(level, title, message);
            this.WriteLogView(level, title, message);
        }

        public void WriteLog(string message, Exception e)
        {
            this.WriteLogFile(message, e);
            this.WriteLogView(message, e);
        }

        public void WriteLog(string message, Exception e, string detail)
        {
            this.WriteLogFile(message, e, detail);
            // Unlike the file line, the view leaves out the stack trace and joins the exception
            // message and the detail with a space.
            this.WriteLogView(Level.Error, message, e.Message + " " + detail);
        }

        public void Dispose()
        {
            this.IsOpenLogFile = false;
        }
    }
}
