/*
 * Converts objects to and from XML text or Deflate-compressed BinaryFormatter bytes, in memory or
 * through files. The XML file methods build on the string methods: they turn the text into UTF-16
 * bytes, optionally deflate them, and write the raw bytes; reading reverses those steps. The
 * binary methods always compress when writing and always decompress when reading, so their output
 * only round-trips through this class. Decompression for both paths goes through DecompressBinary.
 * During binary deserialization a TypeBinder accepts only types from the core library or from the
 * assemblies of the requested type and its type arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Text;
using System.IO.Compression;

namespace VeldaNix
{
    #region [public static class SerializeHelper]
    /// <summary>
    /// XMLおよびバイナリ形式でのシリアライズ、デシリアライズを扱うクラスです。
    /// </summary>
    public static class SerializeHelper
    {
        #region [Public Methods]
        /// <summary>
        /// XMLシリアライズします。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <returns>シリアル化された文字列。</returns>
        public static string XmlSerialize(object source)
        {
            // A null root selects the XmlSerializer constructor that takes only the type.
            return XmlSerialize(source, null);
        }
        /// <summary>
        /// XMLシリアライズします。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <param name="root">XMLルート属性。</param>
        /// <returns>シリアル化された文字列。</returns>
        public static string XmlSerialize(object source, XmlRootAttribute root)
        {
            using (StringWriter writer = new StringWriter())
            {
                // The serializer is built from the runtime type of source, so a derived instance
                // is written as its own type, and a null source throws here.
                XmlSerializer serializer = (root == null)
                    ? new XmlSerializer(source.GetType())
                    : new XmlSerializer(source.GetType(), root);
                serializer.Serialize(writer, source);
                return writer.ToString();
            }
        }
        /// <summary>
        /// XMLシリアライズ後、ファイルに保存します。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <param name="path">書き込み先ファイルパス。</param>
        /// <param name="compression">Deflate圧縮を行うならtrue。</param>
        public static void XmlSerialize(object source, string path, bool compression)
        {
            XmlSerialize(source, null, path, compression);
        }
        /// <summary>
        /// XMLシリアライズ後、ファイルに保存します。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <param name="root">XMLルート属性。</param>
        /// <param name="path">書き込み先ファイルパス。</param>
        /// <param name="compression">Deflate圧縮を行うならtrue。</param>
        public static void XmlSerialize(object source, XmlRootAttribute root, string path, bool compression)
        {
            // The file holds the same UTF-16 text XmlDeserialize(string, ...) would accept, so the
            // reader must decode with Encoding.Unicode too.
            string text = XmlSerialize(source, root);
            byte[] b = Encoding.Unicode.GetBytes(text);
            if (compression)
            {
                using (MemoryStream ms = new MemoryStream())                        // 流し込み元ストリーム
                {
                    // leaveOpen is true so ms is still usable after the DeflateStream is disposed.
                    // Disposing it flushes the final compressed block, so ToArray must run only
                    // after this using ends.
                    using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
                    {
                        ds.Write(b, 0, b.Length);
                    }
                    b = ms.ToArray();
                }
            }
            // FileMode.Create replaces any existing file. BinaryWriter.Write(byte[]) writes the
            // bytes with no length prefix, and its encoding only affects string and char writes,
            // so the file is exactly b.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (BinaryWriter w = new BinaryWriter(fs, Encoding.Unicode))
            {
                w.Write(b);
            }
        }
        /// <summary>
        /// XMLデシリアライズします。
        /// </summary>
        /// <param name="source">シリアル化された文字列。</param>
        /// <param name="type">オブジェクトのタイプ</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object XmlDeserialize(string source, Type type)
        {
            return XmlDeserialize(source, type, null);
        }
        /// <summary>
        /// XMLデシリアライズします。
        /// </summary>
        /// <param name="source">シリアル化された文字列。</param>
        /// <param name="type">オブジェクトのタイプ</param>
        /// <param name="root">XMLルート属性。</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object XmlDeserialize(string source, Type type, XmlRootAttribute root)
        {
            // The same root must be passed here as when serializing, or the root element name may
            // not match.
            using (StringReader reader = new StringReader(source))
            {
                XmlSerializer serializer = (root == null)
                    ? new XmlSerializer(type)
                    : new XmlSerializer(type, root);
                return serializer.Deserialize(reader);
            }
        }
        /// <summary>
        /// ファイルを読み込ませてXMLデシリアライズします。
        /// </summary>
        /// <param name="type">オブジェクトのタイプ</param>
        /// <param name="path">読み込み先パス。</param>
        /// <param name="compressed">Deflate解凍を行うならtrue。</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object XmlDeserialize(Type type, string path, bool compressed)
        {
            return XmlDeserialize(type, null, path, compressed);
        }
        /// <summary>
        /// ファイルを読み込ませてXMLデシリアライズします。
        /// </summary>
        /// <param name="type">オブジェクトのタイプ</param>
        /// <param name="root">XMLルート属性。</param>
        /// <param name="path">読み込み先パス。</param>
        /// <param name="compressed">Deflate解凍を行うならtrue。</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object XmlDeserialize(Type type, XmlRootAttribute root, string path, bool compressed)
        {
            // The compressed flag must match the one used when writing. Decompressing plain text
            // or decoding deflated bytes as UTF-16 produces invalid data instead of the original
            // XML.
            string text = string.Empty;
            byte[] b;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (BinaryReader r = new BinaryReader(fs, Encoding.Unicode))
            {
                // Reads the whole file in one call, so the file's full length is taken as the
                // payload.
                b = r.ReadBytes((int)fs.Length);
            }
            if (compressed)
            {
                // DecompressBinary returns the stream already rewound. ToArray copies the whole
                // buffer whatever the position.
                MemoryStream ms = DecompressBinary(b);
                text = Encoding.Unicode.GetString(ms.ToArray());
            }
            else
            {
                text = Encoding.Unicode.GetString(b);
            }
            return XmlDeserialize(text, type, root);
        }
        /// <summary>
        /// BinaryFormatterを使用してバイナリ形式にシリアライズを行います。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <returns>シリアル化されたバイナリデータ(byte[])。</returns>
        public static byte[] BinarySerialize(object source)
        {
            // The data is always deflated, which BinaryDeserialize relies on when it always
            // decompresses.
            using (MemoryStream ms = new MemoryStream())                        // 流し込み元ストリーム
            {
                // The formatter writes into the DeflateStream. Closing it before ToArray pushes
                // out the remaining compressed bytes. leaveOpen keeps ms open for that call.
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    BinaryFormatter fmt = new BinaryFormatter();
                    fmt.Serialize(ds, source);
                }
                return ms.ToArray();
            }
        }
        /// <summary>
        /// BinaryFormatterを使用して、バイナリ形式にシリアライズします。
        /// </summary>
        /// <param name="source">元オブジェクト。</param>
        /// <param name="path">書き込み先ファイルパス。</param>
        public static void BinarySerialize(object source, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (BinaryWriter w = new BinaryWriter(fs, Encoding.Unicode))
            {
                // Writes the compressed bytes as they are, with no length prefix, so
                // BinaryDeserialize(Type, string) can read the whole file back.
                w.Write(BinarySerialize(source));

            }
        }
        /// <summary>
        /// BinaryFormatterを使用して、バイナリ形式をオブジェクトにデシリアライズします。
        /// </summary>
        /// <param name="source">バイナリデータ。</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object BinaryDeserialize(byte[] source, Type type)
        {
            // The input must be Deflate data from BinarySerialize. Uncompressed BinaryFormatter
            // bytes fail in DecompressBinary.
            using (MemoryStream ms = DecompressBinary(source))
            {
                BinaryFormatter fmt = new BinaryFormatter();
                // The binder must be set before Deserialize, because the formatter asks it to
                // resolve each type name it reads from the stream.
                fmt.Binder = new TypeBinder(type);
                return fmt.Deserialize(ms);
            }
        }
        /// <summary>
        /// BinaryFormatterを使用して、バイナリ形式をオブジェクトにデシリアライズします。
        /// </summary>
        /// <param name="path">読み込み先ファイルパス。</param>
        /// <returns>実行時オブジェクト。</returns>
        public static object BinaryDeserialize(Type type, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (BinaryReader r = new BinaryReader(fs, Encoding.Unicode))
            {
                return BinaryDeserialize(r.ReadBytes((int)fs.Length), type);
            }
        }
        #endregion
        #region [Private Methods]
        /// <summary>
        /// Inflates source into a new MemoryStream that the caller owns and must dispose. The
        /// returned stream is positioned at zero.
        /// </summary>
        private static MemoryStream DecompressBinary(byte[] source)
        {
            MemoryStream ms2 = new MemoryStream();
            using (MemoryStream ms = new MemoryStream(source))
            {
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Decompress, true))
                {
                    int size = 0;
                    byte[] buffer = new byte[1024];
                    do
                    {
                        // Reads in 1024-byte chunks until Read returns 0. That last pass writes
                        // zero bytes, which changes nothing.
                        size = ds.Read(buffer, 0, buffer.Length);
                        ms2.Write(buffer, 0, size);
                    } while (size > 0);
                }
                // Rewinds so a caller that reads, such as BinaryFormatter, starts at the first
                // decompressed byte.
                ms2.Seek(0, SeekOrigin.Begin);
            }
            return ms2;
        }
        #endregion
        #region [private sealed class TypeBinder]
        /// <summary>
        /// 指定した型とその型引数のアセンブリ、および基本ライブラリにある型だけを読み込むバインダーです。
        /// </summary>
        private sealed class TypeBinder : SerializationBinder
        {
            /// <summary>
            /// The assembly of object, the core library, is always allowed. Duplicates that the
            /// constructor adds do no harm to Contains.
            /// </summary>
            private readonly List<Assembly> _assemblies = new List<Assembly> { typeof(object).Assembly }; // 読み込みを許すアセンブリ。

            public TypeBinder(Type type)
            {
                // For List<Foo[]>, Flatten yields List<Foo[]> and then Foo, so both the core
                // library and Foo's assembly are allowed.
                foreach (Type t in Flatten(type)) _assemblies.Add(t.Assembly);
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // throwOnError is true, so a name that cannot be resolved throws before the
                // assembly check.
                Type type = Type.GetType(typeName + ", " + assemblyName, true);
                foreach (Type t in Flatten(type))
                {
                    // Each flattened part must come from an allowed assembly. A generic from the
                    // core library whose argument lives in another assembly is rejected unless
                    // that argument's assembly was allowed.
                    if (!_assemblies.Contains(t.Assembly)) throw new SerializationException(type.FullName);
                }
                return type;
            }

            /// <summary>
            /// 型と、その要素型・型引数をすべて列挙します。
            /// </summary>
            private static IEnumerable<Type> Flatten(Type type)
            {
                while (type.HasElementType) type = type.GetElementType();
                yield return type;
                // Recursion covers nested arguments: Dictionary<string, List<int>> yields the
                // dictionary, String, the List and Int32.
                foreach (Type arg in type.GetGenericArguments())
                {
                    foreach (Type t in Flatten(arg)) yield return t;
                }
            }
        }
        #endregion
    }
    #endregion
}
