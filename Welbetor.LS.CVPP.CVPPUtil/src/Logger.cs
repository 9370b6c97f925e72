/*
 * Appends timestamped, tab-separated lines (time, level, message) to one log file per local day,
 * named yyyyMMdd.log, in OutputFolder. The folder is created when needed. Writes are skipped while
 * OutputFolder is null or empty. The single Instance and one lock serialise writes from all
 * threads.
 */
using System;
using System.IO;

namespace Welbetor.LS.CVPP.CVPPUtil
{
	/// <summary>
	/// アプリケーションログをファイルに書き出すロガーです。
	/// </summary>
	public class Logger
	{
		public enum Level
		{
			TRACE,
			Debug,
			Info,
			WARN,
			Error,
			Fatal,
		}

		public static Logger Instance { get; } = new Logger();

		private readonly object lockObject = new object();

		/// <summary>
		/// ログの出力先フォルダ。未設定の間は書き込みを行いません。
		/// </summary>
		public string OutputFolder { get; set; }

		public string LogFilePath
		{
			get { return Path.Combine(OutputFolder, DateTime.Now.ToString("yyyyMMdd") + ".log"); }
		}

		public void Write(Level level, string message)
		{
			if (string.IsNullOrEmpty(OutputFolder))
			{
				return;
			}
			lock (lockObject)
			{
				Directory.CreateDirectory(OutputFolder);
				File.AppendAllText(LogFilePath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "\t" + level + "\t" + message + Environment.NewLine);
			}
		}
	}
}
