/*
 * Serializable record of one job: its source folder, whether it is active, and when it was
 * registered.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    [Serializable]
    public class JobInformation
    {
        /// <summary>計測データのパス</summary>
        public string SourceFolderPath { get; set; }

        /// <summary>アクティブ状態のジョブかどうか</summary>
        public bool IsActive { get; set; }

        /// <summary>登録時間（実際にジョブIDを取得した時間）</summary>
        public DateTime RegisteredDateTime { get; set; }
    }
}
