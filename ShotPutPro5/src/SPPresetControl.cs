/*
 * Shows one preset as a row: a checkbox kept in step with the preset's active flag, a name label,
 * and an edit button that opens one edit form shared by every row. A mouse press on the row or its
 * label runs the selection callback, then checks for a hand-made double-click, then starts a move
 * drag. The last press point, the click stopwatch and the drop flag are static, so all rows share
 * them. A drop on another row moves the dragged row to that row's index in the parent's Controls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ShotPut_Pro_5
{
	public partial class SPPresetControl : UserControl
	{
		#region Members

		protected SPPreset preset;
		
		protected static SPEditPresetForm editPresetForm;

		public SelectWhenClicked onSingleClickFunction;

		public VerifyEditOkayFunction verifyEditOkay;

		/// <summary>
		/// The second press of a double-click must land less than this many pixels from the first,
		/// measured as a straight-line distance.
		/// </summary>
		protected const int movementThreshold = 8; // minimum pixels
		protected static Point mousedown;
		protected static Stopwatch timeBetweenClicks;
		/// <summary>
		/// Set by the drop handler while DoDragDrop blocks, so the press that ended in a reorder
		/// does not start the double-click timer.
		/// </summary>
		protected static bool itemDropped = false;
		protected static int timeThreshold = SystemInformation.DoubleClickTime; // milliseconds

		#endregion
		#region Construction

		public SPPresetControl(SPPreset preset)
		{
			InitializeComponent();

			this.preset = preset;

			selectCheckbox.Checked = this.preset.IsActive;
			presetNameLabel.Text = preset.PresetName;

			editPresetButton.Image = SPMainForm.ResizeImage(System.Drawing.Image.FromFile(System.IO.Path.Combine("Images", "pencil.png")), 24, 24, false);
		}

		#endregion
		#region Accessors

		public void UpdateName()
		{
			// When called from a thread other than the one that owns the control, it re-invokes
			// itself on that thread and returns, so the label is only written there.
			if (InvokeRequired)
			{
				this.Invoke(new RefreshPresetName(UpdateName));
				return;
			}

			presetNameLabel.Text = preset.PresetName;
		}

		public bool IsActive
		{
			get { return selectCheckbox.Checked; }
		}

		public SPPreset Preset
		{
			get { return preset; }
		}

		#endregion
		#region Background Color

		public void HighlightBackground()
		{
			this.BackColor = Color.FromArgb(134, 181, 227);
		}

		public void TransparentBackground()
		{
			this.BackColor = Color.Transparent;
		}

		#endregion

		#region Edit Form

		private void SPPresetControl_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			EditPreset();
		}

		private void editPresetButton_MouseClick(object sender, MouseEventArgs e)
		{
			EditPreset();
		}

		private void SPPresetControl_MouseClick(object sender, MouseEventArgs e)
		{
			if (onSingleClickFunction != null) 
			{
				onSingleClickFunction.Invoke(this);
			}
		}

		public delegate void SelectWhenClicked(SPPresetControl p);

		public void EditPreset()
		{
			// Editing is refused only when the check fails and this row is active; inactive
			// presets can still be edited.
			if (verifyEditOkay != null) 
			{
				bool okay = verifyEditOkay.Invoke();
				if (!okay && this.IsActive) 
				{
					MessageBox.Show("Active Presets cannot be edited. Please clear the queue\n" +
						"before attempting to edit this Preset.", "Cannot Edit Preset");
					return;
				}
			}

			// While the shared form is open, a new request only shows a message. Otherwise
			// onCloseFunction is replaced, so the row opened most recently gets its name
			// refreshed.
			if (!EditPresetForm.IsOpen)
			{
				EditPresetForm.LoadPresetIntoForm(preset);
				EditPresetForm.onCloseFunction = new SPEditPresetForm.RefreshMainUIOnFormCloseDelegate(this.UpdateName);
				EditPresetForm.Show();
			}
			else
				EditPresetForm.ShowAlreadyOpenMessage();
		}

		public delegate bool VerifyEditOkayFunction();

		private void selectCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			preset.IsActive = selectCheckbox.Checked;
		}

		/// <summary>
		/// The form is created on first access and reused by every row after that.
		/// </summary>
		public static SPEditPresetForm EditPresetForm
		{
			get
			{
				if (editPresetForm == null) 
				{
					editPresetForm = new SPEditPresetForm();
				}
				return editPresetForm;
			}
		}

		#endregion
		#region Drag and Drop

		private delegate void RefreshPresetName();

		private void SPPresetControl_MouseDown(object sender, MouseEventArgs e)
		{
			Point oldMouseDown = SPPresetControl.mousedown;
			// Screen coordinates let presses on different rows or on the label be compared. For
			// example, presses at (100,50) and (105,53) give sqrt(25+9) ≈ 5.8 pixels, which is
			// under 8, so a quick second press counts as a double-click.
			SPPresetControl.mousedown = this.PointToScreen(e.Location);
			SPPresetControl_MouseClick(sender, e);

			// Fire a double-click event if we received a second click quickly enough and without much movement
			if (SPPresetControl.timeBetweenClicks != null)
			{
				SPPresetControl.timeBetweenClicks.Stop();
				long ms = SPPresetControl.timeBetweenClicks.ElapsedMilliseconds;
				double movementDelta = Math.Sqrt(Math.Pow(SPPresetControl.mousedown.X - oldMouseDown.X, 2) + Math.Pow(SPPresetControl.mousedown.Y - oldMouseDown.Y, 2));
				if (ms <= timeThreshold && movementDelta < movementThreshold)
				{
					// Clearing the stopwatch means a third quick press starts a new pair instead
					// of firing again.
					SPPresetControl.timeBetweenClicks = null;
					SPPresetControl.mousedown = Point.Empty;
					SPPresetControl_MouseDoubleClick(sender, e);
					return;
				}
			}

			// Begin a drag/drop event if there was one intended, based on movement (primarily)
			BeginDragDrop();

			// Time stamp in preparation for double-click (if the next click is quick enough and not much movement)
			if (!itemDropped)
			{
				SPPresetControl.timeBetweenClicks = new Stopwatch();
				SPPresetControl.timeBetweenClicks.Start();
			}

			SPPresetControl.itemDropped = false;
		}

		private void BeginDragDrop()
		{
			// DoDragDrop blocks until the drag ends, so any drop handler has run before the lines
			// that follow.
			DoDragDrop(this, DragDropEffects.Move);
		}

		private void SPPresetControl_DragDrop(object sender, DragEventArgs e)
		{
			// A drop cancels any pending double-click.
			SPPresetControl.timeBetweenClicks = null;

			int destination = this.Parent.Controls.IndexOf(this);
			if (e.Data.GetData(typeof(SPPresetControl)) != null)
			{
				SPPresetControl control = (SPPresetControl)e.Data.GetData(typeof(SPPresetControl));
				if (this != control)
				{
					// Putting the dragged row at the target's index takes the target's place and
					// shifts the rows between them by one.
					this.Parent.Controls.SetChildIndex(control, destination);
					SPPresetControl.itemDropped = true;
				}
			}
		}

		private void SPPresetControl_DragEnter(object sender, DragEventArgs e)
		{
			// Only drags that carry a row can drop here.
			if (e.Data.GetData(typeof(SPPresetControl)) != null)
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;
		}

		#endregion
	}
}
