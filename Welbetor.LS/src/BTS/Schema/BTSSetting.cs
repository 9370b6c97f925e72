/*
 * Reads the machine-wide settings file that maps keys to folder paths, using XmlSerializer through
 * XMLUtil. Load deserializes the whole file from its fixed location, and GetPath then looks up one
 * entry by key. Each Path element becomes one BTSSettingPath: its Key comes from an attribute and
 * its folder path from the element text.
 */
namespace Welbetor.LS.BTS.Schema {
    using System;
    using System.IO;
    using System.Linq;
    using Welbetor.LS.CVPP.CVPPUtil;

    /// <summary>
    /// 本体装置ソフトウエアの設定ファイル(BTSSetting.xml)。キーごとのフォルダパスを保持します。
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0", IsNullable=false)]
    public class BTSSetting {

        public static string default_file_path {
            // CommonApplicationData is shared by all users, so every account on the machine reads
            // the same file.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Welbetor", "BTS", "BTSSetting.xml"); }
        }

        [System.Xml.Serialization.XmlElementAttribute("Path")]
        public BTSSettingPath[] Paths { get; set; }

        /// <summary>
        /// 設定ファイルを読み込みます。ファイルが無い場合は例外となります。
        /// </summary>
        public static BTSSetting Load() {
            return XMLUtil.Load<BTSSetting>(default_file_path);
        }

        /// <summary>
        /// キーに該当するパスを返す。該当しない場合はnullを返す。
        /// </summary>
        public BTSSettingPath GetPath(string key) {
            // Keys must match exactly, including case. If two entries share a key, the first in
            // file order wins.
            return this.Paths == null ? null : this.Paths.FirstOrDefault(x => x.Key == key);
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welbetor.co.jp/BTS/BTSSchema/1.0")]
    public class BTSSettingPath {
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified)]
        public string Key { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
