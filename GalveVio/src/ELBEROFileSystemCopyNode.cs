/*
 * Adds replication progress to a file system node: byte counts, child and leaf counts, and a
 * status drawn from ReplicationStatus. Setting byte or leaf counts on a node adds the change to
 * its parent, whose own setter passes it further up, so the root accumulates the totals. Each
 * status change is reported to the parent, which derives its own status in ChildDidChangeStatus,
 * and CANCELED also spreads down to every child. Only a node without a parent raises change events
 * unless its notification flags are set.
 */
using System;
using System.Collections.Generic;

namespace GalveVio
{
    public class ELBEROFileSystemCopyNode : ELBEROFileSystemNode
    {
        #region Init and Properties
        //behavior
        public const string BytesVerifiedPropertyName = "BytesVerified";
        public const string BytesCopiedPropertyName = "BytesCopied";
        public const string NumberOfChildrenCopiedPropertyName = "NumberOfChildrenCopied";
        public const string NumberOfChildrenVerifiedPropertyName = "NumberOfChildrenVerified";
        public const string NumberOfLeavesCopiedPropertyName = "NumberOfLeavesCopied";
        public const string NumberOfLeavesVerifiedPropertyName = "NumberOfLeavesVerified";
        public const string StatusValuePropertyName = "StatusValue";

        //parameters
        protected ulong bytesCopied;
        protected ulong bytesVerified;
        protected ulong totalFolderSize;
        protected ReplicationStatus status;

        protected int childrenVerified;
        protected int childrenCopied;
        protected int leafNodesVerified;
        protected int leafNodesCopied;
        protected double sortValue;

        /// <summary>
        /// Both flags start false; the status flag covers child counts, leaf counts and status, the
        /// bytes flag covers byte counts, and volatile makes a write on one thread visible to
        /// readers on others.
        /// </summary>
        public volatile bool FireIndividualStatusNotifications;
        public volatile bool FireIndividualBytesNotifications;

        /// <summary>
        /// Cleared once any child reports CANCELED or PARTIAL_VERIFY, and this class never sets it
        /// back, so when every child is later verified this node becomes PARTIAL_VERIFY instead of
        /// FILE_VERIFIED.
        /// </summary>
        protected bool canAchieveVerified = true;

        /// <summary>
        /// Leaves status at the enum's default value, whereas the other constructors start it at
        /// IN_QUEUE.
        /// </summary>
        protected ELBEROFileSystemCopyNode()
        {
        }

        public ELBEROFileSystemCopyNode(String path)
            : base(path, false)
        {
            status = ReplicationStatus.IN_QUEUE;
        }

        public ELBEROFileSystemCopyNode(String path, Boolean shouldRecurse)
            : base(path, null, shouldRecurse)
        {
            status = ReplicationStatus.IN_QUEUE;
        }

        public ELBEROFileSystemCopyNode(String path, ELBEROFileSystemNode parent, Boolean shouldRecurse)
            : base(path, parent, shouldRecurse)
        {
            status = ReplicationStatus.IN_QUEUE;
        }


        public double SortValue { get { return sortValue; } set { sortValue = value; } }

        public ulong BytesVerified
        {
            get { return bytesVerified; }
            set {
                if (Parent != null && Parent is ELBEROFileSystemCopyNode)
                {
                    ELBEROFileSystemCopyNode copyNode = (ELBEROFileSystemCopyNode)Parent;

                    ulong change = 0;
                    // The operands are ulong, so this difference is above zero whenever the value
                    // changes at all. A decrease wraps: going from 100 to 40 gives 2^64 - 60, and
                    // adding that to the parent in the default unchecked context lowers it by 60.
                    if (value - bytesVerified > 0)
                        change = value - bytesVerified;

                    copyNode.BytesVerified += change;
                }
                bytesVerified = value;
                if (Parent == null || FireIndividualBytesNotifications)
                    OnPropertyChanged(BytesVerifiedPropertyName);
            }
        }

