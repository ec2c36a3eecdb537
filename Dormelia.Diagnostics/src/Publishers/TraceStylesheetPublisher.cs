//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 10-25-2006
//
// Description      : Class for Stylesheet Publisher
//
//***********************************************************************

using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Dormelia.Diagnostics.Publishers
{
    /// <summary>
    /// Class for Stylesheet Publisher
    /// </summary>
    public class TraceStylesheetPublisher : ITracePublisher
    {
        /// <summary>
        /// The FILENAME publisher setting.
        /// </summary>
        private const string TRACESTYLESHEET_PUBLISHER_SETTING_FILENAME = "filename";
        /// <summary>
        /// The STYLESHEET publisher setting.
        /// </summary>
        private const string TRACESTYLESHEET_PUBLISHER_SETTING_STYLESHEET = "stylesheet";

        /// <summary>
        ///  Default public constructor.
        /// </summary>
        public TraceStylesheetPublisher()
            :base()
        {}

        /// <summary>
        /// Publishes a Trace Message using a stylesheet.
        /// </summary>
        /// <param name="traceMsg">the trace message</param>
        /// <param name="configSettings">name value publisher configuration properties</param>
        public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
        {
            string fileName = null;
            string stylesheetName = null;

            try
            {
                //
                // Config properties can not be empty.
                //
                if (configSettings == null || traceMsg == null)
                    return;

                //
                // read config Properties
                //
                fileName = configSettings[TRACESTYLESHEET_PUBLISHER_SETTING_FILENAME];
                stylesheetName = configSettings[TRACESTYLESHEET_PUBLISHER_SETTING_STYLESHEET];

                //
                // check for null values
                //
                if (fileName == null || stylesheetName == null)
                    return;

                //
                // check for zero length
                //
                if (fileName.Length == 0 || stylesheetName.Length == 0)
                    return;

                //
                // append trace to file
                //
                WriteToFile(traceMsg, fileName, stylesheetName);
            }
            catch (Exception)
            {
                //
                // This is a publisher, do not throw exceptions when we cannot publish a message,
                // instead fail silently. 
                //
            }
        }

        /// <summary>
        /// Core logic for writing to a
        /// text file using a stylesheet. Output of stylesheet
        /// is a text file.
        /// </summary>
        /// <param name="message">the trace message</param>
        /// <param name="filename">file name to contain trace messages</param>
        /// <param name="stylesheetName">stylesheet used to create a text file</param>
        private void WriteToFile(TraceMessage message, string fileName, string stylesheetName)
        {
            MemoryStream ms = null;
            XmlTextWriter xmlWriter = null;
            XslCompiledTransform xslt = null;
            XmlSerializer ser = null;
            XPathDocument doc = null;
            StreamWriter sw = null;

            // The lock serializes writes through this publisher instance. The stylesheet is loaded
            // and compiled again for every message.
            lock (this)
            {
                try
                {
                    if (!Path.IsPathRooted(fileName))
                        fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

                    FileInfo fileInfo = new FileInfo(fileName);

                    // need to turn stylesheet name into an absolute path
                    // use the application directory
                    if (!Path.IsPathRooted(stylesheetName))
                        stylesheetName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, stylesheetName);

                    // A missing stylesheet drops the message silently, before any output directory
                    // is created.
                    if (!File.Exists(stylesheetName))
                        return;

                    // create the directory if it does not exist
                    Directory.CreateDirectory(fileInfo.DirectoryName);

                    // create memory trace mesasge data
                    ms = new MemoryStream();
                    // The serialized message is kept in memory and encoded with the system's
                    // default code page.
                    xmlWriter = new XmlTextWriter(ms, Encoding.Default);
                    xslt = new XslCompiledTransform();
                    ser = new XmlSerializer(typeof(TraceMessage));

                    // transform trace message to doc adn output from stylesheet
                    xslt.Load(stylesheetName);
                    // XmlSerializer calls the message's own WriteXml inside a TraceMessage root
                    // element, and that is the shape the stylesheet receives.
                    ser.Serialize(xmlWriter, message);
                    // This rewinds the buffer so the document is read from the start, not from
                    // where serialization stopped.
                    ms.Position = 0;
                    doc = new XPathDocument(ms);
                    // Output is appended, so each message adds the stylesheet's output for that
                    // one message to the end of the file.
                    sw = fileInfo.AppendText();
                    xslt.Transform(doc, (XsltArgumentList)null, sw);
                }
                catch (Exception)
                {
                    //
                    // This is a publisher, do not throw exceptions when we cannot publish a message,
                    // instead fail silently. 
                    //
                }
                finally
                {
                    if (sw != null)
                        sw.Close();

                    if (xmlWriter != null)
                        xmlWriter.Close();

                    if (ms != null)
                        ms.Close();
                }
            }
        }
    }
}
