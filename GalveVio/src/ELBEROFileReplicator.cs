using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.IO;
using System.Threading;


namespace GalveVio
{
    public class ELBEROFileReplicator
    {
        public delegate List<GalveVioNode> SortReplicationNodesDelegate(List<GalveVioNode> nodes);
        public string rawChecksumXMLFolder { get; set; }

        /** Buffer Size for file writer and verifier. */
        public const int SMALL = 32768;
        public const int MEDIUM = 65536;
        public const int LARGE = 131072;
        public const int EXTRA_LARGE = 262144;

        protected int bufferLength = MEDIUM;
        
        /** List of replication nodes for which replication failed. */
        protected List<ELBERODestinationNode> failedDestinations;

        /** List of folder names for which we have already created a folder. */
        protected List<string> directoryCreationCache;

        /** Whether or not a failure in replicating a given node will result in the cancellation of that nodes parent. */
        protected bool cancelOnFailure = false;

        /** Determines whether or you can overwrite a file if the file replicator attempts to replicate a file with a duplicated name. */
        public bool CanOverwriteFiles { get; set; }

        /** The node currently being replicated or verified. */
        protected GalveVioNode currentNode;

        /** A delegate function that determines how we sort nodes. */
        public SortReplicationNodesDelegate SortDelegate { get; set; }

        private bool operatingOnRawVolume = false;

        /** Whether or not the replicator is currently paused. */
        private ManualResetEvent pauseEvent = null;
        private bool isPaused = false;

        /**
         * Default constructor.
         */
        public ELBEROFileReplicator()
        {
            pauseEvent = new ManualResetEvent(true);
            rawChecksumXMLFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            
            failedDestinations = new List<ELBERODestinationNode>();
            directoryCreationCache = new List<string>();

            CanOverwriteFiles = false;
            SortDelegate = null;
        }


        /**
         * Creates the folder skeleton of every node in the bundle on the destinations.
         * 
         * @param bundle The bundle whose nodes are replicated.
         */
        public void ReplicateBundleStructure(GalveVioBundle bundle)
        {
            foreach (GalveVioNode node in bundle.NodesToReplicate)
            {
                if (node.StatusValue != ReplicationStatus.CANCELED)
                {
                    ReplicateNodeStructure(node);
                }
            }
        }