        public ulong BytesCopied
        {
            get { return bytesCopied; }
            set
            {
                if (Parent != null && Parent is ELBEROFileSystemCopyNode)
                {
                    ELBEROFileSystemCopyNode copyNode = (ELBEROFileSystemCopyNode)Parent;

                    ulong change = 0;
                    // Same delta rule as BytesVerified, so every change in copied bytes reaches
                    // each ancestor.
                    if (value - bytesCopied > 0)
                        change = value - bytesCopied;

                    copyNode.BytesCopied += change;
                }

                bytesCopied = value;

                if (Parent == null || FireIndividualBytesNotifications)
                    OnPropertyChanged(BytesCopiedPropertyName);
            }
        }

        virtual public ulong TotalSize
        {
            get
            {
                if (isLeaf)
                    return (ulong)FileSize;
                else
                    return totalFolderSize;
            }
        }

        /// <summary>
        /// Unlike the leaf counts, the child counts stay on this node and are never passed to the
        /// parent.
        /// </summary>
        public int NumberOfChildrenCopied
        {
            get { return childrenCopied; }
            set
            {
                childrenCopied = value;

                if (Parent == null || FireIndividualStatusNotifications)
                    OnPropertyChanged(NumberOfChildrenCopiedPropertyName);
            }
        }
        public int NumberOfChildrenVerified
        {
            get { return childrenVerified; }
            set
            {
                childrenVerified = value;

                if (Parent == null || FireIndividualStatusNotifications)
                    OnPropertyChanged(NumberOfChildrenVerifiedPropertyName);
            }
        }
        public int NumberOfLeavesCopied
        {
            get { return leafNodesCopied; }
            set
            {
                // The signed difference goes to the parent, so decreases spread too; a leaf
                // counted under a folder raises every ancestor's leaf count by one.
                int change = value - leafNodesCopied;
                leafNodesCopied = value;
                if (Parent == null || FireIndividualStatusNotifications)
                    OnPropertyChanged(NumberOfLeavesCopiedPropertyName);

                if (Parent != null && Parent is ELBEROFileSystemCopyNode)
                    ((ELBEROFileSystemCopyNode)Parent).NumberOfLeavesCopied += change;
            }
        }
        public int NumberOfLeavesVerified
        {
            get { return leafNodesVerified; }
            set
            {
                int change = value - leafNodesVerified;
                leafNodesVerified = value;
                if (Parent == null || FireIndividualStatusNotifications)
                    OnPropertyChanged(NumberOfLeavesVerifiedPropertyName);

                if (Parent != null && Parent is ELBEROFileSystemCopyNode)
                    ((ELBEROFileSystemCopyNode)Parent).NumberOfLeavesVerified += change;
            }
        }

        public String OffloadStatusDescription
        {
            get
            {
                return StatusDescription(status);
            }
        }

        /// <summary>
        /// Compares the enum's underlying numbers, so the ranking follows the order in which
        /// ReplicationStatus declares its values.
        /// </summary>
        public static Boolean HigherPriority(ReplicationStatus status, ReplicationStatus comparedStatus)
        {
            return (int)status > (int)comparedStatus;
        }

