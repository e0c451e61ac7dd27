/*
 * Groups the nodes of one replication job under a bundle-level status. The drive lists dedupe the
 * source and destination root drives by drive name. Setting the status to CANCELED pushes it down
 * to every node.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GalveVio
{
    public class GalveVioBundle
    {
        protected ReplicationStatus status;
        protected List<GalveVioNode> nodesToReplicate;

        public GalveVioBundle()
        {
            nodesToReplicate = new List<GalveVioNode>();
            status = ReplicationStatus.IN_QUEUE;
        }

        public GalveVioBundle(GalveVioNode node)
        {
            nodesToReplicate = new List<GalveVioNode>();
            nodesToReplicate.Add(node);
            status = ReplicationStatus.IN_QUEUE;
        }

        /// <summary>
        /// The caller's list is stored as is, so later changes to it show up in NodesToReplicate
        /// and NodeCount.
        /// </summary>
        public GalveVioBundle(List<GalveVioNode> nodes)
        {
            nodesToReplicate = nodes;
            status = ReplicationStatus.IN_QUEUE;
        }

        public List<GalveVioNode> NodesToReplicate
        {
            get 
            {
                return nodesToReplicate;
            }
        }

        /// <summary>
        /// Keeps the first DriveInfo seen for each drive name, e.g. five nodes on C:\ and two on
        /// E:\ give two drives.
        /// </summary>
        public List<DriveInfo> AllSourceDrives
        {
            get
            {
                List<DriveInfo> drives = new List<DriveInfo>();
                Dictionary<String, DriveInfo> driveMap = new Dictionary<String, DriveInfo>();

                foreach (GalveVioNode node in nodesToReplicate)
                {
                    if (!driveMap.ContainsKey(node.RootDrive.Name))
                        driveMap.Add(node.RootDrive.Name, node.RootDrive);
                }

                foreach (KeyValuePair<String, DriveInfo> kvp in driveMap)
                {
                    drives.Add(kvp.Value);
                }

                return drives;
            }
        }

        /// <summary>
        /// Gathers the root drives of every destination of every node, one per drive name.
        /// </summary>
        public List<DriveInfo> AllDestinationDrives
        {
            get
            {
                List<DriveInfo> drives = new List<DriveInfo>();
                Dictionary<String, DriveInfo> driveMap = new Dictionary<String, DriveInfo>();

                foreach (GalveVioNode node in nodesToReplicate)
                {
                    foreach (ELBERODestinationNode desto in node.DestinationList)
                    {
                        if (!driveMap.ContainsKey(desto.RootDrive.Name))
                            driveMap.Add(desto.RootDrive.Name, desto.RootDrive);
                    }
                }

                foreach (KeyValuePair<String, DriveInfo> kvp in driveMap)
                {
                    drives.Add(kvp.Value);
                }

                return drives;
            }
        }

        public int NodeCount
        {
            get
            {
                return nodesToReplicate.Count;
            }
        }

        public ReplicationStatus StatusValue
        {
            get
            {
                return status;
            }

            set
            {
                // Only CANCELED is copied to the nodes; any other value changes just the bundle's
                // own status.
                if (value == ReplicationStatus.CANCELED)
                {
                    foreach (GalveVioNode node in nodesToReplicate)
                    {
                        node.StatusValue = value;
                    }
                }

                status = value;
            }
        }
    }
}
