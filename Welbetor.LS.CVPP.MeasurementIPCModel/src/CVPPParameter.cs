/*
 * Collects every setting one post-processing job needs: source and destination folders,
 * copy-or-move mode, image correction options, analysis protocol names and optional data
 * registration. The Perform* properties turn those settings into on/off switches.
 * GetPostProcessAction folds the switches into a PostProcessAction bit mask, and GetActionText
 * turns them into a readable summary. Because the class is serializable, a whole job description
 * can be handed over in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welbetor.LS.CVPP.MeasurementIPCModel
{
    /// <summary>
    /// ポスト処理に必要な設定情報を保持するクラス
    /// </summary>
    [Serializable]
    public class CVPPParameter
    {
        /// <summary>
        /// The defaults describe a copy-only job: empty paths, Copy, a correction parameter with
        /// every correction off, no protocols and no registration. So every Perform* property
        /// starts out false.
        /// </summary>
        public CVPPParameter() : base()
        {
            this.SourcePath = "";
            this.DestinationPath = "";
            this.FileOperation = FileMode.Copy;
            this.ImageCorrection = new ImageCorrectionParameter();
            this.AnalysisProtocolList = new List<string>();            
            this.DataRegistration = null;
        }

        /// <summary>
        /// ポスト処理の対象となるフォルダの絶対パス
        /// </summary>
        public String SourcePath { get; set; }
        
        /// <summary>
        /// ポスト処理の結果出力先のフォルダの絶対パス
        /// </summary>
        public String DestinationPath { get; set; }

        /// <summary>
        /// ファイルのコピーか移動かを表すフラグ
        /// </summary>
        public FileMode FileOperation { get; set; }

        /// <summary>
        /// 画像補正処理用のパラメータ
        /// </summary>
        public ImageCorrectionParameter ImageCorrection { get; set; }

        /// <summary>
        /// ポストロード解析の設定情報
        /// </summary>
        public List<String> AnalysisProtocolList { get; set; }

        /// <summary>
        /// データ登録情報．ファイルメーカーにデータを登録しない場合はnullをセットすること
        /// </summary>
        public DataRegistrationParameter DataRegistration { get; set; }

        /// <summary>
        /// ポストロード解析を実施する設定かどうか
        /// </summary>
        public Boolean PerformAutoAnalysis
        {
            get
            {
                // A null list and an empty list both mean that no analysis is run.
                return this.AnalysisProtocolList != null && this.AnalysisProtocolList.Count > 0;
            }
        }

        /// <summary>
        /// 画像補正処理を実施する設定かどうか
        /// </summary>
        public Boolean PerformImageCorrection
        {
            get
            {
                // A null correction object counts as no correction, the same as one whose
                // corrections are all switched off.
                return this.ImageCorrection != null && this.ImageCorrection.PerformCorrection;
            }
        }

        /// <summary>
        /// ファイルメーカーへのデータ登録を実施する設定かどうか
        /// </summary>
        public Boolean PerformDataRegistration
        {
            get
            {
                // Registration is switched on by the mere presence of the object; its host and
                // user strings are not looked at here.
                return this.DataRegistration != null;
            }
        }

        /// <summary>
        /// 補正設定の文字列を返すメソッド
        /// </summary>
        /// <returns></returns>
        public string GetImageCorrectionModeString()
        {
            if (ImageCorrection != null)
            {
                return ImageCorrection.ToString();
            }
            else
            {
                // This fallback text is only used when the correction object itself is null.
                return "NO_IMAGE_CORRECTION";
            }
        }

        /// <summary>
        /// 現在保持している値からアクションを構成し返すメソッド
        /// </summary>
        /// <returns>現在のアクションパラメータから構成されるアクション</returns>
        public PostProcessAction GetPostProcessAction()
        {
            // MoveFile is always set, whatever FileOperation says, and data registration adds no
            // flag. For example, correction on with two protocols gives
            // MoveFile|CorrectImage|ToAnalysisSoft, which is 7.
            PostProcessAction actions = PostProcessAction.MoveFile;
            if (this.PerformImageCorrection)
            {
                actions = actions | PostProcessAction.CorrectImage;
            }

            if (this.PerformAutoAnalysis)
            {
                actions = actions | PostProcessAction.ToAnalysisSoft;
            }

            return actions;
        }

        /// <summary>
        /// ポスト処理内容を等価変換した文字列を返すメソッド
        /// </summary>
        /// <returns>このインスタンスの内容を等価変換した文字列</returns>
        public String GetActionText()
        {
            List<String> actions = new List<String>();

            // Move and (CorrectImage ,)...
            var fileAction = this.FileOperation == FileMode.Copy ? "Copy" : "Move";
            if (this.PerformImageCorrection)
            {
                fileAction = fileAction + " and Correct";
            }
            actions.Add(fileAction);

            // DataRegistration
            if (this.PerformDataRegistration)
            {
                actions.Add("DataRegistration");
            }

            // , and Analysis
            if (this.PerformAutoAnalysis)
            {
                actions.Add("Analysis");
            }

            // The list is never empty because the file action is always added, so First cannot
            // throw. For ["Copy and Correct", "DataRegistration", "Analysis"] the result is "Copy
            // and Correct, DataRegistration and Analysis". For a single entry, only that entry is
            // returned.
            var count = actions.Count;
            var ret = "";
            if (count > 1)
            {
                ret = string.Join(", ", actions.Take(count-1)) + " and " + actions.Last();
            }
            else
            {
                ret = actions.First();
            }
            return ret;
        }


    }
}
