/*
 * Moves link settings between an XML file in the program's base directory and an
 * XmlElementCollection, one mode element per link. Each link's settings are attributes of its mode
 * element. ToXml writes the type as its number and FromXml parses that number back. The paired
 * XmlType names therefore come back as the same value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace nms_excel_lib
{
    /// <summary>
    /// Reads and writes the link settings file (nms_mode_args.xml) beside the program.
    /// </summary>
    public class ExportXml
    {
        private string _fullFileName;

        public ExportXml(string fileName)
        {
            _fullFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public string FullFileName
        {
            get { return _fullFileName; }
        }

        /// <summary>
        /// Appends the links of the file to the collection, in file order.
        /// </summary>
        public void FromXml(XmlElementCollection collection)
        {
            XDocument document = XDocument.Load(_fullFileName);
            // The root's name is not checked. Only its direct mode children are read, and they are
            // added after whatever the collection already holds.
            foreach (XElement mode in document.Root.Elements("mode"))
            {
                XmlElemetEx element = new XmlElemetEx();
                // Enum.Parse accepts the number that ToXml writes, such as "4" for TcpElement, or
                // a member name. A missing type attribute throws.
                element.Type = (XmlType)Enum.Parse(typeof(XmlType), (string)mode.Attribute("type"));
                element.CommName = (string)mode.Attribute("comm");
                element.Baudrate = (int?)mode.Attribute("baudrate") ?? 0;
                element.Timeout = (int?)mode.Attribute("timeout") ?? 0;
                element.IPAddress = (string)mode.Attribute("ip");
                // A missing port reads as 0. A number outside 0..65535 wraps in the cast; for
                // example, 70000 becomes 4464.
                element.Port = (ushort)((int?)mode.Attribute("port") ?? 0);
                collection.Add(element);
            }
        }

        /// <summary>
        /// Writes the collection over the file.
        /// </summary>
        public void ToXml(XmlElementCollection collection)
        {
            XElement root = new XElement("modes");
            foreach (XmlElemetEx element in collection)
            {
                XElement mode = new XElement("mode", new XAttribute("type", ((int)element.Type).ToString(CultureInfo.InvariantCulture)));
                // A null name or address is left out rather than written empty, so FromXml reads
                // it back as null. The numeric attributes are always written, with 0 where they
                // are unused.
                if (element.CommName != null)
                {
                    mode.Add(new XAttribute("comm", element.CommName));
                }
                if (element.IPAddress != null)
                {
                    mode.Add(new XAttribute("ip", element.IPAddress));
                }
                mode.Add(new XAttribute("baudrate", element.Baudrate));
                mode.Add(new XAttribute("port", element.Port));
                mode.Add(new XAttribute("timeout", element.Timeout));
                root.Add(mode);
            }
            new XDocument(root).Save(_fullFileName);
        }
    }
}
