/*
 * Copies a PostProcessParameter into editable sub-models for image correction, moving or copying
 * data, and analysis protocols, and writes them back only when ToTargetParameter is called; until
 * then Target is not changed. The RemoveSource flag becomes a Move/Copy choice and is mapped back
 * the same way, while DoCorrectImage and ToAnalysisSoft are derived from the edited values rather
 * than edited directly. Validate reads Target.DoMoveMeasurementData, which ToTargetParameter never
 * changes, together with the edited destination folder.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Welbetor.LS.CVPP.CVPPModel;
using Welbetor.LS.CVPP.CVPPSchema;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// Post-Process Parameter Editor の ViewModel。
    /// 編集内容は ToTargetParameter() で Target に書き戻す。
    /// </summary>
    public class PostProcessParameterEditorViewModel : ViewModelBase
    {
        public PostProcessParameterEditorViewModel(PostProcessParameter target)
        {
            this.Target = target;
            // The mode lists start empty; the editor fills them.
            this.CorrectImageModel = new CorrectImageModel()
            {
                GeometricCorrectionMode = target.CorrectSetting.GeometricCorrectionMode,
                ChannelRegistrationMode = target.CorrectSetting.ChannelRegistrationMode,
            };
            // RemoveSource true maps to Move and false to Copy; ToTargetParameter reverses this.
            this.MoveModel = new MoveModel()
            {
                DestFolder = target.MoveSetting.DestFolder,
                MoveMode = target.MoveSetting.RemoveSource ? MoveMeasurementDataModeEnum.Move : MoveMeasurementDataModeEnum.Copy,
            };
            this.ToAnalysisSoftViewModel = new ToAnalysisSoftViewModel();
            // Only protocol names are carried into the editor, and ToTargetParameter builds new
            // protocols with only Name set.
            foreach (AnalysisProtocol protocol in target.AnalysisSoftActionSetting.ProtocolList)
            {
                this.ToAnalysisSoftViewModel.ProtocolList.Add(new ProtocolViewModel() { Name = protocol.Name });
            }
        }

        public PostProcessParameter Target { get; private set; }

        public bool IsEditMode { get; set; }

        public Visibility NameBlockVisibility { get; set; } = Visibility.Visible;

        private string path;
        /// <summary>
        /// The file being edited. Setting it also sets Name to the file name without extension.
        /// </summary>
        public string Path
        {
            get { return this.path; }
            set
            {
                this.path = value;
                // Name is derived, e.g. C:\params\Daily with any extension gives Daily; setting
                // Name directly later does not change Path.
                this.Name = System.IO.Path.GetFileNameWithoutExtension(value);
            }
        }

        private string name;
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public CorrectImageModel CorrectImageModel { get; private set; }

        public MoveModel MoveModel { get; private set; }

        public ToAnalysisSoftViewModel ToAnalysisSoftViewModel { get; private set; }

        /// <summary>
        /// Writes the edited values back to Target. The image is corrected when either mode is not None.
        /// Protocol rows with an empty name are dropped, and the data goes to the analysis software when a protocol remains.
        /// </summary>
        public void ToTargetParameter()
        {
            this.Target.CorrectSetting.GeometricCorrectionMode = this.CorrectImageModel.GeometricCorrectionMode;
            this.Target.CorrectSetting.ChannelRegistrationMode = this.CorrectImageModel.ChannelRegistrationMode;
            // Only both modes being None gives false; e.g. geometric None with any other channel
            // mode gives true.
            this.Target.DoCorrectImage = this.CorrectImageModel.GeometricCorrectionMode != GeometricCorrectionModeEnum.None
                || this.CorrectImageModel.ChannelRegistrationMode != ChannelRegistrationModeEnum.None;
            // The destination folder is copied even in Copy mode.
            this.Target.MoveSetting.DestFolder = this.MoveModel.DestFolder;
            this.Target.MoveSetting.RemoveSource = this.MoveModel.MoveMode == MoveMeasurementDataModeEnum.Move;
            // A new list replaces the old one, so rows removed in the editor disappear and blank
            // rows from AddProtocolViewModelNew are dropped.
            this.Target.AnalysisSoftActionSetting.ProtocolList = this.ToAnalysisSoftViewModel.ProtocolList
                .Where(x => !string.IsNullOrEmpty(x.Name))
                .Select(x => new AnalysisProtocol() { Name = x.Name })
                .ToList();
            // Counted after filtering, so three rows all left empty give 0 and turn ToAnalysisSoft
            // off.
            this.Target.ToAnalysisSoft = this.Target.AnalysisSoftActionSetting.ProtocolList.Count > 0;
        }

        /// <summary>
        /// Throws with the message to show when the input cannot be saved.
        /// </summary>
        public void Validate()
        {
            // A null folder becomes an empty string, which is not rooted and fails; a relative
            // path such as data\out fails too, while C:\out passes.
            if (this.Target.DoMoveMeasurementData && !System.IO.Path.IsPathRooted(this.MoveModel.DestFolder ?? ""))
            {
                throw new ApplicationException(MessageResource.Dest_Folder_Error);
            }
        }
    }

    /// <summary>
    /// 画像補正の設定
    /// </summary>
    public class CorrectImageModel
    {
        public ObservableCollection<GeometricCorrectionModeEnum> GeometricCorrectionModeList { get; } = new ObservableCollection<GeometricCorrectionModeEnum>();
        public ObservableCollection<ChannelRegistrationModeEnum> ChannelRegistrationModeList { get; } = new ObservableCollection<ChannelRegistrationModeEnum>();
        public GeometricCorrectionModeEnum GeometricCorrectionMode { get; set; }
        public ChannelRegistrationModeEnum ChannelRegistrationMode { get; set; }
    }

    /// <summary>
    /// 測定データの移動・コピーの設定
    /// </summary>
    public class MoveModel : ViewModelBase
    {
        /// <summary>
        /// Fixed choices in this order: Move, then Copy.
        /// </summary>
        public MoveMeasurementDataModeEnum[] MoveModeList { get; } = { MoveMeasurementDataModeEnum.Move, MoveMeasurementDataModeEnum.Copy };

        /// <summary>
        /// Raises no change notification, so a value changed in code after binding does not show in
        /// the view.
        /// </summary>
        public MoveMeasurementDataModeEnum MoveMode { get; set; }

        private string destFolder;
        public string DestFolder
        {
            get { return this.destFolder; }
            set
            {
                this.destFolder = value;
                this.OnPropertyChanged("DestFolder");
            }
        }
    }

    /// <summary>
    /// 解析ソフトへ渡すプロトコルの一覧
    /// </summary>
    public class ToAnalysisSoftViewModel
    {
        public ObservableCollection<ProtocolViewModel> ProtocolList { get; } = new ObservableCollection<ProtocolViewModel>();

        /// <summary>
        /// Adds a blank row, which ToTargetParameter drops unless a name has been typed in.
        /// </summary>
        public void AddProtocolViewModelNew()
        {
            this.ProtocolList.Add(new ProtocolViewModel() { Name = "" });
        }

        /// <summary>
        /// Removing an item that is not in the list changes nothing.
        /// </summary>
        public void RemoveProtocolViewModelSelect(ProtocolViewModel protocol)
        {
            this.ProtocolList.Remove(protocol);
        }
    }

    /// <summary>
    /// プロトコル一行分
    /// </summary>
    public class ProtocolViewModel
    {
        public string Name { get; set; }
    }
}
