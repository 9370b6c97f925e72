/*
 * Reads the title, product name, version and folder of the entry assembly, falling back to the
 * executing assembly when there is no entry assembly. Title and product fall back to the
 * assembly's simple name when their attribute is absent.
 */
using System;
using System.IO;
using System.Reflection;

namespace Welbetor.LS.CVPP.CVPPUtil
{
	/// <summary>
	/// 実行アセンブリのバージョン情報を取得します。
	/// </summary>
	public static class VersionInfoCollector
	{
		private static Assembly EntryAssembly
		{
			get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
		}

		public static string AssemblyTitle
		{
			get { return EntryAssembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? EntryAssembly.GetName().Name; }
		}

		public static string AssemblyProduct
		{
			get { return EntryAssembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? EntryAssembly.GetName().Name; }
		}

		public static string AssemblyVersion
		{
			get { return EntryAssembly.GetName().Version.ToString(); }
		}

		public static string AssemblyFolder
		{
			get { return Path.GetDirectoryName(EntryAssembly.Location); }
		}
	}
}
