/*
 * Models one file or directory as a tree node: the constructor records the path, lets
 * GatherNodeInfo decide whether it is a file or a directory, and, when asked to recurse, builds a
 * child node for each entry of a directory, each of which recurses in turn. Parent and Children
 * link the tree, and the All methods walk it depth first to collect descendants, leaves or
 * directories. Changes are reported through INotifyPropertyChanged, which derived nodes raise as
 * their progress changes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalveVio
{
    public class ELBEROFileSystemNode : INotifyPropertyChanged
    {
        #region Init
        //behavior declarations
        protected string fileSystemPath = "";
        protected bool isLeaf = true;

        protected FileInfo nodeFileInfo;
        protected DirectoryInfo nodeDirectoryInfo;
        protected FileStream stream;

        protected ELBEROFileSystemNode parent;
        protected List<ELBEROFileSystemNode> children;

        protected ELBEROFileSystemNode()
        {
        }

        public ELBEROFileSystemNode(String path)
            : this(path, false)
        {
        }

        public ELBEROFileSystemNode(String path, Boolean shouldRecurse)
            : this(path, null, shouldRecurse)
        {
        }

        /// <summary>
        /// GatherNodeInfo is virtual and is called here, so an override runs before any derived
        /// constructor body has set its own fields.
        /// </summary>
        public ELBEROFileSystemNode(String path, ELBEROFileSystemNode parent, Boolean shouldRecurse)
        {
            this.parent = parent;
            children = new List<ELBEROFileSystemNode>();

            fileSystemPath = path;
            GatherNodeInfo();
            // If GatherNodeInfo failed, isLeaf keeps its initial true and no entries are read.
            if (shouldRecurse && !isLeaf)
            {
                // Children are built as plain ELBEROFileSystemNode whatever this node's type, with
                // no parent during their own construction; the parent is set only after each child
                // and its whole subtree exist.
                foreach (FileSystemInfo child in nodeDirectoryInfo.GetFileSystemInfos())
                {
                    ELBEROFileSystemNode node = new ELBEROFileSystemNode(child.FullName, shouldRecurse);
                    node.Parent = this;
                    children.Add(node);
                }
            }
        }

        virtual public void GatherNodeInfo()
        {
            try
            {
                // File.GetAttributes throws for a missing or inaccessible path, and the catch
                // below then leaves the earlier file, directory and leaf values untouched.
                if (IsPathDirectory(fileSystemPath))
                {
                    nodeDirectoryInfo = new DirectoryInfo(fileSystemPath);
                    nodeFileInfo = null;
                    isLeaf = false;
                }
                else
                {
                    nodeFileInfo = new FileInfo(fileSystemPath);
                    nodeDirectoryInfo = null;
                    isLeaf = true;
                }
            }
            catch
            {
                //potential exception include access security, file not found
                //post log message about inaccessible file
                Console.WriteLine("Could not access " + fileSystemPath);
            }
        }
        #endregion

        #region Properties
        public string FullPath
        {
            get
            {
                return fileSystemPath;
            }
            set
            {
                fileSystemPath = value;
            }
        }
        public static bool IsPathDirectory(String path)
        {
            FileAttributes attr = File.GetAttributes(path);

            //detect whether its a directory or file
            if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                return true;
            else
                return false;
        }

        public FileInfo NodeFileInfo
        {
            get
            {
                return nodeFileInfo;
            }
        }

        public DirectoryInfo NodeDirectoryInfo
        {
            get
            {
                return nodeDirectoryInfo;
            }
        }

        virtual public long FileSize
        {
            get
            {
                // Directories report 0. FileInfo.Length throws FileNotFoundException when the file
                // no longer exists, so callers get an exception rather than 0 then.
                if (nodeFileInfo != null)
                    return nodeFileInfo.Length;
                else
                    return 0;
            }
        }

        public String NodeName
        {
            get
            {
                String nodeName = Path.GetFileName(fileSystemPath);

                /* if no name is provided then we assume this is a drive and get the drive label first
                 * and then the drive letter path e.g.:
                 * Removable Disk (E:\)
                 */
                if (nodeName == "")
                {
                    // Example: for E:\ with volume label Backup the name becomes Backup, E:\; with
                    // no label it is just E:\, the drive name that DriveInfo.ToString returns.
                    DriveInfo drive = RootDrive;
                    nodeName = drive.VolumeLabel;

                    if (nodeName != "")
                        nodeName += ", ";

                    nodeName += drive.ToString();
                }

                return nodeName;
            }
        }

        public DriveInfo RootDrive
        {
            get
            {
                // A new DriveInfo is made on every read, so label and readiness reflect the drive
                // at that moment.
                return new DriveInfo(Path.GetPathRoot(fileSystemPath));
            }
        }

        public FileStream Stream
        {
            get
            {
                return stream;
            }
            set
            {
                stream = value;
            }
        }

        public bool IsLeaf
        {
            get { return isLeaf; }
        }

        public ELBEROFileSystemNode Parent
        {
            set { parent = value; }
            get { return parent; }
        }

        public List<ELBEROFileSystemNode> Children
        {
            set { children = value; }
            get { return children; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Pre-order: each child comes before its own descendants. Recursion follows isLeaf, so a
        /// directory built without recursion appears with nothing beneath it.
        /// </summary>
        public List<ELBEROFileSystemNode> AllDescendants()
        {
            List<ELBEROFileSystemNode> container = new List<ELBEROFileSystemNode>();

            //add all the children and decendants
            foreach (ELBEROFileSystemNode child in children)
            {
                container.Add(child);
                if (child.isLeaf == false)
                    container.AddRange(child.AllDescendants());
            }

            return container;
        }

        /// <summary>
        /// Only nodes whose IsLeaf is true are returned, so empty directories are left out.
        /// </summary>
        public List<ELBEROFileSystemNode> AllLeaves()
        {
            List<ELBEROFileSystemNode> container = new List<ELBEROFileSystemNode>();

            foreach (ELBEROFileSystemNode child in children)
            {
                if (child.IsLeaf)
                    container.Add(child);
                else
                    container.AddRange(child.AllLeaves());

            }

            return container;
        }

        public List<ELBEROFileSystemNode> AllNonLeaves()
        {
            List<ELBEROFileSystemNode> container = new List<ELBEROFileSystemNode>();

            foreach (ELBEROFileSystemNode child in children)
            {
                if (child.isLeaf == false)
                {
                    container.Add(child);
                    container.AddRange(child.AllNonLeaves());
                }

            }

            return container;
        }

        /// <summary>
        /// Decides by Children rather than isLeaf: a childless node, whether a file, an empty
        /// directory or a directory never recursed, is returned itself. Example: a root holding
        /// file a and empty directory b gives [a] from AllLeaves and [a, b] here; called on a
        /// childless node it returns that node.
        /// </summary>
        public List<ELBEROFileSystemNode> AllLeavesWithEmptyDirectory()
        {
            List<ELBEROFileSystemNode> leaves = new List<ELBEROFileSystemNode>();
            if (children == null || children.Count == 0)
            {
                leaves.Add(this);
            }
            else
            {
                foreach (ELBEROFileSystemNode child in children)
                {
                    leaves.AddRange(child.AllLeavesWithEmptyDirectory());
                }
            }
            return leaves;
        }

        public static bool FileOrDirectoryExists(String path)
        {
            return (File.Exists(path) || Directory.Exists(path));
        }
        #endregion

        #region NotifyChanged PropertyChanged
        //notify changed conformance

        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event 
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means the null check and the call use the same
            // handlers, even if one is removed on another thread in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        // A memberwise copy shares the event's subscribers; this lets it drop them.
        protected void RemovePropertyChangedHandlers()
        {
            PropertyChanged = null;
        }
        #endregion
    }
}
