/*
 * Fixed message text: two initialization notices, and the three MessageType tags that ICTAccessor
 * compares with the first comma-separated field of each output line.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    public class CosoleMessage_IPCMode
    {
        //初期化成功を知らせるmessage
        public static readonly string Success_Initialized = "Success Initialized";

        //初期化失敗を知らせるmessage
        public static readonly string Failed_Initialized = "Failed Initialized";    
    }

    public class MessageType
    {
        public static readonly string Message = "Message";

        public static readonly string Progress = "Progress";

        public static readonly string EndJob = "EndJob";

    }
}
