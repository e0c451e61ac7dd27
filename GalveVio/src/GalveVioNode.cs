/*
 * Builds a tree of file and folder nodes from a source path, mirrors it onto destination trees,
 * and walks, copies or splits that tree. A root path goes through the public constructor, which
 * gathers its own info. Each folder then builds its children through ConstructChildNodes and the
 * protected constructor, recursively when shouldRecurse is set. Files whose names match a raw
 * volume pattern are gathered into one ELBERORawVolumeNode child instead of becoming children of
 * their own. AddDestination gives every node one destination per call. Copy and RemoveLeaves work
 * together in SplitTreeInOrderAtNode to cut the tree at a position in AllLeavesWithEmptyDirectory
 * order.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.IO;

namespace GalveVio
{
    public class GalveVioNode: ELBEROFileSystemCopyNode
   {
        public const string SourceChecksumPropertyName = "SourceChecksumValue";
        
        /** A collection of GalveVioNodes that indicated where this node should be copied to. */
        protected List<ELBERODestinationNode> destinations;

        /// <summary>
        /// Passed unchanged to every child and to the raw volume node built in ConstructChildNodes,
        /// so the whole tree shares one algorithm.
        /// </summary>
        protected VerificationType verificationType;
        /// <summary>
        /// The replicator adds stopwatch milliseconds here in both the copy pass and the verify
        /// pass, so the value is a running total.
        /// </summary>
        protected ulong duration;

        /// <summary>
        /// Starts as "" rather than null, so a node that was never checksummed reads as empty.
        /// </summary>
        protected string sourceVerification = "";

        public GalveVioNode() : base(){}

        public GalveVioNode(string source, VerificationType type)
            : this(source, false, false, type)
        {}

        public GalveVioNode(string source, bool shouldRecurse, bool copyHiddenFiles, VerificationType type)
            : this(source, null, shouldRecurse, copyHiddenFiles, type)
        { }

        /// <summary>
        /// Only a root (parent null) gathers its own info here; children come from the protected
        /// constructor, which is handed the FileSystemInfo directly.
        /// </summary>
        public GalveVioNode(string source, GalveVioNode parent, bool shouldRecurse, bool copyHiddenFiles, VerificationType type)
            : base()
        {
            this.parent = parent;
            this.children = new List<ELBEROFileSystemNode>();
            this.fileSystemPath = source;
            this.verificationType = type;
            this.destinations = new List<ELBERODestinationNode>();
            if (parent == null)
            {
                this.GatherNodeInfo();
            }
            // With this off, setting SourceChecksumValue raises no property change.
            this.FireIndividualStatusNotifications = false;
            this.ConstructChildNodes(shouldRecurse, copyHiddenFiles);
            
        }

        protected GalveVioNode(FileSystemInfo info, GalveVioNode parent, bool shouldRecurse, bool copyHiddenFiles, VerificationType type)
            : base()
        {
            this.parent = parent;
            this.children = new List<ELBEROFileSystemNode>();
            this.fileSystemPath = info.FullName;
            this.verificationType = type;
            this.status = ReplicationStatus.IN_QUEUE;
            this.destinations = new List<ELBERODestinationNode>();
            // The check is on the exact type: a DirectoryInfo makes a folder node, and anything
            // else is cast to FileInfo and becomes a leaf.
            if (info.GetType().Equals(typeof(DirectoryInfo))){
                this.nodeDirectoryInfo = (DirectoryInfo)info;
                this.isLeaf = false;
            }else{
                this.nodeFileInfo = (FileInfo)info;
                this.isLeaf = true;
            }
            this.FireIndividualStatusNotifications = false;
            this.ConstructChildNodes(shouldRecurse, copyHiddenFiles);    
        }

        /// <summary>
        /// Children are added in a fixed order: plain files, then the raw volume node, then
        /// subfolders. That order is what AllLeavesWithEmptyDirectory and the split later walk.
        /// </summary>
        private void ConstructChildNodes(bool shouldRecurse, bool copyHiddenFiles) 
        {
            String rawType = ELBERORawVolumeNode.rawVolumeType(fileSystemPath);
            bool isRawVolume = false;
            ELBERORawVolumeNode rawNode = null;
            
            try
            {
                // A raw node is built for every folder. If its constructor throws, rawNode stays
                // null and the folder is treated as ordinary.
                rawNode = new ELBERORawVolumeNode(this, rawType, verificationType);
                // Even when construction succeeds, an empty rawType means the folder is not a raw
                // volume, so no file is diverted.
                isRawVolume = (rawType != "");
            }
            catch
            {
                isRawVolume = false;
            }
            if (shouldRecurse && !isLeaf)
            {
                foreach (FileInfo file in nodeDirectoryInfo.EnumerateFiles())
                {
                    if (isRawVolume)
                    {
                        string name = Path.GetFileName(file.FullName);
                        // A matching file goes to the raw node and skips the hidden-file filter,
                        // so it is taken even when it is hidden.
                        if (rawNode.nameMatchExp.IsMatch(name))
                        {
                            rawNode.nodeDiscovered(file);
                            continue;
                        }
                    }
                    // && binds before ||, so a file is kept when copyHiddenFiles is set, or when
                    // its name has no leading dot and it lacks the Hidden attribute. For example,
                    // ".cfg" is dropped unless copyHiddenFiles is true.
                    if (copyHiddenFiles || (!file.Name.StartsWith(".")) && (file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        GalveVioNode fileNode = new GalveVioNode(file, this, shouldRecurse, copyHiddenFiles, verificationType);
                        fileNode.nodeFileInfo = file;
                        fileNode.isLeaf = true;
                        totalFolderSize += (ulong)fileNode.FileSize;
                        children.Add(fileNode);
                    }

                }
                // The raw node is added only if at least one file matched, and its TotalSize
                // counts toward this folder's size.
                if(rawNode != null && rawNode.FileCount > 0)
                {
                    totalFolderSize += rawNode.TotalSize;
                    children.Add(rawNode);
                }
                
                foreach (DirectoryInfo directory in nodeDirectoryInfo.GetDirectories())
                {
                    // Besides dot-named and Hidden folders, a folder whose full path contains "\."
                    // anywhere is skipped unless copyHiddenFiles is set.
                    if (copyHiddenFiles || ( (!directory.Name.StartsWith(".")) && (!(directory.FullName.Contains("\\.")) && (directory.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)))
                    {
                        GalveVioNode folderNode = new GalveVioNode(directory, this, shouldRecurse, copyHiddenFiles, verificationType);
                        folderNode.nodeDirectoryInfo = directory;
                        folderNode.isLeaf = false;
                        // The subfolder's size is already complete here, because its own
                        // constructor recursed through its contents first.
                        totalFolderSize += folderNode.totalFolderSize;
                        children.Add(folderNode);
                    }

                }
            }
        }

        /// <summary>
        /// Each call appends one destination to this node and, through recursion, to every
        /// descendant. Index i in every DestinationList therefore belongs to the same call, and
        /// Copy pairs destinations by that index. Example: path "D:\Backup\" with source
        /// "C:\data\a.txt" becomes "D:\Backup\a.txt".
        /// </summary>
        public virtual ELBERODestinationNode AddDestination(string path)
        {
            if (path.EndsWith("" + Path.DirectorySeparatorChar) || path.EndsWith("" + Path.AltDirectorySeparatorChar))
            {
                // TrimEnd removes every trailing separator, not just one, so "D:\Backup\\" becomes
                // "D:\Backup".
                path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            // The node name is always joined with a backslash, whichever separator the caller
            // used.
            string actualPath = path + "\\" + Path.GetFileName(fileSystemPath);
            ELBERODestinationNode parentDestination = new ELBERODestinationNode(actualPath);
            parentDestination.ReplicationNode = this;
            destinations.Add(parentDestination);
            foreach (GalveVioNode child in children)
            {
                    ELBERODestinationNode fileDestination = child.AddDestination(actualPath);
                    parentDestination.Children.Add(fileDestination);
                    fileDestination.Parent = parentDestination;
            }
            return parentDestination;
        }

        public List<ELBERODestinationNode> DestinationList
        {
            get
            {
                return destinations;
            }
            set
            {
                destinations = value;
            }
        }

        public int DestinationCount
        {
            get
            {
                return destinations.Count;
            }
        }

        public VerificationType VerificationAlgorithm
        {
            get
            {
                return verificationType;
            }
            set
            {
                verificationType = value;
            }
        }

        public string SourceChecksumValue
        {
            get
            {
                return sourceVerification;
            }
            set
            {
                sourceVerification = value;
                if (FireIndividualStatusNotifications)
                {
                    OnPropertyChanged(SourceChecksumPropertyName);
                }
            }
        }

        /** Returns a list of all of the descendant nodes of this node. */
        public List<GalveVioNode> AllDescendants(){
            // Pre-order: each folder comes before its contents.
            List<GalveVioNode> retval = new List<GalveVioNode>();
            foreach(GalveVioNode node in children){
                retval.Add(node);
                if(!node.isLeaf){
                    retval.AddRange(node.AllDescendants());
                }
            }
            return retval;
        }
        
        /** Returns a list of all of the descendant nodes that are files. */
        public List<GalveVioNode> AllLeaves()
        {
            List<GalveVioNode> retval = new List<GalveVioNode>();
            foreach (GalveVioNode node in children)
            {
                if (node.IsLeaf)
                {
                    retval.Add(node);
                }
                else
                {
                    retval.AddRange(node.AllLeaves());
                }
            }
            return retval;
        }

        /** Returns a list of all of the descendant nodes that are NOT leaves ... i.e, they are the directories. */
        public List<GalveVioNode> AllNonLeaves(){
            List<GalveVioNode> retval = new List<GalveVioNode>();
            foreach (GalveVioNode node in children)
            {
                if (node.isLeaf == false)
                {
                    retval.Add(node);
                    retval.AddRange(node.AllNonLeaves());
                }
            }
            return retval;
        }

        public List<GalveVioNode> AllLeavesWithEmptyDirectory()
        {
            // A node with no children, meaning a file or an empty folder, returns itself. Calling
            // this on a single file yields a list holding just that file.
            List<GalveVioNode> retval = new List<GalveVioNode>();
            if (children == null || children.Count == 0 /* Empty directory.*/)
            {
                retval.Add(this);
            }
            else
            {
                foreach (GalveVioNode node in children)
                {
                    retval.AddRange(node.AllLeavesWithEmptyDirectory());
                }
            }
            return retval;
        }
        
        /// <summary>
        /// A deep copy of this node and its subtree, each copy with its own children, parent link
        /// and destinations (mirrored like AddDestination makes them); file infos are shared.
        /// </summary>
        public GalveVioNode Copy()
        {
            // MemberwiseClone copies fields shallowly. The children and destinations lists are
            // replaced below so the copy shares neither with the original.
            GalveVioNode copy = (GalveVioNode)MemberwiseClone();
            copy.RemovePropertyChangedHandlers();
            copy.children = new List<ELBEROFileSystemNode>();
            copy.destinations = new List<ELBERODestinationNode>();
            foreach (ELBERODestinationNode desto in destinations)
            {
                ELBERODestinationNode newDesto = new ELBERODestinationNode(desto.FullPath);
                // A destination that had no ReplicationNode keeps none; otherwise it points at the
                // copy, not the original.
                newDesto.ReplicationNode = desto.ReplicationNode == null ? null : copy;
                newDesto.ChecksumValue = desto.ChecksumValue;
                newDesto.StatusValue = desto.StatusValue;
                copy.destinations.Add(newDesto);
            }
            foreach (GalveVioNode child in children)
            {
                GalveVioNode childCopy = child.Copy();
                childCopy.parent = copy;
                copy.children.Add(childCopy);
                // Child destination i hangs under parent destination i, matching the per-call
                // indexing from AddDestination. The shorter list bounds the loop.
                for (int i = 0; i < childCopy.destinations.Count && i < copy.destinations.Count; i++)
                {
                    copy.destinations[i].Children.Add(childCopy.destinations[i]);
                    childCopy.destinations[i].Parent = copy.destinations[i];
                }
            }
            return copy;
        }

        /// <summary>
        /// Splits the tree in the order the copy pass walks it (AllLeavesWithEmptyDirectory): the left
        /// copy holds the leaves before nodeToSplitOn, the right copy holds nodeToSplitOn and the
        /// leaves after it. A folder to split on counts from its first leaf.
        /// </summary>
        public static GalveVioSplitNode SplitTreeInOrderAtNode(GalveVioNode rootOfTree, GalveVioNode nodeToSplitOn)
        {
            GalveVioNode treeOne = rootOfTree.Copy();
            GalveVioNode treeTwo = rootOfTree.Copy();
            // The index comes from the original tree and is applied to the copies, which works
            // because Copy keeps child order. Example: leaves [a, b, c, d] split on c give index
            // 2, so the left copy keeps a and b and the right copy keeps c and d.
            int splitIndex = rootOfTree.AllLeavesWithEmptyDirectory().IndexOf(nodeToSplitOn.AllLeavesWithEmptyDirectory()[0]);
            treeOne.RemoveLeaves(treeOne.AllLeavesWithEmptyDirectory().Skip(splitIndex).ToList());
            treeTwo.RemoveLeaves(treeTwo.AllLeavesWithEmptyDirectory().Take(splitIndex).ToList());

            GalveVioSplitNode split = new GalveVioSplitNode();
            split.LeftNode = treeOne;
            split.RightNode = treeTwo;
            return split;
        }

        /// <summary>
        /// Takes the leaves out of this tree with their destinations; a folder left empty goes too,
        /// and the folder sizes above shrink by what was taken out.
        /// </summary>
        private void RemoveLeaves(List<GalveVioNode> leaves)
        {
            foreach (GalveVioNode leaf in leaves)
            {
                GalveVioNode node = leaf;
                // Climbs while the current node is its parent's only child, so a folder left empty
                // is removed whole. The climb stops at a direct child of this, so the root is
                // never removed.
                while (node.parent != this && node.Parent.Children.Count == 1)
                {
                    node = (GalveVioNode)node.parent;
                }
                node.Parent.Children.Remove(node);
                foreach (ELBERODestinationNode desto in node.destinations)
                {
                    // The removed node's destinations are detached from their parent destinations
                    // too, keeping the destination trees in step with the node tree.
                    desto.Parent.Children.Remove(desto);
                }
                for (GalveVioNode folder = (GalveVioNode)node.parent; folder != null; folder = (GalveVioNode)folder.parent)
                {
                    // Every ancestor up to the top loses the removed subtree's TotalSize, not only
                    // the nearest folder.
                    folder.totalFolderSize -= node.TotalSize;
                }
            }
        }

        public ulong Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
    }
}
