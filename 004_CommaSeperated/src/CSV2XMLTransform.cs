using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using AUXControlPlugIn.ReceiveTask;

namespace CommaSeperated
{

    /// <summary>
    /// Commaseperated creates a new class that implements the IReceivedDataFormatter
    /// interface and converts the received data into xml where each string seperated by a
    /// comma is in a Partx field where x is the zero based index of the string returned 
    /// from splitting the recieved data at the comma, the result of which is then formatted into
    /// a string from an xsl/xml transform, where the template specified by the user would typically
    /// use XPath notation to specify the various parts of the received data in the html template.
    /// </summary>
    [Export(typeof(IReceivedDataFormatter))]
    public class CSV2XMLTransform : IReceivedDataFormatter
    {
        string name = "CSV List to XML/XSL Transform";
        public string Comment
        {
            get { return comment; }
        }

        string comment =
            "Seperates the various parts of the string in to a XML structed object" + Environment.NewLine +
            "with each element named 'PartX', where X is the zero based index." + Environment.NewLine +
            Environment.NewLine +
            "For Example:" + Environment.NewLine +
            Environment.NewLine +
            "If the string 'Rendalor,MT8860C,6k00001234,7.32' was " + Environment.NewLine +
            "received the resulting XML would be:" + Environment.NewLine +
            Environment.NewLine +
            "<Name>" + Environment.NewLine +
            "  <Part0>Rendalor</Part0>" + Environment.NewLine +
            "  <Part1>MT8860C</Part1>" + Environment.NewLine +
            "  <Part2>6k00001234</Part2>" + Environment.NewLine +
            "  <Part3>7.32</Part3>" + Environment.NewLine +
            "</Name>" + Environment.NewLine +
            Environment.NewLine +
            "This is then formatted by XSL described by the report format text.";
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// creates a xml representation of the data and generates Xsl to Html
        /// </summary>
        /// <param name="receivedResult">Received Result</param>
        /// <returns>Output after transform using specified Xsl</returns>
        public string Format(ReceivedDataResult receivedResult)
        {
            return GenerateHTMLReport(GenerateXMLString(receivedResult), receivedResult);
        }

        /// <summary>
        /// Transforms the parsed XML data into output html/xml/xsl using the xsl
        /// file specified by the user.
        /// </summary>
        /// <param name="xmlResult">XML string from recieved data</param>
        /// <param name="receivedResult">Received Result</param>
        /// <returns>Output after transform using specified Xsl</returns>
        static string GenerateHTMLReport(string xmlResult, ReceivedDataResult receivedResult)
        {
            // Debug mode is only enabled while a debugger is attached, so the user's XSL can be
            // stepped through.
            XslCompiledTransform xslt = new XslCompiledTransform(Debugger.IsAttached);//when debugging enable debug mode
            // The report format text is the XSL itself; malformed XSL makes Load throw to the
            // caller.
            xslt.Load(XmlReader.Create(new StringReader(receivedResult.Format)));

            StringWriter sw = new StringWriter(System.Globalization.CultureInfo.CurrentCulture);
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.OmitXmlDeclaration = true;
            // Auto conformance lets the template output a fragment or plain text instead of one
            // rooted document.
            xws.ConformanceLevel = ConformanceLevel.Auto;

            XmlWriter xw = XmlWriter.Create(sw, xws);
            xslt.Transform(XmlReader.Create(new StringReader(xmlResult)), null, xw);

            // The writer is flushed before this read, so output still held in its buffer is
            // included.
            xw.Flush();

            return sw.ToString();
        }

        /// <summary>
        /// Generates XML from the received data.
        /// Each parameter seperated by a comma in the recived data is
        /// stored in Partx field where X is an incrementing number
        /// accessible with XPath notation in XSL.
        /// </summary>
        /// <param name="receivedResult">Received Result</param>
        /// <returns>XML string</returns>
        static string GenerateXMLString(ReceivedDataResult receivedResult)
        {

            // Every byte is decoded as ASCII, so bytes above 127 turn into '?' before splitting;
            // an empty buffer yields one empty Part0.
            string receivedString = Encoding.ASCII.GetString(receivedResult.ReceivedData);
            // Split keeps empty entries, so "a,,b" gives Part0, an empty Part1 and Part2, and a
            // trailing comma adds an empty last part; the numbering always matches the comma
            // positions.
            string[] commaSeperated = receivedString.Split(',');

            StringBuilder sb = new StringBuilder();
            XmlWriter xw = XmlWriter.Create(sb);

            int i = 0;
            // Spaces in the result name are replaced so it can serve as the root element name;
            // other characters not allowed in XML names are passed through and make XmlWriter
            // throw.
            xw.WriteStartElement(receivedResult.Name.Replace(' ', '_'));
            foreach (string part in commaSeperated)
            {
                // The element value is escaped by the writer, so '<' or '&' in the received text
                // reach the XSL as text, not markup.
                xw.WriteElementString(string.Format("Part{0}", i), part);
                i++;
            }
            xw.WriteEndElement();
            // The flush is needed before reading the StringBuilder, otherwise buffered output
            // would be missing from the returned string.
            xw.Flush();

            return sb.ToString();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