        public static String StatusDescription(ReplicationStatus status)
        {
            String statusDescription = "";

            // A status not listed here yields an empty string.
            switch (status)
            {
                case ReplicationStatus.IN_QUEUE:
                    statusDescription = "In Queue";
                    break;
                case ReplicationStatus.FILE_COPYING:
                    statusDescription = "Copying";
                    break;
                case ReplicationStatus.FILE_COPIED:
                    statusDescription = "Copied";
                    break;
                case ReplicationStatus.FILE_VERIFYING:
                    statusDescription = "Verifying";
                    break;
                case ReplicationStatus.FILE_VERIFIED:
                    statusDescription = "Verified";
                    break;
                case ReplicationStatus.PARTIAL_VERIFY:
                    statusDescription = "Partial Verify";
                    break;
                case ReplicationStatus.FILE_ERROR:
                    statusDescription = "Error";
                    break;
                case ReplicationStatus.CANCELED:
                    statusDescription = "Canceled";
                    break;
            }

            return statusDescription;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called from a child's StatusValue setter after the child's new status is stored. It
        /// counts the child as copied or verified, then, unless this node is CANCELED or
        /// FILE_ERROR, updates this node's status, whose setter calls the same method on this
        /// node's parent.
        /// </summary>
        public void ChildDidChangeStatus(ELBEROFileSystemCopyNode child, ReplicationStatus newStatus, ReplicationStatus oldStatus)
        {
            if (!Children.Contains(child))
                return;

            // A child status equal to our own causes no counting, so a child reaching a state the
            // parent already holds is not counted; partial verification, which the parent takes
            // from its first such child, is still counted for each. A child set to the status it
            // already has changes nothing.
            if ((newStatus == StatusValue && newStatus != ReplicationStatus.PARTIAL_VERIFY) || newStatus == oldStatus)
                return;

            //update counters if necessary
            if (newStatus == ReplicationStatus.FILE_VERIFIED)
            {
                NumberOfChildrenVerified++;
                // A child with no children, whether a file, an empty directory or one built
                // without recursion, counts as a leaf; a folder child adds its leaves through its
                // own NumberOfLeavesVerified instead.
                if (child.Children == null || child.Children.Count == 0)
                    NumberOfLeavesVerified++;
            }
            else if (newStatus == ReplicationStatus.CANCELED || newStatus == ReplicationStatus.PARTIAL_VERIFY)
            {
                canAchieveVerified = false;
                // A child found partly verified after it was verified was counted then.
                if (oldStatus != ReplicationStatus.FILE_VERIFIED)
                {
                    NumberOfChildrenVerified++;
                    if (child.Children == null || child.Children.Count == 0)
                        NumberOfLeavesVerified++;
                }
            }
            if (newStatus == ReplicationStatus.FILE_COPIED)
            {
                NumberOfChildrenCopied++;
                if (child.Children == null || child.Children.Count == 0)
                    NumberOfLeavesCopied++;
            }


            //only change our status if it's relevant to change our status
            if (StatusValue == ReplicationStatus.CANCELED
                || StatusValue == ReplicationStatus.FILE_ERROR)
                return;


            // Intermediate states are adopted as reported: a copying child makes this node
            // FILE_COPYING, and a FILE_ERROR or CANCELED child puts it in that state, after which
            // it stops taking status from children. Adopting CANCELED also cancels every sibling
            // through the setter.
            if (newStatus != ReplicationStatus.FILE_VERIFIED && newStatus != ReplicationStatus.FILE_COPIED)
                StatusValue = newStatus;

            //get the status values
            if (childrenVerified >= Children.Count && canAchieveVerified && newStatus == ReplicationStatus.FILE_VERIFIED)
            {//now it's verified!
                StatusValue = ReplicationStatus.FILE_VERIFIED;
            }
            else if (childrenVerified >= Children.Count && !canAchieveVerified && newStatus == ReplicationStatus.FILE_VERIFIED)
            {//now it's partially verified!
                StatusValue = ReplicationStatus.PARTIAL_VERIFY;
            }
            else if (childrenCopied == Children.Count && newStatus == ReplicationStatus.FILE_COPIED)
            {//now it's copied!
                StatusValue = ReplicationStatus.FILE_COPIED;
            }
        }

        public ReplicationStatus StatusValue
        {
            set
            {
                // The new status is stored before children and parent are told, so the parent's
                // ChildDidChangeStatus sees it, and when a child cancelled from here reports back,
                // the equal status makes that call return early.
                ReplicationStatus oldStatus = status;
                status = value;

                //if this was cancelled, tell all children to cancel
                if (value == ReplicationStatus.CANCELED)
                {
                    // The foreach casts each child, so every child must be an
                    // ELBEROFileSystemCopyNode or this throws InvalidCastException; each child
                    // then cancels its own children, so the whole subtree ends CANCELED.
                    foreach (ELBEROFileSystemCopyNode child in children)
                    {
                        child.StatusValue = ReplicationStatus.CANCELED;
                    }
                }
                //tell the parent
                if (Parent == null) //if the change is on the top base directory...
                {
                    OnPropertyChanged(StatusValuePropertyName);
                }
                else if (Parent is ELBEROFileSystemCopyNode)
                {
                    ELBEROFileSystemCopyNode parent = (ELBEROFileSystemCopyNode)this.parent;
                    parent.ChildDidChangeStatus(this, status, oldStatus);
                }
                else
                {
                    // Under a parent that is not a copy node, the setter stops here without
                    // raising the event.
                    return;
                }

                if (FireIndividualStatusNotifications)
                    OnPropertyChanged(StatusValuePropertyName);
            }
            get { return status; }
        }
        #endregion
    }
}
