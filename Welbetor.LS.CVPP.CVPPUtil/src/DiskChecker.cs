/*
 * Decides whether an output location has room for a write, and checks that a path can be written
 * to. IsWriteData measures the input's size through a pluggable function (recursive folder size by
 * default, zero when only an output is given). It reads free space on the nearest existing folder
 * of the output path and compares the two with a safety margin, returning all figures in a
 * DiskResult. IsAccessPath tests writability by creating and deleting a temporary file, creating
 * missing folders first and removing the topmost new one afterwards if it stayed empty.
 */
using System;
using System.IO;
using System.Linq;

namespace Welbetor.LS.CVPP.CVPPUtil
{
	public class DiskChecker
	{
		/// <summary>
		/// Carries both the verdict and the figures it was computed from, all sizes in megabytes,
		/// so callers can report why a write was refused.
		/// </summary>
		public struct DiskResult
		{
			public bool Result;
			public String Input;
			public double InputDataMB;
			public String Output;
			public double FreeSpaceMB;
			public double MarginMB;
		}

		public static DiskResult IsWriteData(String output, double marginMB)
		{
			// The lambda ignores its argument, so the null input is never measured and counts as 0
			// MB.
			return IsWriteData(null, output, marginMB, path => 0);
		}
		public static DiskResult IsWriteData(String input, String output, double marginMB)
		{
			return IsWriteData(input, output, marginMB, GetFolderMB);
		}
		public static DiskResult IsWriteData(String input, String output, double marginMB, Func<String, double> inputDataCheckFunc)
		{
			DiskResult result = new DiskResult();
			result.Result = false;
			result.Input = input;
			result.InputDataMB = inputDataCheckFunc(input);
			result.Output = output;
			result.FreeSpaceMB = GetDiskSpaceMByte(output);
			result.MarginMB = marginMB;
			// The test is strictly less than: margin 100 + input 250 = 350 against 400 free gives
			// true, and against exactly 350 free it gives false.
			result.Result = (result.MarginMB + result.InputDataMB < result.FreeSpaceMB);
			return result;
		}

		public static double GetFolderMB(String dir)
		{
			if (Directory.Exists(dir) == false)
			{
				throw new DirectoryNotFoundException("Path not found:" + dir);
			}
			long size = 0;
			DirectoryInfo di = new DirectoryInfo(dir);
			// ファイルの合計
			foreach (FileInfo info in di.GetFiles("*", SearchOption.AllDirectories))
			{
				size += info.Length;
			}

			// size はbyte単位なので，1024^2で除算してバイトメガに変換する。
			return size / 1048576.0;
		}

		public static double GetDiskSpaceMByte(String dir)
		{
			DirectoryInfo di = new DirectoryInfo(dir);
			// The output folder may not exist yet, so free space is read on its nearest existing
			// ancestor, and a path with no existing root throws.
			while (!di.Exists)
			{
				if (di.Parent == null)
				{
					// これ以上親ディレクトリが存在しない場合，
					// 例外として通知する。
					throw new DirectoryNotFoundException("Path not found:" + di.FullName);
				}
				di = di.Parent;
			}
			ulong free, total, totalFree;
			// A failed query (no access rights, unreachable share) is reported with its own error,
			// not as zero free space.
			if (!WinAPI.GetDiskFreeSpaceEx(di.FullName, out free, out total, out totalFree))
			{
				throw new System.ComponentModel.Win32Exception();
			}
			// byte/1024^2でバイトメガイトに変換する。
			return free / 1048576.0;
		}

		/// <summary>
		/// 指定したパスにアクセスできるか確認する
		/// 空のフォルダが出来てしまうので、
		/// 確認用のファイルを入れておいて消す・・・
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool IsAccessPath(String path)
		{
			DirectoryInfo di = new DirectoryInfo(path);
			int parentCnt = 0;
			// parentCnt counts the missing levels; for C:\a\b\c with only C:\a existing it ends at
			// 2.
			while (!di.Exists)
			{
				if (di.Parent == null)
				{
					// これ以上親ディレクトリが存在しない場合，
					// 例外として通知する。
					throw new Exception("Invalid Path:" + path);
				}
				di = di.Parent;
				parentCnt++;
			}
			String filename = GetRandomFileName();
			if (parentCnt > 0)
			{
				// A freshly created folder is empty, so this branch needs no name clash check.
				Directory.CreateDirectory(path);
			}
			else
			{
				//--- 同姓同名チェック ---//
				while (File.Exists(Path.Combine(path, filename)))
				{
					filename = GetRandomFileName();
				}
			}
			String fullpath = Path.Combine(path, filename);
			try
			{
				using (FileStream fs = File.Create(fullpath))
				using (StreamWriter sw = new StreamWriter(fs))
				{
					sw.WriteLine(DateTime.Now.ToString("yyyyMMdd HHmmss"));
					sw.Close();
					sw.Dispose();
				}
				File.Delete(fullpath);

				if (parentCnt > 0)
				{
					DirectoryInfo d = new DirectoryInfo(path);
					// Climbing parentCnt-1 levels from path reaches the topmost created folder,
					// which is b in the example above.
					parentCnt--;
					for (; parentCnt > 0; parentCnt--)
					{
						d = d.Parent;
					}
					// 存在判定に使ったディレクトリに何もなければ消しておく
					if (d.GetFiles("*", SearchOption.AllDirectories).Count() == 0)
					{
						d.Delete(true);
					}
				}
			}
			catch (Exception e)
			{
				// Any failure while writing or cleaning up the probe becomes a generic exception
				// naming the path.
				throw new Exception("Invalid Path:" + path + ", " + e.Message);
			}
			return true;
		}

		/// <summary>
		/// ランダムなファイル名を作って返す
		/// </summary>
		/// <returns></returns>
		private static String GetRandomFileName()
		{
			Random rand = new Random(DateTime.Now.Millisecond);
			int randval = rand.Next(0, 1000000);
			return DateTime.Now.ToString("yyyy-MM-dd") + "_" + randval.ToString() + ".tmp";
		}
	}
}
