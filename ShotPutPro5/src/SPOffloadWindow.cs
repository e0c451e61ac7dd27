using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalveVio;
using PriteNor;
using IMGInterfaceLibrary;


namespace ShotPut_Pro_5
{
	/// <summary>
	/// Shows one queue control's offload. Both grids run in virtual mode and pull their values on
	/// demand from allFiles and activeNode. A timer refreshes them each second while the offload
	/// runs.
	/// </summary>
	public class SPOffloadWindow : IMGForm
	{
		/// <summary>
		/// Receives the log ID of this window's offload.
		/// </summary>
		public delegate void ViewSelectedLogDelegate(int offloadID);
		
		// An object that can be used to directly start viewing a log given its ID
		public ViewSelectedLogDelegate viewLogDelegate;
		
		// ------------------------------
		
		// Vars to hold references for updating
		protected SPMainQueueControl currentControl;
		protected List<GalveVioNode> allFiles;
		
		// the currently selected item, for populating the destination list
		protected GalveVioNode activeNode;
		
		// Designer components
		private System.ComponentModel.IContainer components;
		private IMGButton buttonCloseWindow;
		private IMGButton buttonViewLog;
		private IMGButton buttonCancelOffload;
		private IMGTable dataSourceView;
		private IMGTable dataDestinationView;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelOffloadPercent;
		private IMGButton buttonShowInExplorer;
		private System.Windows.Forms.Timer refreshUITimer;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnSourceFile;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnChecksum;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDuration;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnPercent;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDestinationFile;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDestStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDestChecksum;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDestBytesCopied;
		private System.Windows.Forms.Label labelCurrentAction;
		private System.Windows.Forms.Label labelOffloadItem;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelFileCount;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelMethod;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label labelOffloadTime;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label labelEstTime;
		
		// Constructor
		public SPOffloadWindow() : base()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Binds the window to a queue control, resets both grids and the summary labels, and
		/// restarts the refresh timer that a user close stops.
		/// </summary>
		public void FillFormWithQueueControl(SPMainQueueControl control)
		{
			// Save reference
			currentControl = control;
			
			// Put all nodes into something flat
			allFiles = control.AllFiles;
			
			// Get reference to bundle
			GalveVioBundle bundle = control.ReplicationBundle;
			
			// set as virtual mode
			dataSourceView.Rows.Clear();
			dataSourceView.VirtualMode = true;
			// allFiles is assigned before the row count is set and row 0 is selected, because both
			// can raise cell and selection events that index into it. Rows past the end of
			// allFiles show empty cells.
			dataSourceView.RowCount = control.TotalFileCount;
			
			// Select first
			if(dataSourceView.Rows.Count > 0)
			{
				dataSourceView.Rows[0].Selected = true;
			}
			
			// Initial params
			if(allFiles.Count > 0)
			{
				activeNode = allFiles[0];
			}
			
			// populate destination view with settings from the very first node,
			// as all nodes should use the same number and types of destinations
			dataDestinationView.Rows.Clear();
			dataDestinationView.VirtualMode = true;
			// Both this row count and the bounds check in the destination handler come from the
			// first bundle node, so the bundle must hold at least one node.
			dataDestinationView.RowCount = bundle.NodesToReplicate[0].DestinationCount;
			
			// clear selection
			dataDestinationView.ClearSelection();
			
			// Check if log is present
			if(control.LoggableInstance != null)
			{
				// With no log yet, the button starts disabled. The timer enables it when the
				// offload completes or fails.
				buttonViewLog.Enabled = true;
			}
			else
			{
				buttonViewLog.Enabled = false;
			}
			
			// Restart timer
			refreshUITimer.Enabled = true;
			
			// get verification mode
			VerificationType type = bundle.NodesToReplicate[0].VerificationAlgorithm;
			
			// set initial control values
			progressBar1.Value = currentControl.PercentComplete;
			labelOffloadPercent.Text = currentControl.PercentComplete.ToString()+"%";
			labelFileCount.Text = currentControl.TotalFileCount.ToString();
			labelSize.Text = ConversionUtilities.ScaledSizeStringFromRawSize(currentControl.BytesAtSource);
			labelMethod.Text = GalveVioVerifier.VerificationDescription(type);
			labelOffloadTime.Text = currentControl.ElapsedTimeString;
			labelEstTime.Text = currentControl.EstimatedTimeString;
			
			// swap verification type description
			if(type == VerificationType.FILE_SIZE)
			{
				// With size-only verification the checksum columns hold sizes, so both headers are
				// renamed.
				columnChecksum.HeaderText = "Size";
				columnDestChecksum.HeaderText = "Size";
			}
			else
			{
				columnChecksum.HeaderText = "Checksum";
				columnDestChecksum.HeaderText = "Checksum";
			}
		}
		
		
		/// <summary>
		/// Column 0 holds the file name, which does not change, so only columns 1 to 4 are
		/// invalidated to make the grid ask for their values again.
		/// </summary>
		public void ForceDirtyCellsSource()
		{
			// redraw dirty cells, which are only the last four columns
			// Columns[0] == Source File
			// Columns[1] == Status
			// Columns[2] == Checksum
			// Columns[3] == Duration
			// Columns[4] == Percent
			// note these columns start at index 1!
			dataSourceView.InvalidateColumn(1);
			dataSourceView.InvalidateColumn(2);
			dataSourceView.InvalidateColumn(3);
			dataSourceView.InvalidateColumn(4);
		}
		
		
		public void ForceDirtyCellsDestination()
		{
			// redraw dirty cells, which are only:
			// Columns[0] == Destination File
			// Columns[1] == Status
			// Columns[2] == Checksum
			// Columns[3] == Bytes Copied
			// note these columns start at index 1!
			dataDestinationView.InvalidateColumn(1);
			dataDestinationView.InvalidateColumn(2);
			dataDestinationView.InvalidateColumn(3);
		}
		
		
		
