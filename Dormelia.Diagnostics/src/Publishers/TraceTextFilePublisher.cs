//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 10-25-2006
//
// Description      : Class for Text File Publisher
//
//***********************************************************************

using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml;

namespace Dormelia.Diagnostics.Publishers
{
    /// <summary>
    /// Class for Text File Publisher
    /// </summary>
    public class TraceTextFilePublisher : ITracePublisher
    {
        /// <summary>
        /// None appends without any size check; Delete discards the full file; Move keeps it under
        /// a new name in the same folder.
        /// </summary>
        private enum RollOverMode { None, Delete, Move };

        /// <summary>
        /// The FILENAME publisher setting.
        /// </summary>
        private const string TRACETEXTFILE_PUBLISHER_SETTING_FILENAME = "filename";
        /// <summary>
        /// The ROLLOVERSIZE publisher setting.
        /// </summary>
        private const string TRACETEXTFILE_PUBLISHER_SETTING_ROLLOVERSIZE = "rolloversize";
        /// <summary>
        /// The ROLLOVERMODE publisher setting.
        /// </summary>
        private const string TRACETEXTFILE_PUBLISHER_SETTING_ROLLOVERMODE = "rollovermode";

        /// <summary>
        ///  Default Constructor
        /// </summary>
        public TraceTextFilePublisher()
            : base()
        { }

