/*
 * Holds the XML namespace and prefix for the BTS schema types, plus two small value types that
 * XmlSerializer writes as qualified XML attributes. BooleanValue carries one flag and Point
 * carries an X and Y pair. Each keeps its value in a private field behind a plain property, so
 * serialization reads and writes that field only through the property.
 */
namespace Welbetor.LS.BTS.Schema {

    /// <summary>
    /// BTSスキーマの名前空間の定義
    /// </summary>
    public static class BTSSchemaBase {
        /// <summary>
        /// The same namespace string is written literally in the XmlType attributes below, so
        /// changing it here does not change how these types serialize.
        /// </summary>
        public static string Default_Namespace { get { return "http://www.welbetor.co.jp/BTS/BTSSchema/1.0"; } }

        public static string Default_Namespace_Prefix { get { return "bts"; } }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    public partial class BooleanValue {

        private bool valueField;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public bool Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    public partial class Point {

        private double xField;

        private double yField;

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
    }
}
