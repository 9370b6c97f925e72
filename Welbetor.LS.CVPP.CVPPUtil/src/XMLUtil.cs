/*
 * Wraps XML schema loading, validation, writing and reading. GetXmlSchemaSet and Validate go
 * together: the first loads a schema file into a set, returning null when the file is missing, and
 * the second checks an XDocument against that set. The two SerializeXML overloads write either an
 * XElement or any object through XmlSerializer, both with UTF-8, an XML declaration, indentation
 * and one attribute per line. The object overload gets its serializer, settings and namespace
 * mapping from GetXmlSerializeItem. Load<T> reads a file back into an object of type T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Welbetor.LS.CVPP.CVPPUtil
{
	/// <summary>
	/// XMLシリアライズに関するユーティリティクラスです。
	/// </summary>
	public class XMLUtil
	{
        /// <summary>
        /// XMLスキーマ定義ファイルのXmlSchemaSetを取得します。
        /// </summary>
        /// <param name="path">クラス構造がシリアライズされているXMLファイルのフルパス。</param>
        /// <param name="ns_uri">XMLの名前空間名。</param>
        /// <returns>指定したXMLファイルのXmlSchemaSet。</returns>
        public static XmlSchemaSet GetXmlSchemaSet(String path, String ns_uri)
        {
            // A missing file yields null rather than an exception, so callers must check the
            // result before passing the set to Validate.
            if (File.Exists(path) == false)
            {
                return null;
            }
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            using (var reader = new XmlTextReader(path))
            {
                schemaSet.Add(ns_uri, reader);
            }
            return schemaSet;
        }

        /// <summary>
        /// スキーマファイルに定義されたXMLであること判定します。
        /// </summary>
        /// <param name="doc">クラス構造がシリアライズされているXMLファイルのXDocumentオブジェクト。</param>
        /// <param name="xmlSchemaSet">XMLシリアライズされたクラス構造を定義するXMLスキーマファイルのXMLスキーマセット</param>
        public static void Validate(XDocument doc, XmlSchemaSet xmlSchemaSet)
        {
            var messages = new List<String>();
            doc.Validate(xmlSchemaSet,
                (sender, e) =>
                {
                    // Only errors are collected and warnings pass silently; the whole document is
                    // checked before anything is thrown.
                    if (e.Severity == XmlSeverityType.Error)
                    {
                        messages.Add(e.Message);
                    }
                });
            if (messages.Count > 0)
            {
                // Only the first error message is reported, even when several were found.
                throw new Exception(messages[0]);
            }
        }

		/// <summary>
		/// 指定したオブジェクトをXMLに書き込みます
		/// </summary>
		/// <param name="path">出力先ファイル</param>
		/// <param name="target">XML化するデータ</param>
		public static void SerializeXML(String path, XElement target)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.OmitXmlDeclaration = false;
			settings.Indent = true;
			settings.NewLineOnAttributes = true;

			// FileMode.Create overwrites an existing file from the start, so no old content
			// remains after a shorter write.
			using (var fs = new FileStream(path, FileMode.Create))
			using (var writer = XmlWriter.Create(fs, settings))
			{
				target.Save(writer);
			}
		}

        /// <summary>
        /// 指定したオブジェクトをXMLにのみ込みます
        /// </summary>
        /// <param name="path">出力先ファイル</param>
        /// <param name="target">XML化するデータ</param>
		/// <param name="defaultprefix">デフォルトネームスペース=用のプレフィックス</param>
		/// <param name="defaultNameSpace">デフォルトネームスペースのネームスペース文字列</param>
        public static void SerializeXML(string path, object target, string defaultprefix, string defaultNameSpace)
        {
            // The serializer is built from the runtime type of target rather than a declared type,
            // so target must not be null.
            var item = GetXmlSerializeItem(target.GetType(),defaultprefix,defaultNameSpace);

            using (var fs = new FileStream(path, FileMode.Create))
            using (var writer = XmlWriter.Create(fs, item.Settings))
            {
                item.Serializer.Serialize(writer, target, item.Namespaces);
            }
        }

        /// <summary>
        /// XMLシリアライズのためのアイテムを作成する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
		private static XMLSerializeItem GetXmlSerializeItem(Type type, string defaultprefix, string defaultNameSpace)
        {
            XmlSerializer serializer = new XmlSerializer(type);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.OmitXmlDeclaration = false;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;

            //--- 名前空間設定追加 ---//
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// Maps the given prefix to the namespace in the written output; an empty prefix makes
			// it the default namespace.
			ns.Add(defaultprefix, defaultNameSpace);

			return new XMLSerializeItem() {
                Serializer = serializer,
                Settings = settings,
                Namespaces = ns
            };
        }

        /// <summary>
        /// Groups the three objects a serialize call needs so they are built together in one place.
        /// </summary>
        private struct XMLSerializeItem
        {
            public XmlSerializer Serializer { get; set; }
            public XmlWriterSettings Settings { get; set; }
            public XmlSerializerNamespaces Namespaces { get; set; }
        }

        /// <summary>
        /// 指定したパスのXMLをオブジェクトに変換します
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        public static T Load<T>(String path)
        {
            // Checks the Serializable flag on T itself and throws ArgumentException before the
            // file is opened.
            if ((typeof(T).Attributes & TypeAttributes.Serializable) == 0)
            {
                throw new ArgumentException("クラス" + typeof(T).Name + "にはSerializable属性が設定されていません。");
            }
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T data;
            // The reader is disposed once deserialization ends, even if it throws on malformed
            // XML.
            using (TextReader reader = new StreamReader(path))
            {
                data = (T)serializer.Deserialize(reader);
            }
            return data;
        }

	}
}