        /// <summary>
        /// Creates destination folders before any file is copied. For a leaf this is its parent
        /// directory, remembered in directoryCreationCache so each path is created only once.
        /// </summary>
        private void ReplicateNodeStructure(GalveVioNode node)
        {
            string path;

            foreach (ELBERODestinationNode destination in node.DestinationList)
            {
                pauseEvent.WaitOne();
                try
                {
                    if (node.IsLeaf)
                    {
                        path = Path.GetDirectoryName(destination.FullPath);
                        if (!directoryCreationCache.Contains(path))
                        {
                            Directory.CreateDirectory(path);
                            directoryCreationCache.Add(path);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(destination.FullPath);
                        destination.OkayToGetInfo = true;
                        destination.GatherNodeInfo();
                    }
                }
                catch
                {
                    Console.WriteLine("Failed to create directory: " + destination.FullPath);
                    failedDestinations.Add(destination);
                }
            }

            foreach (GalveVioNode child in node.Children)
            {
                // Leaves have no children to walk, so recursion happens only through directories.
                if (!node.IsLeaf)
                {
                    ReplicateNodeStructure(child);
                }
            }

        }






        /** 
         * Copies every node of the bundle to its destinations.
         * 
         * @param bundle The bundle whose nodes are copied.
         * */
        public void ReplicateBundle(GalveVioBundle bundle)
        {
            bool failed = false;
            bool cancelled = false;
            bundle.StatusValue = ReplicationStatus.FILE_COPYING;
            
            List<GalveVioNode> normal;
            List<ELBERORawVolumeNode> raw;
            foreach (GalveVioNode node in bundle.NodesToReplicate)
            {
                //This is for raw volumes. The order and size of desintation nodes may not match!
                normal = new List<GalveVioNode>();
                // Raw volume nodes are taken out of the normal list and copied as a group
                // afterwards, since their destination nodes may not line up one-to-one with the
                // source files.
                raw = new List<ELBERORawVolumeNode>();
                if (node.IsLeaf)
                {
                    normal.Add(node);
                }
                else
                {
                   normal.AddRange(node.AllLeavesWithEmptyDirectory());
                }
                foreach(GalveVioNode normalNode in normal)
                {
                    if(normalNode.GetType() == typeof(ELBERORawVolumeNode))
                    {
                        raw.Add((ELBERORawVolumeNode)normalNode);
                    }
                }
                
                //Remove all the ELBERORawVolume notes from normal...
                foreach(ELBERORawVolumeNode rawNode in raw)
                {
                    normal.Remove(rawNode);
                }

                // Only normal nodes are passed to the sort delegate; raw volumes always follow
                // them in their original order.
                if (SortDelegate != null)
                {
                    normal = SortDelegate(normal);
                }
                
                ReplicateNodes(normal);
                ReplicateRawNodes(raw);
                
                if (node.StatusValue == ReplicationStatus.FILE_ERROR)
                {
                    failed = true;
                }
                else if (node.StatusValue == ReplicationStatus.CANCELED)
                {
                    cancelled = true;
                }
            }
            if (failed)
            {
                bundle.StatusValue = ReplicationStatus.FILE_ERROR;
            }
            // Cancelled is checked after failed, so a bundle with both ends up CANCELED.
            if (cancelled)
            {
                bundle.StatusValue = ReplicationStatus.CANCELED;
            }

            currentNode = null;
        }


        private void ReplicateNodes(List<GalveVioNode> nodes)
        {
            int bufferSize = this.bufferLength;
            byte[] buffer = new byte[bufferSize];

            // Maps the destination paths of the raw volume being copied to their nodes. It is
            // filled only while operatingOnRawVolume is set, and then currentNode is the raw
            // volume node rather than each file.
            Dictionary<string, ELBERODestinationNode> raw_destvol = new Dictionary<string, ELBERODestinationNode>();
            if (operatingOnRawVolume)
            {
                foreach (ELBERODestinationNode destNode in currentNode.DestinationList)
                {
                    raw_destvol.Add(destNode.FullPath, destNode);
                }
            }

            int bytesRead;
            ulong readFileSize;
            ManualResetEventSlim sourceTrigger;
            WaitHandle[] sourceWaitHandles;
            WaitHandle[] waitHandles;

            foreach (GalveVioNode node in nodes)
            {
                // A frame is a fresh node, so a cancel is read from its volume.
                if ((operatingOnRawVolume ? currentNode : node).StatusValue != ReplicationStatus.CANCELED && node.StatusValue != ReplicationStatus.FILE_ERROR)
                {
                    // Inside a raw volume, currentNode stays on the volume node so status, byte
                    // counts and duration gather on the volume rather than on each member file.
                    if (!operatingOnRawVolume)
                    {
                        currentNode = node;
                    }

                    if (node.IsLeaf == false)
                    {
                        // A directory has nothing to copy. Passing through COPYING to COPIED keeps
                        // the status sequence a listener observes the same as for files.
                        node.StatusValue = ReplicationStatus.FILE_COPYING;
                        node.StatusValue = ReplicationStatus.FILE_COPIED;
                        continue;
                    }

                    node.StatusValue = ReplicationStatus.FILE_COPYING;

                    bytesRead = bufferSize;
                    readFileSize = 0;

                    //Manual reset events are used for synchronization: each one is signaled by its thread when it is done,
                    //so WaitHandle.WaitAll blocks until every writer and the source verifier are finished.
                    sourceTrigger = new ManualResetEventSlim(false);
                    sourceWaitHandles = new WaitHandle[1];
                    sourceWaitHandles[0] = sourceTrigger.WaitHandle;
                    waitHandles = new WaitHandle[node.DestinationCount];

                    node.Stream = ELBEROSafeFileHandling.fileStreamForPath(node.FullPath, FileMode.Open, FileAccess.Read);
                    GalveVioVerifier sourceVerifier = new GalveVioVerifier(node.VerificationAlgorithm, sourceTrigger);

                    int currentWaitHandlePosition = 0;
                    //For each destination node associated with the node, create context objects.
                    //Context Objects include: a waitHandle, a stream, a buffer
                    //Then spin up an Writer thread on the task queue.
                    
                    foreach (ELBERODestinationNode dest in node.DestinationList)
                    {
                        dest.EventTrigger = new ManualResetEventSlim(false);
                        waitHandles[currentWaitHandlePosition] = dest.EventTrigger.WaitHandle;
                        currentWaitHandlePosition++;

                        // With overwriting off, an existing file marks this destination as failed
                        // and no stream or writer is created for it.
                        if (File.Exists(dest.FullPath) && !CanOverwriteFiles)
                        {
                            dest.StatusValue = ReplicationStatus.FILE_ERROR;
                        }
                        else
                        {
                         dest.Stream = ELBEROSafeFileHandling.fileStreamForPath(dest.FullPath, FileMode.Create, FileAccess.Write);
                         dest.WriterThread = new GalveVioWriter(dest.Stream, null, 0, 0, dest.EventTrigger);
                         dest.VerificationThread = new GalveVioVerifier(node.VerificationAlgorithm, dest);
                         dest.StatusValue = ReplicationStatus.FILE_COPYING;
                        }
                    }

                    bool first = true;
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();
                    while (bytesRead > 0)
                    {
                        if (currentNode.StatusValue == ReplicationStatus.CANCELED)
                        {
                            break;
                        }
                        stopwatch.Stop();
                        pauseEvent.WaitOne();
                        stopwatch.Start();
                        try
                        {
                            // The source is read into one shared buffer that every writer and the
                            // source verifier use, so the next read must not start until all of
                            // them have finished with it; the WaitAll calls in the else branch
                            // below enforce that.
                            bytesRead = node.Stream.Read(buffer, 0, buffer.Length);
                        }
                        catch
                        {
                            // A read failure ends the loop for this file: every destination is
                            // marked failed, and with cancelOnFailure set the root of the tree is
                            // cancelled.
                            if (cancelOnFailure)
                            {
                                GalveVioNode parent = node;
                                while (parent.Parent != null)
                                {
                                    parent = (GalveVioNode)parent.Parent;
                                }
                                parent.StatusValue = ReplicationStatus.CANCELED;
                            }
                            currentNode.StatusValue = ReplicationStatus.FILE_ERROR;
                            foreach (ELBERODestinationNode dest in node.DestinationList)
                            {
                                dest.StatusValue = ReplicationStatus.FILE_ERROR;
                                failedDestinations.Add(dest);
                            }
                            bytesRead = 0;
                            continue;
                        }

                        //Reading from the source was succesful.
                        foreach (ELBERODestinationNode dest in node.DestinationList)
                        {
                            if (dest.StatusValue == ReplicationStatus.FILE_ERROR || dest.WriterThread.Success == false)
                            {
                                dest.StatusValue = ReplicationStatus.FILE_ERROR;
                                if (!failedDestinations.Contains(dest))
                                    failedDestinations.Add(dest);
                                if (cancelOnFailure)
                                {
                                    GalveVioNode parent = node;
                                    while (parent.Parent != null)
                                    {
                                        parent = (GalveVioNode)parent.Parent;
                                    }
                                    parent.StatusValue = ReplicationStatus.CANCELED;
                                }
                                currentNode.StatusValue = ReplicationStatus.FILE_ERROR;
                            }

                            if (dest.FailedReplication == false)
                            {
                                // The trigger is reset before the writer is queued. The writer
                                // signals it when done, so resetting afterwards could erase that
                                // signal and make WaitAll hang.
                                dest.EventTrigger.Reset();
                                dest.WriterThread.Reset(buffer, 0, bytesRead);
                                ThreadPool.QueueUserWorkItem(new WaitCallback(dest.WriterThread.ThreadPoolCallback), 0);

                                // For a raw volume the bytes are also added to the destination
                                // folder node whose FullPath equals this file's directory, so
                                // progress shows at volume level.
                                dest.BytesCopied += (ulong)bytesRead;
                                if (operatingOnRawVolume)
                                {
                                    string dirPath = dest.FullPath.Substring(0, dest.FullPath.LastIndexOfAny(new char[] { '\\', '/' }));
                                    ELBERODestinationNode destVol;
                                    if (raw_destvol.TryGetValue(dirPath, out destVol))
                                    {
                                        destVol.BytesCopied += (ulong)bytesRead;
                                    }
                                }
                            }
                            else //if the replication node has failed completely. In terms of its writer thread....
                            {
                                // A failed destination gets no writer this round, but its handle
                                // still sits in waitHandles, so it is signalled here; without this
                                // WaitAll would block forever.
                                dest.EventTrigger.Set(); //Do this so, the waitall later on doesn't fail... just skip all this crap if replication fails!
                            }
                        }

                        readFileSize += (ulong)bytesRead;
                        currentNode.BytesCopied += (ulong)bytesRead;
                        currentNode.BytesVerified += (ulong)bytesRead;

                        //If the bytesRead is equal to zero, we are at the end of the file
                        if (bytesRead == 0 && !first)
                        {
                            WaitHandle.WaitAll(sourceWaitHandles);
                            sourceTrigger.Reset();
                            sourceVerifier.LoadBuffer(buffer, 0);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(sourceVerifier.ThreadPoolCallback), 0);
                        }
                        else
                        {
                            sourceTrigger.Reset();
                            sourceVerifier.LoadBuffer(buffer, bytesRead);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(sourceVerifier.ThreadPoolCallback), 0);

                            // Blocks until every writer has consumed this chunk and the source
                            // verifier has hashed it, because the next read overwrites the shared
                            // buffer.
                            WaitHandle.WaitAll(waitHandles);
                            WaitHandle.WaitAll(sourceWaitHandles);
                            first = false;
                        }
                    }
                    // Before the first chunk (a cancel, or a source that could not be read) no
                    // writer or verifier was started, so there is nothing to wait for.
                    if (!first)
                    {
                        WaitHandle.WaitAll(waitHandles);
                        WaitHandle.WaitAll(sourceWaitHandles);
                    }
                    stopwatch.Stop();
                    // Duration leaves out time spent paused, because the stopwatch is stopped
                    // around each pauseEvent wait; a raw volume adds up its frames.
                    currentNode.Duration += (ulong)stopwatch.ElapsedMilliseconds;
                    
                    node.SourceChecksumValue = sourceVerifier.ChecksumValue;
                    // Size-only verification computes no checksum, so the source value becomes a
                    // size string in the same "N Bytes" form VerifyNodes writes for destinations,
                    // and the two compare equal.
                    if ((node.SourceChecksumValue == "" || node.SourceChecksumValue == null) && node.VerificationAlgorithm == VerificationType.FILE_SIZE)
                    {
                        node.SourceChecksumValue = node.NodeFileInfo.Length.ToString() + " Bytes";
                    }
                    
                    node.Stream?.Close();

                    foreach (ELBERODestinationNode destNode in node.DestinationList)
                    {
                        if (destNode.Stream != null)
                        {
                            destNode.Stream.Close();
                        }
                        if (!destNode.FailedReplication)
                        {
                            destNode.OkayToGetInfo = true;
                            destNode.GatherNodeInfo();
                        }
                    }

                    // A raw volume is copied once, after its last frame.
                    if (currentNode.StatusValue != ReplicationStatus.CANCELED && currentNode.StatusValue != ReplicationStatus.FILE_ERROR && (!operatingOnRawVolume || node == nodes.Last()))
                    {
                        currentNode.StatusValue = ReplicationStatus.FILE_COPIED;
                    }
                }
        }
    }

