using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// ファイルを どのように取り扱うか を表すフラグ
    /// </summary>
    [Serializable]
    public enum FileMode
    {
        /// <summary>
        /// ポスト処理の移動先にファイルをコピーする
        /// </summary>
        Copy,

        /// <summary>
        /// ポスト処理の移動先にファイルを移動する（切り取って貼り付ける）
        /// </summary>
        Move
    }
}
