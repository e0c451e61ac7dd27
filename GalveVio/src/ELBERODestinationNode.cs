/*
 * Holds the destination side of one replication: the writer and verifier working on it, a
 * completion event, a linked node and a checksum string, all set by callers. File info is read
 * only when a flag allows it, and verification progress is shown as a percentage.
 */
using System;
using System.Threading;

namespace GalveVio
{
    public class ELBERODestinationNode : ELBEROFileSystemCopyNode
    {
        protected GalveVioVerifier verificationThread;
        protected GalveVioWriter writerThread;
        protected ManualResetEventSlim completionTrigger;
        protected GalveVioNode replicationNode;

        protected bool okayToGetInfo;
        protected String checksum = "";

        public ELBERODestinationNode(String filePath)
            : base(filePath)
        {

        }

        /// <summary>
        /// The base constructors call this override while okayToGetInfo is still false, so a new
        /// destination node has no file or directory info until OkayToGetInfo is set true and this
        /// is called again.
        /// </summary>
        public override void GatherNodeInfo()
        {
            if (!okayToGetInfo)
                return;

            base.GatherNodeInfo();
        }

        public String ChecksumValue
        {
            get { return checksum;  }
            set { checksum = value; }
        }

        public Boolean OkayToGetInfo
        {
            set { okayToGetInfo = value; }
            get { return okayToGetInfo; }
        }

        public GalveVioNode ReplicationNode
        {
            set { replicationNode = value; }
            get { return replicationNode; }
        }

        public GalveVioWriter WriterThread
        {
            set { writerThread = value; }
            get { return writerThread; }
        }

        public GalveVioVerifier VerificationThread
        {
            set { verificationThread = value; }
            get { return verificationThread; }
        }

        public ManualResetEventSlim EventTrigger
        {
            set { completionTrigger = value; }
            get { return completionTrigger; }
        }

        public Boolean FailedReplication
        {
            get { return status == ReplicationStatus.FILE_ERROR; }
        }



        public String StringPercentOfBytesVerified()
        {
            try
            {
                // The divisor is twice the file length: 500 bytes verified of a 1000-byte file
                // gives 500 / 2000 * 100 = 25.00. A null nodeFileInfo or a vanished file throws,
                // and the catch returns N/A.
                double percent = ((double)bytesVerified / (double)(nodeFileInfo.Length * 2)) * 100;
                return String.Format("{0:0.00}", percent);
            }
            catch
            {
                return "N/A";
            }


        }
    }
}
