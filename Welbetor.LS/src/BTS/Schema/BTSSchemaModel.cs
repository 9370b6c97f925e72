#pragma warning disable 1591

namespace Welbetor.LS.BTS.Schema {
    using System.Linq;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public partial class Timeline {
        
        private WellSequence wellSequenceField;
        
        private PointSequence pointSequenceField;
        
        private ActionList actionListField;
        
        private ExpectedDispenseTime[] expectedDispenseTimeField;
        
        private string nameField;
        
        private int initialTimeField;
        
        private int periodField;
        
        private int intervalField;
        
        private int expectedTimeField;
        
        private string colorField;
        
        private bool overrideExpectedTimeField;
        
        private bool overrideExpectedTimeFieldSpecified;
        
        private int indexNumber;

        /// <remarks/>
        public WellSequence WellSequence {
            get {
                return this.wellSequenceField;
            }
            set {
                this.wellSequenceField = value;
            }
        }
        
        /// <remarks/>
        public PointSequence PointSequence {
            get {
                return this.pointSequenceField;
            }
            set {
                this.pointSequenceField = value;
            }
        }
        
        /// <remarks/>
        public ActionList ActionList {
            get {
                return this.actionListField;
            }
            set {
                this.actionListField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ExpectedDispenseTime")]
        public ExpectedDispenseTime[] ExpectedDispenseTime {
            get {
                return this.expectedDispenseTimeField;
            }
            set {
                this.expectedDispenseTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int InitialTime {
            get {
                return this.initialTimeField;
            }
            set {
                this.initialTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Interval {
            get {
                return this.intervalField;
            }
            set {
                this.intervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ExpectedTime {
            get {
                return this.expectedTimeField;
            }
            set {
                this.expectedTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool OverrideExpectedTime {
            get {
                return this.overrideExpectedTimeField;
            }
            set {
                this.overrideExpectedTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OverrideExpectedTimeSpecified {
            get {
                return this.overrideExpectedTimeFieldSpecified;
            }
            set {
                this.overrideExpectedTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int IndexNumber {
            get {
                return this.indexNumber;
            }
            set {
                this.indexNumber = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class WellSequence {
        
        private BooleanValue[] targetWellField;
        
        private bool isSelectedField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TargetWell")]
		public BooleanValue[] TargetWell {
            get {
                return this.targetWellField;
            }
            set {
                this.targetWellField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool IsSelected {
            get {
                return this.isSelectedField;
            }
            set {
                this.isSelectedField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class PointSequence {
        
        private FixedPosition fixedPositionField;
        
        private CellCount cellCountField;
        
        private CellSearch cellSearchField;
        
        private TiledPosition tiledPositionField;
        
        private PartialTiledPosition partialTiledPositionField;
        
        private string methodField;
        
        /// <remarks/>
        public FixedPosition FixedPosition {
            get {
                return this.fixedPositionField;
            }
            set {
                this.fixedPositionField = value;
            }
        }
        
        /// <remarks/>
        public CellCount CellCount {
            get {
                return this.cellCountField;
            }
            set {
                this.cellCountField = value;
            }
        }
        
        /// <remarks/>
        public CellSearch CellSearch {
            get {
                return this.cellSearchField;
            }
            set {
                this.cellSearchField = value;
            }
        }
        
        /// <remarks/>
        public TiledPosition TiledPosition {
            get {
                return this.tiledPositionField;
            }
            set {
                this.tiledPositionField = value;
            }
        }
        
        /// <remarks/>
        public PartialTiledPosition PartialTiledPosition {
            get {
                return this.partialTiledPositionField;
            }
            set {
                this.partialTiledPositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Method {
            get {
                return this.methodField;
            }
            set {
                this.methodField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class FixedPosition {
        
        private Point[] pointField;
        
        private bool isProportionalField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Point")]
		public Point[] Point {
            get {
                return this.pointField;
            }
            set {
                this.pointField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool IsProportional {
            get {
                return this.isProportionalField;
            }
            set {
                this.isProportionalField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class CellCount {
        
        private CellRecognition cellRecognitionField;
        
        private bool searchEveryTimeField;
        
        private int cellNumberField;
        
        private int repeatNumberField;
        
        /// <remarks/>
        public CellRecognition CellRecognition {
            get {
                return this.cellRecognitionField;
            }
            set {
                this.cellRecognitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool SearchEveryTime {
            get {
                return this.searchEveryTimeField;
            }
            set {
                this.searchEveryTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int CellNumber {
            get {
                return this.cellNumberField;
            }
            set {
                this.cellNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int RepeatNumber {
            get {
                return this.repeatNumberField;
            }
            set {
                this.repeatNumberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class CellRecognition {
        
        private string algorithmField;
        
        private int thresholdField;
        
        private double diameterField;
        
        private bool removeOutsideField;
        
        private double minDiameterRatioField;
        
        private double maxDiameterRatioField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Algorithm {
            get {
                return this.algorithmField;
            }
            set {
                this.algorithmField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Threshold {
            get {
                return this.thresholdField;
            }
            set {
                this.thresholdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double Diameter {
            get {
                return this.diameterField;
            }
            set {
                this.diameterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool RemoveOutside {
            get {
                return this.removeOutsideField;
            }
            set {
                this.removeOutsideField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double MinDiameterRatio {
            get {
                return this.minDiameterRatioField;
            }
            set {
                this.minDiameterRatioField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double MaxDiameterRatio {
            get {
                return this.maxDiameterRatioField;
            }
            set {
                this.maxDiameterRatioField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class CellSearch {
        
        private CellRecognition cellRecognitionField;
        
        private bool searchEveryTimeField;
        
        private int cellNumberField;
        
        private bool cellNumberFieldSpecified;
        
        private int repeatNumberField;
        
        private int imageNumberField;
        
        private bool imageNumberFieldSpecified;
        
        /// <remarks/>
        public CellRecognition CellRecognition {
            get {
                return this.cellRecognitionField;
            }
            set {
                this.cellRecognitionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool SearchEveryTime {
            get {
                return this.searchEveryTimeField;
            }
            set {
                this.searchEveryTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int CellNumber {
            get {
                return this.cellNumberField;
            }
            set {
                this.cellNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CellNumberSpecified {
            get {
                return this.cellNumberFieldSpecified;
            }
            set {
                this.cellNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int RepeatNumber {
            get {
                return this.repeatNumberField;
            }
            set {
                this.repeatNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int ImageNumber {
            get {
                return this.imageNumberField;
            }
            set {
                this.imageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImageNumberSpecified {
            get {
                return this.imageNumberFieldSpecified;
            }
            set {
                this.imageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class TiledPosition {
        
        private int overlappingPixelsField;
        
        private string scanMethodField;
        
        private bool wholeWellField;
        
        private bool wholeWellFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int OverlappingPixels {
            get {
                return this.overlappingPixelsField;
            }
            set {
                this.overlappingPixelsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ScanMethod {
            get {
                return this.scanMethodField;
            }
            set {
                this.scanMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool WholeWell {
            get {
                return this.wholeWellField;
            }
            set {
                this.wholeWellField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WholeWellSpecified {
            get {
                return this.wholeWellFieldSpecified;
            }
            set {
                this.wholeWellFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class PartialTiledPosition {
        
        private TiledArea[] tiledAreaField;
        
        private int overlappingPixelsField;
        
        private string scanMethodField;
        
        private string fillField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TiledArea")]
		public TiledArea[] TiledArea {
            get {
                return this.tiledAreaField;
            }
            set {
                this.tiledAreaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int OverlappingPixels {
            get {
                return this.overlappingPixelsField;
            }
            set {
                this.overlappingPixelsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string ScanMethod {
            get {
                return this.scanMethodField;
            }
            set {
                this.scanMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Fill {
            get {
                return this.fillField;
            }
            set {
                this.fillField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class TiledArea {
        
        private double startPointXField;
        
        private double startPointYField;
        
        private double endPointXField;
        
        private double endPointYField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double StartPointX {
            get {
                return this.startPointXField;
            }
            set {
                this.startPointXField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double StartPointY {
            get {
                return this.startPointYField;
            }
            set {
                this.startPointYField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double EndPointX {
            get {
                return this.endPointXField;
            }
            set {
                this.endPointXField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double EndPointY {
            get {
                return this.endPointYField;
            }
            set {
                this.endPointYField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class ActionList {
		
		private object[] itemsField;
		
		private string runModeField;
		
		private string aFSearchField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("ActionAcquire", typeof(ActionAcquire))]
		[System.Xml.Serialization.XmlElementAttribute("ActionAcquire3D", typeof(ActionAcquire3D))]
		[System.Xml.Serialization.XmlElementAttribute("ActionAcquireBF", typeof(ActionAcquireBF))]
		[System.Xml.Serialization.XmlElementAttribute("ActionAcquireBF3D", typeof(ActionAcquireBF3D))]
		[System.Xml.Serialization.XmlElementAttribute("ActionAcquireDPC", typeof(ActionAcquireDPC))]
		[System.Xml.Serialization.XmlElementAttribute("ActionDispense", typeof(ActionDispense))]
		[System.Xml.Serialization.XmlElementAttribute("ActionSoftFocus", typeof(ActionSoftFocus))]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string RunMode {
			get {
				return this.runModeField;
			}
			set {
				this.runModeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public string AFSearch {
			get {
				return this.aFSearchField;
			}
			set {
				this.aFSearchField = value;
			}
		}
		
		/// <remarks/>
		public enum RunModeEnum {
			optimized = 0,
			sequential = 1,
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class ActionAcquire: IActionAcquire {

		LiveOption liveOptionField;

		private int[] chField;

		private double xOffsetField;
		
		private double yOffsetField;
		
		private double zOffsetField;
		
		private bool ignoreSoftFocusField;
		
		private bool ignoreSoftFocusFieldSpecified;
		
		private int connectedActionField;
		
		private bool connectedActionFieldSpecified;
		
		private int indexNumber;
		
		/// <remarks/>
		public LiveOption LiveOption {
			get {
				return this.liveOptionField;
			}
			set {
				this.liveOptionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Ch")]
		public int[] Ch {
			get {
				return this.chField;
			}
			set {
				this.chField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public double XOffset {
			get {
				return this.xOffsetField;
			}
			set {
				this.xOffsetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public double YOffset {
			get {
				return this.yOffsetField;
			}
			set {
				this.yOffsetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public double ZOffset {
			get {
				return this.zOffsetField;
			}
			set {
				this.zOffsetField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public bool IgnoreSoftFocus {
			get {
				return this.ignoreSoftFocusField;
			}
			set {
				this.ignoreSoftFocusField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IgnoreSoftFocusSpecified {
			get {
				return this.ignoreSoftFocusFieldSpecified;
			}
			set {
				this.ignoreSoftFocusFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
		public int ConnectedAction {
			get {
				return this.connectedActionField;
			}
			set {
				this.connectedActionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ConnectedActionSpecified {
			get {
				return this.connectedActionFieldSpecified;
			}
			set {
				this.connectedActionFieldSpecified = value;
			}
		}
		
		/// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
		public int IndexNumber {
			get {
				return this.indexNumber;
			}
			set {
				this.indexNumber = value;
			}
        }

        /// <summary>
        /// Chプロパティ
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public int[] ChList
        {
            get
            {
                return (this.Ch ?? new int[0]).ToArray();
            }
        }
	}

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class LiveOption {
        
        private AdditionalDispense[] additionalDispenseField;
        
        private string kindField;
        
        private int periodField;
        
        private int intervalField;
        
        private bool performAFField;
        
        private bool performAFFieldSpecified;
        
        private string dispenseSettingNameField;
        
        private int dispenseTimingField;
        
        private bool dispenseTimingFieldSpecified;
        
        private double pacingPulseFrequencyField;
        
        private bool pacingPulseFrequencyFieldSpecified;
        
        private int pacingStartTimingField;
        
        private bool pacingStartTimingFieldSpecified;
        
        private int pacingStopTimingField;
        
        private bool pacingStopTimingFieldSpecified;
        
        private int pacingWashingProductIDField;
        
        private bool pacingWashingProductIDFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AdditionalDispense")]
        public AdditionalDispense[] AdditionalDispense {
            get {
                return this.additionalDispenseField;
            }
            set {
                this.additionalDispenseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Kind {
            get {
                return this.kindField;
            }
            set {
                this.kindField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Period {
            get {
                return this.periodField;
            }
            set {
                this.periodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int Interval {
            get {
                return this.intervalField;
            }
            set {
                this.intervalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool PerformAF {
            get {
                return this.performAFField;
            }
            set {
                this.performAFField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PerformAFSpecified {
            get {
                return this.performAFFieldSpecified;
            }
            set {
                this.performAFFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string DispenseSettingName {
            get {
                return this.dispenseSettingNameField;
            }
            set {
                this.dispenseSettingNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int DispenseTiming {
            get {
                return this.dispenseTimingField;
            }
            set {
                this.dispenseTimingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DispenseTimingSpecified {
            get {
                return this.dispenseTimingFieldSpecified;
            }
            set {
                this.dispenseTimingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double PacingPulseFrequency {
            get {
                return this.pacingPulseFrequencyField;
            }
            set {
                this.pacingPulseFrequencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PacingPulseFrequencySpecified {
            get {
                return this.pacingPulseFrequencyFieldSpecified;
            }
            set {
                this.pacingPulseFrequencyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int PacingStartTiming {
            get {
                return this.pacingStartTimingField;
            }
            set {
                this.pacingStartTimingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PacingStartTimingSpecified {
            get {
                return this.pacingStartTimingFieldSpecified;
            }
            set {
                this.pacingStartTimingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int PacingStopTiming {
            get {
                return this.pacingStopTimingField;
            }
            set {
                this.pacingStopTimingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PacingStopTimingSpecified {
            get {
                return this.pacingStopTimingFieldSpecified;
            }
            set {
                this.pacingStopTimingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int PacingWashingProductID {
            get {
                return this.pacingWashingProductIDField;
            }
            set {
                this.pacingWashingProductIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PacingWashingProductIDSpecified {
            get {
                return this.pacingWashingProductIDFieldSpecified;
            }
            set {
                this.pacingWashingProductIDFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
	public partial class AdditionalDispense {
        
        private string dispenseSettingNameField;
        
        private int dispenseTimingField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string DispenseSettingName {
            get {
                return this.dispenseSettingNameField;
            }
            set {
                this.dispenseSettingNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public int DispenseTiming {
            get {
                return this.dispenseTimingField;
            }
            set {
                this.dispenseTimingField = value;
            }
        }
    }

}
