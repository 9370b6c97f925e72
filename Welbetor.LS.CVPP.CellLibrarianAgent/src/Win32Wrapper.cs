/*
 * Converts a path on a mapped network drive into its UNC form through the Windows
 * WNetGetUniversalName call, and returns paths that are not network mappings unchanged.
 * GetUniversalName first calls with a one-byte buffer to learn the required size. It then calls
 * again with a buffer of that size and reads the result structure. Any other failure surfaces as a
 * Win32Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace Welbetor.LS.CVPP.CellLibrarianAgent
{
    public static class Win32Wrapper
    {
        private const Int32 UNIVERSAL_NAME_INFO_LEVEL = 0x00000001;

        private const Int32 NO_ERROR = 0;

        private const Int32 ERROR_NOT_SUPPORTED = 50; // マップされていないドライブ文字やローカルデバイス名が指定された場合
        private const Int32 ERROR_MORE_DATA = 234; // プロバイダ情報のためのバッファが小さい
        private const Int32 ERROR_BAD_DEVICE = 1200; // 引数が不正なデバイス名
        private const Int32 ERROR_CONNECTION_UNAVAIL = 1201; // 接続されていないネットワークデバイスが指定されている場合
        private const Int32 ERROR_NO_NET_OR_BAD_PATH = 1203; // 名前の付いた ("\\"で開始する) UNC 名が指定された場合
        private const Int32 ERROR_EXTENDED_ERROR = 1208;
        private const Int32 ERROR_NO_NETWORK = 1222;
        private const Int32 ERROR_NOT_CONNECTED = 2250; // マップされたドライブ文字ではないローカルデバイスを指定した場合

        [DllImport("mpr.dll", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern Int32 WNetGetUniversalName(
            String lpLocalPath,
            [MarshalAs(UnmanagedType.U4)] Int32 dwInfoLevel,
            IntPtr lpBuffer,
            [MarshalAs(UnmanagedType.U4)] ref Int32 lpBufferSize);

        public static String GetUniversalName(String path_src)
        {
            var path_dst = path_src;

            // A one-byte buffer is too small for any result, so the first call is expected to
            // return ERROR_MORE_DATA and write the required size into bufferSize.
            var bufferSize = 1;
            var nret = NO_ERROR;

            var ptr_info = IntPtr.Zero;
            try
            {
                ptr_info = Marshal.AllocCoTaskMem(bufferSize);
                nret = WNetGetUniversalName(path_src, UNIVERSAL_NAME_INFO_LEVEL, ptr_info, ref bufferSize);
            }
            finally
            {
                // The probe buffer holds nothing needed later, so it is freed before the result
                // code is examined.
                Marshal.FreeCoTaskMem(ptr_info);
            }

            switch (nret)
            {
                // Every path in this case returns or throws, so control never falls through to the
                // following labels.
                case ERROR_MORE_DATA:
                    var ptr_info2 = IntPtr.Zero;
                    try
                    {
                        ptr_info2 = Marshal.AllocCoTaskMem(bufferSize);
                        nret = WNetGetUniversalName(path_src, UNIVERSAL_NAME_INFO_LEVEL, ptr_info2, ref bufferSize);

                        if (nret == NO_ERROR)
                        {
                            // The buffer holds the structure followed by the string it points to.
                            // PtrToStructure copies that string into a managed string, so the
                            // result stays valid after the finally block frees the buffer.
                            var uni_info = (UNIVERSAL_NAME_INFO)Marshal.PtrToStructure(ptr_info2, typeof(UNIVERSAL_NAME_INFO));
                            path_dst = uni_info.lpUniversalName;
                            return path_dst;
                        }
                        else
                        {
                            throw new System.ComponentModel.Win32Exception(nret);
                        }
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(ptr_info2);
                    }

                // These codes mean the path does not name a network mapping, so the input is
                // returned as given rather than treated as an error.
                case ERROR_NOT_SUPPORTED:
                case ERROR_BAD_DEVICE:
                case ERROR_NOT_CONNECTED:
                    return path_dst;

                default:
                    throw new System.ComponentModel.Win32Exception(nret);
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct UNIVERSAL_NAME_INFO
        {
            public String lpUniversalName;
        }
    }
}