        /// <summary>
        /// The raw flag is held for the whole group so ReplicateNodes keeps counting on the volume
        /// node. Checksums are saved to XML after each volume that was not canceled; false marks the
        /// copy pass.
        /// </summary>
        private void ReplicateRawNodes(List<ELBERORawVolumeNode> rawVols)
        {
            operatingOnRawVolume = true;
            List<GalveVioNode> normal;
            foreach (ELBERORawVolumeNode rawNode in rawVols)
            {
                currentNode = rawNode;

                normal = rawNode.ActualRawNodes();
                ReplicateNodes(normal);
                if (rawNode.StatusValue != ReplicationStatus.CANCELED)
                    rawNode.checksumsToXML(normal, rawChecksumXMLFolder, false);
            }
            operatingOnRawVolume = false;
        }

        /** 
        * Verifies all the source and destination file pairs of the bundle.
        * 
        * @param bundle The bundle whose nodes are verified.
        * */
        public void VerifyBundle(GalveVioBundle bundle)
        {
            bool failed = false;
            bool cancelled = false;
            bool partial = false;
            bundle.StatusValue = ReplicationStatus.FILE_VERIFYING;
            List<GalveVioNode> normal;
            List<ELBERORawVolumeNode> raw;
            foreach (GalveVioNode node in bundle.NodesToReplicate)
            {
                normal = new List<GalveVioNode>();
                raw = new List<ELBERORawVolumeNode>();
                if (node.IsLeaf)
                {
                    normal.Add(node);
                }
                else
                {
                    normal.AddRange(node.AllLeavesWithEmptyDirectory());
                }
                foreach (GalveVioNode normalNode in normal)
                {
                    if (normalNode.GetType() == typeof(ELBERORawVolumeNode))
                    {
                        raw.Add((ELBERORawVolumeNode)normalNode);
                    }
                }

                //Remove all the ELBERORawVolume notes from normal...
                foreach (ELBERORawVolumeNode rawNode in raw)
                {
                    normal.Remove(rawNode);
                }

                if (SortDelegate != null)
                {
                    normal = SortDelegate(normal);
                }

                VerifyNodes(normal);
                VerifyRawNodes(raw);
                
               

                if (node.StatusValue == ReplicationStatus.FILE_ERROR)
                {
                    failed = true;
                }
                else if (node.StatusValue == ReplicationStatus.CANCELED)
                {
                    cancelled = true;
                }
                else if (node.StatusValue == ReplicationStatus.PARTIAL_VERIFY)
                {
                    partial = true;
                }
            }
            // Precedence here is cancelled, then failed, then partial. If none applies, the bundle
            // keeps FILE_VERIFYING.
            if (cancelled)
            {
                bundle.StatusValue = ReplicationStatus.CANCELED;
            }
            else if (failed)
            {
                bundle.StatusValue = ReplicationStatus.FILE_ERROR;
            }
            else if (partial)
            {
                bundle.StatusValue = ReplicationStatus.PARTIAL_VERIFY;    
            }
            currentNode = null;
        }

