using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// ポスト処理でどういう処理をするかを表すフラグ．複数組み合わせられるのでビットマスクを使用
    /// </summary>
    [Flags]
    [Serializable]
    public enum PostProcessAction
    {
        /// <summary>
        /// 何もしない
        /// </summary>
        None = 0,

        /// <summary>
        /// ファイルの移動処理
        /// </summary>
        MoveFile = 1,

        /// <summary>
        /// 補正処理
        /// </summary>
        CorrectImage = 2,

        /// <summary>
        /// ポストロード解析
        /// </summary>
        ToAnalysisSoft = 4,
    }
}
