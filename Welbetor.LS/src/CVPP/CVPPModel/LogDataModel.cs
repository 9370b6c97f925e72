/*
 * One row of the on-screen log list, which LogAccessWrapper fills with the time, level, title and
 * message.
 */
using System;
using static Welbetor.LS.CVPP.CVPPUtil.Logger;

namespace Welbetor.LS.CVPP.CVPPModel
{
    /// <summary>
    /// ログ画面に表示するログ情報です。
    /// </summary>
    public class LogDataModel
    {
        public DateTime DateTime { get; set; }
        public Level Level { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
