/*
 * Wraps Win32 calls for reading and writing a window's extended style and for getting disk free
 * space. GetDiskFreeSpaceEx uses kernel32 on Windows NT platforms and otherwise falls back to
 * DriveInfo.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Welbetor.LS.CVPP.CVPPUtil
{
	public static class WinAPI
	{
		/// <summary>
		/// Index passed to GetWindowLong and SetWindowLong to select the extended window style.
		/// </summary>
		private const int GWL_EXSTYLE = -20;

		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool Kernel32GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

		/// <summary>
		/// ディスクの空き容量を取得します。Windows では kernel32 (ネットワーク共有も可)、
		/// kernel32 の無い環境 (Mono on Linux) ではパスのルートドライブの値。
		/// </summary>
		public static bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				// kernel32 returns false on failure; with SetLastError set,
				// Marshal.GetLastWin32Error can read the error code afterwards.
				return Kernel32GetDiskFreeSpaceEx(lpDirectoryName, out lpFreeBytesAvailable, out lpTotalNumberOfBytes, out lpTotalNumberOfFreeBytes);
			}
			// A relative path is resolved against the current directory, and the values come from
			// the drive holding its root. This branch always returns true; DriveInfo reports a bad
			// path by throwing instead.
			var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(lpDirectoryName)));
			// DriveInfo reports long values, which are cast to the ulong out parameters of the
			// Win32 signature.
			lpFreeBytesAvailable = (ulong)drive.AvailableFreeSpace;
			lpTotalNumberOfBytes = (ulong)drive.TotalSize;
			lpTotalNumberOfFreeBytes = (ulong)drive.TotalFreeSpace;
			return true;
		}

		public static uint GetWindowLong_GWL_EXSTYLE(IntPtr hWnd)
		{
			return GetWindowLong(hWnd, GWL_EXSTYLE);
		}

		public static int SetWindowLong_GWL_EXSTYLE(IntPtr hWnd, int dwNewLong)
		{
			return SetWindowLong(hWnd, GWL_EXSTYLE, dwNewLong);
		}
	}
}
