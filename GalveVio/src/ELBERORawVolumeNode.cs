/*
 * Treats a folder of numbered raw frames (DPX or ARI) as one leaf node, so the whole folder is
 * queued and sized as a unit. nodeDiscovered is called once per frame file and tracks the lowest
 * and highest frame number, the frame count and the frame size, which give TotalSize.
 * ActualRawNodes expands the folder into one GalveVioNode per frame. It reads the checksum file
 * when ChecksumFileLocation names an existing one, and otherwise walks the number range on disk.
 * checksumsToXML writes that checksum file and ActualRawNodesFromXML reads the same layout back,
 * setting statuses by comparing checksums. rawVolumeType and isRawVolumeExtension decide whether a
 * folder holds frames at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace GalveVio
{
    public class ELBERORawVolumeNode : GalveVioNode
    {
        /// <summary>
        /// Lookups use the dictionary's default case-sensitive comparer, so only the all-lower and
        /// all-upper spellings count; "Dpx" is not a raw volume extension.
        /// </summary>
        private static readonly Dictionary<string, string> VolumeExtensions = 
            new Dictionary<string, string>() 
            { { "dpx", "dpx" }, 
              { "DPX", "dpx" }, 
              { "ari", "ari" },
              { "ARI", "ari" } 
            };

        public string FolderName { get; set; }
        public string Extension { get; set; }
        public string StartFileName { get; set; }
        public string EndFileName { get; set; }
        public int StartFileNumber { get; set; }
        public int EndFileNumber { get; set; }
        public int FileCount { get; set; }
        /// <summary>
        /// Holds the length of the most recently discovered frame, and TotalSize multiplies it by
        /// the count, so frames are taken to be the same size.
        /// </summary>
        public long FrameSize { get; set; }
        /// <summary>
        /// Matches names such as A001_0000123.dpx for folder A001 and extension dpx: the escaped
        /// folder name, an underscore, exactly seven digits and the extension, anchored at both
        /// ends.
        /// </summary>
        public Regex nameMatchExp { get; set; }
        public string ChecksumFileLocation { get; set; }

        public ELBERORawVolumeNode(GalveVioNode parent, string extension, VerificationType type)
            : base()
        {
            isLeaf = true;
            Extension = extension;
            // The folder name is the last component of the parent's path, e.g. D:\Shoot\A001 gives
            // A001; every frame name is expected to start with it.
            FolderName = Path.GetFileName(parent.FullPath);
            nameMatchExp = new Regex("^" + Regex.Escape(FolderName) +"_\\d{7}." + Extension + "$");
            // Start begins at the largest int and End at the smallest, so the first discovered
            // frame sets both; until then Start is above End and ActualRawNodes' range loop runs
            // zero times.
            StartFileNumber = Int32.MaxValue;
            EndFileNumber = Int32.MinValue;
            FrameSize = 0;
            FileCount = 0;

            this.parent = parent;
            // The volume's own path is the frame folder, not any single frame.
            fileSystemPath = parent.FullPath;
            verificationType = type;
            status = ReplicationStatus.IN_QUEUE;
            children = new List<ELBEROFileSystemNode>();
            destinations = new List<ELBERODestinationNode>();
            // Empty means no checksum file has been chosen yet; checksumsToXML picks one and
            // ActualRawNodes reads it only if the file exists.
            ChecksumFileLocation = "";
        }

        /// <summary>
        /// Expects names of the form FolderName_NNNNNNN.ext, e.g. A001_0000042.dpx: startVal is 5,
        /// Substring(5, 7) gives "0000042" and the index is 42. A shorter name makes Substring
        /// throw, and non-digits make Int32.Parse throw FormatException. FileCount counts calls, so
        /// the same file reported twice is counted twice.
        /// </summary>
        public void nodeDiscovered(FileInfo info)
        {
            string filename = Path.GetFileName(info.FullName);
            FrameSize = info.Length;
            FileCount++;

            //file names are ALL prefixed by the folder name
            int startVal = (FolderName.Length + 1);
            
            //the decimal value will be AFTER the folder name and then an underscore
            int indexVal = Int32.Parse(filename.Substring(startVal, 7));

            // Example: frames 42, 40 and 45 discovered in that order leave Start 40 and End 45
            // with FileCount 3. The names are rebuilt with seven-digit padding, e.g.
            // A001_0000040.dpx.
            if (indexVal < StartFileNumber)
            {
                StartFileNumber = indexVal;
                StartFileName = FolderName + "_" + StartFileNumber.ToString("D7") + "." + Extension;
            }

            if (indexVal > EndFileNumber)
            {
                EndFileNumber = indexVal;
                EndFileName = FolderName + "_" + EndFileNumber.ToString("D7") + "." + Extension;
            }

            // Keeps the info of the first discovered frame as the volume's file info.
            if (nodeFileInfo == null)
                nodeFileInfo = info;
        }

        /// <summary>
        /// Destinations are appended in call order, and that list position is the destination
        /// number written by checksumsToXML.
        /// </summary>
        public override ELBERODestinationNode AddDestination(String path)
        {
            ELBERODestinationNode desto = new ELBERODestinationNode(path);
            destinations.Add(desto);
            return desto;
        }

        /// <summary>
        /// Each operand is widened to UInt64 before multiplying. Example: 100 frames of 12,000,000
        /// bytes give 1,200,000,000.
        /// </summary>
        public override UInt64 TotalSize
        {
            get
            {
                return ((UInt64)FileCount) * ((UInt64)FrameSize);
            }
        }

        /// <summary>
        /// Without a checksum file the nodes come back in ascending frame order. With one they come
        /// back in the file's RawFrame order, and their statuses come from the stored checksums.
        /// </summary>
        public List<GalveVioNode> ActualRawNodes()
        {
            List<GalveVioNode> nodes = new List<GalveVioNode>();

            if (File.Exists(ChecksumFileLocation))
            {
                nodes.AddRange(ActualRawNodesFromXML(ChecksumFileLocation));
            }
            else
            {
                // Walks every number from Start to End inclusive, so frames 40 to 45 with 43
                // absent on disk give five nodes.
                for (int index = StartFileNumber; index <= EndFileNumber; index++)
                {
                    //generate the appropriate file name
                    string fileName = FolderName + "_" + index.ToString("D7") + "." + Extension;
                    string filePath = parent.FullPath + @"\" + fileName;

                    //frames missing from the source directory are skipped
                    if (File.Exists(filePath))
                    {
                        // Each frame node gets fresh children and destination lists before
                        // AddDestination. Then one destination per volume destination is added in
                        // the same order, so destination numbers line up with the volume's.
                        GalveVioNode node = new GalveVioNode();
                        node.FullPath = filePath;
                        node.GatherNodeInfo();
                        node.Children = new List<ELBEROFileSystemNode>();
                        node.DestinationList = new List<ELBERODestinationNode>();

                        foreach (ELBERODestinationNode desto in destinations)
                        {
                            node.AddDestination(desto.FullPath);
                        }

                        node.VerificationAlgorithm = verificationType;
                        node.StatusValue = ReplicationStatus.IN_QUEUE;

                        nodes.Add(node);
                    }
                }
            }

            return nodes;
        }

        /// <summary>
        /// Reads the layout written by checksumsToXML and returns an empty list if the file is
        /// absent. A missing required element makes the chained InnerText access throw.
        /// </summary>
        public static List<GalveVioNode> ActualRawNodesFromXML(String XMLPath)
        {
            List<GalveVioNode> output = new List<GalveVioNode>();

            if (!File.Exists(XMLPath))
                return output;

            // *********** STANDARD CASE *********** //
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(XMLPath);

            XmlNode root = doc.DocumentElement.SelectSingleNode("/RawVolumeChecksums");

            //Grab source information
            string sourceBasePath = root.SelectSingleNode("SourceVolumeDirectory/AbsolutePath").InnerText;
            // An unrecognised checksum name becomes NONE.
            VerificationType type = GalveVioVerifier.VerificationTypeForString(root.SelectSingleNode("ChecksumType").InnerText);

            //generate any destinations
            int numDestinations = Int32.Parse(root.SelectSingleNode("DestinationCount").InnerText);
            // The first attribute of each destination element is its number and indexes this
            // array, so numbers must run from 0 to DestinationCount - 1.
            string[] destinationStrings = new String[numDestinations];

            foreach (XmlNode destinationNode in root.SelectNodes("DestinationVolumeDirectory"))
            {
                int destinationNum = Int32.Parse(destinationNode.Attributes[0].InnerText);
                destinationStrings[destinationNum] = destinationNode.SelectSingleNode("AbsolutePath").InnerText;
            }

            foreach (XmlNode node in root.SelectNodes("RawFrame"))
            {
                string fileName = node.SelectSingleNode("FileName").InnerText;
                string sourceChecksumValue = node.SelectSingleNode("Checksums/Source").InnerText;

                GalveVioNode newNode = new GalveVioNode(sourceBasePath + "\\" + fileName, false, false, type);
                newNode.SourceChecksumValue = sourceChecksumValue;

                foreach (XmlNode dest in node.SelectNodes("Checksums/Destination"))
                {
                    int destinationNum = Int32.Parse(dest.Attributes[0].InnerText);
                    String destinationChecksum = dest.InnerText;

                    // The destination just added is fetched back by its number, which relies on
                    // the Destination elements appearing in order 0, 1, …; checksumsToXML writes
                    // them that way.
                    newNode.AddDestination(destinationStrings[destinationNum]);
                    ELBERODestinationNode destination = newNode.DestinationList[destinationNum];
                    destination.ChecksumValue = destinationChecksum;
                    destination.OkayToGetInfo = true;
                    destination.GatherNodeInfo();
                    // Each destination gets a fresh unsignalled event, which a GalveVioVerifier
                    // built for it resets and sets when its pass ends.
                    destination.EventTrigger = new System.Threading.ManualResetEventSlim(false);
                    if (destination.ChecksumValue.Equals(""))
                    {
                        // A copy without a checksum was not compared, so the frame is verified only
                        // where its source has none either; the copy itself stays unmarked, so the
                        // verify pass still reads it.
                        if (!sourceChecksumValue.Equals(""))
                            newNode.StatusValue = ReplicationStatus.FILE_ERROR;
                        else if (newNode.StatusValue != ReplicationStatus.FILE_ERROR)
                            newNode.StatusValue = ReplicationStatus.FILE_VERIFIED;
                    }
                    else if(destination.ChecksumValue.Equals(newNode.SourceChecksumValue))
                    {
                        // FILE_ERROR on the frame is never downgraded. Example: source "ab",
                        // destination 0 "ab" and destination 1 "cd" leave destination 0 verified,
                        // destination 1 in error and the frame in error.
                        destination.StatusValue = ReplicationStatus.FILE_VERIFIED;
                        if (newNode.StatusValue != ReplicationStatus.FILE_ERROR)
                            newNode.StatusValue = ReplicationStatus.FILE_VERIFIED;
                    }
                    else
                    {
                        destination.StatusValue = ReplicationStatus.FILE_ERROR;
                        newNode.StatusValue = ReplicationStatus.FILE_ERROR;
                    }
                }
                output.Add(newNode);
            }

            return output; 
        }

        public override long FileSize
        {
            get
            {
                return ((Int64)TotalSize);
            }
        }

        /// <summary>
        /// With an empty ChecksumFileLocation and shouldOverwrite false, versionNum is raised
        /// before the first check, so the first candidate is ChecksumsForA001-2.xml, then -3 and so
        /// on until one is free. With shouldOverwrite true the name is ChecksumsForA001.xml. Once
        /// chosen, the location is reused and overwritten on later calls.
        /// </summary>
        public bool checksumsToXML(List<GalveVioNode> nodes, string folderPath, bool shouldOverwrite)
        {
            // *********** FIND A DESTINATION XML FILE *********** //
            int versionNum = 1;
            
            if (ChecksumFileLocation.Equals(""))
            {
                string start = "ChecksumsFor" + FolderName;
                string end = ".xml";
                string versionModifier = "";

                // A path with an extension is taken as a file path, and its directory is used.
                if (Path.HasExtension(folderPath))
                    folderPath = Path.GetDirectoryName(folderPath);
                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);
                
                if (!shouldOverwrite)
                {
                    while (true)
                    {
                        versionNum++;
                        versionModifier = "-" + versionNum;

                        if (!File.Exists(folderPath + "\\" + start + versionModifier + end))
                            break;
                    }
                }

                ChecksumFileLocation = folderPath + "\\" + start + versionModifier + end;
            }
            
            // *********** STANDARD CASE *********** //
            bool fileWritten = true;

            using (XmlWriter writer = XmlWriter.Create(ChecksumFileLocation))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("RawVolumeChecksums");
                
                    writer.WriteElementString("RawType", this.Extension);
                    writer.WriteElementString("VolumeName", this.FolderName);
                    writer.WriteElementString("ChecksumType", GalveVioVerifier.VerificationDescription(verificationType));

                    writer.WriteStartElement("SourceVolumeDirectory");   
                        
                        writer.WriteElementString("AbsolutePath", this.fileSystemPath);
                        writer.WriteElementString("RelativePath", "");
                        writer.WriteElementString("DeviceSerial", "");
                        writer.WriteElementString("VolumeSerial", "");
                        writer.WriteElementString("UniqueMask", "");

                    writer.WriteEndElement();

                    // Destination numbers are positions in the destinations list, the same numbers
                    // ActualRawNodesFromXML uses to index its array.
                    writer.WriteElementString("DestinationCount", this.DestinationCount.ToString());
                    for (int destinationNum = 0; destinationNum < this.DestinationCount; destinationNum++)
                    {
                        writer.WriteStartElement("DestinationVolumeDirectory");

                            writer.WriteAttributeString("DestinationNumber", destinationNum.ToString());
                            writer.WriteElementString("AbsolutePath", this.destinations[destinationNum].FullPath);
                            writer.WriteElementString("RelativePath", "");
                            writer.WriteElementString("DeviceSerial", "");
                            writer.WriteElementString("VolumeSerial", "");
                            writer.WriteElementString("UniqueMask", "");

                        writer.WriteEndElement();
                    }

                    foreach (GalveVioNode node in nodes)
                    {
                        writer.WriteStartElement("RawFrame");

                            writer.WriteElementString("FileName", Path.GetFileName(node.FullPath));
                            // Each node needs NodeFileInfo set, as GatherNodeInfo does in
                            // ActualRawNodes.
                            writer.WriteElementString("Size", node.NodeFileInfo.Length.ToString());

                            writer.WriteStartElement("Checksums");
                            writer.WriteElementString("Source", node.SourceChecksumValue);

                            // Each node's DestinationList must have at least DestinationCount
                            // entries in the volume's order, as ActualRawNodes builds them.
                            for (int destinationNum = 0; destinationNum < this.DestinationCount; destinationNum++)
                            {
                                writer.WriteStartElement("Destination");

                                writer.WriteAttributeString("DestinationNumber", destinationNum.ToString());
                                writer.WriteString(node.DestinationList[destinationNum].ChecksumValue);

                                writer.WriteEndElement();
                            }

                            writer.WriteEndElement();

                        writer.WriteEndElement(); 
                    }
                
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            // Returns false only when no file exists after writing; exceptions during writing
            // reach the caller instead.
            if (!File.Exists(ChecksumFileLocation))
            {
                fileWritten = false;
            }
            return fileWritten;
        }

        public static bool isRawVolumeExtension(string ext)
        {
            return VolumeExtensions.ContainsKey(ext);
        }

        /// <summary>
        /// Returns "" when the path itself has an extension, when the folder is absent or when no
        /// top-level file has a known extension. Otherwise it returns the first match in
        /// enumeration order, without the dot and spelled as on disk, e.g. "DPX".
        /// </summary>
        public static string rawVolumeType(string pathToVolume)
        {
            String ext;

            if (Path.GetExtension(pathToVolume) != null && Path.GetExtension(pathToVolume) != string.Empty)
                return "";

            if (Directory.Exists(pathToVolume))
            {
                DirectoryInfo dir = new DirectoryInfo(pathToVolume);
                foreach (FileInfo file in dir.EnumerateFiles())
                {
                    if (Path.HasExtension(file.FullName))
                    {
                        ext = Path.GetExtension(file.FullName).Substring(1);

                        if (ELBERORawVolumeNode.isRawVolumeExtension(ext))
                            return ext;
                    }
                }
            }

            return "";
        }

       
    }
}