		void DataSourceViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// check if need
			if (currentControl == null || e.RowIndex >= allFiles.Count)
			{
				e.Value = "";
				return;
			}
			
			// Get node
			GalveVioNode node = allFiles[e.RowIndex];
			
			switch(e.ColumnIndex)
			{
				case 0: // source file
					e.Value = node.NodeName;
					return;
				
				case 1: // Status
					// calculate percentage copied
					int percentCopied = 0;
					
					// avoid divide by zero
					if(node.FileSize > 0)
					{
						// For example, 300 of 1200 bytes copied gives 25.
						percentCopied = (int)((double)node.BytesCopied / (double)node.FileSize * 100);
					}
					
					// if waiting to verify, this value does not change, since it is set from read task only
					if(node.StatusValue == ReplicationStatus.FILE_COPYING)
					{
						// A zero-byte file never raises its copy percent above 0, so while writing
						// it goes straight to "Waiting to Verify".
						if(percentCopied == 100 || node.FileSize == 0L)
						{
							e.Value = "Waiting to Verify";
							return;
						}
					}
					
					// use regular status
					e.Value = ELBEROFileSystemCopyNode.StatusDescription(node.StatusValue);
					return;
				
				case 2: // Checksum
					int percentVerified = 0;
					
					// show percent calc'd
					if(node.StatusValue == ReplicationStatus.FILE_VERIFYING)
					{
						
						ulong totalBytesVerified = 0;
						
						// calc mean of percents completed
						foreach(ELBERODestinationNode dest in node.DestinationList)
						{
							totalBytesVerified += dest.BytesVerified;
						}
						
						// a zero-byte file has nothing to verify, so it counts as fully calculated
						double verifiedShare = node.FileSize > 0 ? (double)totalBytesVerified / (double)(node.FileSize*node.DestinationCount) : 1;
						
						// Verified bytes are summed over all destinations, so the total to reach
						// is the file size times the destination count. For example, 1500 bytes
						// verified of a 1000-byte file on two destinations gives 0.75, shown as
						// "75% Calculated".
						percentVerified = (int)(verifiedShare*100);
						
						e.Value = percentVerified.ToString()+"% Calculated";
						return;
					}
					
					// just show actual checksum, which will be "--" if not yet set
					e.Value = node.SourceChecksumValue;
					return;
					
				
				case 3: // Duration
					
					// Duration is taken as milliseconds and shown in seconds, so 2500 reads "2.5".
					e.Value = (node.Duration * 0.001).ToString();
					return;
				
				case 4: // Percent
					int percentWritten = 0;
					percentVerified = 0;
				
					// A failed file shows N/A whatever its byte counts.
					if(node.StatusValue == ReplicationStatus.FILE_ERROR) 
					{
						e.Value = "N/A";
						return;
					}
				
					// float mean of both percents
					double rawPercentWritten = 0;	// 0 to 1
					double rawPercentVerified = 0;	// 0 to 1
					
					if(node.FileSize > 0)
					{
						rawPercentWritten = (double)node.BytesCopied/(double)node.FileSize;
						
						// calc mean of percents completed
						ulong allVerifiedBytes = 0;
						
						foreach(ELBERODestinationNode dest in node.DestinationList)
						{
							allVerifiedBytes += dest.BytesVerified;
						}
						
						// division by zero shouldn't be an issue here since we
						// should never offload source files that are empty
						rawPercentVerified = (double)allVerifiedBytes / (double)(node.FileSize*node.DestinationCount);
					}
					else
					{
						// A zero-byte file has no ratio to show, so it reads 0% while queued and
						// 100% in any other status.
						if(node.StatusValue == ReplicationStatus.IN_QUEUE)
						{
							e.Value = "0%";
							return;
						}
						else
						{
							e.Value = "100%";
							return;
						}
					}
				
					// Some offloads should should treat files as complete when they are written, i.e.
					// we are not verifying. In these cases, we will just use the write percent.
					if(node.VerificationAlgorithm == VerificationType.FILE_SIZE)
					{
						percentWritten = (int)(rawPercentWritten * 100);
						percentVerified = 0;
					}
					else
					{
						// otherwise, half comes from the bytes written and
						// half from the bytes verified
						percentWritten = (int)(rawPercentWritten * 50);
						// Each half is truncated separately. A written share of 0.8 and a verified
						// share of 0.4 give 40 + 20 = 60%, and 100% shows only when both shares
						// are complete.
						percentVerified = (int)(rawPercentVerified * 50);
					}
				
					e.Value = (percentWritten + percentVerified).ToString()+"%";
					return;
				
				default:
					return;
			}
		}
		
		
		
