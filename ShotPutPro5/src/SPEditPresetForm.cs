/*
 * Edits one SPPreset in place. Loading copies the preset's name, its base, prefix and suffix
 * subnames, and its destination list into the controls. After that, each control event writes its
 * change straight back into the same preset object and rebuilds the sample name. Destinations live
 * in two places that are matched by path string: the preset's DestinationRoots and the grid rows.
 * Add, remove and the active toggle keep the two in step. Closing saves through the shared
 * database, hides the form, cancels a user close so the instance can be reused, clears the grid
 * and calls onCloseFunction. LoadPresetIntoForm must run before any handler that reads
 * currentPreset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IMGInterfaceLibrary;
using PriteNor;

namespace ShotPut_Pro_5
{
    public class SPEditPresetForm : IMGForm
    {
        /// <summary>
        /// The preset being edited, which the handlers change directly. It stays null until
        /// LoadPresetIntoForm or the Preset setter runs, so any handler that fires before then
        /// would dereference null.
        /// </summary>
        protected SPPreset currentPreset;

        public delegate void RefreshMainUIOnFormCloseDelegate();
        /// <summary>
        /// Invoked at the end of FormClosing when it is set, so the caller can refresh its own view
        /// after the preset has been saved.
        /// </summary>
        public RefreshMainUIOnFormCloseDelegate onCloseFunction;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPresetName;
        private System.Windows.Forms.Label label2;
        private IMGInterfaceLibrary.IMGComboBox baseNamingConventions;
        private System.Windows.Forms.CheckBox checkBoxAddPrefix;
        private System.Windows.Forms.CheckBox checkBoxAddSuffix;
        private IMGInterfaceLibrary.IMGGroupBox groupBox1;
        private IMGInterfaceLibrary.IMGComboBox suffixNamingConventions;
        private IMGInterfaceLibrary.IMGComboBox prefixNamingConventions;
        private IMGInterfaceLibrary.IMGGroupBox groupBox2;
        private IMGInterfaceLibrary.IMGTable destinationGrid;
        private IMGInterfaceLibrary.IMGTransparentButton removeDestinationButton;
        private IMGInterfaceLibrary.IMGTransparentButton addDestinationButton;
        private System.Windows.Forms.Label label3;
        private SPNamingConventionPanel suffixNamePanel;
        private SPNamingConventionPanel prefixNamePanel;
        private SPNamingConventionPanel baseNamePanel;
        private System.Windows.Forms.DataGridViewCheckBoxColumn locationActiveCheckbox;
        private System.Windows.Forms.DataGridViewTextBoxColumn destinationPath;
        private IMGInterfaceLibrary.IMGButton changeDateFormatButton;
        private System.Windows.Forms.TextBox sampleTextBox;

        public SPEditPresetForm()
        {
            InitializeComponent();

            // Without KeyPreview, Esc presses would go only to the focused child control and
            // keyPressed would never see them.
            KeyPreview = true;               // Subscribe to key events
            KeyPress += keyPressed;          // Link key events to action they cause (in this case, closing when Esc is pressed)

            // Add each naming convention as a string
            foreach (string conventionName in namingConventionNames)
            {
                // The item position is the only link to a convention, so this order must match the
                // cases in ConventionForSelection and the ints from SPPreset.IntForConvention. For
                // example, "Today's Date" sits at index 4, which maps to TODAY.
                baseNamingConventions.Items.Add(conventionName);
                prefixNamingConventions.Items.Add(conventionName);
                suffixNamingConventions.Items.Add(conventionName);
            }

            // Update sample when name field is updated
            baseNamePanel.onFieldUpdate = new SPNamingConventionPanel.UpdateSampleForChangedField(this.UpdateSample);
            // The sample joins all three subnames, so a field change in any one panel rebuilds the
            // whole sample.
            prefixNamePanel.onFieldUpdate = new SPNamingConventionPanel.UpdateSampleForChangedField(this.UpdateSample);
            suffixNamePanel.onFieldUpdate = new SPNamingConventionPanel.UpdateSampleForChangedField(this.UpdateSample);
        }

        /// <summary>
        /// This field is declared below the constructor but is filled in first, because field
        /// initializers run before the constructor body.
        /// </summary>
        protected string[] namingConventionNames = { "None", "Custom Name", "Card Name", "Consecutive Numbering", "Today's Date", "Date Created", "Date Modified" };
        public void LoadPresetIntoForm(SPPreset preset)
        {
            // Load data into form fields
            this.currentPreset = preset;
            // Setting Text fires TextChanged, which writes the same value back into currentPreset.
            // That is why currentPreset has to be assigned on the line before.
            this.textBoxPresetName.Text = preset.PresetName;

            // The naming convention panel takes the subname instead of the whole preset because it reads all the same fields
            this.baseNamePanel.Subname = preset.OriginalName;
            // Subnames are assigned before the combo indices below, so the panels already hold
            // their subname when the index handlers call ChangeNamingConvention.
            this.prefixNamePanel.Subname = preset.PrefixName;
            this.suffixNamePanel.Subname = preset.SuffixName;

            // ComboBox index corisponds to an int that is set in the database
            this.baseNamingConventions.SelectedIndex = SPPreset.IntForConvention(preset.OriginalName.Convention);
            this.prefixNamingConventions.SelectedIndex = SPPreset.IntForConvention(preset.PrefixName.Convention);
            this.suffixNamingConventions.SelectedIndex = SPPreset.IntForConvention(preset.SuffixName.Convention);

            // CheckBox for Is Active
            this.checkBoxAddPrefix.Checked = preset.PrefixName.IsActive;
            this.checkBoxAddSuffix.Checked = preset.SuffixName.IsActive;

            // Add destinations to grid
            foreach (SPPresetDestination destination in preset.DestinationRoots)
            {
                // The cell order is the active checkbox at 0 and the path at 1; the grid handlers
                // read cells by these indices. Rows are only appended here, so FormClosing must
                // clear the grid before the next load.
                this.destinationGrid.Rows.Add(destination.IsActive, destination.Path);
            }

            // Needed because an index or checkbox that did not change fires no handler, so nothing
            // else would refresh the sample.
            UpdateSample(); // Update with whatever was saved
        }

        // Preset can be accessed through both an accessor and a setter, same result
        public SPPreset Preset
        {
            get { return currentPreset; }
            set
            {
                // Assigning the property runs the full load, including the event side effects
                // described in LoadPresetIntoForm.
                LoadPresetIntoForm(value);
            }
        }

        public bool IsOpen
        {
            // A user close hides this form instead of closing it, so it stays in OpenForms.
            // Visible is what tells "editing now" apart from "idle but alive".
            get { return Application.OpenForms.OfType<SPEditPresetForm>().Any() && Visible; }
        }

        public void ShowAlreadyOpenMessage()
        {
            MessageBox.Show("You are currently editing a preset. Please finish editing,\nthen close the form and try again.", "Error");
        }

        // Used to return a convention based on an id
        private NamingConvention ConventionForSelection(int selection)
        {
            NamingConvention convention = NamingConvention.NONE;
            // Any index without a case, including -1 for no selection, falls through to NONE.
            switch (selection)
            {
                case 1:
                    convention = NamingConvention.CUSTOM;
                    break;
                case 2:
                    convention = NamingConvention.CARD_NAME;
                    break;
                case 3:
                    convention = NamingConvention.CONSECUTIVE;
                    break;
                case 4:
                    convention = NamingConvention.TODAY;
                    break;
                case 5:
                    convention = NamingConvention.CREATION_DATE;
                    break;
                case 6:
                    convention = NamingConvention.MODIFY_DATE;
                    break;
                case 0:
                default:
                    convention = NamingConvention.NONE;
                    break;
            }
            return convention;
        }

        // Used to add a destination to the destination grid, can be called externally. Generally does the same as the add destination button, but automated;
        public void AddPathToDestinations(string path)
        {
            // Paths that are not existing directories are ignored without a message.
            if (Directory.Exists(path))
            {
                // The grid row is added only when the preset accepts the path, so a rejected path
                // never appears in the grid. New rows start as active.
                if (currentPreset.AddDestination(path))
                {
                    this.destinationGrid.Rows.Add(true, path);
                }
            }
        }

        // Used to find the SPPresetDestination, given a path as a string
        private SPPresetDestination DestinationForPath(string path)
        {
            SPPresetDestination destination = null;

            // This is a linear scan returning the first destination whose path is an exact,
            // case-sensitive match, or null. "C:\Out" and "c:\out\" would not match each other.
            foreach (SPPresetDestination d in currentPreset.DestinationRoots)
            {
                if (d.Path.Equals(path))
                {
                    destination = d;
                    break;
                }
            }
            return destination;
        }

        #region Actions
        // These will all fire whenever the event occurs. There are too many to list, but includes almost everything that can change.

        // Fired when the text of the preset name text box is changed
        private void textBoxPresetName_TextChanged(object sender, EventArgs e)
        {
            // Keeps the preset's name in step with every keystroke, not only on close.
            currentPreset.PresetName = textBoxPresetName.Text;
        }

        // Fired when base naming has changed
        private void baseNamingConventions_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selection = baseNamingConventions.SelectedIndex;
            // Each combo handler runs the same three steps: switch the panel, store the convention
            // in the preset, refresh the sample.
            NamingConvention convention = ConventionForSelection(selection);

            baseNamePanel.ChangeNamingConvention(convention);
            currentPreset.OriginalName.Convention = convention;
            UpdateSample();
        }

        // Fired when prefix name has changed
        private void prefixNamingConvention_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selection = prefixNamingConventions.SelectedIndex;
            NamingConvention convention = ConventionForSelection(selection);

            prefixNamePanel.ChangeNamingConvention(convention);
            currentPreset.PrefixName.Convention = convention;
            UpdateSample();
        }

        // Fired when suffix naming has changed
        private void suffixNamingConvention_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selection = suffixNamingConventions.SelectedIndex;
            NamingConvention convention = ConventionForSelection(selection);

            suffixNamePanel.ChangeNamingConvention(convention);
            currentPreset.SuffixName.Convention = convention;
            UpdateSample();
        }

        // Fired when the checkbox to add the prefix is toggled
        private void checkBoxAddPrefix_CheckedChanged(object sender, EventArgs e)
        {
            currentPreset.PrefixName.IsActive = checkBoxAddPrefix.Checked;
            // The chained assignment shows or hides both the combo and its panel together with the
            // checkbox.
            prefixNamingConventions.Visible = prefixNamePanel.Visible = checkBoxAddPrefix.Checked;
            UpdateSample();
        }

        // Fired when the checkbox to add the suffix is toggled
        private void checkBoxAddSuffix_CheckedChanged(object sender, EventArgs e)
        {
            currentPreset.SuffixName.IsActive = checkBoxAddSuffix.Checked;
            suffixNamingConventions.Visible = suffixNamePanel.Visible = checkBoxAddSuffix.Checked;
            UpdateSample();
        }

        // Fired when the change style button is clicked
        private void changeDateFormatButton_Click(object sender, EventArgs e)
        {
            SPDateFormatEditor form = new SPDateFormatEditor();
            // When the date format editor closes, the sample is rebuilt, since date-based subnames
            // may now render differently.
            form.onCloseFunction = new SPDateFormatEditor.RefreshMainUIOnFormCloseDelegate(this.UpdateSample);
            form.Show();
        }

        // Update sample box with changes
        public void UpdateSample()
        {
            // The sample is prefix, then original, then suffix, with no separator added. For
            // example, "A_" + "Card1" + "" gives "A_Card1".
            string prefix = currentPreset.PrefixName.CurrentSampleSubname;
            string suffix = currentPreset.SuffixName.CurrentSampleSubname;
            string original = currentPreset.OriginalName.CurrentSampleSubname;

            StringBuilder fullSample = new StringBuilder();
            if (prefix != "")
                fullSample.Append(prefix);
            if (original != "")
                fullSample.Append(original);
            if (suffix != "")
                fullSample.Append(suffix);

            sampleTextBox.Text = fullSample.ToString();
        }

       // Fired whenever a change in the destination list grid is found, used to determine if the "active" checkbox was toggled in the grid
        private void destinationGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the active column matters here, and RowIndex -1 is the header row, which has no
            // destination.
            if (e.ColumnIndex == locationActiveCheckbox.Index && e.RowIndex != -1)
            {
                // Get destination path
                string destinationPath = (string)destinationGrid.Rows[e.RowIndex].Cells[1].Value;
                // The row is tied to its destination only through the path text in cell 1.
                SPPresetDestination destination = DestinationForPath(destinationPath);
                if (destination != null)
                {
                    // Get new "active" checkbox value
                    bool isActive = (bool)destinationGrid.Rows[e.RowIndex].Cells[0].FormattedValue;
                    destination.IsActive = isActive;
                }

            }
        }

        // Fired whenever the mouse is un-clicked in the destination grid, used to save the "active" checkbox when it is toggled
        private void destinationGrid_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only act if the active checkbox is clicked
            if (e.ColumnIndex == locationActiveCheckbox.Index && e.RowIndex != -1)
            {
                // EndEdit commits the checkbox edit right away, so CellValueChanged fires on the
                // click rather than only when the cell loses focus.
                destinationGrid.EndEdit();
            }
        }

        // Fired when the destination add (+) button is clicked, user is prompted to pick a directory to add
        private void addDestinationButtonn_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            // ShowNewFolderButton is false, so only existing folders can be picked, matching the
            // Directory.Exists check when adding.
            folderDialog.ShowNewFolderButton = false;
            folderDialog.Description = "Select a Directory to Offload";

            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                AddPathToDestinations(folderDialog.SelectedPath);
            }
        }

        // Fired when the destination remove (-) button is clicked, removed the selected destination path
        private void removeDestinationButton_Click(object sender, EventArgs e)
        {
            // With no current cell there is no row to remove.
            if (destinationGrid.CurrentCell == null)
                return;

            int row = destinationGrid.CurrentCell.RowIndex;
            string destinationPath = (string)destinationGrid.Rows[row].Cells[1].Value;

            SPPresetDestination destination = DestinationForPath(destinationPath);
            // The grid row is removed whether or not a matching destination was found in the
            // preset.
            currentPreset.RemoveDestination(destination);
            destinationGrid.Rows.RemoveAt(destinationGrid.CurrentCell.RowIndex);
        }

        // Called when the window will close, used to save and clear the preset from the window
        private void SPEditPresetForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The name is copied once more so the saved preset has the text box's final value.
            currentPreset.PresetName = textBoxPresetName.Text;
            SPPresetDatabase.SharedInstance.SavePreset(currentPreset);
            Hide();
            // A user's close (the close box or Esc) is cancelled, so this one instance stays alive
            // and is reused for the next preset; other closes, such as the program's exit, go
            // through. Everything below still runs on every close.
            e.Cancel = (e.CloseReason == CloseReason.UserClosing);

            // Required because LoadPresetIntoForm only appends rows; without this, the next preset
            // would show the previous one's destinations.
            this.destinationGrid.Rows.Clear();
            this.destinationGrid.Refresh();

            if (onCloseFunction != null)
            {
                // Runs after the save, so the callback sees the stored preset.
                onCloseFunction();
            }
        }

        // Fired when something is dragged into the window to determine if the drag is capable of adding to the destination list
        private void destinationGrid_DragEnter(object sender, DragEventArgs e)
        {
            // The drop is accepted if at least one dropped file is a directory, or if dropped text
            // names an existing directory.
            bool canAdd = false;
            
            // Lets the user drag a directory (multiple at a time) into the grid to add it to the destination
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                foreach (string path in files)
                {
                    if (Directory.Exists(path))
                    {
                        canAdd = true;
                        break;
                    }
                }
            }

            // Also accepts text that names an existing directory
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string newStringDestination = (string)e.Data.GetData(DataFormats.Text);
                if (Directory.Exists(newStringDestination))
                {
                    canAdd = true;
                }
            }

            // Sets the pointer item to 'copy' or 'none'
            if (canAdd)
            {
                // Copy lets DragDrop fire and shows the copy cursor. None refuses the drop.
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        // Fired when something is actually dropped, used to finally add the destination
        private void destinationGrid_DragDrop(object sender, DragEventArgs e)
        {
            // Any exception during the drop is caught and discarded, so a bad drop leaves the form
            // as it was.
            try
            {
                // This section deals directories dragged into the grid
                Array droppedFiles = (Array)e.Data.GetData(DataFormats.FileDrop);
                // A drop that carries no file list adds the folder its text names, which
                // DragEnter accepts.
                if (droppedFiles == null)
                {
                    AddPathToDestinations((string)e.Data.GetData(DataFormats.Text));
                    return;
                }
                foreach (object droppedFile in droppedFiles)
                {
                    // Each entry goes through AddPathToDestinations, so in a mixed drop only the
                    // directories are added.
                    AddPathToDestinations(droppedFile.ToString());
                }
            }
            catch { }
        }

        // Manages the key press event that was subscribed to earlier, currently binds to close form on Esc keypress
        private void keyPressed(object o, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            { // Close on Esc
                // Close runs FormClosing, which saves, hides and, for this user close, cancels the
                // actual close.
                Close();
            }
        }
        #endregion

        #region Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components holds designer-created components that are disposed along with the
                // form.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and connects every event handler in this form. The
        /// prefix and suffix combos and panels start hidden, matching the unchecked Add Prefix and
        /// Add Suffix boxes. AllowDrop on the grid is what lets DragEnter and DragDrop fire.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SPEditPresetForm));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPresetName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.baseNamingConventions = new IMGInterfaceLibrary.IMGComboBox();
            this.checkBoxAddPrefix = new System.Windows.Forms.CheckBox();
            this.checkBoxAddSuffix = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new IMGInterfaceLibrary.IMGGroupBox();
            this.prefixNamingConventions = new IMGInterfaceLibrary.IMGComboBox();
            this.suffixNamingConventions = new IMGInterfaceLibrary.IMGComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.sampleTextBox = new System.Windows.Forms.TextBox();
            this.changeDateFormatButton = new IMGInterfaceLibrary.IMGButton();
            this.groupBox2 = new IMGInterfaceLibrary.IMGGroupBox();
            this.removeDestinationButton = new IMGInterfaceLibrary.IMGTransparentButton();
            this.addDestinationButton = new IMGInterfaceLibrary.IMGTransparentButton();
            this.destinationGrid = new IMGInterfaceLibrary.IMGTable();
            this.locationActiveCheckbox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.destinationPath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baseNamePanel = new ShotPut_Pro_5.SPNamingConventionPanel();
            this.prefixNamePanel = new ShotPut_Pro_5.SPNamingConventionPanel();
            this.suffixNamePanel = new ShotPut_Pro_5.SPNamingConventionPanel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.destinationGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.label1.Location = new System.Drawing.Point(9, 15);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Preset Name";
            // 
            // textBoxPresetName
            // 
            this.textBoxPresetName.Location = new System.Drawing.Point(112, 12);
            this.textBoxPresetName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxPresetName.Name = "textBoxPresetName";
            this.textBoxPresetName.Size = new System.Drawing.Size(241, 22);
            this.textBoxPresetName.TabIndex = 1;
            this.textBoxPresetName.TextChanged += new System.EventHandler(this.textBoxPresetName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.label2.Location = new System.Drawing.Point(7, 25);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Folder Name";
            // 
            // baseNamingConventions
            // 
            this.baseNamingConventions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.baseNamingConventions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.baseNamingConventions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.baseNamingConventions.FormattingEnabled = true;
            this.baseNamingConventions.Location = new System.Drawing.Point(154, 22);
            this.baseNamingConventions.Margin = new System.Windows.Forms.Padding(4);
            this.baseNamingConventions.Name = "baseNamingConventions";
            this.baseNamingConventions.Size = new System.Drawing.Size(177, 23);
            this.baseNamingConventions.TabIndex = 3;
            this.baseNamingConventions.SelectedIndexChanged += new System.EventHandler(this.baseNamingConventions_SelectedIndexChanged);
            // 
            // checkBoxAddPrefix
            // 
            this.checkBoxAddPrefix.AutoSize = true;
            this.checkBoxAddPrefix.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxAddPrefix.Location = new System.Drawing.Point(10, 99);
            this.checkBoxAddPrefix.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxAddPrefix.Name = "checkBoxAddPrefix";
            this.checkBoxAddPrefix.Size = new System.Drawing.Size(88, 20);
            this.checkBoxAddPrefix.TabIndex = 4;
            this.checkBoxAddPrefix.Text = "Add Prefix";
            this.checkBoxAddPrefix.UseVisualStyleBackColor = true;
            this.checkBoxAddPrefix.CheckedChanged += new System.EventHandler(this.checkBoxAddPrefix_CheckedChanged);
            // 
            // checkBoxAddSuffix
            // 
            this.checkBoxAddSuffix.AutoSize = true;
            this.checkBoxAddSuffix.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxAddSuffix.Location = new System.Drawing.Point(10, 174);
            this.checkBoxAddSuffix.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxAddSuffix.Name = "checkBoxAddSuffix";
            this.checkBoxAddSuffix.Size = new System.Drawing.Size(86, 20);
            this.checkBoxAddSuffix.TabIndex = 5;
            this.checkBoxAddSuffix.Text = "Add Suffix";
            this.checkBoxAddSuffix.UseVisualStyleBackColor = true;
            this.checkBoxAddSuffix.CheckedChanged += new System.EventHandler(this.checkBoxAddSuffix_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.baseNamingConventions);
            this.groupBox1.Controls.Add(this.checkBoxAddPrefix);
            this.groupBox1.Controls.Add(this.checkBoxAddSuffix);
            this.groupBox1.Controls.Add(this.prefixNamingConventions);
            this.groupBox1.Controls.Add(this.suffixNamingConventions);
            this.groupBox1.Controls.Add(this.baseNamePanel);
            this.groupBox1.Controls.Add(this.prefixNamePanel);
            this.groupBox1.Controls.Add(this.suffixNamePanel);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.sampleTextBox);
            this.groupBox1.Controls.Add(this.changeDateFormatButton);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox1.Location = new System.Drawing.Point(12, 44);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(341, 287);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Offload Folder Naming Options";
            // 
            // prefixNamingConventions
            // 
            this.prefixNamingConventions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.prefixNamingConventions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.prefixNamingConventions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prefixNamingConventions.FormattingEnabled = true;
            this.prefixNamingConventions.Location = new System.Drawing.Point(154, 97);
            this.prefixNamingConventions.Margin = new System.Windows.Forms.Padding(4);
            this.prefixNamingConventions.Name = "prefixNamingConventions";
            this.prefixNamingConventions.Size = new System.Drawing.Size(177, 23);
            this.prefixNamingConventions.TabIndex = 7;
            this.prefixNamingConventions.Visible = false;
            this.prefixNamingConventions.SelectedIndexChanged += new System.EventHandler(this.prefixNamingConvention_SelectedIndexChanged);
            // 
            // suffixNamingConventions
            // 
            this.suffixNamingConventions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.suffixNamingConventions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.suffixNamingConventions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.suffixNamingConventions.FormattingEnabled = true;
            this.suffixNamingConventions.Location = new System.Drawing.Point(154, 172);
            this.suffixNamingConventions.Margin = new System.Windows.Forms.Padding(4);
            this.suffixNamingConventions.Name = "suffixNamingConventions";
            this.suffixNamingConventions.Size = new System.Drawing.Size(177, 23);
            this.suffixNamingConventions.TabIndex = 8;
            this.suffixNamingConventions.Visible = false;
            this.suffixNamingConventions.SelectedIndexChanged += new System.EventHandler(this.suffixNamingConvention_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 240);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Sample:";
            // 
            // sampleTextBox
            // 
            this.sampleTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(93)))), ((int)(((byte)(93)))), ((int)(((byte)(93)))));
            this.sampleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sampleTextBox.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.sampleTextBox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.sampleTextBox.Location = new System.Drawing.Point(10, 259);
            this.sampleTextBox.Name = "sampleTextBox";
            this.sampleTextBox.ReadOnly = true;
            this.sampleTextBox.Size = new System.Drawing.Size(321, 20);
            this.sampleTextBox.TabIndex = 15;
            // 
            // changeDateFormatButton
            // 
            this.changeDateFormatButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.changeDateFormatButton.Location = new System.Drawing.Point(191, 233);
            this.changeDateFormatButton.Name = "changeDateFormatButton";
            this.changeDateFormatButton.Size = new System.Drawing.Size(140, 23);
            this.changeDateFormatButton.TabIndex = 14;
            this.changeDateFormatButton.Text = "Change Date Format";
            this.changeDateFormatButton.UseVisualStyleBackColor = true;
            this.changeDateFormatButton.Click += new System.EventHandler(this.changeDateFormatButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.groupBox2.Controls.Add(this.removeDestinationButton);
            this.groupBox2.Controls.Add(this.addDestinationButton);
            this.groupBox2.Controls.Add(this.destinationGrid);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox2.Location = new System.Drawing.Point(12, 337);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(341, 154);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Offload Destinations";
            // 
            // removeDestinationButton
            // 
            this.removeDestinationButton.BackColor = System.Drawing.Color.Transparent;
            this.removeDestinationButton.FlatAppearance.BorderSize = 0;
            this.removeDestinationButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeDestinationButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.removeDestinationButton.Location = new System.Drawing.Point(48, 125);
            this.removeDestinationButton.Name = "removeDestinationButton";
            this.removeDestinationButton.Size = new System.Drawing.Size(32, 23);
            this.removeDestinationButton.TabIndex = 4;
            this.removeDestinationButton.Text = "-";
            this.removeDestinationButton.UseVisualStyleBackColor = false;
            this.removeDestinationButton.Click += new System.EventHandler(this.removeDestinationButton_Click);
            // 
            // addDestinationButton
            // 
            this.addDestinationButton.BackColor = System.Drawing.Color.Transparent;
            this.addDestinationButton.FlatAppearance.BorderSize = 0;
            this.addDestinationButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addDestinationButton.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.addDestinationButton.Location = new System.Drawing.Point(10, 125);
            this.addDestinationButton.Name = "addDestinationButton";
            this.addDestinationButton.Size = new System.Drawing.Size(32, 23);
            this.addDestinationButton.TabIndex = 3;
            this.addDestinationButton.Text = "+";
            this.addDestinationButton.UseVisualStyleBackColor = false;
            this.addDestinationButton.Click += new System.EventHandler(this.addDestinationButtonn_Click);
            // 
            // destinationGrid
            // 
            this.destinationGrid.AllowDrop = true;
            this.destinationGrid.AllowUserToAddRows = false;
            this.destinationGrid.AllowUserToDeleteRows = false;
            this.destinationGrid.AllowUserToResizeColumns = false;
            this.destinationGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.destinationGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.destinationGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.destinationGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.destinationGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.destinationGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(73)))), ((int)(((byte)(73)))));
            this.destinationGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.destinationGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.destinationGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.destinationGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.destinationGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.locationActiveCheckbox,
            this.destinationPath});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(83)))), ((int)(((byte)(83)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.GradientActiveCaption;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.destinationGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.destinationGrid.Location = new System.Drawing.Point(6, 21);
            this.destinationGrid.MultiSelect = false;
            this.destinationGrid.ReadOnly = false;
            this.destinationGrid.Name = "destinationGrid";
            this.destinationGrid.RowHeadersVisible = false;
            this.destinationGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.destinationGrid.Size = new System.Drawing.Size(329, 98);
            this.destinationGrid.TabIndex = 0;
            this.destinationGrid.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.destinationGrid_CellMouseUp);
            this.destinationGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.destinationGrid_CellValueChanged);
            this.destinationGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.destinationGrid_DragDrop);
            this.destinationGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.destinationGrid_DragEnter);
            // 
            // locationActiveCheckbox
            // 
            this.locationActiveCheckbox.HeaderText = "Active";
            this.locationActiveCheckbox.Name = "locationActiveCheckbox";
            this.locationActiveCheckbox.Width = 51;
            // 
            // destinationPath
            // 
            this.destinationPath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.destinationPath.HeaderText = "Path";
            this.destinationPath.Name = "destinationPath";
            // 
            // baseNamePanel
            // 
            this.baseNamePanel.BackColor = System.Drawing.Color.Transparent;
            this.baseNamePanel.CustomName = "";
            this.baseNamePanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.baseNamePanel.Location = new System.Drawing.Point(10, 53);
            this.baseNamePanel.Name = "baseNamePanel";
            this.baseNamePanel.Size = new System.Drawing.Size(265, 25);
            this.baseNamePanel.StartValue = 1;
            this.baseNamePanel.Subname = null;
            this.baseNamePanel.TabIndex = 11;
            // 
            // prefixNamePanel
            // 
            this.prefixNamePanel.BackColor = System.Drawing.Color.Transparent;
            this.prefixNamePanel.CustomName = "";
            this.prefixNamePanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prefixNamePanel.Location = new System.Drawing.Point(10, 128);
            this.prefixNamePanel.Name = "prefixNamePanel";
            this.prefixNamePanel.Size = new System.Drawing.Size(265, 25);
            this.prefixNamePanel.StartValue = 1;
            this.prefixNamePanel.Subname = null;
            this.prefixNamePanel.TabIndex = 12;
            this.prefixNamePanel.Visible = false;
            // 
            // suffixNamePanel
            // 
            this.suffixNamePanel.BackColor = System.Drawing.Color.Transparent;
            this.suffixNamePanel.CustomName = "";
            this.suffixNamePanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.suffixNamePanel.Location = new System.Drawing.Point(10, 203);
            this.suffixNamePanel.Name = "suffixNamePanel";
            this.suffixNamePanel.Size = new System.Drawing.Size(265, 25);
            this.suffixNamePanel.StartValue = 1;
            this.suffixNamePanel.Subname = null;
            this.suffixNamePanel.TabIndex = 13;
            this.suffixNamePanel.Visible = false;
            // 
            // SPEditPresetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 504);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBoxPresetName);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SPEditPresetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Preset";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SPEditPresetForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.destinationGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
