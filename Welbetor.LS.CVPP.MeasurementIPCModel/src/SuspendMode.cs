using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// 一時停止の状態
    /// </summary>
    [Serializable]
    public enum SuspendMode
    {
        /// <summary>
        /// その他．不明なもの
        /// </summary>
        Unknown,
        
        /// <summary>
        /// 停止中
        /// </summary>
        Stop,
        
        /// <summary>
        /// バックグラウンド処理中
        /// </summary>
        BackgroundPriority,
    }
}
