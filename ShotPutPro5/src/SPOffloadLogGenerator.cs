/*
 * Turns a finished offload, held as an SPLoggableOffloadInstance, into log files in up to four
 * formats (HTML, CSV, XML and plain text) and into checksum files beside each destination. The
 * static LoggableInstance, LoggableSource and LoggableDestination methods build that instance from
 * the queue control's replication tree. WriteLogs then picks one base file name per save folder
 * and passes the list to each format writer that is switched on, while WriteChecksumFiles groups
 * per-file checksums by destination root. For a log saved inside a destination folder, each format
 * writer narrows the instance's Destinations map to that folder with ActivateOnlyLocationsForPath,
 * renders the log, and restores the map with TurnOnAllLocations, so the on/off flags in that
 * shared map decide what the renderers print. Notes passed to UseTemporaryNotes replace the saved
 * Notes setting during the next WriteLogs call, which then clears them, and both write methods
 * count themselves in threadsWritingFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Xml.Xsl;
using GalveVio;
using Microsoft.VisualBasic.Devices;
using System.Management;
using PriteNor;
using System.Reflection;
using System.Threading;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// A single shared generator, reached through SharedInstance. It keeps no per-offload state
    /// apart from the pending temporary notes and the count of running writes; everything about an
    /// offload is passed in as an SPLoggableOffloadInstance.
    /// </summary>
    class SPOffloadLogGenerator
    {
        /// <summary>
        /// Created on the first SharedInstance call and returned unchanged by every later call.
        /// </summary>
        protected static SPOffloadLogGenerator instance;

        /// <summary>
        /// Line break used by every text, CSV, HTML and checksum builder, taken from the platform,
        /// so files use CRLF on Windows.
        /// </summary>
        protected string newline;
        /// <summary>
        /// Pending notes for the next WriteLogs call; the empty string means "use the saved Notes
        /// setting as it is".
        /// </summary>
        protected string temporaryNotes;
        /// <summary>
        /// Number of WriteLogs and WriteChecksumFiles calls currently in progress. It is changed
        /// only through Interlocked and is read through ThreadsWritingFiles.
        /// </summary>
        protected int threadsWritingFiles;

        /// <summary>
        /// Protected, so code outside this class hierarchy must go through SharedInstance;
        /// temporaryNotes starts empty, meaning no override.
        /// </summary>
        protected SPOffloadLogGenerator()
        {
            newline = Environment.NewLine;
            temporaryNotes = "";
        }

        /// <summary>
        /// Lazily creates the shared generator on first use; later calls return that same object.
        /// </summary>
        public static SPOffloadLogGenerator SharedInstance()
        {
            if (instance == null) { instance = new SPOffloadLogGenerator(); }
            return instance;
        }

        /// <summary>
        /// Returns true only if every save folder exists or could be created and every enabled
        /// format writer reported success. For example, if one of two folders can't be created and
        /// the CSV writer fails, the result is false, yet the other folder still gets its HTML, XML
        /// and text logs. Each entry in saveDirectories yields one base path with no extension; the
        /// writers add the extension and any " 2", " 3" suffix.
        /// </summary>
        public bool WriteLogs(SPLoggableOffloadInstance offload, List<string> saveDirectories)
        {
            // The counter is only lowered on the normal return path.
            Interlocked.Increment(ref threadsWritingFiles);
            // Starts true and is only ever cleared, so a single failure anywhere makes the whole
            // call return false.
            bool success = true;
            List<string> savePaths = new List<string>();
            // Holds the saved Notes setting while temporary notes are in effect, so it can be put
            // back after all four writers have run.
            string previousNotes = "";
            if (!temporaryNotes.Equals(""))
            {
                // The renderers read Properties.Settings.Default.Notes directly, so the temporary
                // text has to be written into the setting itself for the duration of the call.
                previousNotes = Properties.Settings.Default.Notes;
                Properties.Settings.Default.Notes = temporaryNotes;
            }
            // Order of save paths follows saveDirectories; each writer walks the same list in the
            // same order.
            foreach (string path in saveDirectories)
            {
                // Existing folders are used as they are; only missing ones are created.
                if (!Directory.Exists(path))
                {
                    // A folder that can't be made gets no logs; the others still do.
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch
                    {
                        success = false;
                        continue;
                    }
                }
                // The base path is the save folder plus "\Offload Log". For save folder
                // "D:\Backup" and a first source "E:\DCIM", with AppendDestNameToLogName on, it
                // becomes "D:\Backup\Offload Log - DCIM".
                StringBuilder fileName = new StringBuilder(path);
                fileName.Append("\\Offload Log");
                if (Properties.Settings.Default.AppendDestNameToLogName && offload.Sources.Count > 0)
                {
                    // Only Sources[0] names the log file. An offload with no sources keeps the
                    // plain name.
                    fileName.Append(" - " + Path.GetFileNameWithoutExtension(offload.Sources[0].Path));
                }
                // Only folders that exist or were just created reach savePaths, so the writers
                // never see a folder that failed.
                savePaths.Add(fileName.ToString());
            }
            // The writer call is the left operand of &&, so it runs even when success is already
            // false; a failure in one format does not stop the later formats.
            if (Properties.Settings.Default.HTMLLog) { success = (WriteHTMLLog(offload, savePaths) && success); }
            if (Properties.Settings.Default.CSVLog) { success = (WriteCSVLog(offload, savePaths) && success); }
            if (Properties.Settings.Default.XMLLog) { success = (WriteXMLLog(offload, savePaths) && success); }
            if (Properties.Settings.Default.TXTLog) { success = (WriteTextLog(offload, savePaths) && success); }
            // Restores the setting only when it was replaced, which keeps the saved Notes
            // untouched when no temporary notes were given.
            if (!temporaryNotes.Equals(""))
            {
                //Give us back our original notes!
                Properties.Settings.Default.Notes = previousNotes;
            }
            // Clears the override so the next WriteLogs call falls back to the saved setting
            // unless UseTemporaryNotes is called again.
            temporaryNotes = "";
            Interlocked.Decrement(ref threadsWritingFiles);           
            return success;
        }
        
        #region Text Log Methods

        /// <summary>
        /// Writes one .txt file per base path and records each written path in offload.SavedLogs.
        /// The first exception ends the loop, so later paths get no text log, and the method
        /// returns false.
        /// </summary>
        protected bool WriteTextLog(SPLoggableOffloadInstance offload, List<string> savePaths)
        {
            bool success = true;
            try
            {
                foreach (string basePath in savePaths)
                {
                    // Filtering means the log sits in a destination folder and should describe
                    // only that destination.
                    bool filtering = false;
                    // The parent of the base path is the save folder. For "D:\Backup\Logs\Offload
                    // Log" this is "D:\Backup\Logs"; with SaveLogInOwnFolder on, the log sits one
                    // level below the destination, so the next step moves up to "D:\Backup".
                    string offloadDir = Directory.GetParent(basePath).FullName;
                    if (Properties.Settings.Default.SaveLogInOwnFolder)
                    {
                        offloadDir = Directory.GetParent(offloadDir).FullName;
                    }
                    // Destination keys are parent folders of destination paths, built in
                    // LoggableInstance, so a match means the log lives in one of the destinations.
                    // With SaveDetailsAboutAllDestinations on, every destination is listed
                    // regardless.
                    if (offload.Destinations.ContainsKey(offloadDir) && !Properties.Settings.Default.SaveDetailsAboutAllDestinations)
                    {
                        filtering = true;
                    }
                    if (filtering)
                    {
                        // Switches every destination flag off except offloadDir; TextLog prints
                        // only flagged destinations and drops per-file rows under the others.
                        ActivateOnlyLocationsForPath(offloadDir, offload);
                    }
                    // Must run while the filter is on, since TextLog reads the flags at render
                    // time.
                    string logText = TextLog(offload);
                    if (filtering)
                    {
                        // Restores every flag before the next save path, so each path starts from
                        // an unfiltered map.
                        TurnOnAllLocations(offload);
                    }
                    // Picks the first free name: "Offload Log.txt", then "Offload Log 2.txt",
                    // "Offload Log 3.txt" and so on. An existing log is never overwritten.
                    string extra = "";
                    int index = 2;
                    while (File.Exists(basePath + extra + ".txt"))
                    {
                        extra = " " + index.ToString();
                        index++;
                    }
                    using (StreamWriter writer = new StreamWriter(basePath + extra + ".txt"))
                    {
                        writer.Write(logText);
                    }
                    // The exact file name written, including any number suffix, is what gets
                    // recorded.
                    offload.SavedLogs.Add(basePath + extra + ".txt");
                }
            }
            catch
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Builds the plain-text log: a header with version and machine details, the start and end
        /// times, a summary of sources, active destinations and copy settings, and, if
        /// DetailedLogging is on, one block per file with its destination copies. Destinations
        /// switched off in offload.Destinations are left out of both the summary and the detailed
        /// blocks.
        /// </summary>
        public string TextLog(SPLoggableOffloadInstance offload)
        {
            StringBuilder logText = new StringBuilder();
            // The version shown is that of the executing assembly, i.e. the one containing this
            // class.
            logText.Append("Offload completed by ShotPut Pro v. " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + newline);
            logText.Append("Contoso Media - www.contosomedia.example" + newline + newline);
            logText.Append("-- System Information --" + newline);
            // Windows version, CPU speed and RAM are queried fresh for each rendered log, through
            // WMI and ComputerInfo; any exception they throw reaches the caller's catch and fails
            // that format.
            logText.Append("Windows Version: " + GetOSDetails() + newline);
            logText.Append("CPU Speed: " + CPUSpeed().ToString() + "MHz" + newline);
            ComputerInfo ci = new ComputerInfo();
            logText.Append("Total RAM: " + SizeString(ci.TotalPhysicalMemory) + newline + newline);
            // 12-hour clock with AM/PM marker; 2:05:09 PM on a given day prints as "yyyy-MM-dd
            // 2:05:09 PM" with the date filled in.
            logText.Append("Offload began: " + offload.StartDate.ToString("yyyy-MM-dd h:mm:ss tt") + newline);
            logText.Append("Offload ended: " + offload.FinishDate.ToString("yyyy-MM-dd h:mm:ss tt") + newline + newline);
            logText.Append("-- Summary --" + newline);
            // Numbers only sources with ShouldLog set, so skipped sources leave no gaps in the
            // numbering.
            int num = 1;
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                if (source.ShouldLog)
                {
                    string name = VolumeLabelForPath(source.Path);
                    logText.Append("Source " + num.ToString() + ": [" + name + "] " + source.Path + newline);
                    num++;
                }
            }
            // Destination numbering restarts at 1 and counts only destinations whose flag is true.
            num = 1;
            // Collects the folders switched off by the filter; the detailed section uses them to
            // hide per-file copies made inside those folders.
            List<string> filteredDestinations = new List<string>();
            // Numbering follows the dictionary's enumeration order.
            foreach (KeyValuePair<string, bool> destination in offload.Destinations)
            {
                if (destination.Value)
                {
                    string name = VolumeLabelForPath(destination.Key);
                    logText.Append("Destination " + num.ToString() + ": [" + name + "] " + destination.Key + newline);
                    num++;
                }
                else
                {
                    filteredDestinations.Add(destination.Key);
                }
            }
            // The "c" format prints [d.]hh:mm:ss[.fffffff]; a run of 1 h 2 min 3.5 s prints as
            // "01:02:03.5000000", and a run over a day gets a leading "1." day part.
            TimeSpan duration = offload.FinishDate.Subtract(offload.StartDate);
            logText.Append("Duration: " + duration.ToString(@"c") + newline);
            logText.Append("Verification Algorithm: " + GalveVioVerifier.VerificationDescription(offload.Algorithm) + newline);
            logText.Append("Status: " + ELBEROFileSystemCopyNode.StatusDescription(offload.Status) + newline);
            logText.Append("Total Bytes to Copy: " + SizeString(offload.OffloadSize) + newline);
            logText.Append("Total Bytes Copied: " + SizeString(offload.BytesCopied) + newline);
            logText.Append("Copy Hidden Files: " + BoolString(offload.CopyHidden) + newline);
            logText.Append("Retain Source Dates on Copied Files: " + BoolString(offload.RetainDates) + newline);
            logText.Append("Remove Read-Only on Copied Files: " + BoolString(offload.RemoveReadOnly) + newline);
            // Buffer size is printed as the raw number, not passed through SizeString like the
            // byte totals.
            logText.Append("Buffer Size: " + offload.BufferSize + newline);
            if (Properties.Settings.Default.AppendNotes)
            {
                // Reads the setting at render time, which during WriteLogs may hold the temporary
                // notes.
                logText.Append("Notes: " + Properties.Settings.Default.Notes + newline);
            }
            if (Properties.Settings.Default.DetailedLogging)
            {
                logText.Append(newline + newline + "-- Detailed Information --" + newline + newline);
                foreach (SPLoggableOffloadSource source in offload.Sources)
                {
                    if (source.ShouldLog)
                    {
                        // Every file node under each logged source, as returned by
                        // AllFileNodesForNode, gets its own block; folder nodes themselves are not
                        // listed here.
                        foreach (SPLoggableOffloadSource file in SPLoggableOffloadSource.AllFileNodesForNode(source))
                        {
                            logText.Append("Source: " + file.Path + newline);
                            logText.Append("    Status: " + ELBEROFileSystemCopyNode.StatusDescription(file.Status) + newline);
                            logText.Append("    Size: " + SizeString(file.Size) + newline);
                            logText.Append("    Checksum: " + file.Checksum + newline);
                            // Per-file destination numbering restarts for each file and counts
                            // only destinations that pass the filter.
                            num = 1;
                            foreach (SPLoggableOffloadDestination dest in file.Destinations)
                            {
                                bool exclude = false;
                                foreach (string offDest in filteredDestinations)
                                {
                                    // A per-file destination is excluded when its path lies in
                                    // a filtered destination's folder. The separator is part of
                                    // the test, so a filtered "D:\Back" does not match files
                                    // under "D:\Backup".
                                    if (dest.Path.StartsWith(offDest.TrimEnd('\\') + "\\"))
                                    {
                                        exclude = true;
                                        break;
                                    }
                                }
                                if (!exclude)
                                {
                                    // Unlike the summary line, this one has no volume label.
                                    logText.Append("  Destination " + num + ": " + dest.Path + newline);
                                    logText.Append("    Status: " + ELBEROFileSystemCopyNode.StatusDescription(dest.Status) + newline);
                                    logText.Append("    Size: " + SizeString(dest.Size) + newline);
                                    logText.Append("    Checksum: " + dest.Checksum + newline);
                                    num++;
                                }
                            }
                            // A blank line separates consecutive file blocks.
                            logText.Append(newline);
                        }
                    }
                }
            }
            return logText.ToString();
        }
        #endregion

        #region XML Log Methods

        /// <summary>
        /// Same per-path filtering and numbering as WriteTextLog, but the filter stays on while the
        /// XmlWriter streams the file, and is switched off again after the write or when it fails.
        /// </summary>
        protected bool WriteXMLLog(SPLoggableOffloadInstance offload, List<string> savePaths)
        {
            // Stays true unless an exception escapes the loop, which also stops writing for the
            // remaining paths.
            bool success = true;
            try
            {
                foreach (string basePath in savePaths)
                {
                    bool filtering = false;
                    // Same folder choice as WriteTextLog: the save folder, or its parent when
                    // SaveLogInOwnFolder is on.
                    string offloadDir = Directory.GetParent(basePath).FullName;
                    if (Properties.Settings.Default.SaveLogInOwnFolder)
                    {
                        offloadDir = Directory.GetParent(offloadDir).FullName;
                    }
                    if (offload.Destinations.ContainsKey(offloadDir) && !Properties.Settings.Default.SaveDetailsAboutAllDestinations)
                    {
                        filtering = true;
                    }
                    if (filtering)
                    {
                        ActivateOnlyLocationsForPath(offloadDir, offload);
                    }

                    // Same numbering as the text log, with ".xml": "Offload Log.xml", "Offload Log
                    // 2.xml" and so on.
                    string extra = "";
                    int index = 2;
                    while (File.Exists(basePath + extra + ".xml"))
                    {
                        extra = " " + index.ToString();
                        index++;
                    }

                    // XmlWriter.Create with only a path uses default settings; WriteElementString
                    // escapes characters such as < and & in paths and notes.
                    using (XmlWriter writer = XmlWriter.Create(basePath + extra + ".xml"))
                    {
                        CreateXMLLog(writer, offload);
                    }
                    // Recorded only after the writer is disposed, so a failed write is not listed
                    // in SavedLogs.
                    offload.SavedLogs.Add(basePath + extra + ".xml");

                    // If XmlWriter throws, this line is skipped; the catch switches every
                    // destination on again for the later writers in the same WriteLogs call.
                    if (filtering)
                    {
                        TurnOnAllLocations(offload);
                    }
                }
            }
            catch
            {
                success = false;
                // Runs on any failure, even if filtering was off, so later writers in the same
                // WriteLogs call start with every destination active.
                TurnOnAllLocations(offload);
            }
            return success;
        }

        /// <summary>
        /// Streams the XML log through the given writer. The root element holds CreatedUsing,
        /// Company, a SystemInformation group, the begin and end times, a Summary group, and, with
        /// DetailedLogging on, a DetailedInformation group. The caller owns the writer and disposes
        /// it. Switched-off destinations are skipped just as in TextLog.
        /// </summary>
        protected void CreateXMLLog(XmlWriter xml, SPLoggableOffloadInstance offload)
        {
            xml.WriteStartDocument();
            // Root element, closed by the WriteEndElement just before WriteEndDocument.
            xml.WriteStartElement("ShotPutProOffloadLog");
            xml.WriteElementString("CreatedUsing", "ShotPut Pro v. " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            xml.WriteElementString("Company", "Contoso Media (www.contosomedia.example)");
            // Windows version, CPU speed and RAM are nested under SystemInformation, closed by the
            // next WriteEndElement.
            xml.WriteStartElement("SystemInformation");
            xml.WriteElementString("WindowsVersion", GetOSDetails());
            xml.WriteElementString("CPUSpeed", CPUSpeed().ToString() + "MHz");
            ComputerInfo ci = new ComputerInfo();
            xml.WriteElementString("TotalRAM", SizeString(ci.TotalPhysicalMemory));
            xml.WriteEndElement();
            xml.WriteElementString("OffloadBegan", offload.StartDate.ToString("yyyy-MM-dd h:mm:ss tt"));
            xml.WriteElementString("OffloadEnded", offload.FinishDate.ToString("yyyy-MM-dd h:mm:ss tt"));
            // Summary holds one Source element per logged source, one Destination element per
            // active destination, then the duration, algorithm, status, byte totals, copy flags,
            // buffer size and optional notes.
            xml.WriteStartElement("Summary");
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                if (source.ShouldLog)
                {
                    // XML has no numbering; sources and destinations are told apart by element
                    // order.
                    xml.WriteStartElement("Source");
                    string name = VolumeLabelForPath(source.Path);
                    xml.WriteElementString("VolumeName", name);
                    xml.WriteElementString("Path", source.Path);
                    xml.WriteEndElement();
                }
            }
            List<string> filteredDestinations = new List<string>();
            foreach (KeyValuePair<string, bool> destination in offload.Destinations)
            {
                if (destination.Value)
                {
                    xml.WriteStartElement("Destination");
                    string name = VolumeLabelForPath(destination.Key);
                    xml.WriteElementString("VolumeName", name);
                    xml.WriteElementString("Path", destination.Key);
                    xml.WriteEndElement();
                }
                else
                {
                    // Collected here for the per-file filter in the detailed section below.
                    filteredDestinations.Add(destination.Key);
                }
            }
            TimeSpan duration = offload.FinishDate.Subtract(offload.StartDate);
            xml.WriteElementString("Duration", duration.ToString(@"c"));
            xml.WriteElementString("VerificationAlgorithm", GalveVioVerifier.VerificationDescription(offload.Algorithm));
            xml.WriteElementString("Status", ELBEROFileSystemCopyNode.StatusDescription(offload.Status));
            xml.WriteElementString("TotalBytesToCopy", SizeString(offload.OffloadSize));
            xml.WriteElementString("TotalBytesCopied", SizeString(offload.BytesCopied));
            xml.WriteElementString("CopyHiddenFiles", BoolString(offload.CopyHidden));
            xml.WriteElementString("RetainSourceDates", BoolString(offload.RetainDates));
            xml.WriteElementString("RemoveReadOnly", BoolString(offload.RemoveReadOnly));
            // Buffer size written as the plain number string, as in the text log.
            xml.WriteElementString("BufferSize", offload.BufferSize.ToString());
            if (Properties.Settings.Default.AppendNotes)
            {
                xml.WriteElementString("Notes", Properties.Settings.Default.Notes);
            }
            // Closes Summary; DetailedInformation, if written, is its sibling under the root.
            xml.WriteEndElement();
            if (Properties.Settings.Default.DetailedLogging)
            {
                // Each file becomes a SourceFile element with its own Source, Status, Size and
                // Checksum, followed by one DestinationFile per copy that passes the filter.
                xml.WriteStartElement("DetailedInformation");
                foreach (SPLoggableOffloadSource source in offload.Sources)
                {
                    if (source.ShouldLog) { 
                        foreach (SPLoggableOffloadSource file in SPLoggableOffloadSource.AllFileNodesForNode(source))
                        {
                            xml.WriteStartElement("SourceFile");
                            xml.WriteElementString("Source", file.Path);
                            xml.WriteElementString("Status", ELBEROFileSystemCopyNode.StatusDescription(file.Status));
                            xml.WriteElementString("Size", SizeString(file.Size));
                            xml.WriteElementString("Checksum", file.Checksum);
                            foreach (SPLoggableOffloadDestination dest in file.Destinations)
                            {
                                bool exclude = false;
                                foreach (string offDest in filteredDestinations)
                                {
                                    if (dest.Path.StartsWith(offDest.TrimEnd('\\') + "\\"))
                                    {
                                        exclude = true;
                                        break;
                                    }
                                }
                                if (!exclude)
                                {
                                    xml.WriteStartElement("DestinationFile");
                                    xml.WriteElementString("Destination", dest.Path);
                                    xml.WriteElementString("Status", ELBEROFileSystemCopyNode.StatusDescription(dest.Status));
                                    xml.WriteElementString("Size", SizeString(dest.Size));
                                    xml.WriteElementString("Checksum", dest.Checksum);
                                    xml.WriteEndElement();
                                }
                            }
                            // Closes SourceFile after all of its DestinationFile children.
                            xml.WriteEndElement();
                        }
                    }
                }
                xml.WriteEndElement();
            }
            // Closes the root element; WriteEndDocument then finishes the document.
            xml.WriteEndElement();
            xml.WriteEndDocument();
        }
        #endregion

        #region CSV Log Methods
        /// <summary>
        /// Same flow as WriteTextLog, writing ".csv" files: filter per path, render, restore every
        /// flag, pick a free numbered name, write, record in SavedLogs. The first exception stops
        /// the remaining paths and returns false.
        /// </summary>
        protected bool WriteCSVLog(SPLoggableOffloadInstance offload, List<string> savePaths)
        {
            bool success = true;
            try
            {
                foreach (string basePath in savePaths)
                {
                    bool filtering = false;
                    // Parent of the base path, or its parent again with SaveLogInOwnFolder on,
                    // compared against the destination keys.
                    string offloadDir = Directory.GetParent(basePath).FullName;
                    if (Properties.Settings.Default.SaveLogInOwnFolder)
                    {
                        offloadDir = Directory.GetParent(offloadDir).FullName;
                    }
                    if (offload.Destinations.ContainsKey(offloadDir) && !Properties.Settings.Default.SaveDetailsAboutAllDestinations)
                    {
                        filtering = true;
                    }
                    if (filtering)
                    {
                        ActivateOnlyLocationsForPath(offloadDir, offload);
                    }
                    // Rendered while the filter is on, so only the log's own destination is
                    // listed.
                    string logText = CSVLog(offload);
                    if (filtering)
                    {
                        TurnOnAllLocations(offload);
                    }
                    string extra = "";
                    int index = 2;
                    // Numbered as "Offload Log.csv", "Offload Log 2.csv" and so on.
                    while (File.Exists(basePath + extra + ".csv"))
                    {
                        extra = " " + index.ToString();
                        index++;
                    }
                    using (StreamWriter writer = new StreamWriter(basePath + extra + ".csv"))
                    {
                        writer.Write(logText);
                    }
                    offload.SavedLogs.Add(basePath + extra + ".csv");
                }
            }
            catch
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Builds a CSV log of "label,value" rows in the same order as the text log, with blank
        /// lines between groups. Source and destination summary rows have three fields: label,
        /// volume label and path. In the detailed section each file gives four rows (Source,
        /// Status, Size, Checksum) and each kept copy four more, with a blank row after each file.
        /// </summary>
        protected string CSVLog(SPLoggableOffloadInstance offload)
        {
            StringBuilder log = new StringBuilder();
            log.Append("Offload completed by ShotPut Pro v. " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + newline);
            log.Append("Contoso Media - www.contosomedia.example" + newline + newline);
            log.Append("Windows Version," + GetOSDetails() + newline);
            log.Append("CPU Speed," + CPUSpeed().ToString() + "MHz" + newline);
            ComputerInfo ci = new ComputerInfo();
            log.Append("Total RAM," + SizeString(ci.TotalPhysicalMemory) + newline + newline);
            log.Append("Offload began," + offload.StartDate.ToString("yyyy-MM-dd h:mm:ss tt") + newline);
            log.Append("Offload ended," + offload.FinishDate.ToString("yyyy-MM-dd h:mm:ss tt") + newline + newline);
            // Counts only logged sources, as in TextLog.
            int num = 1;
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                if (source.ShouldLog)
                {
                    string name = VolumeLabelForPath(source.Path);
                    log.Append("Source " + num.ToString() + "," + name + "," + source.Path + newline);
                    num++;
                }
            }
            num = 1;
            // Switched-off destinations are gathered for the per-file filter further down.
            List<string> filteredDestinations = new List<string>();
            foreach (KeyValuePair<string, bool> destination in offload.Destinations)
            {
                if (destination.Value)
                {
                    string name = VolumeLabelForPath(destination.Key);
                    log.Append("Destination " + num.ToString() + "," + name + "," + destination.Key + newline);
                    num++;
                }
                else
                {
                    filteredDestinations.Add(destination.Key);
                }
            }
            TimeSpan duration = offload.FinishDate.Subtract(offload.StartDate);
            log.Append("Duration," + duration.ToString(@"c") + newline);
            log.Append("Verification Algorithm," + GalveVioVerifier.VerificationDescription(offload.Algorithm) + newline);
            log.Append("Status," + ELBEROFileSystemCopyNode.StatusDescription(offload.Status) + newline);
            log.Append("Total Bytes to Copy," + SizeString(offload.OffloadSize) + newline);
            log.Append("Total Bytes Copied," + SizeString(offload.BytesCopied) + newline);
            log.Append("Copy Hidden Files," + BoolString(offload.CopyHidden) + newline);
            log.Append("Retain Source Dates on Copied Files," + BoolString(offload.RetainDates) + newline);
            log.Append("Remove Read-Only on Copied Files," + BoolString(offload.RemoveReadOnly) + newline);
            // Raw number, not scaled by SizeString.
            log.Append("Buffer Size," + offload.BufferSize + newline);
            if (Properties.Settings.Default.AppendNotes)
            {
                // Only the notes value is wrapped in double quotes; every other value is written
                // bare.
                log.Append("Notes,\"" + Properties.Settings.Default.Notes + "\"" + newline);
            }
            if (Properties.Settings.Default.DetailedLogging)
            {
                foreach (SPLoggableOffloadSource source in offload.Sources)
                {
                    if (source.ShouldLog)
                    {
                        foreach (SPLoggableOffloadSource file in SPLoggableOffloadSource.AllFileNodesForNode(source))
                        {
                            log.Append("Source," + file.Path + newline);
                            log.Append("Status," + ELBEROFileSystemCopyNode.StatusDescription(file.Status) + newline);
                            log.Append("Size," + SizeString(file.Size) + newline);
                            log.Append("Checksum," + file.Checksum + newline);
                            // Per-file destination numbering restarts for each file.
                            num = 1;
                            foreach (SPLoggableOffloadDestination dest in file.Destinations)
                            {
                                bool exclude = false;
                                foreach (string offDest in filteredDestinations)
                                {
                                    if (dest.Path.StartsWith(offDest.TrimEnd('\\') + "\\"))
                                    {
                                        exclude = true;
                                        break;
                                    }
                                }
                                if (!exclude)
                                {
                                    log.Append("Destination " + num + "," + dest.Path + newline);
                                    log.Append("Status," + ELBEROFileSystemCopyNode.StatusDescription(dest.Status) + newline);
                                    log.Append("Size," + SizeString(dest.Size) + newline);
                                    log.Append("Checksum," + dest.Checksum + newline);
                                    num++;
                                }
                            }
                            log.Append(newline);
                        }
                    }
                }
            }
            return log.ToString();
        }
        #endregion

        #region HTML Log Methods

        /// <summary>
        /// Same flow as WriteTextLog, writing ".html" files. Since HTMLLog reads a header file from
        /// disk, a missing header also ends up in the catch and makes this format return false.
        /// </summary>
        protected bool WriteHTMLLog(SPLoggableOffloadInstance offload, List<string> savePaths)
        {
            bool success = true;
            try
            {
                foreach (string basePath in savePaths)
                {
                    bool filtering = false;
                    // Save folder, or one level higher when SaveLogInOwnFolder is on.
                    string offloadDir = Directory.GetParent(basePath).FullName;
                    if (Properties.Settings.Default.SaveLogInOwnFolder)
                    {
                        offloadDir = Directory.GetParent(offloadDir).FullName;
                    }
                    if (offload.Destinations.ContainsKey(offloadDir) && !Properties.Settings.Default.SaveDetailsAboutAllDestinations)
                    {
                        filtering = true;
                    }
                    if (filtering)
                    {
                        ActivateOnlyLocationsForPath(offloadDir, offload);
                    }
                    // Rendered while the filter is on; the flags are restored before the file is
                    // written.
                    string logText = HTMLLog(offload);
                    if (filtering)
                    {
                        TurnOnAllLocations(offload);
                    }     
                    string extra = "";
                    int index = 2;
                    // Numbered as "Offload Log.html", "Offload Log 2.html" and so on.
                    while (File.Exists(basePath + extra + ".html"))
                    {
                        extra = " " + index.ToString();
                        index++;
                    }
                    using (StreamWriter writer = new StreamWriter(basePath + extra + ".html"))
                    {
                        writer.Write(logText);
                    }
                    offload.SavedLogs.Add(basePath + extra + ".html");
                }
            }
            catch
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Builds an HTML page: the lines of a header file, then an optional per-file table, a
        /// summary table and a system table. CSS class names on edge cells (cat-left, cat-rightBot,
        /// summaryHeaderTopLeft and similar) mark table corners and are chosen from each cell's
        /// position.
        /// </summary>
        protected string HTMLLog(SPLoggableOffloadInstance offload)
        {
            StringBuilder log = new StringBuilder();
            // Relative path, so it is resolved against the process's current directory; if the
            // file can't be read, the exception fails the HTML format.
            string[] htmlHeader = File.ReadAllLines("HTML\\HTMLLogHeader.html");
            foreach (string line in htmlHeader)
            {
                log.Append(line + newline);
            }

            // Logged sources and active destinations are copied into lists first, because the
            // tables below need their counts and indexes.
            List<SPLoggableOffloadSource> sources = new List<SPLoggableOffloadSource>();
            List<KeyValuePair<string, bool>> destinations = new List<KeyValuePair<string, bool>>();
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                if (source.ShouldLog)
                {
                    sources.Add(source);
                }
            }
            List<string> filteredDestinations = new List<string>();
            foreach (KeyValuePair<string, bool> destination in offload.Destinations)
            {
                if (destination.Value)
                {
                    destinations.Add(destination);
                }
                else
                {
                    filteredDestinations.Add(destination.Key);
                }
            }
            // The detailed table has one row per file: path and size, then Path/Size/Status for
            // each kept copy, then the algorithm, the source checksum and the kept copies'
            // checksums.
            if (Properties.Settings.Default.DetailedLogging)
            {
                log.Append("<TABLE>" + newline);
                //File Table Header
                log.Append("<TR CLASS=\"top\">" + newline + "<TD CLASS=\"cat-left\">Source Path</TD>" + newline);
                log.Append("<TD>Source Size</TD>" + newline);
                // Header columns repeat per active destination. With two destinations the headers
                // read "Destination 1 Path", "Destination 1 Size", "Destination 1 Status", then
                // the same for "Destination 2".
                for(int i = 1; i <= destinations.Count; i++) {
                    // With a single destination no number is added, giving just "Destination
                    // Path".
                    string number = destinations.Count > 1 ? " " + i : "";
                    log.Append("<TD>Destination" + number + " Path</TD>" + newline);
                    log.Append("<TD>Destination" + number + " Size</TD>" + newline);
                    log.Append("<TD>Destination" + number + " Status</TD>" + newline);
                }
                log.Append("<TD>Verification Type</TD>" + newline);
                log.Append("<TD>Source Checksum</TD>" + newline);
                for (int i = 1; i <= destinations.Count; i++) {
                    string number = destinations.Count > 1 ? " " + i : "";
                    // The last checksum header gets cat-right so the table's top-right corner can
                    // be styled.
                    string rightClass = i == destinations.Count ? " CLASS=\"cat-right\"" : "";
                    log.Append("<TD" + rightClass + ">Destination" + number + " Checksum</TD>" + newline);
                }
                log.Append("</TR>");

                //File Table Rows
                List<SPLoggableOffloadSource> files = new List<SPLoggableOffloadSource>();
                // Files from all logged sources go into one list so the last row of the whole
                // table can be found by count.
                foreach (SPLoggableOffloadSource source in sources)
                {
                    files.AddRange(SPLoggableOffloadSource.AllFileNodesForNode(source));
                }
                int num = 0;
                foreach (SPLoggableOffloadSource file in files)
                {
                    num++;
                    // Only the final row gets the bottom-corner classes; on every other row both
                    // strings are empty.
                    string leftCat = num == files.Count ? " CLASS=\"cat-leftBot\"" : "";
                    string rightCat = num == files.Count ? " CLASS=\"cat-rightBot\"" : "";
                    log.Append("<TR>" + newline + "<TD" + leftCat + ">" + file.Path + "</TD>" + newline);
                    log.Append("<TD>" + SizeString(file.Size) + "</TD>" + newline);
                    List<string> checkSums = new List<string>();
                    // Cells for copies inside a switched-off folder are skipped; checksums of the
                    // kept copies are saved for the closing cells of the row.
                    foreach (SPLoggableOffloadDestination dest in file.Destinations)
                    {
                        bool exclude = false;
                        foreach (string offDest in filteredDestinations)
                        {
                            if (dest.Path.StartsWith(offDest.TrimEnd('\\') + "\\"))
                            {
                                exclude = true;
                                break;
                            }
                        }
                        if (!exclude)
                        {
                            log.Append("<TD>" + dest.Path + "</TD>" + newline);
                            log.Append("<TD>" + SizeString(dest.Size) + "</TD>" + newline);
                            log.Append("<TD>" + ELBEROFileSystemCopyNode.StatusDescription(dest.Status) + "</TD>" + newline);
                            checkSums.Add(dest.Checksum);
                        }
                    }
                    log.Append("<TD>" + GalveVioVerifier.VerificationDescription(offload.Algorithm) + "</TD>" + newline);
                    log.Append("<TD>" + file.Checksum + "</TD>" + newline);
                    // Only the last checksum cell gets rightCat, and rightCat is non-empty only on
                    // the final row, so only the table's bottom-right cell is marked.
                    for (int i = 0; i < checkSums.Count; i++)
                    {
                        log.Append("<TD");
                        if (i == checkSums.Count - 1)
                        {
                            log.Append(rightCat);
                        }
                        log.Append(">" + checkSums[i] + "</TD>" + newline);
                    }
                    log.Append("</TR>" + newline);
                }
                log.Append("</TABLE>" + newline);
                log.Append("<BR />" + newline);
            }
            log.Append("<TABLE>" + newline);
            // Source rows are numbered only when there is more than one source; the first row
            // carries the top corner classes.
            for (int i = 0; i < sources.Count; i++)
            {
                SPLoggableOffloadSource source = sources[i];
                string sourceName = VolumeLabelForPath(source.Path);
                string number = sources.Count <= 1 ? "" : " " + (i + 1);
                string headerClass = i == 0 ? " CLASS=\"summaryHeaderTopLeft\"" : " CLASS=\"summaryHeader\"";
                string valueClass = i == 0 ? " CLASS=\"summaryHeaderTopRight\"" : "";
                log.Append("<TR><TD" + headerClass + ">Source" + number + "</TD><TD" + valueClass + ">[" + sourceName + "] " + source.Path + "</TD></TR>" + newline);
            }
            // Destination rows use the plain summaryHeader class and are numbered only when there
            // is more than one active destination.
            for (int i = 0; i < destinations.Count; i++)
            {
                KeyValuePair<string, bool> destination = destinations[i];
                string destName = VolumeLabelForPath(destination.Key);
                string number = destinations.Count <= 1 ? "" : " " + (i + 1);
                log.Append("<TR><TD CLASS=\"summaryHeader\">Destination" + number + "</TD><TD>[" + destName + "] " + destination.Key + "</TD></TR>" + newline);
            }
            // The bottom corner classes go on the last row of the summary: the Buffer Size row
            // without notes, or the Notes row when AppendNotes is on.
            string lastHeaderClass = Properties.Settings.Default.AppendNotes ? "summaryHeader" : "summaryHeaderBotLeft";
            string lastValueClass = Properties.Settings.Default.AppendNotes ? "" : " CLASS=\"summaryHeaderBotRight\"";
            TimeSpan duration = offload.FinishDate.Subtract(offload.StartDate);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Duration</TD><TD>" + duration.ToString(@"c") + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Verification Algorithm</TD><TD>" + GalveVioVerifier.VerificationDescription(offload.Algorithm) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Status</TD><TD>" + ELBEROFileSystemCopyNode.StatusDescription(offload.Status) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Total Bytes to Copy</TD><TD>" + SizeString(offload.OffloadSize) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Total Bytes Copied</TD><TD>" + SizeString(offload.BytesCopied) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Copy Hidden Files</TD><TD>" + BoolString(offload.CopyHidden) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Retain Source Dates</TD><TD>" + BoolString(offload.RetainDates) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Remove Read-Only</TD><TD>" + BoolString(offload.RemoveReadOnly) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"" + lastHeaderClass + "\">Buffer Size</TD><TD" + lastValueClass + ">" + offload.BufferSize + "</TD></TR>" + newline);
            if (Properties.Settings.Default.AppendNotes)
            {
                log.Append("<TR><TD CLASS=\"summaryHeaderBotLeft\">Notes</TD><TD CLASS=\"summaryHeaderBotRight\">" + Properties.Settings.Default.Notes + "</TD></TR>" + newline);
            }
            log.Append("</TABLE><BR />" + newline);
            // Second table: version, maker, Windows version, CPU speed, RAM and the begin and end
            // times, with corner classes on the first and last rows.
            log.Append("<TABLE>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeaderTopLeft\">Software</TD><TD CLASS=\"summaryHeaderTopRight\">ShotPut Pro v. " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Made by</TD><TD>Contoso Media - <A href=\"http://www.contosomedia.example\">www.contosomedia.example</A></TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Windows Version</TD><TD>" + GetOSDetails() + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">CPU Speed</TD><TD>" + CPUSpeed().ToString() + "MHz</TD></TR>" + newline);
            ComputerInfo ci = new ComputerInfo();
            log.Append("<TR><TD CLASS=\"summaryHeader\">Total RAM</TD><TD>" + SizeString(ci.TotalPhysicalMemory) + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeader\">Offload Began</TD><TD>" + offload.StartDate.ToString("yyyy-MM-dd h:mm:ss tt") + "</TD></TR>" + newline);
            log.Append("<TR><TD CLASS=\"summaryHeaderBotLeft\">Offload Ended</TD><TD CLASS=\"summaryHeaderBotRight\">" + offload.FinishDate.ToString("yyyy-MM-dd h:mm:ss tt") + "</TD></TR>" + newline);
            log.Append("</TABLE>" + newline);
            // No BODY or HTML opening tag is written in this method, so these closing tags rely on
            // the header file's lines.
            log.Append("</BODY>" + newline);
            log.Append("</HTML>");
            return log.ToString();
        }
        #endregion

        #region Log Helpers

        /// <summary>
        /// All byte counts in the logs go through the same ConversionUtilities scaling, so sizes
        /// read alike across formats.
        /// </summary>
        private string SizeString(ulong raw)
        {
            return ConversionUtilities.ScaledSizeStringFromRawSize(raw);
        }

        /// <summary>
        /// Looks up the volume label of the drive holding the path: for "E:\DCIM\A001" the root is
        /// "E:\". Any exception, such as DriveInfo rejecting a network-share root or the drive not
        /// being ready, gives "No Name"; a drive without a label yields an empty name, which prints
        /// as "[]".
        /// </summary>
        private string VolumeLabelForPath(string path)
        {
            string name = "";
            try
            {
                DriveInfo info = new DriveInfo(Path.GetPathRoot(path));
                name = info.VolumeLabel;
            }
            catch
            {
                name = "No Name";
            }
            return name;
        }
        
        /// <summary>
        /// Fixed "True"/"False" text used for every boolean setting in all four formats.
        /// </summary>
        private string BoolString(bool b)
        {
            if (b) { return "True"; }
            return "False";
        }
        /// <summary>
        /// Returns the OS caption from the first Win32_OperatingSystem result, with
        /// Environment.OSVersion.ServicePack appended directly after it and no separator; when
        /// there is no service pack, nothing is added. WMI exceptions are not caught here and reach
        /// the writer's catch.
        /// </summary>
        private string GetOSDetails()
        {
            StringBuilder operatingSystem = new StringBuilder();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject info in results)
                {
                    // Each ManagementObject is disposed once read; the break keeps only the first
                    // result.
                    using (info)
                    {
                        operatingSystem.Append(info["Caption"].ToString());
                    }
                    break;
                }
            }
            OperatingSystem os = Environment.OSVersion;
            operatingSystem.Append(os.ServicePack);
            return operatingSystem.ToString();
        }

        /// <summary>
        /// Reads CurrentClockSpeed, in MHz, of the processor with DeviceID 'CPU0' only; other
        /// processors are not queried. The cast unboxes the WMI value, and any WMI error propagates
        /// to the writer.
        /// </summary>
        private uint CPUSpeed()
        {
            ManagementObject mo = new ManagementObject("Win32_Processor.DeviceID='CPU0'");
            uint speed = (uint)(mo["CurrentClockSpeed"]);
            mo.Dispose();
            return speed;
        }
        #endregion

        #region Convert ShotPut Control into Loggable Classes
        /// <summary>
        /// Copies timing, byte counts, copy flags, status and buffer length from the queue control
        /// into a new loggable instance, then turns each node to replicate into a source tree.
        /// Algorithm and destination folders come from NodesToReplicate[0] only, so an empty node
        /// list throws here.
        /// </summary>
        public static SPLoggableOffloadInstance LoggableInstance(SPMainQueueControl control)
        {
            SPLoggableOffloadInstance instance = new SPLoggableOffloadInstance();
            instance.FinishDate = control.FinishTime;
            instance.StartDate = control.StartTime;
            instance.OffloadSize = control.BytesAtSource;
            instance.BytesCopied = control.BytesCopied;
            instance.CopyHidden = control.CopyHidden;
            instance.RetainDates = control.RetainDates;
            instance.RemoveReadOnly = control.RemoveReadOnly;
            instance.Status = control.StatusValue;
            // Notes are copied only when AppendNotes is on; otherwise the instance gets the empty
            // string.
            if (Properties.Settings.Default.AppendNotes)
            {
                instance.Notes = Properties.Settings.Default.Notes;
            }
            else
            {
                instance.Notes = "";
            }
            // BufferLength is widened to ulong to match the instance's field.
            instance.BufferSize = (ulong)control.Replicator.BufferLength;
            instance.Algorithm = control.ReplicationBundle.NodesToReplicate[0].VerificationAlgorithm;
            GalveVioNode node = control.ReplicationBundle.NodesToReplicate[0];
            foreach (ELBERODestinationNode dest in node.DestinationList)
            {
                // Destination keys are the parent folder of each destination path; these are the
                // same strings the writers compare against the log's folder. Two destinations in
                // the same parent folder share one key.
                string offloadDir = Directory.GetParent(dest.FullPath).FullName;
                instance.Destinations[offloadDir] = true;
            }
            // Each top-level node becomes a source, built recursively with its children and
            // destination copies.
            foreach (GalveVioNode rNode in control.ReplicationBundle.NodesToReplicate)
            {
                instance.Sources.Add(LoggableSource(rNode));
            }
            return instance;
        }
        
        /// <summary>
        /// Builds a loggable source from a node and, recursively, its children. Folders get size 0
        /// and IsFolder set; every new source is marked ShouldLog. Each of the node's destinations
        /// becomes a loggable destination in the same order.
        /// </summary>
        public static SPLoggableOffloadSource LoggableSource(GalveVioNode node)
        {
            SPLoggableOffloadSource source = new SPLoggableOffloadSource();
            source.Path = node.FullPath;
            source.IsFolder = !node.IsLeaf;
            // Folder nodes are recorded with size 0 rather than a sum of their children.
            source.Size = (ulong)(node.IsLeaf ? node.FileSize : 0);
            source.Status = node.StatusValue;
            source.Checksum = node.SourceChecksumValue;
            // New sources start logged; only code that clears ShouldLog hides them, and
            // TurnOnAllLocations sets it back on top-level sources.
            source.ShouldLog = true;
            foreach (ELBERODestinationNode dest in node.DestinationList)
            {
                source.Destinations.Add(LoggableDestination(dest));
            }
            foreach (GalveVioNode child in node.Children)
            {
                source.Children.Add(LoggableSource(child));
            }
            // An exact type check: a subclass of ELBERORawVolumeNode is not marked raw.
            if (node.GetType() == typeof(ELBERORawVolumeNode))
            {
                source.IsRaw = true;
                // Raw volume sources also keep where their checksum file lives.
                source.RawXmlLocation = ((ELBERORawVolumeNode)node).ChecksumFileLocation;
            }
            return source;
        }

        /// <summary>
        /// Copies path, kind, size, status and checksum from a destination node. As with sources, a
        /// folder destination gets size 0.
        /// </summary>
        public static SPLoggableOffloadDestination LoggableDestination(ELBERODestinationNode dest)
        {
            SPLoggableOffloadDestination destination = new SPLoggableOffloadDestination();
            destination.Path = dest.FullPath;
            destination.IsFolder = !dest.IsLeaf;
            destination.Size = (ulong)(dest.IsLeaf ? dest.FileSize : 0);
            destination.Status = dest.StatusValue;
            destination.Checksum = dest.ChecksumValue;
            return destination;
        }
        #endregion

        #region Write out checksum files

        public bool WriteChecksumFiles(SPLoggableOffloadInstance offload)
        {
            // The counter is read through ThreadsWritingFiles. It is raised and lowered with
            // Interlocked, so concurrent callers lose no update; any exception thrown below
            // leaves it raised.
            Interlocked.Increment(ref threadsWritingFiles);
            bool success = true;
            // The extension also acts as the check for a supported algorithm: an empty result
            // means no checksum files can be named, so the call stops at once and returns false.
            string ending = ExtensionForAlgorithm(offload.Algorithm);
            if (ending.Equals(""))
            {
                Interlocked.Decrement(ref threadsWritingFiles);
                return false;
            }
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                // Built fresh for each source. checksumLines maps each destination root to its
                // output lines, and sourceNames maps the root to the name used in the file name.
                Dictionary<string, List<string>> checksumLines = new Dictionary<string, List<string>>();
                Dictionary<string, string> sourceNames = new Dictionary<string, string>();
                List<string> roots = new List<string>();
                foreach (SPLoggableOffloadDestination dest in source.Destinations)
                {
                    string root;
                    // A folder destination "F:\Copy\A001" gives the root "F:\Copy\A001\"; a
                    // single-file destination "F:\Copy\clip.mov" gives "F:\Copy\".
                    if (dest.IsFolder)
                    {
                        root = dest.Path.TrimEnd('\\') + "\\";
                    }
                    else
                    {
                        // A single-file destination uses its containing folder, with a trailing
                        // backslash added so the root ends with a separator and the prefix match
                        // in ChecksumLinesFromSource cuts cleanly. Folder destinations get the
                        // same trailing backslash.
                        root = Path.GetDirectoryName(dest.Path) + "\\";
                    }
                    roots.Add(root);
                    // Dictionary.Add throws if two destinations of one source produce the same
                    // root.
                    checksumLines.Add(root, new List<string>());
                    // The name comes from the destination path itself: "A001" for the folder
                    // above, "clip" for the single file.
                    sourceNames.Add(root, Path.GetFileNameWithoutExtension(dest.Path));
                }
                // Fills each root's list with one line per copied file that lies under that root.
                ChecksumLinesFromSource(source, checksumLines, roots);
                foreach (string root in roots)
                {
                    List<string> lines = null;
                    // Every root was added above, so this lookup finds it; a root with no matching
                    // files still gets a file containing only the header lines.
                    if (checksumLines.TryGetValue(root, out lines))
                    {
                        string sourceName = null;
                        if (!sourceNames.TryGetValue(root, out sourceName))
                        {
                            // Used only if no name was stored for the root.
                            sourceName = "No_Name_Found";
                        }
                        StringBuilder writeString = new StringBuilder();
                        // The lines starting with "#" are comment lines placed before the checksum
                        // entries.
                        writeString.Append("# This file was generated by ShotPut Pro 5 by Contoso Media" + newline);
                        writeString.Append("# More information can be found at www.contosomedia.example" + newline + newline);
                        foreach (string line in lines)
                        {
                            writeString.Append(line + newline);
                        }
                        StringBuilder fileLocation = new StringBuilder();
                        // Appends a backslash only when the root lacks one, so the file lands
                        // inside the root folder.
                        if (!root.EndsWith("\\"))
                        {
                            fileLocation.Append(root + "\\");
                        }
                        else
                        {
                            fileLocation.Append(root);
                        }
                        // For root "F:\Copy\A001\", name "A001" and MD5, the file is
                        // "F:\Copy\A001\Checksums for A001.md5"; an empty name gives just
                        // "Checksums.md5". An existing file with that name is overwritten.
                        fileLocation.Append("Checksums" + (sourceName.Equals("") ? "" : " for " + sourceName) + ending);
                        // A root that can't be written fails the call; the other roots are
                        // still written.
                        try
                        {
                            using (StreamWriter writer = new StreamWriter(fileLocation.ToString()))
                            {
                                writer.Write(writeString.ToString());
                            }
                        }
                        catch
                        {
                            success = false;
                        }
                    }
                }
            }
            Interlocked.Decrement(ref threadsWritingFiles);
            return success;
        }

        /// <summary>
        /// For each file under the source, and each of its copies, finds the first root that the
        /// copy's path begins with and adds a "checksum  relative-path" line to that root's list.
        /// With root "F:\Copy\A001\" and copy "F:\Copy\A001\CLIP\x.mov", the line is the checksum,
        /// two spaces, then "CLIP\x.mov". Copies under none of the roots produce no line.
        /// </summary>
        protected void ChecksumLinesFromSource(SPLoggableOffloadSource source, Dictionary<string, List<string>> checksumLines, List<string> roots)
        {
            List<SPLoggableOffloadSource> filesFromDir = new List<SPLoggableOffloadSource>();
            filesFromDir.AddRange(SPLoggableOffloadSource.AllFileNodesForNode(source));
            foreach (SPLoggableOffloadSource file in filesFromDir)
            {
                foreach (SPLoggableOffloadDestination dest in file.Destinations)
                {
                    foreach (string root in roots)
                    {
                        // Requires at least one character after the root, so the relative part is
                        // never empty and Substring stays in range.
                        if (dest.Path.Length >= root.Length + 1)
                        {
                            string[] split = new string[2] { dest.Path.Substring(0, root.Length), dest.Path.Substring(root.Length) };
                            List<string> lines = null;
                            // The prefix must equal a root exactly, since the dictionary lookup
                            // uses the default case-sensitive string comparison.
                            if (checksumLines.TryGetValue(split[0], out lines))
                            {
                                lines.Add(dest.Checksum + "  " + split[1]);
                                // Stops at the first matching root, so a copy is listed in one
                                // checksum file only.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the four handled algorithms to file extensions. Any other value returns the empty
        /// string, which WriteChecksumFiles treats as "write nothing".
        /// </summary>
        protected string ExtensionForAlgorithm(VerificationType algorithm)
        {
            string ext = "";
            switch (algorithm)
            {
                case VerificationType.MD5:
                    ext = ".md5";
                    break;
                case VerificationType.SHA256:
                    ext = ".sha256";
                    break;
                case VerificationType.SHA512:
                    ext = ".sha512";
                    break;
                case VerificationType.CRC:
                    ext = ".crc32";
                    break;
            }
            return ext;
        }
        #endregion

        #region Helpers for destinations list
        /// <summary>
        /// Sets every destination flag to false, then sets offloadDir's flag back to true if that
        /// key exists; if it doesn't, every destination stays off. The renderers then list only
        /// offloadDir and hide per-file copies in the other folders.
        /// </summary>
        protected void ActivateOnlyLocationsForPath(string offloadDir, SPLoggableOffloadInstance offload)
        {
            //Turn all destinations off
            List<KeyValuePair<string, bool>> destinations = new List<KeyValuePair<string, bool>>();
            // The pairs are copied to a list first, so the loop that changes values walks the list
            // rather than the dictionary being changed.
            foreach (KeyValuePair<string, bool> pair in offload.Destinations)
            {
                destinations.Add(pair);
            }
            foreach (KeyValuePair<string, bool> pair in destinations)
            {
                offload.Destinations[pair.Key] = false;
            }

            bool curValue = false;
            // The existing value is not used; the lookup only confirms that the key exists before
            // it is set.
            if (offload.Destinations.TryGetValue(offloadDir, out curValue))
            {
                offload.Destinations[offloadDir] = true;
            }
        }

        /// <summary>
        /// Undoes ActivateOnlyLocationsForPath by setting every destination flag to true, then
        /// marks every top-level source as logged.
        /// </summary>
        protected void TurnOnAllLocations(SPLoggableOffloadInstance offload)
        {
            //Turn all destinations on
            List<KeyValuePair<string, bool>> destinations = new List<KeyValuePair<string, bool>>();
            // As in ActivateOnlyLocationsForPath, the values are changed through a copied list of
            // pairs rather than while the dictionary is being enumerated.
            foreach (KeyValuePair<string, bool> pair in offload.Destinations)
            {
                destinations.Add(pair);
            }
            foreach (KeyValuePair<string, bool> pair in destinations)
            {
                offload.Destinations[pair.Key] = true;
            }
            // Only the top-level entries of offload.Sources are reset; their children keep
            // whatever ShouldLog value they hold.
            foreach (SPLoggableOffloadSource source in offload.Sources)
            {
                source.ShouldLog = true;
            }
        }
        #endregion

        /// <summary>
        /// Stores notes that WriteLogs will swap into the Notes setting for its next call; passing
        /// the empty string cancels any pending override.
        /// </summary>
        public void UseTemporaryNotes(string notes)
        {
            temporaryNotes = notes;
        }

        /// <summary>
        /// Count of write calls in progress, read as a plain field value.
        /// </summary>
        public int ThreadsWritingFiles
        {
            get { return threadsWritingFiles; }
        }
    }
}
