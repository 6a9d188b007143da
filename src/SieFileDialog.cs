/*
 * Shows the channels of a SIE file in a window and lets the user pull raw data out of one of them.
 * The constructor builds the controls and sets up how the columns are drawn. It then opens a modal
 * ProgressDialog whose work delegate opens the file through libsie. That delegate sends messages
 * and progress to the dialog through BeginInvoke and polls a cancellation token. On success it
 * stores the SieFile in _file and fills the channel list; cancellation or an error ends the
 * process. Selection changes decide whether Extract is enabled, and Extract opens an
 * ExtractionForm for the selected channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Quatezo.DownloadManager.libsie;

namespace Quatezo.DownloadManager
{
    /// <summary>
    /// Dialog used to view the contents of a SIE file.
    /// </summary>
    public class SieFileDialog : Form
    {
        /// <summary>
        /// The currently opened SIE file.
        /// </summary>
        SieFile _file = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SieFileDialog"/> class that opens the specified SIE file.
        /// </summary>
        /// <param name="filename">
        /// The path to the SIE file to be opened.
        /// </param>
        public SieFileDialog(string filename)
        {
            // InitializeComponent must run first, because the column getters and the title below
            // use the controls and the designer text it creates.
            InitializeComponent();

            // Prepend the SIE file name to the current text
            this.Text = Path.GetFileNameWithoutExtension(filename) + " [" + this.Text + "]";

            // Shows the GetRawType string, or "N/A" when it returns null. The image getter returns
            // the same string, which matches the keys "CAN", "GPS", "Text" and "Video" in
            // _imageList, so a null type gets no icon.
            _channelList_RawFormatColumn.AspectGetter = x => GetRawType((SieChannel)x) ?? "N/A";
            _channelList_RawFormatColumn.ImageGetter = x => GetRawType((SieChannel)x);
            // A missing or zero rate shows as "Async"; a rate of 100.0 shows as "100".
            _channelList_SampleRateColumn.AspectGetter = x => { double? rate = ((SieChannel)x).SampleRate; return (rate == null || rate == 0) ? "Async" : rate.ToString(); };

            // ShowDialog blocks, so loading finishes, or the process exits, before the constructor
            // returns.
            CreateSieDialog(filename).ShowDialog(this);
        }
        #endregion

        /// <summary>
        /// Creates a <see cref="ProgressDialog"/> to asynchronously load the contents of a SIE file.
        /// </summary>
        /// <param name="filename">
        /// The path to the SIE file to be opened.
        /// </param>
        private Form CreateSieDialog(string filename)
        {
            // The same source goes to the ProgressDialog below; the libsie callbacks and the
            // explicit checks all read its token.
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = tokenSource.Token;

            return new ProgressDialog(o =>
            {
                try
                {
                    ProgressDialog dialog = (ProgressDialog)o;

                    // BeginInvoke posts the text change to the dialog's thread without waiting for
                    // it.
                    dialog.BeginInvoke((MethodInvoker)(() => { dialog.Message = "Opening SIE file..."; }));

                    SieContext context = new SieContext();
                    IntPtr handle = IntPtr.Zero;

                    // Each callback returns 1 once cancellation has been requested and 0
                    // otherwise, so libsie learns of a cancel while it is still opening the file.
                    libsie.libsie.sie_set_progress_callbacks(context, IntPtr.Zero, (data, message) =>
                    {
                        dialog.BeginInvoke((MethodInvoker)(() => { dialog.Message = message + "..."; }));
                        return (cancellationToken.IsCancellationRequested ? 1 : 0);
                    },
                    (data, percent_done) =>
                    {
                        // libsie reports whole percentages, and the dialog takes a fraction; 45
                        // becomes 0.45.
                        dialog.BeginInvoke((MethodInvoker)(() => { dialog.Progress = (percent_done * 0.01); }));
                        return (cancellationToken.IsCancellationRequested ? 1 : 0);
                    });

                    try
                    {
                        handle = libsie.libsie.sie_file_open(context, filename);
                    }
                    catch (Exception)
                    {
                        // Any error here is likely to have been caused by the file
                        // not being a valid SIE file

                        cancellationToken.ThrowIfCancellationRequested();
                        // When the open failed without a cancel, the original exception is
                        // rethrown and handled outside this delegate. After a cancel, the line
                        // above turns the failure into an OperationCanceledException, which exits
                        // quietly instead of showing an error.
                        throw;
                    }

                    // Catches a cancel that came in while the open still succeeded, so the file is
                    // dropped before any UI state changes.
                    cancellationToken.ThrowIfCancellationRequested();

                    // The callbacks are cleared before the SieFile is built, so later libsie work
                    // on this context stops posting to the dialog and polling the token.
                    libsie.libsie.sie_set_progress_callbacks(context, IntPtr.Zero, null, null);
                    SieFile file = new SieFile(filename, context, handle);

                    foreach (SieChannel channel in file.Channels)
                    {
                    }

                    // Invoke waits, so _file and the data source are both set on the UI thread
                    // before the work delegate returns. The list is a copy of file.Channels.
                    dialog.Invoke((MethodInvoker)(() =>
                    {
                        this._file = file;
                        this._channelList.DataSource = new List<SieChannel>(file.Channels);
                    }));
                }
                catch (OperationCanceledException)
                {
                    // The user cancelled the dialog, so exit the application

                    Environment.Exit(0);
                }
            },
            tokenSource,
            (err) =>
            {
                // Display an error dialog

                MessageBox.Show(this, "The SIE file could not be opened. The file may be corrupt or inaccessible.\n\n" + err, "Error Opening SIE File",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);

                // An open error ends the whole process after the message box, just as a cancel
                // does.
                Environment.Exit(0);
            });
        }

        /// <summary>
        /// Maps a channel to the raw format it can be extracted as, or null when it can't be
        /// extracted. CAN is checked first and matches on either tag; the other types match on the
        /// message format alone. For example, a null MessageFormat with a DataType of "message_can"
        /// gives "CAN".
        /// </summary>
        public static string GetRawType(SieChannel channel)
        {
            string message_format = channel.MessageFormat;
            string data_type = channel.DataType;

            if (message_format == "CAN" || data_type == "message_can")
                return "CAN";

            if (message_format == "image/jpeg")
                return "Video";

            if (message_format == "text/nmea")
                return "GPS";

            if (message_format == "text/plain")
                return "Text";

            return null;
        }

        /// <summary>
        /// Called when the selection changes.
        /// </summary>
        private void OnChannelListSelectionChanged(object sender, EventArgs e)
        {
            int compatible = 0;
            int incompatible = 0;

            // Sorts each selected channel as compatible or incompatible, depending on whether
            // GetRawType finds a format for it.
            foreach (object o in _channelList.SelectedObjects)
            {
                if (GetRawType((SieChannel)o) != null)
                    compatible++;
                else
                    incompatible++;
            }

            // The button is enabled only when at least one channel is selected and every selected
            // channel is compatible. An empty selection leaves it disabled.
            _extractButton.Enabled = (compatible > 0 && incompatible == 0);
        }

        /// <summary>
        /// Called when a list item is activated.
        /// </summary>
        private void OnItemActivate(object sender, EventArgs e)
        {
            // Activating a row works the same as pressing Extract. PerformClick raises nothing
            // while the button is disabled, so an incompatible row does nothing.
            _extractButton.PerformClick();
        }

        /// <summary>
        /// Called when the Extract Raw Data button is clicked.
        /// </summary>
        private void OnExtractButtonClick(object sender, EventArgs e)
        {
            // Only the first compatible selected channel is extracted, and the loop stops after
            // its dialog closes.
            foreach (SieChannel channel in _channelList.SelectedObjects)
            {
                if (GetRawType(channel) != null)
                {
                    new ExtractionForm(_file, channel).ShowDialog(this);
                    break;
                }
            }
        }

        /// <summary>
        /// Called when the Open SIE File menu item is clicked.
        /// </summary>
        private void OnOpenSieFileClick(object sender, EventArgs e)
        {
            if (_openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Opening another file is passed to Program, and this window stays as it is.
                Program.LoadSieFile(_openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Called when the Exit menu item is clicked.
        /// </summary>
        private void OnFileExitClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Called when the About menu item is clicked.
        /// </summary>
        private void OnHelpAboutClick(object sender, EventArgs e)
        {
            new AboutDialog().ShowDialog(this);
        }

        /// <summary>
        /// Called when the Visit Website menu item is clicked.
        /// </summary>
        private void OnVisitWebsiteClick(object sender, EventArgs e)
        {
            Program.OpenDocument("http://www.vendor.example/");
        }

        /// <summary>
        /// Called when the View Help menu item is clicked.
        /// </summary>
        private void OnHelpViewHelpClick(object sender, EventArgs e)
        {
            // The help file is looked up in the directory of the running assembly.
            Program.OpenDocument(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "XR-download-manager-Help.chm"));
        }

        #region Private Methods

        protected override void Dispose(bool disposing)
        {
            // components owns the designer-created parts, such as _imageList, and is disposed only
            // on an explicit Dispose.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the form controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SieFileDialog));
            this._channelList = new BrightIdeasSoftware.DataListView();
            this._channelList_NameColumn = new BrightIdeasSoftware.OLVColumn();
            this._channelList_DescriptionColumn = new BrightIdeasSoftware.OLVColumn();
            this._channelList_SampleRateColumn = new BrightIdeasSoftware.OLVColumn();
            this._channelList_RawFormatColumn = new BrightIdeasSoftware.OLVColumn();
            this._imageList = new System.Windows.Forms.ImageList(this.components);
            this._mainPanel = new System.Windows.Forms.Panel();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._channelsTab = new System.Windows.Forms.TabPage();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._extractButton = new System.Windows.Forms.ToolStripButton();
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this._menuStrip_File = new System.Windows.Forms.ToolStripMenuItem();
            this._menuStrip_File_OpenSieFile = new System.Windows.Forms.ToolStripMenuItem();
            this._menuStrip_File_Separator = new System.Windows.Forms.ToolStripSeparator();
            this._menuStrip_File_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this._menuStrip_Help = new System.Windows.Forms.ToolStripMenuItem();
            this._menuStrip_Help_About = new System.Windows.Forms.ToolStripMenuItem();
            this._menuStrip_Help_SeldavikWebsite = new System.Windows.Forms.ToolStripMenuItem();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.viewhelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            ((System.ComponentModel.ISupportInitialize)(this._channelList)).BeginInit();
            this._mainPanel.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._channelsTab.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this._menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _channelList
            // 
            this._channelList.AllColumns.Add(this._channelList_NameColumn);
            this._channelList.AllColumns.Add(this._channelList_DescriptionColumn);
            this._channelList.AllColumns.Add(this._channelList_SampleRateColumn);
            this._channelList.AllColumns.Add(this._channelList_RawFormatColumn);
            this._channelList.AutoGenerateColumns = false;
            this._channelList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._channelList.CellEditUseWholeCell = false;
            this._channelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._channelList_NameColumn,
            this._channelList_DescriptionColumn,
            this._channelList_SampleRateColumn,
            this._channelList_RawFormatColumn});
            this._channelList.Cursor = System.Windows.Forms.Cursors.Default;
            this._channelList.DataSource = null;
            this._channelList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._channelList.FullRowSelect = true;
            this._channelList.GridLines = true;
            this._channelList.HideSelection = false;
            this._channelList.HighlightBackgroundColor = System.Drawing.Color.Empty;
            this._channelList.HighlightForegroundColor = System.Drawing.Color.Empty;
            this._channelList.Location = new System.Drawing.Point(3, 37);
            this._channelList.MultiSelect = false;
            this._channelList.Name = "_channelList";
            this._channelList.RowHeight = 24;
            this._channelList.ShowGroups = false;
            this._channelList.Size = new System.Drawing.Size(729, 323);
            this._channelList.SmallImageList = this._imageList;
            this._channelList.TabIndex = 0;
            this._channelList.UseCompatibleStateImageBehavior = false;
            this._channelList.View = System.Windows.Forms.View.Details;
            this._channelList.SelectionChanged += new System.EventHandler(this.OnChannelListSelectionChanged);
            this._channelList.ItemActivate += new System.EventHandler(this.OnItemActivate);
            // 
            // _channelList_NameColumn
            // 
            this._channelList_NameColumn.AspectName = "Name";
            this._channelList_NameColumn.Text = "Name";
            this._channelList_NameColumn.Width = 250;
            // 
            // _channelList_DescriptionColumn
            // 
            this._channelList_DescriptionColumn.AspectName = "Description";
            this._channelList_DescriptionColumn.Text = "Description";
            this._channelList_DescriptionColumn.Width = 250;
            // 
            // _channelList_SampleRateColumn
            // 
            this._channelList_SampleRateColumn.AspectName = "";
            this._channelList_SampleRateColumn.Text = "Rate (Hz)";
            this._channelList_SampleRateColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._channelList_SampleRateColumn.Width = 100;
            // 
            // _channelList_RawFormatColumn
            // 
            this._channelList_RawFormatColumn.AspectName = "";
            this._channelList_RawFormatColumn.Text = "Raw Format";
            this._channelList_RawFormatColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._channelList_RawFormatColumn.Width = 100;
            // 
            // _imageList
            // 
            this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
            this._imageList.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList.Images.SetKeyName(0, "CAN");
            this._imageList.Images.SetKeyName(1, "GPS");
            this._imageList.Images.SetKeyName(2, "Text");
            this._imageList.Images.SetKeyName(3, "Video");
            // 
            // _mainPanel
            // 
            this._mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(195)))), ((int)(((byte)(210)))));
            this._mainPanel.Controls.Add(this._tabControl);
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 28);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Padding = new System.Windows.Forms.Padding(3);
            this._mainPanel.Size = new System.Drawing.Size(749, 398);
            this._mainPanel.TabIndex = 7;
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._channelsTab);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(3, 3);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(743, 392);
            this._tabControl.TabIndex = 1;
            // 
            // _channelsTab
            // 
            this._channelsTab.BackColor = System.Drawing.SystemColors.Control;
            this._channelsTab.Controls.Add(this._channelList);
            this._channelsTab.Controls.Add(this._toolStrip);
            this._channelsTab.Location = new System.Drawing.Point(4, 25);
            this._channelsTab.Name = "_channelsTab";
            this._channelsTab.Padding = new System.Windows.Forms.Padding(3);
            this._channelsTab.Size = new System.Drawing.Size(735, 363);
            this._channelsTab.TabIndex = 0;
            this._channelsTab.Text = "Channels";
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._extractButton});
            this._toolStrip.Location = new System.Drawing.Point(3, 3);
            this._toolStrip.Name = "_toolStrip";
            this._toolStrip.Padding = new System.Windows.Forms.Padding(5);
            this._toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._toolStrip.Size = new System.Drawing.Size(729, 34);
            this._toolStrip.TabIndex = 2;
            this._toolStrip.Text = "toolStrip1";
            // 
            // _extractButton
            // 
            this._extractButton.Enabled = false;
            this._extractButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this._extractButton.Image = global::Quatezo.DownloadManager.Properties.Resources.external_16x16;
            this._extractButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._extractButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._extractButton.Name = "_extractButton";
            this._extractButton.Size = new System.Drawing.Size(129, 21);
            this._extractButton.Text = "Extract raw data";
            this._extractButton.Click += new System.EventHandler(this.OnExtractButtonClick);
            // 
            // _menuStrip
            // 
            this._menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuStrip_File,
            this._menuStrip_Help});
            this._menuStrip.Location = new System.Drawing.Point(0, 0);
            this._menuStrip.Name = "_menuStrip";
            this._menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._menuStrip.Size = new System.Drawing.Size(749, 28);
            this._menuStrip.TabIndex = 8;
            this._menuStrip.Text = "menuStrip1";
            // 
            // _menuStrip_File
            // 
            this._menuStrip_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._menuStrip_File_OpenSieFile,
            this._menuStrip_File_Separator,
            this._menuStrip_File_Exit});
            this._menuStrip_File.Name = "_menuStrip_File";
            this._menuStrip_File.Size = new System.Drawing.Size(44, 24);
            this._menuStrip_File.Text = "&File";
            // 
            // _menuStrip_File_OpenSieFile
            // 
            this._menuStrip_File_OpenSieFile.Image = global::Quatezo.DownloadManager.Properties.Resources.database_blue_16x16;
            this._menuStrip_File_OpenSieFile.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._menuStrip_File_OpenSieFile.Margin = new System.Windows.Forms.Padding(3);
            this._menuStrip_File_OpenSieFile.Name = "_menuStrip_File_OpenSieFile";
            this._menuStrip_File_OpenSieFile.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this._menuStrip_File_OpenSieFile.Size = new System.Drawing.Size(286, 26);
            this._menuStrip_File_OpenSieFile.Text = "Open another &SIE file...";
            this._menuStrip_File_OpenSieFile.Click += new System.EventHandler(this.OnOpenSieFileClick);
            // 
            // _menuStrip_File_Separator
            // 
            this._menuStrip_File_Separator.Name = "_menuStrip_File_Separator";
            this._menuStrip_File_Separator.Size = new System.Drawing.Size(283, 6);
            // 
            // _menuStrip_File_Exit
            // 
            this._menuStrip_File_Exit.Margin = new System.Windows.Forms.Padding(3);
            this._menuStrip_File_Exit.Name = "_menuStrip_File_Exit";
            this._menuStrip_File_Exit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this._menuStrip_File_Exit.Size = new System.Drawing.Size(286, 26);
            this._menuStrip_File_Exit.Text = "&Close SIE file";
            this._menuStrip_File_Exit.Click += new System.EventHandler(this.OnFileExitClick);
            // 
            // _menuStrip_Help
            // 
            this._menuStrip_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewhelpToolStripMenuItem,
            this.toolStripSeparator1,
            this._menuStrip_Help_About,
            this._menuStrip_Help_SeldavikWebsite});
            this._menuStrip_Help.Name = "_menuStrip_Help";
            this._menuStrip_Help.Size = new System.Drawing.Size(53, 24);
            this._menuStrip_Help.Text = "&Help";
            this._menuStrip_Help.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            // 
            // _menuStrip_Help_About
            // 
            this._menuStrip_Help_About.Image = global::Quatezo.DownloadManager.Properties.Resources.information_16x16;
            this._menuStrip_Help_About.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._menuStrip_Help_About.Margin = new System.Windows.Forms.Padding(3);
            this._menuStrip_Help_About.Name = "_menuStrip_Help_About";
            this._menuStrip_Help_About.Size = new System.Drawing.Size(204, 26);
            this._menuStrip_Help_About.Text = "&About";
            this._menuStrip_Help_About.Click += new System.EventHandler(this.OnHelpAboutClick);
            // 
            // _menuStrip_Help_SeldavikWebsite
            // 
            this._menuStrip_Help_SeldavikWebsite.Image = global::Quatezo.DownloadManager.Properties.Resources.global_telecom_16x16;
            this._menuStrip_Help_SeldavikWebsite.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._menuStrip_Help_SeldavikWebsite.Margin = new System.Windows.Forms.Padding(3);
            this._menuStrip_Help_SeldavikWebsite.Name = "_menuStrip_Help_SeldavikWebsite";
            this._menuStrip_Help_SeldavikWebsite.Size = new System.Drawing.Size(204, 26);
            this._menuStrip_Help_SeldavikWebsite.Text = "Visit SELDAVIK &website";
            this._menuStrip_Help_SeldavikWebsite.Click += new System.EventHandler(this.OnVisitWebsiteClick);
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Filter = "SIE files (*.sie)|*.sie|All files (*.*)|*.*";
            this._openFileDialog.Title = "Open SIE File";
            // 
            // viewhelpToolStripMenuItem
            // 
            this.viewhelpToolStripMenuItem.Image = global::Quatezo.DownloadManager.Properties.Resources.help_16x16;
            this.viewhelpToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.viewhelpToolStripMenuItem.Margin = new System.Windows.Forms.Padding(3);
            this.viewhelpToolStripMenuItem.Name = "viewhelpToolStripMenuItem";
            this.viewhelpToolStripMenuItem.Size = new System.Drawing.Size(204, 26);
            this.viewhelpToolStripMenuItem.Text = "View &help";
            this.viewhelpToolStripMenuItem.Click += new System.EventHandler(this.OnHelpViewHelpClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(201, 6);
            // 
            // SieFileDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(749, 426);
            this.Controls.Add(this._mainPanel);
            this.Controls.Add(this._menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SieFileDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "XR Download Manager SIE Viewer";
            ((System.ComponentModel.ISupportInitialize)(this._channelList)).EndInit();
            this._mainPanel.ResumeLayout(false);
            this._tabControl.ResumeLayout(false);
            this._channelsTab.ResumeLayout(false);
            this._channelsTab.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Filled by the data source set in CreateSieDialog; its SelectedObjects are SieChannel
        /// instances.
        /// </summary>
        private BrightIdeasSoftware.DataListView _channelList;
        private BrightIdeasSoftware.OLVColumn _channelList_NameColumn;
        private BrightIdeasSoftware.OLVColumn _channelList_RawFormatColumn;
        private System.Windows.Forms.ImageList _imageList;
        private System.Windows.Forms.Panel _mainPanel;
        private BrightIdeasSoftware.OLVColumn _channelList_SampleRateColumn;
        private BrightIdeasSoftware.OLVColumn _channelList_DescriptionColumn;
        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_File;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_File_OpenSieFile;
        private System.Windows.Forms.ToolStripSeparator _menuStrip_File_Separator;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_File_Exit;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_Help;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_Help_About;
        private System.Windows.Forms.ToolStripMenuItem _menuStrip_Help_SeldavikWebsite;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _channelsTab;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _extractButton;
        private System.Windows.Forms.ToolStripMenuItem viewhelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