		/// <summary>
		/// Rows index into activeNode.DestinationList, so every node must have at least as many
		/// destinations as the first node of the bundle.
		/// </summary>
		void DataDestinationViewCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// check if needed
			if(activeNode == null || currentControl == null) return;
			
			// check if row is out of bounds of destination count
			int destCount = currentControl.ReplicationBundle.NodesToReplicate[0].DestinationCount;
			if (currentControl == null || e.RowIndex >= destCount)
			{
				e.Value = "";
				return;
			}
			
			// Get destination
			ELBERODestinationNode node = activeNode.DestinationList[e.RowIndex];
			
			switch(e.ColumnIndex)
			{
				case 0:
					// file name
					e.Value = node.NodeName;
					return;
				
				case 1:
					// status
					e.Value = node.OffloadStatusDescription;
					break;
				
				case 2:
					// checksum
					e.Value = node.ChecksumValue;
					break;
				
				case 3:
					// destination size
					e.Value = ConversionUtilities.ScaledSizeStringFromRawSize(node.BytesCopied);
					break;
				
				default:
					return;
			}
		}

		
		void DataSourceViewCellClick(object sender, DataGridViewCellEventArgs e)
		{
			// don't try to deal with the column header
			if(e.RowIndex == -1) return;
			
			// Select item clicked on
			dataSourceView.Rows[e.RowIndex].Selected = true;
			
			this.activeNode = this.allFiles[e.RowIndex];
			
			// clear all selections on destination view, since we're aling this with the top,
			// and they can remain selected and confuse the buttons
			dataDestinationView.ClearSelection();
			// Invalidating between the two clears makes the destination grid pull its values again
			// for the new activeNode.
			dataDestinationView.Invalidate();
			dataDestinationView.ClearSelection();
		}

		
		void DataSourceViewSelectionChanged(object sender, EventArgs e)
		{
			// Protect against errors
			if(dataSourceView.CurrentCell == null) return;
			
			int rowIndex = dataSourceView.CurrentCell.RowIndex;
			
			// don't try to deal with the column header
			if(rowIndex == -1) return;
			
			// Select item clicked on
			dataSourceView.Rows[rowIndex].Selected = true;
			
			this.activeNode = this.allFiles[rowIndex];
			
			// clear all selections on destination view, since we're aling this with the top,
			// and they can remain selected and confuse the buttons
			dataDestinationView.ClearSelection();
			dataDestinationView.Invalidate();
			dataDestinationView.ClearSelection();
		}
		
		
		void DataDestinationViewCellClick(object sender, DataGridViewCellEventArgs e)
		{
			// don't try to deal with the column header
			if(e.RowIndex == -1) return;
			
			// The source selection has to be cleared because the Explorer button checks the source
			// grid first and would otherwise ignore the destination row. Its current cell goes
			// first, or its SelectionChanged handler selects that row again.
			dataSourceView.CurrentCell = null;
			dataSourceView.ClearSelection();
			dataDestinationView.Rows[e.RowIndex].Selected = true;
		}
		
		
		void DataSourceViewLeave(object sender, EventArgs e)
		{
		}
		
		
		void DataDestinationViewLeave(object sender, EventArgs e)
		{
		}
		
		
		/// <summary>
		/// Runs every 1000 ms. Totals are recalculated first so the times and percent read below
		/// use them.
		/// </summary>
		void RefreshUITimerTick(object sender, EventArgs e)
		{
			// Refresh tallies first
			currentControl.CalculateByteTotals();
		
			// Update times
			labelOffloadTime.Text = currentControl.ElapsedTimeString;
			labelEstTime.Text = currentControl.EstimatedTimeString;

			// Update progress bar of complete offload
			progressBar1.Value = currentControl.PercentComplete;
			labelOffloadPercent.Text = currentControl.PercentComplete.ToString()+"%";
			
			// Update "currently offloading" bar, since this can change quickly
			// update item read/written
			GalveVioNode cnode = currentControl.Replicator.CurrentNode;
			
			switch(currentControl.StatusValue)
			{

				case ReplicationStatus.IN_QUEUE:
					labelCurrentAction.Text = "Ready";
					labelOffloadItem.Text = "";
					break;
					
					
				case ReplicationStatus.FILE_COPYING:
					labelCurrentAction.Text = "Offloading:";
					
					// show current path being offloaded (sometimes this goes to null during offload)
					if(cnode != null)
					{
						labelOffloadItem.Text = cnode.FullPath;
					}
					else
					{
						labelOffloadItem.Text = "";
					}
					break;
					
				case ReplicationStatus.FILE_VERIFYING:
					labelCurrentAction.Text = "Verifying:";
					
					// show current path being offloaded (sometimes this goes to null during offload)
					if(cnode != null)
					{
						labelOffloadItem.Text = cnode.FullPath;
					}
					else
					{
						labelOffloadItem.Text = "";
					}
					break;
					
					
				// The log button turns on at Complete or Failed but not at Skipped. The log may
				// still be missing at that point, which the View Log handler reports.
				case ReplicationStatus.FILE_VERIFIED:
					// set word and label
					labelCurrentAction.Text = "Complete";
					labelOffloadItem.Text = "";
					
					// enable the log button
					buttonViewLog.Enabled = true;
					break;
				
				case ReplicationStatus.FILE_ERROR:
					labelCurrentAction.Text = "Error";
					labelOffloadItem.Text = "";
					
					// enable the log button
					buttonViewLog.Enabled = true;
					break;
					
				case ReplicationStatus.CANCELED:
					labelCurrentAction.Text = "Canceled";
					labelOffloadItem.Text = "";
					break;
			}
			
			// Redraw dirty cells
			ForceDirtyCellsSource();
			ForceDirtyCellsDestination();
			
			// disable timer if complete
			if(currentControl.StatusValue == ReplicationStatus.FILE_VERIFIED || currentControl.StatusValue == ReplicationStatus.CANCELED || currentControl.StatusValue == ReplicationStatus.FILE_ERROR)
			{
				// Once the offload ends, the timer stops and the bar is forced to 100, even after
				// a failure or cancel. The timer does not refresh any cells after this tick.
				refreshUITimer.Enabled = false;
				
				// set percent to 100 if done
				progressBar1.Value = 100;
			}
		}
		
		
		
		void ButtonCloseWindowClick(object sender, EventArgs e)
		{
			Close();
		}
		
		/// <summary>
		/// LoggableInstance may still be null while the log is generated, even with the button
		/// enabled. If no delegate is set, the click does nothing.
		/// </summary>
		void ButtonViewLogClick(object sender, EventArgs e)
		{
			// error check if still generating as it can take time
			if(currentControl.LoggableInstance == null) 
			{
				MessageBox.Show("The log is still being generated. For offloads with a large amount of files, this could take a while. Please wait a moment and try again.", "Still Generating Log");
				return;
			}
			
			// if possible, use delegate to directly show the log
			if(viewLogDelegate != null)
			{
				// Tell parent to start log window
				viewLogDelegate(currentControl.LoggableInstance.ID);
			}
		}
		
		
		/// <summary>
		/// Cancel is offered whenever the offload is neither Complete nor Skipped, which includes
		/// Failed.
		/// </summary>
		void ButtonCancelOffloadClick(object sender, EventArgs e)
		{
			// Don't try if it's already done
			if(currentControl.StatusValue != ReplicationStatus.FILE_VERIFIED && currentControl.StatusValue != ReplicationStatus.CANCELED)
			{
				// We can't undo a cancel, so pop up an alert if they click this
				DialogResult result = MessageBox.Show("Are you sure you want to cancel this offload? Once canceled, an offload cannot be restarted", "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				
				// exit if not
				if(result == DialogResult.No) return;
				
				// Cancel offload
				currentControl.CancelReplication();
				
				// Redraw dirty cells
				ForceDirtyCellsSource();
				// Cells are redrawn at once so the new statuses show without waiting for the next
				// tick.
				ForceDirtyCellsDestination();
			}
		}
		
		
		void ButtonShowInExplorerClick(object sender, EventArgs e)
		{
			// the path result
			string path = "";
			
			// a flag to notify us whether the destination file list and not the source file
			// list was selected by the user:
			bool usingDestinationPath = false;
			
			// figure out which list's entry is selected and only select that one,
			// clearing selection of the other since only one entry can be previewed
			// at a time
			int selectedSourceCount = dataSourceView.SelectedRows.Count;
			int selectedDestCount = dataDestinationView.SelectedRows.Count;
			
			// The source path comes from activeNode, which the click and selection handlers keep
			// on the selected source row. The source grid wins if both grids have a selection.
			if(selectedSourceCount > 0 && dataSourceView.SelectedRows[0].Index != -1)
			{
				path = activeNode.FullPath;
			}
			else if(selectedDestCount > 0 && dataDestinationView.SelectedRows[0].Index != -1)
			{
				// get destination
				int destIndex = dataDestinationView.SelectedRows[0].Index;
				// The destination row index maps directly into activeNode.DestinationList.
				path = activeNode.DestinationList[destIndex].FullPath;
				
				// notify
				usingDestinationPath = true;
			}
			else
			{
				// none selected, alert user and exit
				MessageBox.Show("Please select an item from one of the two tables.", "No Item Selected", MessageBoxButtons.OK);
				return;
			}
			
			// ensure file exists (hasn't been deleted)
			if(System.IO.File.Exists(path))
			{
				// Windows explorer sometimes tries to open a file's associated application
				// when using the statement, "explorer /select, path". To get around this, we
				// call the process and pass in the path info this way:
				string argument = string.Format("/Select, \"{0}\"", path);
				
				// setup process info
				System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo("Explorer.exe", argument);
				
				// activate!
				System.Diagnostics.Process.Start(processInfo);
			}
			else if(System.IO.Directory.Exists(path))
			{
				// Just use the standard process explorer
				System.Diagnostics.Process.Start(path);
			}
			else
			{
				// check if we picked a destination path
				string message = "";
				
				// These messages check the status of the source node, not of the selected
				// destination.
				if(usingDestinationPath)
				{
					if(activeNode.StatusValue == ReplicationStatus.FILE_ERROR)
					{
						message = "There was a problem writing the file " + path;
					}
					else if(activeNode.StatusValue == ReplicationStatus.CANCELED)
					{
						message = "The offload was cancelled before this file could be written";
					}
					else if(activeNode.StatusValue == ReplicationStatus.IN_QUEUE)
					{
						message = "The offload has not started, so the selected file does not exist yet.";
					}
					else
					{
						message = "The item cannot be located.";
					}
				}
				else
				{
					message = "The item cannot be located.";
				}
				
				// alert
				MessageBox.Show(message, "Item Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		
		
		/// <summary>
		/// A user close only hides the window and stops the timer, so the window can be shown and
		/// filled again. Other close reasons go through. Owner must be set for this path.
		/// </summary>
		void SPOffloadWindowFormClosing(object sender, FormClosingEventArgs e)
		{
			if(e.CloseReason == CloseReason.UserClosing)
			{
				refreshUITimer.Enabled = false;
				Visible = false;
				e.Cancel = true;
				
				// bring parent to the front
				Owner.BringToFront();
			}
		}
		
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPOffloadWindow));
			this.buttonCloseWindow = new IMGButton();
			this.buttonViewLog = new IMGButton();
			this.buttonCancelOffload = new IMGButton();
			this.dataSourceView = new IMGTable();
			this.columnSourceFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnChecksum = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnPercent = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataDestinationView = new IMGTable();
			this.columnDestinationFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDestStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDestChecksum = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDestBytesCopied = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.labelOffloadPercent = new System.Windows.Forms.Label();
			this.buttonShowInExplorer = new IMGButton();
			this.refreshUITimer = new System.Windows.Forms.Timer(this.components);
			this.labelCurrentAction = new System.Windows.Forms.Label();
			this.labelOffloadItem = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelFileCount = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelMethod = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelOffloadTime = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.labelEstTime = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataSourceView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataDestinationView)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonCloseWindow
			// 
			this.buttonCloseWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCloseWindow.Location = new System.Drawing.Point(581, 427);
			this.buttonCloseWindow.Name = "buttonCloseWindow";
			this.buttonCloseWindow.Size = new System.Drawing.Size(116, 23);
			this.buttonCloseWindow.TabIndex = 0;
			this.buttonCloseWindow.Text = "Close Window";
			this.buttonCloseWindow.UseVisualStyleBackColor = true;
			this.buttonCloseWindow.Click += new System.EventHandler(this.ButtonCloseWindowClick);
			// 
			// buttonViewLog
			// 
			this.buttonViewLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonViewLog.Location = new System.Drawing.Point(459, 427);
			this.buttonViewLog.Name = "buttonViewLog";
			this.buttonViewLog.Size = new System.Drawing.Size(116, 23);
			this.buttonViewLog.TabIndex = 1;
			this.buttonViewLog.Text = "View Log";
			this.buttonViewLog.UseVisualStyleBackColor = true;
			this.buttonViewLog.Click += new System.EventHandler(this.ButtonViewLogClick);
			// 
			// buttonCancelOffload
			// 
			this.buttonCancelOffload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCancelOffload.Location = new System.Drawing.Point(12, 427);
			this.buttonCancelOffload.Name = "buttonCancelOffload";
			this.buttonCancelOffload.Size = new System.Drawing.Size(116, 23);
			this.buttonCancelOffload.TabIndex = 3;
			this.buttonCancelOffload.Text = "Cancel Offload";
			this.buttonCancelOffload.UseVisualStyleBackColor = true;
			this.buttonCancelOffload.Click += new System.EventHandler(this.ButtonCancelOffloadClick);
			// 
			// dataSourceView
			// 
			this.dataSourceView.AllowUserToAddRows = false;
			this.dataSourceView.AllowUserToResizeRows = false;
			this.dataSourceView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataSourceView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataSourceView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.columnSourceFile,
			this.columnStatus,
			this.columnChecksum,
			this.columnDuration,
			this.columnPercent});
			this.dataSourceView.Location = new System.Drawing.Point(12, 48);
			this.dataSourceView.Name = "dataSourceView";
			this.dataSourceView.Size = new System.Drawing.Size(685, 182);
			this.dataSourceView.TabIndex = 4;
			this.dataSourceView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataSourceViewCellClick);
			this.dataSourceView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DataSourceViewCellValueNeeded);
			this.dataSourceView.SelectionChanged += new System.EventHandler(this.DataSourceViewSelectionChanged);
			this.dataSourceView.Leave += new System.EventHandler(this.DataSourceViewLeave);
			// 
			// columnSourceFile
			// 
			this.columnSourceFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnSourceFile.HeaderText = "Source File";
			this.columnSourceFile.Name = "columnSourceFile";
			this.columnSourceFile.ReadOnly = true;
			// 
			// columnStatus
			// 
			this.columnStatus.FillWeight = 1F;
			this.columnStatus.HeaderText = "Status";
			this.columnStatus.Name = "columnStatus";
			this.columnStatus.ReadOnly = true;
			this.columnStatus.Width = 110;
			// 
			// columnChecksum
			// 
			this.columnChecksum.HeaderText = "Checksum";
			this.columnChecksum.Name = "columnChecksum";
			this.columnChecksum.ReadOnly = true;
			this.columnChecksum.Width = 190;
			// 
			// columnDuration
			// 
			this.columnDuration.HeaderText = "Duration (in sec.)";
			this.columnDuration.Name = "columnDuration";
			this.columnDuration.ReadOnly = true;
			this.columnDuration.Width = 110;
			// 
			// columnPercent
			// 
			this.columnPercent.HeaderText = "Percent";
			this.columnPercent.Name = "columnPercent";
			this.columnPercent.ReadOnly = true;
			this.columnPercent.Width = 60;
			// 
			// dataDestinationView
			// 
			this.dataDestinationView.AllowUserToAddRows = false;
			this.dataDestinationView.AllowUserToResizeRows = false;
			this.dataDestinationView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataDestinationView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataDestinationView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.columnDestinationFile,
			this.columnDestStatus,
			this.columnDestChecksum,
			this.columnDestBytesCopied});
			this.dataDestinationView.Location = new System.Drawing.Point(12, 236);
			this.dataDestinationView.Name = "dataDestinationView";
			this.dataDestinationView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataDestinationView.Size = new System.Drawing.Size(685, 91);
			this.dataDestinationView.TabIndex = 5;
			this.dataDestinationView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataDestinationViewCellClick);
			this.dataDestinationView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.DataDestinationViewCellValueNeeded);
			this.dataDestinationView.Leave += new System.EventHandler(this.DataDestinationViewLeave);
			// 
			// columnDestinationFile
			// 
			this.columnDestinationFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.columnDestinationFile.HeaderText = "Destination File";
			this.columnDestinationFile.Name = "columnDestinationFile";
			this.columnDestinationFile.ReadOnly = true;
			// 
			// columnDestStatus
			// 
			this.columnDestStatus.HeaderText = "Status";
			this.columnDestStatus.Name = "columnDestStatus";
			this.columnDestStatus.ReadOnly = true;
			this.columnDestStatus.Width = 110;
			// 
			// columnDestChecksum
			// 
			this.columnDestChecksum.HeaderText = "Checksum";
			this.columnDestChecksum.Name = "columnDestChecksum";
			this.columnDestChecksum.ReadOnly = true;
			this.columnDestChecksum.Width = 190;
			// 
			// columnDestBytesCopied
			// 
			this.columnDestBytesCopied.HeaderText = "Bytes Copied";
			this.columnDestBytesCopied.Name = "columnDestBytesCopied";
			this.columnDestBytesCopied.ReadOnly = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(12, 378);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(685, 23);
			this.progressBar1.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(565, 404);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(91, 13);
			this.label1.TabIndex = 7;
			this.label1.Text = "Offload Complete:";
			// 
			// labelOffloadPercent
			// 
			this.labelOffloadPercent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelOffloadPercent.AutoSize = true;
			this.labelOffloadPercent.Location = new System.Drawing.Point(662, 404);
			this.labelOffloadPercent.Name = "labelOffloadPercent";
			this.labelOffloadPercent.Size = new System.Drawing.Size(35, 13);
			this.labelOffloadPercent.TabIndex = 8;
			this.labelOffloadPercent.Text = "label2";
			// 
			// buttonShowInExplorer
			// 
			this.buttonShowInExplorer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonShowInExplorer.Location = new System.Drawing.Point(552, 333);
			this.buttonShowInExplorer.Name = "buttonShowInExplorer";
			this.buttonShowInExplorer.Size = new System.Drawing.Size(145, 23);
			this.buttonShowInExplorer.TabIndex = 9;
			this.buttonShowInExplorer.Text = "Show Selected In Explorer";
			this.buttonShowInExplorer.UseVisualStyleBackColor = true;
			this.buttonShowInExplorer.Click += new System.EventHandler(this.ButtonShowInExplorerClick);
			// 
			// refreshUITimer
			// 
			this.refreshUITimer.Interval = 1000;
			this.refreshUITimer.Tick += new System.EventHandler(this.RefreshUITimerTick);
			// 
			// labelCurrentAction
			// 
			this.labelCurrentAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelCurrentAction.Location = new System.Drawing.Point(9, 362);
			this.labelCurrentAction.Name = "labelCurrentAction";
			this.labelCurrentAction.Size = new System.Drawing.Size(60, 13);
			this.labelCurrentAction.TabIndex = 10;
			this.labelCurrentAction.Text = "Offloading:";
			// 
			// labelOffloadItem
			// 
			this.labelOffloadItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelOffloadItem.Location = new System.Drawing.Point(75, 362);
			this.labelOffloadItem.Name = "labelOffloadItem";
			this.labelOffloadItem.Size = new System.Drawing.Size(622, 13);
			this.labelOffloadItem.TabIndex = 11;
			this.labelOffloadItem.Text = "label3";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(107, 13);
			this.label2.TabIndex = 12;
			this.label2.Text = "Total Files to Offload:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 32);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(106, 13);
			this.label3.TabIndex = 13;
			this.label3.Text = "Total Size of Source:";
			// 
			// labelFileCount
			// 
			this.labelFileCount.AutoSize = true;
			this.labelFileCount.Location = new System.Drawing.Point(122, 9);
			this.labelFileCount.Name = "labelFileCount";
			this.labelFileCount.Size = new System.Drawing.Size(35, 13);
			this.labelFileCount.TabIndex = 14;
			this.labelFileCount.Text = "label4";
			// 
			// labelSize
			// 
			this.labelSize.AutoSize = true;
			this.labelSize.Location = new System.Drawing.Point(122, 32);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(35, 13);
			this.labelSize.TabIndex = 15;
			this.labelSize.Text = "label5";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(226, 9);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(101, 13);
			this.label4.TabIndex = 16;
			this.label4.Text = "Verification Method:";
			// 
			// labelMethod
			// 
			this.labelMethod.AutoSize = true;
			this.labelMethod.Location = new System.Drawing.Point(333, 9);
			this.labelMethod.Name = "labelMethod";
			this.labelMethod.Size = new System.Drawing.Size(35, 13);
			this.labelMethod.TabIndex = 17;
			this.labelMethod.Text = "label5";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(456, 9);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(70, 13);
			this.label5.TabIndex = 18;
			this.label5.Text = "Offload Time:";
			// 
			// labelOffloadTime
			// 
			this.labelOffloadTime.AutoSize = true;
			this.labelOffloadTime.Location = new System.Drawing.Point(532, 9);
			this.labelOffloadTime.Name = "labelOffloadTime";
			this.labelOffloadTime.Size = new System.Drawing.Size(35, 13);
			this.labelOffloadTime.TabIndex = 19;
			this.labelOffloadTime.Text = "label6";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(456, 32);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(135, 13);
			this.label6.TabIndex = 20;
			this.label6.Text = "Estimated Remaining Time:";
			// 
			// labelEstTime
			// 
			this.labelEstTime.AutoSize = true;
			this.labelEstTime.Location = new System.Drawing.Point(597, 32);
			this.labelEstTime.Name = "labelEstTime";
			this.labelEstTime.Size = new System.Drawing.Size(35, 13);
			this.labelEstTime.TabIndex = 21;
			this.labelEstTime.Text = "label7";
			// 
			// SPOffloadWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(709, 462);
			this.Controls.Add(this.labelEstTime);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.labelOffloadTime);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.labelMethod);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.labelSize);
			this.Controls.Add(this.labelFileCount);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelOffloadItem);
			this.Controls.Add(this.labelCurrentAction);
			this.Controls.Add(this.buttonShowInExplorer);
			this.Controls.Add(this.labelOffloadPercent);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.dataDestinationView);
			this.Controls.Add(this.dataSourceView);
			this.Controls.Add(this.buttonCancelOffload);
			this.Controls.Add(this.buttonViewLog);
			this.Controls.Add(this.buttonCloseWindow);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(725, 500);
			this.Name = "SPOffloadWindow";
			this.Text = "Offload Progress";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SPOffloadWindowFormClosing);
			((System.ComponentModel.ISupportInitialize)(this.dataSourceView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataDestinationView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
