/*
 * Names the two ways measurement file data can be relocated: move or copy.
 */
namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 測定ファイルのデータ移動の動作モード
    /// </summary>
    public enum MoveMeasurementDataModeEnum
    {
        Move,
        Copy
    }
}
