namespace Welbetor.LS.BTS.Schema {
    using System.Linq;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionAcquire3D : IActionAcquire, IHaveChannelAction {
        
        private int[] chField;
        
        private double xOffsetField;
        
        private double yOffsetField;
        
        private double aFShiftBaseField;
        
        private double topDistanceField;
        
        private double bottomDistanceField;
        
        private double sliceLengthField;

        private bool mIPField;

        private bool mIPFieldSpecified;

        private bool useSoftFocusField;

        private bool useSoftFocusFieldSpecified;

        private string imageProcessingField;

        private int indexNumber;

        [System.Xml.Serialization.XmlElementAttribute("Ch")]
        public int[] Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double AFShiftBase {
            get {
                return this.aFShiftBaseField;
            }
            set {
                this.aFShiftBaseField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double TopDistance {
            get {
                return this.topDistanceField;
            }
            set {
                this.topDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double BottomDistance {
            get {
                return this.bottomDistanceField;
            }
            set {
                this.bottomDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double SliceLength {
            get {
                return this.sliceLengthField;
            }
            set {
                this.sliceLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool MIP {
            get {
                return this.mIPField;
            }
            set {
                this.mIPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool MIPSpecified {
            get {
                return this.mIPFieldSpecified;
            }
            set {
                this.mIPFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool UseSoftFocus {
            get {
                return this.useSoftFocusField;
            }
            set {
                this.useSoftFocusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool UseSoftFocusSpecified {
            get {
                return this.useSoftFocusFieldSpecified;
            }
            set {
                this.useSoftFocusFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ImageProcessing {
            get {
                return this.imageProcessingField;
            }
            set {
                this.imageProcessingField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList {
            get {
                return (this.Ch ?? new int[0]).ToArray();
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionAcquireBF : IActionAcquire, IHaveChannelAction {
        
        private LiveOption liveOptionField;
        
        private int chField;
        
        private double xOffsetField;
        
        private double yOffsetField;

        private double zOffsetField;

        private int indexNumber;

        public LiveOption LiveOption {
            get {
                return this.liveOptionField;
            }
            set {
                this.liveOptionField = value;
            }
        }
        
        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double ZOffset {
            get {
                return this.zOffsetField;
            }
            set {
                this.zOffsetField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList {
            get {
                return new[]{ this.Ch};
            }
        }

    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionAcquireBF3D : IActionAcquire, IHaveChannelAction {
        
        private int chField;
        
        private double xOffsetField;
        
        private double yOffsetField;
        
        private double aFShiftBaseField;
        
        private double topDistanceField;
        
        private double bottomDistanceField;
        
        private double sliceLengthField;
        
        private string imageProcessingField;

        private int indexNumber;

        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double AFShiftBase {
            get {
                return this.aFShiftBaseField;
            }
            set {
                this.aFShiftBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double TopDistance {
            get {
                return this.topDistanceField;
            }
            set {
                this.topDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double BottomDistance {
            get {
                return this.bottomDistanceField;
            }
            set {
                this.bottomDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double SliceLength {
            get {
                return this.sliceLengthField;
            }
            set {
                this.sliceLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ImageProcessing {
            get {
                return this.imageProcessingField;
            }
            set {
                this.imageProcessingField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList {
            get {
                return new[] { this.Ch };
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionAcquireDPC : IActionAcquire, IHaveChannelAction {
        
        private int chField;
        
        private double xOffsetField;
        
        private double yOffsetField;
        
        private double aFShiftBaseField;
        
        private double topDistanceField;
        
        private double bottomDistanceField;
        
        private double sliceLengthField;
        
        private bool searchZCenterField;
        
        private double deltaZField;
        
        private double alphaField;
        
        private string filterField;

        private double contrastField;

        private int indexNumber;

        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double AFShiftBase {
            get {
                return this.aFShiftBaseField;
            }
            set {
                this.aFShiftBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double TopDistance {
            get {
                return this.topDistanceField;
            }
            set {
                this.topDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double BottomDistance {
            get {
                return this.bottomDistanceField;
            }
            set {
                this.bottomDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double SliceLength {
            get {
                return this.sliceLengthField;
            }
            set {
                this.sliceLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool SearchZCenter {
            get {
                return this.searchZCenterField;
            }
            set {
                this.searchZCenterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double DeltaZ {
            get {
                return this.deltaZField;
            }
            set {
                this.deltaZField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double Alpha {
            get {
                return this.alphaField;
            }
            set {
                this.alphaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Filter {
            get {
                return this.filterField;
            }
            set {
                this.filterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double Contrast {
            get {
                return this.contrastField;
            }
            set {
                this.contrastField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList {
            get {
                return new[] { this.Ch };
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionDispense : IAction
    {

        private string dispenseSettingNameField;

        private int indexNumber;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string DispenseSettingName {
            get {
                return this.dispenseSettingNameField;
            }
            set {
                this.dispenseSettingNameField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ActionSoftFocus : IHaveChannelAction, IAction {
        
        private int chField;
        
        private double xOffsetField;
        
        private double yOffsetField;
        
        private double aFShiftBaseField;
        
        private double topDistanceField;
        
        private double bottomDistanceField;
        
        private double sliceLengthField;

        private int indexNumber;

        public int Ch {
            get {
                return this.chField;
            }
            set {
                this.chField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double AFShiftBase {
            get {
                return this.aFShiftBaseField;
            }
            set {
                this.aFShiftBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double TopDistance {
            get {
                return this.topDistanceField;
            }
            set {
                this.topDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double BottomDistance {
            get {
                return this.bottomDistanceField;
            }
            set {
                this.bottomDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double SliceLength {
            get {
                return this.sliceLengthField;
            }
            set {
                this.sliceLengthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList {
            get {
                return new[] { this.Ch };
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class ExpectedDispenseTime {
        
        private int beginField;
        
        private int endField;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Begin {
            get {
                return this.beginField;
            }
            set {
                this.beginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int End {
            get {
                return this.endField;
            }
            set {
                this.endField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class LightSourceList {
        
        private LightSource[] lightSourceField;
        
        private bool useCalibratedLaserPowerField;
        
        private bool useCalibratedLaserPowerFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("LightSource")]
        public LightSource[] LightSource {
            get {
                return this.lightSourceField;
            }
            set {
                this.lightSourceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool UseCalibratedLaserPower {
            get {
                return this.useCalibratedLaserPowerField;
            }
            set {
                this.useCalibratedLaserPowerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool UseCalibratedLaserPowerSpecified {
            get {
                return this.useCalibratedLaserPowerFieldSpecified;
            }
            set {
                this.useCalibratedLaserPowerFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class LightSource {
        
        private string nameField;
        
        private string typeField;
        
        private int waveLengthField;
        
        private bool waveLengthFieldSpecified;
        
        private int powerField;
        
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
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int WaveLength {
            get {
                return this.waveLengthField;
            }
            set {
                this.waveLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool WaveLengthSpecified {
            get {
                return this.waveLengthFieldSpecified;
            }
            set {
                this.waveLengthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Power {
            get {
                return this.powerField;
            }
            set {
                this.powerField = value;
            }
        }
    }
}
