/*
 * Converts objects to and from XML with XmlSerializer, reading from a file path or byte array and
 * writing to a file or a byte array. Reads go through readers built from shared settings that
 * reject DTDs and resolve nothing external. Failures never throw to the caller: deserializers
 * return null, serializers return false, and the exception goes only to the console. Both
 * Serialize overloads hand their output target to SerializeImp, which picks the XmlWriter kind.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace media_transporter2
{
    ///<summary>
    ///インスタンスをXMLシリアライズ・デシリアライズする
    ///</summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Prohibit makes any DOCTYPE raise an XmlException, which the callers catch and turn into
        /// null; a null resolver means no external resource is fetched.
        /// </summary>
        private static readonly XmlReaderSettings SafeReaderSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

        public static T Deserialize<T>(string path)
            where T : class
        {
            // A missing file returns null just like unreadable or invalid XML, so callers cannot
            // tell the two apart.
            if (!File.Exists(path))
                return null;
            try
            {
                using (var reader = new StreamReader(path))
                using (var xmlReader = XmlReader.Create(reader, SafeReaderSettings))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }
        public static T Deserialize<T>(byte[] buffer)
            where T : class
        {
            // A null buffer makes the MemoryStream constructor throw, which also ends as null.
            try
            {
                using (var mem = new MemoryStream(buffer))
                using (var xmlReader = XmlReader.Create(mem, SafeReaderSettings))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }
        private static void SerializeImp<T>(object output, T obj, bool isOmitXml)
        {
            // A single empty qualified name suppresses the xmlns:xsi and xmlns:xsd declarations
            // the serializer would add to the root element.
            var xmlSerializerNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            // UTF8Encoding(false) writes no byte order mark; this encoding applies to Stream
            // output, while a TextWriter target keeps its own encoding.
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = isOmitXml, Encoding = new UTF8Encoding(false) };
            XmlWriter writer = null;
            if (output is Stream)
            {
                writer = XmlWriter.Create((Stream)output, settings);
            }
            else if (output is TextWriter)
            {
                writer = XmlWriter.Create((TextWriter)output, settings);
            }
            if (writer == null)
            {
                // Any output that is neither a Stream nor a TextWriter writes nothing and reports
                // no error.
                return;
            }
            // Disposing the XmlWriter flushes all buffered XML into the output; the underlying
            // stream or writer stays open and belongs to the caller.
            using (writer)
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj, xmlSerializerNamespaces);
            }
        }
        public static bool Serialize<T>(T obj, string path)
        {
            try
            {
                using (var file = new StreamWriter(path))
                {
                    // Files keep the XML declaration, while the byte-array overload omits it.
                    SerializeImp(file, obj, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
        }
        public static bool Serialize<T>(T obj, out byte[] buffer)
        {
            try
            {
                using (var mem = new MemoryStream())
                {
                    SerializeImp(mem, obj, true);
                    // ToArray runs after SerializeImp has disposed its writer, so the buffer holds
                    // the complete document.
                    buffer = mem.ToArray();
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                // The out parameter must be assigned on every path, so failure yields null
                // alongside false.
                buffer = null;
                return false;
            }
        }
    }
}
