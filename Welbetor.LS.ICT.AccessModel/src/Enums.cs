/*
 * Serializable enums for a job's end status, a message's severity and a process priority;
 * ICTAccessor reads the first two from the tool's output text by name.
 */
using System;

namespace Welbetor.LS.ICT.AccessModel
{
    //-------------------------------------------------
    // 処理終了ステータス
    //-------------------------------------------------
    [Serializable]
    public enum EndJobStatusEnum
    {
        /// <summary>
        /// ToEnum also accepts digits, so a field of 2 reads as Error, and renumbering changes
        /// that.
        /// </summary>
        Completed = 0,
        Aborted = 1,
        Error = 2,
    }

    //-------------------------------------------------
    // メッセージレベル
    //-------------------------------------------------
    [Serializable]
    public enum MessageLevelEnum
    {
        Information = 0,
        Warning = 1,
        Error = 2,
    }

    //-------------------------------------------------
    // プロセスの優先度
    //-------------------------------------------------
    [Serializable]
    public enum PriorityEnum
    {
        Unknown = 0,
        Normal = 1,
        Background = 2,
    }
}