        private void VerifyNodes(List<GalveVioNode> nodes)
        {
            // The verifier buffer size is static, so it applies to all verifiers, not only this
            // replicator's.
            GalveVioVerifier.VerificationBufferSize = bufferLength;

            Dictionary<string, ELBERODestinationNode> raw_destvol = new Dictionary<string, ELBERODestinationNode>();
            if (operatingOnRawVolume)
            {
                foreach (ELBERODestinationNode destNode in currentNode.DestinationList)
                {
                    raw_destvol.Add(destNode.FullPath, destNode);
                }
            }
            foreach (GalveVioNode node in nodes)
            {
                if (!operatingOnRawVolume)
                {
                    currentNode = node;
                }

                // A node that failed on some destinations is still verified on the others.
                if (currentNode.StatusValue == ReplicationStatus.CANCELED)
                {
                    continue;
                }

                if (node.IsLeaf == false)
                {
                    node.StatusValue = ReplicationStatus.FILE_VERIFYING;
                    node.StatusValue = ReplicationStatus.FILE_VERIFIED;
                    continue;
                }

                // A raw volume keeps an error from an earlier frame.
                if (currentNode.StatusValue != ReplicationStatus.FILE_ERROR)
                    currentNode.StatusValue = ReplicationStatus.FILE_VERIFYING;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                int currentWaitHandlePosition = 0;
                WaitHandle[] waitHandles = new WaitHandle[node.DestinationCount];

                foreach (ELBERODestinationNode dest in node.DestinationList)
                {
                    // Cancelled destinations are signalled right away and still fill their slot in
                    // waitHandles, which is sized to DestinationCount; WaitAll does not accept a
                    // null entry.
                    if (dest.StatusValue == ReplicationStatus.CANCELED)
                    {
                        dest.EventTrigger.Set();
                        waitHandles[currentWaitHandlePosition] = dest.EventTrigger.WaitHandle;
                        currentWaitHandlePosition++;
                        continue;
                    }
                    stopwatch.Stop();
                    pauseEvent.WaitOne();
                    stopwatch.Start();
                    try
                    {
                        if (dest.FailedReplication == false)
                        {
                            if (node.VerificationAlgorithm == VerificationType.NONE)
                            {
                                dest.StatusValue = ReplicationStatus.FILE_VERIFIED;
                                dest.EventTrigger.Set();
                            }
                            else if (node.NodeFileInfo.Length != dest.NodeFileInfo.Length)
                            {
                                //Size of files differ, so we're done: You've failed!
                                dest.StatusValue = ReplicationStatus.FILE_ERROR;
                                dest.EventTrigger.Set();
                            }
                            else if (node.VerificationAlgorithm == VerificationType.FILE_SIZE)
                            {
                                dest.StatusValue = ReplicationStatus.FILE_VERIFIED;
                                dest.VerificationThread = new GalveVioVerifier(node.VerificationAlgorithm, dest);
                                dest.VerificationThread.ChecksumValue = dest.FileSize + " Bytes";
                                dest.EventTrigger.Set();
                            }
                            else
                            {
                                dest.StatusValue = ReplicationStatus.FILE_VERIFYING;
                                dest.VerificationThread = new GalveVioVerifier(node.VerificationAlgorithm, dest);
                                ThreadPool.QueueUserWorkItem(new WaitCallback(dest.VerificationThread.ThreadPoolCallback), 0);
                            }
                        }
                        else
                        {
                            dest.EventTrigger.Set(); //Do this so, the waitall later on doesn't fail... just skip all this crap if replication fails!
                        }
                        waitHandles[currentWaitHandlePosition] = dest.EventTrigger.WaitHandle;
                        currentWaitHandlePosition++;
                    }
                    catch
                    {   //this is a very broad catch statements...
                        dest.StatusValue = ReplicationStatus.FILE_ERROR;
                        dest.EventTrigger.Set();
                        waitHandles[currentWaitHandlePosition] = dest.EventTrigger.WaitHandle;
                        currentWaitHandlePosition++;
                    }

                }

                WaitHandle.WaitAll(waitHandles); //This is where we block...waiting on everybody to finish

                bool cancelled = false;
                bool failed = false;
                foreach (ELBERODestinationNode destination in node.DestinationList)
                {
                    if (destination.VerificationThread != null)
                        destination.ChecksumValue = destination.VerificationThread.ChecksumValue;
                    ReplicationStatus status;
                    // Size-only and no-verification destinations compare the same way, so the
                    // source value from the copy pass has to match the string stored for the
                    // destination; without hashing both are null or "" (from the XML). A failed
                    // size check or read stays failed.
                    if (destination.StatusValue != ReplicationStatus.FILE_ERROR && (node.SourceChecksumValue ?? "") == (destination.ChecksumValue ?? ""))
                    {
                        status = ReplicationStatus.FILE_VERIFIED;
                    }
                    else if(destination.StatusValue == ReplicationStatus.CANCELED)
                    {
                        cancelled = true;
                        status = ReplicationStatus.PARTIAL_VERIFY;
                    }
                    else
                    {
                        failed = true;
                        status = ReplicationStatus.FILE_ERROR;
                    }

                    destination.StatusValue = status;
                    ELBERODestinationNode destVol;
                    string dirPath = destination.FullPath.Substring(0, destination.FullPath.LastIndexOfAny(new char[] { '\\', '/' }));
                    if (raw_destvol.TryGetValue(dirPath, out destVol))
                    {
                        if (ELBEROFileSystemCopyNode.HigherPriority(status, destVol.StatusValue))
                            destVol.StatusValue = status;
                        destVol.BytesVerified += destination.BytesVerified;
                    }
                }
                stopwatch.Stop();
                currentNode.Duration += (ulong)stopwatch.ElapsedMilliseconds;
                //History is always saved at the end of a application; no need to worry about explictlay persisting a copy
                
                // A raw volume is verified once, after its last frame.
                if (currentNode.StatusValue != ReplicationStatus.CANCELED && currentNode.StatusValue != ReplicationStatus.FILE_ERROR && (!operatingOnRawVolume || node == nodes.Last()))
                {
                        currentNode.StatusValue = ReplicationStatus.FILE_VERIFIED;
                }
                // Partial verification only replaces the node status when HigherPriority ranks it
                // above the current one. Any failure still overrides it afterwards.
                if (cancelled && ELBEROFileSystemCopyNode.HigherPriority(ReplicationStatus.PARTIAL_VERIFY, currentNode.StatusValue))
                {
                    currentNode.StatusValue = ReplicationStatus.PARTIAL_VERIFY;
                }
                if (failed)
                {
                    currentNode.StatusValue = ReplicationStatus.FILE_ERROR;
                }
            }
        }

