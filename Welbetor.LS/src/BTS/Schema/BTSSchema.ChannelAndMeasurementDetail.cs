namespace Welbetor.LS.BTS.Schema {
    using Welbetor.LS.CVPP.CVPPUtil;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class Channel {
        
        private string[] lightSourceNameField;
        
        private int chField;
        
        private string targetField;
        
        private int objectiveIDField;
        
        private string objectiveField;
        
        private int magnificationField;
        
        private int methodIDField;
        
        private string methodField;
        
        private int filterIDField;
        
        private string acquisitionField;
        
        private int exposureTimeField;
        
        private int eMGainField;
        
        private bool eMGainFieldSpecified;
        
        private int binningField;
        
        private int cSUIDField;
        
        private bool cSUIDFieldSpecified;
        
        private int pinholeDiameterField;
        
        private bool pinholeDiameterFieldSpecified;
        
        private string colorField;
        
        private double minLevelField;
        
        private double maxLevelField;

        private string kindField;

        private int andorParameterIDField;

        private bool andorParameterIDFieldSpecified;

        private string andorParameterField;
        
        private string cameraTypeField;

        private int inputLevelField;

        private bool inputLevelFieldSpecified;

        private string fluorophoreField;

        [System.Xml.Serialization.XmlElementAttribute("LightSourceName")]
        public string[] LightSourceName {
            get {
                return this.lightSourceNameField;
            }
            set {
                this.lightSourceNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Target {
            get {
                return this.targetField;
            }
            set {
                this.targetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ObjectiveID {
            get {
                return this.objectiveIDField;
            }
            set {
                this.objectiveIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Objective {
            get {
                return this.objectiveField;
            }
            set {
                this.objectiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Magnification {
            get {
                return this.magnificationField;
            }
            set {
                this.magnificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int MethodID {
            get {
                return this.methodIDField;
            }
            set {
                this.methodIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Method {
            get {
                return this.methodField;
            }
            set {
                this.methodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int FilterID {
            get {
                return this.filterIDField;
            }
            set {
                this.filterIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Acquisition {
            get {
                return this.acquisitionField;
            }
            set {
                this.acquisitionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ExposureTime {
            get {
                return this.exposureTimeField;
            }
            set {
                this.exposureTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int EMGain {
            get {
                return this.eMGainField;
            }
            set {
                this.eMGainField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EMGainSpecified {
            get {
                return this.eMGainFieldSpecified;
            }
            set {
                this.eMGainFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Binning {
            get {
                return this.binningField;
            }
            set {
                this.binningField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int CSUID {
            get {
                return this.cSUIDField;
            }
            set {
                this.cSUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CSUIDSpecified {
            get {
                return this.cSUIDFieldSpecified;
            }
            set {
                this.cSUIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int PinholeDiameter {
            get {
                return this.pinholeDiameterField;
            }
            set {
                this.pinholeDiameterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PinholeDiameterSpecified {
            get {
                return this.pinholeDiameterFieldSpecified;
            }
            set {
                this.pinholeDiameterFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double MinLevel {
            get {
                return this.minLevelField;
            }
            set {
                this.minLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double MaxLevel {
            get {
                return this.maxLevelField;
            }
            set {
                this.maxLevelField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Kind
        {
            get
            {
                return this.kindField;
            }
            set
            {
                this.kindField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int AndorParameterID {
            get {
                return this.andorParameterIDField;
            }
            set {
                this.andorParameterIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AndorParameterIDSpecified {
            get {
                return this.andorParameterIDFieldSpecified;
            }
            set {
                this.andorParameterIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string AndorParameter {
            get {
                return this.andorParameterField;
            }
            set {
                this.andorParameterField = value;
            }
        }


        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string CameraType {
            get {
                return this.cameraTypeField;
            }
            set {
                this.cameraTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int InputLevel {
            get {
                return this.inputLevelField;
            }
            set {
                this.inputLevelField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InputLevelSpecified {
            get {
                return this.inputLevelFieldSpecified;
            }
            set {
                this.inputLevelFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Fluorophore
        {
            get
            {
                return this.fluorophoreField;
            }
            set
            {
                this.fluorophoreField = value;
            }
        }
        public enum ChannelKindEnum {
            
            ConfocalFluorescence,
            
            Epifluorescence,
            
            Brightfield,
            
            PhaseContrast,
        }

        /// <summary>
        /// 本チャネルに設定されている光源名称を","区切りの文字列にする。
        /// lightSourceNameListも取得する。
        /// </summary>
        public string GetLightSourceName(out System.Collections.Generic.List<string> lightSourceNameList) {
            lightSourceNameList = new System.Collections.Generic.List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (this.LightSourceName != null) {
                for (int i = 0; i < this.LightSourceName.Length; i++) {
                    sb.Append(this.LightSourceName[i] + ",");
                    lightSourceNameList.Add(this.LightSourceName[i]);
                }
                if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        public System.Windows.Media.Color GetColor() {
            byte rb, gb, bb;
            string colorText = this.Color.Trim(new char[] { '#', ';' });

            if (colorText.Length == 6 ) {
                string rs = colorText.Substring(0, 2);
                string gs = colorText.Substring(2, 2);
                string bs = colorText.Substring(4, 2);

                rb = System.Convert.ToByte(rs, 16);
                gb = System.Convert.ToByte(gs, 16);
                bb = System.Convert.ToByte(bs, 16);
            }
            else if(colorText.Length == 8) {
                string rs = colorText.Substring(2, 2);
                string gs = colorText.Substring(4, 2);
                string bs = colorText.Substring(6, 2);
                rb = System.Convert.ToByte(rs, 16);
                gb = System.Convert.ToByte(gs, 16);
                bb = System.Convert.ToByte(bs, 16);
            }
            else {
                throw new System.ArgumentException(Color + " is not valid RGB color expression.");
            }

            return System.Windows.Media.Color.FromRgb(rb, gb, bb);
        }


        public override string ToString() {
            string tmpL = "";
            for (int lCount = 0; lCount < (LightSourceName?.Length ?? 0); lCount++) {
                tmpL = tmpL + "LightSourceName[" + lCount.ToString() + "]: " + LightSourceName[lCount];
            }
            return tmpL + ", Ch: " + Ch.ToString() + ", Target: " + Target + ", Method: " + Method + ", Objective: " + Objective + ", Magnification: " + Magnification.ToString()
                        + ", Acquisition: " + Acquisition + ", ExposureTime: " + ExposureTime.ToString() + ", EMGain: " + EMGain.ToString() + ", Binning: " + Binning.ToString()
                        + ", Color: " + Color + ", MinLevel: " + MinLevel.ToString() + ", MaxLevel: " + MaxLevel.ToString();
        }

        public string ToString(string SEP) {
            string rt = "";
            foreach (string ai in LightSourceName ?? new string[0]) {
                rt += ai + ", ";
            }
            return "--- Channel " + Ch + " ---" + SEP
                + "Target: " + Target + SEP
                + "[Acquisition system configuration]" + SEP
                + "Method: " + Method + SEP
                + "LightSource: " + rt + SEP
                + "ObjectiveLense: " + Objective + SEP
                + "AcquisitionFilter: " + Acquisition + SEP
                + "[Camera]" + SEP
                + "ExposureTime: " + ExposureTime + SEP
                + "Gain: " + EMGain + SEP
                + "Binning: " + Binning;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class Timelapse {
        
        private Timeline[] timelineField;
        
        [System.Xml.Serialization.XmlElementAttribute("Timeline")]
        public Timeline[] Timeline {
            get {
                return this.timelineField;
            }
            set {
                this.timelineField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class ChannelList {
        
        private Channel[] channelField;
        
        [System.Xml.Serialization.XmlElementAttribute("Channel")]
        public Channel[] Channel {
            get {
                return this.channelField;
            }
            set {
                this.channelField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class MeasurementDetail {
        
        private MeasurementSamplePlate[] measurementSamplePlateField;

        private MeasurementSecondPlate[] measurementSecondPlateField;

        private MeasurementChannel[] measurementChannelField;

        private decimal versionField;
        
        private string targetSystemField;
        
        private string releaseNumberField;
        
        private string operatorNameField;
        
        private string titleField;
        
        private string applicationField;
        
        private System.DateTime beginTimeField;
        
        private System.DateTime endTimeField;
        
        private string measurementSettingFileNameField;
        
        private int columnCountField;
        
        private int rowCountField;
        
        private int timePointCountField;
        
        private int fieldCountField;
        
        private int zCountField;
        
        private int statusField;
        
        private bool statusFieldSpecified;
        
        public MeasurementDetail() {
            this.versionField = new decimal(10, 0, 0, false, ((byte)(1)));
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MeasurementSamplePlate")]
        public MeasurementSamplePlate[] MeasurementSamplePlate {
            get {
                return this.measurementSamplePlateField;
            }
            set {
                this.measurementSamplePlateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("MeasurementSecondPlate")]
        public MeasurementSecondPlate[] MeasurementSecondPlate {
            get {
                return this.measurementSecondPlateField;
            }
            set {
                this.measurementSecondPlateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("MeasurementChannel")]
        public MeasurementChannel[] MeasurementChannel {
            get {
                return this.measurementChannelField;
            }
            set {
                this.measurementChannelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        [System.ComponentModel.DefaultValueAttribute(typeof(decimal), "1.0")]
        public decimal Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string TargetSystem {
            get {
                return this.targetSystemField;
            }
            set {
                this.targetSystemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ReleaseNumber {
            get {
                return this.releaseNumberField;
            }
            set {
                this.releaseNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string OperatorName {
            get {
                return this.operatorNameField;
            }
            set {
                this.operatorNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Application {
            get {
                return this.applicationField;
            }
            set {
                this.applicationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public System.DateTime BeginTime {
            get {
                return this.beginTimeField;
            }
            set {
                this.beginTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public System.DateTime EndTime {
            get {
                return this.endTimeField;
            }
            set {
                this.endTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string MeasurementSettingFileName {
            get {
                return this.measurementSettingFileNameField;
            }
            set {
                this.measurementSettingFileNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ColumnCount {
            get {
                return this.columnCountField;
            }
            set {
                this.columnCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int RowCount {
            get {
                return this.rowCountField;
            }
            set {
                this.rowCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int TimePointCount {
            get {
                return this.timePointCountField;
            }
            set {
                this.timePointCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int FieldCount {
            get {
                return this.fieldCountField;
            }
            set {
                this.fieldCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ZCount {
            get {
                return this.zCountField;
            }
            set {
                this.zCountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }

        public static int ShadingImageMult {
            get {
                return 10000;
            }
        }

        /// <summary>
        /// 入力したChに該当するMeasurementChannelを返す。
        /// 該当しない場合はnullを返す。
        /// </summary>
        public MeasurementChannel GetChannel(int chNumber) {
            foreach (MeasurementChannel m in this.MeasurementChannel ?? new MeasurementChannel[0]) {
                if (m.Ch == chNumber) {
                    return m;
                }
            }
            return null;
        }


        public override string ToString() {
            return "OperatorName=" + OperatorName + ", Title=" + Title + ", Application=" + Application + ", BeginTime=" + BeginTime.ToString() + ", EndTime=" + EndTime.ToString()
                    + ", MeasurementSettingFileName=" + MeasurementSettingFileName + ", ColumnCount=" + ColumnCount.ToString() + ", RowCount=" + RowCount.ToString()
                    + ", TimePointCount=" + TimePointCount.ToString() + ", FieldCount=" + FieldCount.ToString() + ", ZCount=" + ZCount.ToString();
        }

        public static string default_file_name = "MeasurementDetail.mrf";


        /// <summary>
        /// このインスタンスを、XMLのfilepathの場所に保存します。
        /// </summary>
        public bool Save(string path) {
            bool b = true;
            try {
                XMLUtil.SerializeXML(path, this, BTSSchemaBase.Default_Namespace_Prefix, BTSSchemaBase.Default_Namespace);
            }catch {
                b = false;
            }
            return b;
        }

    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class MeasurementSamplePlate {
        
        private string nameField;
        
        private string wellPlateFileNameField;
        
        private string wellPlateProductFileNameField;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string WellPlateFileName {
            get {
                return this.wellPlateFileNameField;
            }
            set {
                this.wellPlateFileNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string WellPlateProductFileName {
            get {
                return this.wellPlateProductFileNameField;
            }
            set {
                this.wellPlateProductFileNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class MeasurementSecondPlate {
        
        private string nameField;
        
        private string wellPlateFileNameField;
        
        private string wellPlateProductFileNameField;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string WellPlateFileName {
            get {
                return this.wellPlateFileNameField;
            }
            set {
                this.wellPlateFileNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string WellPlateProductFileName {
            get {
                return this.wellPlateProductFileNameField;
            }
            set {
                this.wellPlateProductFileNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class MeasurementChannel {
        
        private int chField;
        
        private double horizontalPixelDimensionField;
        
        private double verticalPixelDimensionField;
        
        private int cameraNumberField;
        
        private int inputBitDepthField;
        
        private int inputLevelField;
        
        private int horizontalPixelsField;
        
        private bool horizontalPixelsFieldSpecified;
        
        private int verticalPixelsField;
        
        private bool verticalPixelsFieldSpecified;
        
        private int filterWheelPositionField;
        
        private bool filterWheelPositionFieldSpecified;
        
        private int filterPositionField;
        
        private bool filterPositionFieldSpecified;
        
        private string shadingCorrectionSourceField;
        
        private double objectiveMagnificationRatioField;
        
        private bool objectiveMagnificationRatioFieldSpecified;
        
        private int originalHorizontalPixelsField;
        
        private bool originalHorizontalPixelsFieldSpecified;
        
        private int originalVerticalPixelsField;
        
        private bool originalVerticalPixelsFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double HorizontalPixelDimension {
            get {
                return this.horizontalPixelDimensionField;
            }
            set {
                this.horizontalPixelDimensionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double VerticalPixelDimension {
            get {
                return this.verticalPixelDimensionField;
            }
            set {
                this.verticalPixelDimensionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int CameraNumber {
            get {
                return this.cameraNumberField;
            }
            set {
                this.cameraNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int InputBitDepth {
            get {
                return this.inputBitDepthField;
            }
            set {
                this.inputBitDepthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int InputLevel {
            get {
                return this.inputLevelField;
            }
            set {
                this.inputLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int HorizontalPixels {
            get {
                return this.horizontalPixelsField;
            }
            set {
                this.horizontalPixelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HorizontalPixelsSpecified {
            get {
                return this.horizontalPixelsFieldSpecified;
            }
            set {
                this.horizontalPixelsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int VerticalPixels {
            get {
                return this.verticalPixelsField;
            }
            set {
                this.verticalPixelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VerticalPixelsSpecified {
            get {
                return this.verticalPixelsFieldSpecified;
            }
            set {
                this.verticalPixelsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int FilterWheelPosition {
            get {
                return this.filterWheelPositionField;
            }
            set {
                this.filterWheelPositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FilterWheelPositionSpecified {
            get {
                return this.filterWheelPositionFieldSpecified;
            }
            set {
                this.filterWheelPositionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int FilterPosition {
            get {
                return this.filterPositionField;
            }
            set {
                this.filterPositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FilterPositionSpecified {
            get {
                return this.filterPositionFieldSpecified;
            }
            set {
                this.filterPositionFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ShadingCorrectionSource {
            get {
                return this.shadingCorrectionSourceField;
            }
            set {
                this.shadingCorrectionSourceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double ObjectiveMagnificationRatio {
            get {
                return this.objectiveMagnificationRatioField;
            }
            set {
                this.objectiveMagnificationRatioField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ObjectiveMagnificationRatioSpecified {
            get {
                return this.objectiveMagnificationRatioFieldSpecified;
            }
            set {
                this.objectiveMagnificationRatioFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int OriginalHorizontalPixels {
            get {
                return this.originalHorizontalPixelsField;
            }
            set {
                this.originalHorizontalPixelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OriginalHorizontalPixelsSpecified {
            get {
                return this.originalHorizontalPixelsFieldSpecified;
            }
            set {
                this.originalHorizontalPixelsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int OriginalVerticalPixels {
            get {
                return this.originalVerticalPixelsField;
            }
            set {
                this.originalVerticalPixelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OriginalVerticalPixelsSpecified {
            get {
                return this.originalVerticalPixelsFieldSpecified;
            }
            set {
                this.originalVerticalPixelsFieldSpecified = value;
            }
        }
    }
}
