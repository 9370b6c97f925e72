/*
 * Serializable on/off switch for crosstalk correction, off by default. ImageCorrectionParameter
 * treats a null instance the same as a disabled one.
 */
using System;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// クロストーク補正処理用のパラメータ．
    /// </summary>
    [Serializable]
    public class CrosstalkCorrectionParameter
    {
        public CrosstalkCorrectionParameter()
        {
            this.IsEnabled = false;
        }

        /// <summary>
        /// 補正を実施するかどうか
        /// </summary>
        public bool IsEnabled { get; set; }
    }

}
