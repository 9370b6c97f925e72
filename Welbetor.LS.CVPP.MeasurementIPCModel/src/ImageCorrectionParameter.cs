/*
 * Describes which image corrections a post-processing job applies: three mode enums, where None
 * means off, plus a crosstalk switch object. The Perform* properties turn each setting into a yes
 * or no. PerformCorrection combines them for CVPPParameter, and ToString joins the active ones
 * into the text shown in dialogs. Clear is the single place that resets everything, and the
 * constructor relies on it.
 */
using System;
using System.Collections.Generic;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// 画像補正処理用のパラメータ．
    /// </summary>
    [Serializable]
    public class ImageCorrectionParameter
    {
        public ImageCorrectionParameter()
        {
            // A new instance is therefore identical to a cleared one, including a fresh non-null
            // crosstalk object.
            this.Clear();
        }

        /// <summary>
        /// ダークシェーディング補正の種類を設定する
        /// </summary>
        public DarkShadingCorrectionMode DarkShading { get; set; }

        /// <summary>
        /// 幾何歪補正の種類を設定する
        /// </summary>
        public GeometricCorrectionMode GeometricCorrection { get; set; }

        /// <summary>
        /// チャンネル合わせ補正の種類を設定する
        /// </summary>
        public ChannelRegistrationMode ChannelRegistration { get; set; }
        
        /// <summary>
        /// クロストーク補正の設定
        /// </summary>
        public CrosstalkCorrectionParameter CrosstalkCorrection { get; set; }

        /// <summary>
        /// ダークシェーディング補正を実施するかどうか
        /// </summary>
        public bool PerformDarkAndShadingCorrection
        {
            get
            {
                return this.DarkShading != DarkShadingCorrectionMode.None;
            }
        }

        /// <summary>
        /// 幾何歪補正を実施するかどうか
        /// </summary>
        public bool PerformGeometricCorrection
        {
            get
            {
                return this.GeometricCorrection != GeometricCorrectionMode.None;
            }
        }

        /// <summary>
        /// チャンネル合わせ補正を実施するかどうか
        /// </summary>
        public bool PerformChannelRegistration
        {
            get
            {
                return this.ChannelRegistration != ChannelRegistrationMode.None;
            }
        }

        /// <summary>
        /// クロストーク補正を実施するかどうか
        /// </summary>
        public bool PerformCrosstalkCorrection
        {
            get
            {
                // The setter accepts null, and a null crosstalk object counts as disabled.
                return this.CrosstalkCorrection != null && this.CrosstalkCorrection.IsEnabled;
            }
        }

        /// <summary>
        /// 補正処理対象かどうか
        /// </summary>
        public bool PerformCorrection
        {
            get {
                // The modes are compared directly, but crosstalk goes through
                // PerformCrosstalkCorrection so its null check applies. Adding a correction kind
                // means extending both this property and ToString.
                return this.DarkShading != DarkShadingCorrectionMode.None || 
                    this.GeometricCorrection != GeometricCorrectionMode.None ||
                    this.ChannelRegistration != ChannelRegistrationMode.None ||
                    this.PerformCrosstalkCorrection;
            }
        }

        /// <summary>
        /// すべての補正をしないようにする
        /// </summary>
        public void Clear()
        {
            this.DarkShading = DarkShadingCorrectionMode.None;
            this.GeometricCorrection = GeometricCorrectionMode.None;
            this.ChannelRegistration = ChannelRegistrationMode.None;
            // Clear creates a new object each time, so it never changes a crosstalk object that
            // another instance still references.
            this.CrosstalkCorrection = new CrosstalkCorrectionParameter();
        }

        /// <summary>
        /// このパラメータの内容を、ダイアログに表示する時に使用する文字列で返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (this.PerformCorrection)
            {
                List<string> configList = new List<string>(8);
                if (this.PerformDarkAndShadingCorrection)
                    configList.Add(this.DarkShading.ToString());
                if (this.PerformGeometricCorrection)
                    configList.Add(this.GeometricCorrection.ToString());
                if (this.PerformChannelRegistration)
                    configList.Add(this.ChannelRegistration.ToString());
                if (this.PerformCrosstalkCorrection)
                    configList.Add("Crosstalk");

                // Enum member names are joined with "|". For example, DarkAndShading with Bilinear
                // and crosstalk gives "DarkAndShading|Bilinear|Crosstalk", so renaming an enum
                // member changes the displayed text.
                return string.Join("|", configList.ToArray());
            }
            // Reached only when every correction is off.
            return "NO CORRECTION";
        }

    }

    /// <summary>
    /// ダーク・シェーディング補正の設定を表すフラグ
    /// </summary>
    public enum DarkShadingCorrectionMode
    {
        /// <summary>
        /// None is the first member and so equals 0, which makes a default or unset value mean "no
        /// correction".
        /// </summary>
        None,
        Dark,
        DarkAndShading
    }

    /// <summary>
    /// 幾何歪補正の設定を表すフラグ
    /// </summary>
    public enum GeometricCorrectionMode
    {
        None,           // 補正をしない
        NearestNeighbor,// 最近傍法で補正
        Bilinear        // 二乗補間法で補正
    }

    /// <summary>
    /// チャンネル合わせ補正の設定を表すフラグ
    /// </summary>
    public enum ChannelRegistrationMode
    {
        None,           // 補正をしない
        CompareBased,   // 比較ベースの位置合わせ
        OpticalGroup    // 光学調整
    }

}