        /// <summary>
        /// As with copying, true marks the checksums written to XML as coming from the verify pass.
        /// </summary>
        private void VerifyRawNodes(List<ELBERORawVolumeNode> rawVols)
        {
            operatingOnRawVolume = true;
            List<GalveVioNode> normal;
            foreach (ELBERORawVolumeNode rawNode in rawVols)
            {
                currentNode = rawNode;
                normal = rawNode.ActualRawNodes();
                VerifyNodes(normal);
                if (rawNode.StatusValue != ReplicationStatus.CANCELED)
                    rawNode.checksumsToXML(normal, rawChecksumXMLFolder, true);
            }
            operatingOnRawVolume = false;
        }
     

        /**
         * Function to pause replication.
         */ 
        public void Pause()
        {
            isPaused = true;
            // Resetting the event blocks the replicating thread at its next WaitOne, which happens
            // between chunks and between destinations; writes already queued run to the end.
            pauseEvent.Reset();
        }

        /**
         * Function to resume replication.
         */ 
        public void Resume()
        {
            isPaused = false;
            pauseEvent.Set();
        }

        /** 
         * Function to determine whether or not replication is currently paused.
         * 
         * @return Flag determining whether or not thread was previously paused.
         */ 
        public bool IsPaused()
        {
            return isPaused;
        }
        
        public int BufferLength
        {
            get
            {
                return bufferLength;
            }
            set
            {
                bufferLength = value;
            }
        }

        public bool CancelOnFailure
        {
            get
            {
                return cancelOnFailure;
            }
            set
            {
                cancelOnFailure = value;
            }
        }

        public DateTime DateBackupStarted { get; set; }

        public DateTime DateBackupEnded { get; set; }

        public DateTime DateVerificationStarted { get; set; }

        public DateTime DateVerificationEnded { get; set; }

        public GalveVioNode CurrentNode
        {
            get
            {
                return currentNode;
            }
        }
    }
    
}