        /// <summary>
        /// Publishes a Trace Message to a Text File.
        /// </summary>
        /// <param name="traceMsg">the trace message to publish</param>
        /// <param name="configSettings">name value publisher configuration properties</param>
        public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
        {
            string fileName = null;
            string rollOverSizeStr = null;
            string rollOverMode = null;

            int rollOverSize = 0;
            RollOverMode rollMode = RollOverMode.None;

            try
            {
                //
                // Config properties can not be empty.
                //
                if (configSettings == null || traceMsg == null)
                    return;

                //
                // Read config Properties
                //
                fileName = configSettings[TRACETEXTFILE_PUBLISHER_SETTING_FILENAME];
                rollOverSizeStr = configSettings[TRACETEXTFILE_PUBLISHER_SETTING_ROLLOVERSIZE];
                rollOverMode = configSettings[TRACETEXTFILE_PUBLISHER_SETTING_ROLLOVERMODE];

                //
                // A filename is required.
                //
                if (fileName == null)
                    return;

                //
                // Cannot be zero length file name.
                //
                if (fileName.Length == 0)
                    return;

                //
                // Check rollover mode.  If invalid rollover mode is provided the rollover behavior 
                // will be set to None.
                //
                if (rollOverMode != null)
                {
                    // Mode matching ignores case, so "Move" and "DELETE" are accepted. Any other
                    // text, or a missing setting, leaves rollover off.
                    rollOverMode = rollOverMode.ToLower();
                    switch (rollOverMode)
                    {
                        case "delete":
                            rollMode = RollOverMode.Delete;
                            break;
                        case "move":
                            rollMode = RollOverMode.Move;
                            break;
                        default:
                            rollMode = RollOverMode.None;
                            break;
                    }
                }

                //
                // Get rollover size if any.
                //
                if (rollMode != RollOverMode.None)
                {
                    // The setting is in kilobytes, so "512" becomes 524,288 bytes. A missing,
                    // empty or non-numeric value leaves the size at zero, and zero switches
                    // rollover off below.
                    try
                    {
                        // Convert KB to Bytes.
                        if (rollOverSizeStr != null && rollOverSizeStr.Length > 0)
                            rollOverSize = int.Parse(rollOverSizeStr) * 1024; 
                    }
                    catch (Exception)
                    {
                        //
                        // Ignore.  Default value of zero will be used.
                        //
                        rollOverSize = 0;
                    }
                }

                //
                // Zero rollOverSize is treated the same
                // as having no RollOverMode options set.
                //
                if (rollOverSize <= 0)
                    rollMode = RollOverMode.None;

                // By this point rollMode is None unless both a recognised mode and a positive size
                // were given.
                WriteToTextFile(traceMsg, fileName, rollOverSize, rollMode);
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
        /// Core logic that writes to a text file.
        /// </summary>
        /// <param name="message">trace message</param>
        /// <param name="filename">the file to contain trace message</param>
        /// <param name="rollOverSize">the maximum size of the file in bytes.
        /// Specify 0 for no limit.
        /// </param>
        /// <param name="rollMode">determines how to roll over the file if the size
        /// of the file has exceeded rolloverSize.</param>
        private void WriteToTextFile(TraceMessage message,
                                     string fileName,
                                     int rollOverSize,
                                     RollOverMode rollMode)
        {
            StreamWriter sw = null;
            XmlTextWriter xmlWriter = null;

            // The lock serializes writes from threads that share this publisher instance.
            // Contention from other processes is handled by the retry loop below.
            lock (this)
            {
                try
                {
                    // Relative names resolve against the application base directory, not the
                    // current working directory.
                    if (!Path.IsPathRooted(fileName))
                        fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);

                    FileInfo fileInfo = new FileInfo(fileName);

                    // Create the directory if it does not already exist.
                    Directory.CreateDirectory(fileInfo.DirectoryName);

                    // 
                    // Check for rollover requirements
                    //  
                    if (rollMode != RollOverMode.None && IsRollOverNeeded(fileName, rollOverSize))
                        RollOverFile(fileName, rollMode);

                    // Auto-flush, no need to call Flush() after appending,
                    // retry flag is set to true so the event is attempted
                    // to be published if another process is accessing it.
                    bool retry = true;
                    // Each sleep is a random value from 0 to 39 ms, so a locked file is retried
                    // for roughly one second in total before the message is dropped. The random
                    // spread keeps competing writers from retrying in step.
                    int maxTotalTime = 1000; // Max TOTAL time to sleep
                    int maxTimeslice = 40;   // Max msecs to sleep for each iteration
                    int totalSleptTime = 0;
                    bool done = false;

                    Random randomSleepGen = new Random();

                    // Keep trying until done or we're sure someone hanging 
                    // onto the file for a long time.
                    while (!done)
                    {
                        try
                        {
                            // Each message is appended as its own top-level TraceMessage element,
                            // so the file is a sequence of elements rather than one XML document.
                            // Rollover is checked before this append, so a file can grow past the
                            // limit by one message before the next write rolls it.
                            sw = fileInfo.AppendText();
                            xmlWriter = new XmlTextWriter(sw);
                            xmlWriter.Formatting = Formatting.Indented;
                            xmlWriter.WriteStartElement("TraceMessage");
                            message.WriteXml(xmlWriter);
                            xmlWriter.WriteEndElement();
                            done = true;
                        }
                        catch (IOException)
                        {
                            // Only IOException is retried. Any other exception leaves the loop
                            // through the outer catch, and the message is lost.
                            if (!retry)
                                done = true;
                            else
                            {
                                // Sleep for random number of ms until done
                                // or until we've waited a total of maxTotalTime
                                if (totalSleptTime < maxTotalTime)
                                {
                                    int nextSleepTime = randomSleepGen.Next(maxTimeslice);
                                    System.Threading.Thread.Sleep(nextSleepTime);
                                    totalSleptTime += nextSleepTime;
                                }
                                else
                                    done = true;
                            }
                        }
                    }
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
                    // The XML writer is closed first so its buffered output is flushed into the
                    // stream writer. Closing it also closes the underlying writer, so the later
                    // Close on sw has no further effect.
                    if (xmlWriter != null)
                    {
                        xmlWriter.Close();
                        xmlWriter = null;
                    }

                    if (sw != null)
                    {
                        sw.Close();
                        sw = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rolloever File
        /// </summary>
        /// <param name="fileName">filename</param>
        /// <param name="rollMode">Type of Rolloever</param>
        private void RollOverFile(string fileName, RollOverMode rollMode)
        {
            // A missing file means there is nothing to roll. Failures here are swallowed, and the
            // message is then appended to the original file.
            FileInfo fileInfo = new FileInfo(fileName);
            if (fileInfo.Exists)
            {
                try
                {
                    string newFileName;
                    switch (rollMode)
                    {
                        case RollOverMode.Move:
                            // Guid is used because MI doesn't offer millisecond resolution.
                            newFileName = string.Format("{0}_{1}", Guid.NewGuid().ToString(), fileInfo.Name);
                            // For example "trace.xml" becomes a new GUID followed by "_trace.xml",
                            // which keeps every moved file name unique.
                            newFileName = Path.Combine(fileInfo.DirectoryName, newFileName);
                            fileInfo.MoveTo(newFileName);
                            break;
                        // Delete discards all earlier messages in the file.
                        case RollOverMode.Delete:
                            fileInfo.Delete();
                            break;
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Checks to see if a rollover is needed.
        /// </summary>
        /// <param name="fileName">file name.</param>
        /// <param name="rollOverSize">maximum size of the file in bytes.</param>
        /// <returns></returns>
        private bool IsRollOverNeeded(string fileName, int rollOverSize)
        {
            bool isNeeded = false;
            try
            {
                // Only a file strictly larger than the limit is rolled. A file exactly at the
                // limit keeps growing until a later write pushes it over.
                if (rollOverSize > 0)
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (fileInfo.Exists)
                    {
                        FileInfo _fileInfo = new FileInfo(fileName);
                        if (_fileInfo.Length > rollOverSize)
                            isNeeded = true;
                    }
                }
            }
            catch (Exception)
            {
                // Any error while reading the file size counts as no rollover, so the write still
                // goes ahead.
                isNeeded = false;
            }

            return isNeeded;
        }
    }
}
