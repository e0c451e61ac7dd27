/*
 * Builds and runs one queued offload. The constructor reads the saved preferences once, makes a
 * root node for each source with every destination attached, collects the leaf files and their
 * total size, and hands the roots to a bundle and a replicator. StartReplication stamps the start,
 * turns on the refresh timer and starts a background thread that copies, verifies, applies the
 * date and read-only choices, then settles a final status. The worker and the UI thread share
 * statusValue and the nodes' byte counters; the timer's redraw reads them. At the end the worker
 * posts back to the UI thread, which stops the timer and calls onFinishedFunction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GalveVio;
using PriteNor;

namespace ShotPut_Pro_5
{
    /// <summary>
    /// One row of the offload queue: one or more sources copied to every destination and verified
    /// by the engine. The nodes, bundle and replicator are built when the row is queued, with the
    /// settings of that moment; StartReplication runs the copy and the verify on a background
    /// thread, and the row shows the source, its status and its progress.
    /// </summary>
    public class SPMainQueueControl : UserControl
    {
        /// <summary>
        /// Signature shared by the details and finished callbacks; each gets the row that raised
        /// it.
        /// </summary>
        public delegate void QueueControlFunction(SPMainQueueControl control);

        /// <summary>
        /// Details opens the main window's offload window for this row.
        /// </summary>
        public QueueControlFunction onDetailsFunction;

        /// <summary>
        /// Called on the UI thread once an offload that was started has ended: verified, failed or
        /// canceled.
        /// </summary>
        public QueueControlFunction onFinishedFunction;

        protected GalveVioBundle bundle;
        protected ELBEROFileReplicator replicator;
        protected List<GalveVioNode> allFiles;
        /// <summary>
        /// Written by the worker thread and read by the timer and the accessors on the UI thread;
        /// volatile makes each read see the latest write.
        /// </summary>
        protected volatile ReplicationStatus statusValue = ReplicationStatus.IN_QUEUE;
        protected bool copyHidden;
        protected bool retainDates;
        protected bool removeReadOnly;
        // Only the hashing algorithms read the copies back, so only they count verified bytes.
        protected bool verifiesBytes;
        /// <summary>
        /// Sum of each root's TotalSize, counted once however many destinations there are; it is
        /// the denominator in DoneShare.
        /// </summary>
        protected ulong bytesAtSource;
        protected ulong bytesCopied;
        /// <summary>
        /// Summed over every destination, so it can reach bytesAtSource times the destination
        /// count.
        /// </summary>
        protected ulong bytesVerified;
        /// <summary>
        /// Both stay default(DateTime) until set, and the time strings treat that default as "not
        /// yet".
        /// </summary>
        protected DateTime startTime;
        protected DateTime finishTime;

        private System.ComponentModel.IContainer components;
        private Label sourceNameLabel;
        private Label statusLabel;
        private ProgressBar progressBar;
        private IMGInterfaceLibrary.IMGButton detailsButton;
        private IMGInterfaceLibrary.IMGButton cancelButton;
        /// <summary>
        /// Ticks every 500 ms, and only between StartReplication and ReplicationEnded.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;

        /// <summary>
        /// Each source is copied into every destination folder as destination\name-of-source.
        /// </summary>
        public SPMainQueueControl(List<string> sources, List<string> destinations)
        {
            // Must come first: the rest of the constructor writes to the labels and the progress
            // bar.
            InitializeComponent();

            Properties.Settings settings = Properties.Settings.Default;
            copyHidden = settings.CopyHidden;
            retainDates = settings.RetainSourceDates;
            removeReadOnly = settings.RemoveReadOnlyRestrictions;

            // VerificationOptionIndex is a position in Preferences > General's list, which holds the
            // engine's verification types in order.
            Array types = Enum.GetValues(typeof(VerificationType));
            int index = settings.VerificationOptionIndex;
            // An index outside the list falls back to the first type. With four types, a saved
            // index of 7 or -1 both give types[0].
            VerificationType type = (VerificationType)types.GetValue(index >= 0 && index < types.Length ? index : 0);
            verifiesBytes = GalveVioVerifier.AlgorithmForType(type) != null;

            List<GalveVioNode> roots = new List<GalveVioNode>();
            allFiles = new List<GalveVioNode>();
            List<string> names = new List<string>();
            foreach (string source in sources)
            {
                // Every destination is added to each root, so every file is copied to all of them.
                GalveVioNode root = new GalveVioNode(source, true, copyHidden, type);
                foreach (string destination in destinations)
                {
                    root.AddDestination(destination);
                }
                roots.Add(root);
                // A single-file source is its own leaf. A folder contributes all its leaves, which
                // later feed the byte totals and the settings pass.
                if (root.IsLeaf)
                    allFiles.Add(root);
                else
                    allFiles.AddRange(root.AllLeaves());
                bytesAtSource += root.TotalSize;
                names.Add(root.NodeName);
            }
            bundle = new GalveVioBundle(roots);

            replicator = new ELBEROFileReplicator();
            replicator.CancelOnFailure = settings.CancelOffloadOnFailure;
            replicator.BufferLength = settings.BufferSize;

            // Two sources named A and B show as "A, B".
            sourceNameLabel.Text = string.Join(", ", names);
            UpdateRow();
        }

        #region Offload

        public void StartReplication()
        {
            // Set before the worker exists, so the time strings have a start once the row reads as
            // copying.
            startTime = DateTime.Now;
            statusValue = ReplicationStatus.FILE_COPYING;
            refreshTimer.Enabled = true;
            UpdateRow();

            Thread thread = new Thread(Replicate);
            // A background thread does not keep the process alive if the window closes
            // mid-offload.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The worker. After a good verify the bundle keeps FILE_VERIFYING, so success is read from
        /// the roots.
        /// </summary>
        private void Replicate()
        {
            // Structure, data and verify run in this order on this thread. The settings pass comes
            // last, so it changes copies that have already been read back.
            replicator.ReplicateBundleStructure(bundle);
            replicator.ReplicateBundle(bundle);
            // From here the label reads verifying.
            statusValue = ReplicationStatus.FILE_VERIFYING;
            replicator.VerifyBundle(bundle);
            // Runs even after a cancel or a failure; it touches only copies that exist.
            ApplySettingsToCopies();

            finishTime = DateTime.Now;
            // Any root that is not FILE_VERIFIED makes the row FILE_ERROR. For example, two
            // sources with one verified and one not gives FILE_ERROR, and a canceled bundle
            // overrides both.
            ReplicationStatus status = ReplicationStatus.FILE_VERIFIED;
            foreach (GalveVioNode root in bundle.NodesToReplicate)
            {
                if (root.StatusValue != ReplicationStatus.FILE_VERIFIED)
                    status = ReplicationStatus.FILE_ERROR;
            }
            // Set before posting, so ReplicationEnded and IsFinished see the final value.
            statusValue = bundle.StatusValue == ReplicationStatus.CANCELED ? ReplicationStatus.CANCELED : status;

            try
            {
                // BeginInvoke throws InvalidOperationException when the control no longer has a
                // window handle.
                BeginInvoke(new MethodInvoker(ReplicationEnded));
            }
            catch (InvalidOperationException)
            {
                // The window is gone; there is no row left to tell.
            }
        }

        private void ReplicationEnded()
        {
            // The closing UpdateRow shows the final status without a percent.
            refreshTimer.Enabled = false;
            cancelButton.Enabled = false;
            UpdateRow();
            if (onFinishedFunction != null)
                onFinishedFunction(this);
        }

        /// <summary>
        /// Gives each copied file its source's dates and clears its read-only flag, as chosen.
        /// </summary>
        private void ApplySettingsToCopies()
        {
            foreach (GalveVioNode node in allFiles)
            {
                foreach (ELBERODestinationNode dest in node.DestinationList)
                {
                    // Files never written, for example after a cancel, are skipped.
                    if (!File.Exists(dest.FullPath))
                        continue;
                    if (retainDates)
                    {
                        File.SetCreationTime(dest.FullPath, File.GetCreationTime(node.FullPath));
                        File.SetLastWriteTime(dest.FullPath, File.GetLastWriteTime(node.FullPath));
                    }
                    if (removeReadOnly)
                        File.SetAttributes(dest.FullPath, File.GetAttributes(dest.FullPath) & ~FileAttributes.ReadOnly);
                }
            }
        }

        /// <summary>
        /// A waiting row is canceled at once; a running one stops at the engine's next check; an
        /// ended one stays as it ended.
        /// </summary>
        public void CancelReplication()
        {
            // An ended row keeps its final status.
            if (IsFinished)
                return;
            // The worker learns of the cancel through the bundle. A paused replicator is resumed
            // so it goes on to see the cancel instead of waiting.
            bundle.StatusValue = ReplicationStatus.CANCELED;
            if (replicator.IsPaused())
                replicator.Resume();
            // A row that never started has no worker to set its final status, so it is set here.
            if (statusValue == ReplicationStatus.IN_QUEUE)
            {
                statusValue = ReplicationStatus.CANCELED;
                cancelButton.Enabled = false;
                UpdateRow();
            }
        }

        /// <summary>
        /// Sums the bytes read from the sources and the bytes read back from the copies.
        /// </summary>
        public void CalculateByteTotals()
        {
            // Totals are rebuilt from the nodes on each call rather than added to, so repeated
            // timer ticks never double count.
            ulong copied = 0;
            ulong verified = 0;
            foreach (GalveVioNode node in allFiles)
            {
                copied += node.BytesCopied;
                foreach (ELBERODestinationNode dest in node.DestinationList)
                {
                    verified += dest.BytesVerified;
                }
            }
            bytesCopied = copied;
            bytesVerified = verified;
        }

        /// <summary>
        /// The share of the work done, 0 to 1: the copy, or half copy and half verify when the
        /// copies are read back.
        /// </summary>
        private double DoneShare()
        {
            // A verified row shows full even if the counters fall short.
            if (statusValue == ReplicationStatus.FILE_VERIFIED)
                return 1;
            // An all-empty source gives 0 instead of dividing by zero.
            if (bytesAtSource == 0)
                return 0;
            double share = (double)bytesCopied / bytesAtSource;
            if (verifiesBytes)
                share = share / 2 + (double)bytesVerified / (bytesAtSource * (ulong)bundle.NodesToReplicate[0].DestinationCount) / 2;
            return Math.Min(1, share);
        }

        private void UpdateRow()
        {
            CalculateByteTotals();
            // PercentComplete truncates, so 0.759 shows as 75.
            progressBar.Value = PercentComplete;
            statusLabel.Text = ELBEROFileSystemCopyNode.StatusDescription(statusValue);
            // Only running rows add a percent to the label.
            if (statusValue == ReplicationStatus.FILE_COPYING || statusValue == ReplicationStatus.FILE_VERIFYING)
                statusLabel.Text += " " + PercentComplete + "%";
        }

        private static string TimeString(TimeSpan time)
        {
            return TimeUtilities.breakSecondsIntoHoursMinutesSeconds(time.TotalSeconds).timeString();
        }

        #endregion
        #region Accessors

        public List<GalveVioNode> AllFiles
        {
            get { return allFiles; }
        }

        public GalveVioBundle ReplicationBundle
        {
            get { return bundle; }
        }

        public ELBEROFileReplicator Replicator
        {
            get { return replicator; }
        }

        public int TotalFileCount
        {
            get { return allFiles.Count; }
        }

        public int PercentComplete
        {
            get { return (int)(DoneShare() * 100); }
        }

        public ulong BytesAtSource
        {
            get { return bytesAtSource; }
        }

        public ulong BytesCopied
        {
            get { return bytesCopied; }
        }

        /// <summary>
        /// IN_QUEUE until started, then FILE_COPYING, FILE_VERIFYING, and at the end FILE_VERIFIED,
        /// FILE_ERROR or CANCELED.
        /// </summary>
        public ReplicationStatus StatusValue
        {
            get { return statusValue; }
        }

        public bool IsFinished
        {
            get { return statusValue == ReplicationStatus.FILE_VERIFIED || statusValue == ReplicationStatus.FILE_ERROR || statusValue == ReplicationStatus.CANCELED; }
        }

        public DateTime StartTime
        {
            get { return startTime; }
        }

        public DateTime FinishTime
        {
            get { return finishTime; }
        }

        public string ElapsedTimeString
        {
            get
            {
                // Before the start the elapsed time is zero.
                if (startTime == default(DateTime))
                    return TimeString(TimeSpan.Zero);
                // While running this measures to now; once finished it stays frozen at finishTime.
                return TimeString((finishTime == default(DateTime) ? DateTime.Now : finishTime) - startTime);
            }
        }

        /// <summary>
        /// The time still needed at the pace of the bytes moved so far.
        /// </summary>
        public string EstimatedTimeString
        {
            get
            {
                // A finished row counts as all done, so its estimate is zero.
                double share = IsFinished ? 1 : DoneShare();
                // This placeholder covers rows with nothing moved yet and rows canceled while
                // waiting.
                if (share <= 0 || startTime == default(DateTime))
                    return "--:--:--";
                TimeSpan elapsed = (finishTime == default(DateTime) ? DateTime.Now : finishTime) - startTime;
                // Remaining = elapsed × (1 − share) / share. For example, 60 s at a share of 0.25
                // gives 180 s.
                return TimeString(TimeSpan.FromTicks((long)(elapsed.Ticks * (1 - share) / share)));
            }
        }

        public bool CopyHidden
        {
            get { return copyHidden; }
        }

        public bool RetainDates
        {
            get { return retainDates; }
        }

        public bool RemoveReadOnly
        {
            get { return removeReadOnly; }
        }

        /// <summary>
        /// The saved record of this offload, null until the offload is saved to the history.
        /// </summary>
        public SPLoggableOffloadInstance LoggableInstance { get; set; }

        #endregion

        private void detailsButton_Click(object sender, EventArgs e)
        {
            if (onDetailsFunction != null)
                onDetailsFunction(this);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            CancelReplication();
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            UpdateRow();
        }

        /// <summary>
        /// components owns the refresh timer, so disposing it stops the ticks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout for a 464×50 row. The timer belongs to components and starts disabled until
        /// StartReplication.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sourceNameLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.detailsButton = new IMGInterfaceLibrary.IMGButton();
            this.cancelButton = new IMGInterfaceLibrary.IMGButton();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // sourceNameLabel
            // 
            this.sourceNameLabel.AutoEllipsis = true;
            this.sourceNameLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.sourceNameLabel.Location = new System.Drawing.Point(6, 5);
            this.sourceNameLabel.Name = "sourceNameLabel";
            this.sourceNameLabel.Size = new System.Drawing.Size(290, 15);
            this.sourceNameLabel.TabIndex = 0;
            // 
            // statusLabel
            // 
            this.statusLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.statusLabel.Location = new System.Drawing.Point(302, 5);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(156, 15);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(6, 24);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(290, 20);
            this.progressBar.TabIndex = 2;
            // 
            // detailsButton
            // 
            this.detailsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.detailsButton.Location = new System.Drawing.Point(308, 22);
            this.detailsButton.Name = "detailsButton";
            this.detailsButton.Size = new System.Drawing.Size(72, 23);
            this.detailsButton.TabIndex = 3;
            this.detailsButton.Text = "Details";
            this.detailsButton.UseVisualStyleBackColor = true;
            this.detailsButton.Click += new System.EventHandler(this.detailsButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelButton.Location = new System.Drawing.Point(386, 22);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(72, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 500;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // SPMainQueueControl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(73, 73, 73);
            this.Controls.Add(this.sourceNameLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.detailsButton);
            this.Controls.Add(this.cancelButton);
            this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.Name = "SPMainQueueControl";
            this.Size = new System.Drawing.Size(464, 50);
            this.ResumeLayout(false);
        }
    }
}
