/*
 * Offers a default output path next to the SIE file, then, on Extract, runs a ProgressDialog whose
 * background work streams the channel through a libsie spigot and appends every raw message's
 * bytes to one file. The work and the handler share three captured locals: the message and byte
 * counts and an outcome text. ShowDialog returns only after the work has returned, so the status
 * line reads them once they are final.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Quatezo.DownloadManager.libsie;

namespace Quatezo.DownloadManager
{
    /// <summary>
    /// Dialog that writes a channel's raw messages, in order, into one file.
    /// </summary>
    public class ExtractionForm : Form
    {
        /// <summary>
        /// Kept for the Extract handler, which attaches the spigot to this channel.
        /// </summary>
        private SieChannel _channel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtractionForm"/> class for a channel whose
        /// raw type is CAN, Video, GPS or Text.
        /// </summary>
        public ExtractionForm(SieFile file, SieChannel channel)
        {
            InitializeComponent();

            _channel = channel;

            // For "C:\data\run1.sie" and channel "CAN/1" this gives "run1_CAN/1", which the next
            // step turns into "run1_CAN_1".
            string name = Path.GetFileNameWithoutExtension(file.FileName) + "_" + channel.Name;

            // Characters that can't stand in a file name, such as '/', become '_'.
            name = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));

            this.Text = "Extract raw data - " + channel.Name;
            // GetFullPath lets a relative file name still yield a directory. Any raw type other
            // than Video, GPS or Text gets ".bin", so the CAN example becomes
            // "C:\data\run1_CAN_1.bin".
            _pathBox.Text = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file.FileName)), name + GetExtension(SieFileDialog.GetRawType(channel)));
        }

        /// <summary>
        /// Gets the file extension for a raw type.
        /// </summary>
        private static string GetExtension(string rawType)
        {
            switch (rawType)
            {
                case "Video":
                    return ".mjpeg";
                case "GPS":
                    return ".nmea";
                case "Text":
                    return ".txt";
                default:
                    return ".bin";
            }
        }

        /// <summary>
        /// Called when the Browse button is clicked.
        /// </summary>
        private void OnBrowseButtonClick(object sender, EventArgs e)
        {
            // The save dialog opens at the path currently typed.
            _saveFileDialog.FileName = _pathBox.Text;

            if (_saveFileDialog.ShowDialog(this) == DialogResult.OK)
                _pathBox.Text = _saveFileDialog.FileName;
        }

        /// <summary>
        /// Called when the Extract button is clicked.
        /// </summary>
        private void OnExtractButtonClick(object sender, EventArgs e)
        {
            // A blank or all-space path only shows a warning, and nothing is written.
            string path = _pathBox.Text.Trim();

            if (path.Length == 0)
            {
                MessageBox.Show(this, "Please enter the file to write the raw data to.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // ProgressDialog cancels this on Cancel or close. The loop checks it once per spigot
            // output, so a cancelled run leaves the part already written in the file.
            CancellationTokenSource tokenSource = new CancellationTokenSource();
            long messages = 0;
            long bytes = 0;
            string outcome = null;

            // This lambda runs on ProgressDialog's background thread, so it changes the dialog's
            // controls only through BeginInvoke.
            new ProgressDialog(o =>
            {
                ProgressDialog dialog = (ProgressDialog)o;
                dialog.BeginInvoke((MethodInvoker)(() => { dialog.Message = "Extracting " + _channel.Name + "..."; }));

                // The spigot is released in the finally below, whether the copy ends, is cancelled
                // or fails.
                IntPtr spigot = libsie.libsie.sie_attach_spigot(_channel);

                try
                {
                    // File.Create replaces any existing file at the path.
                    using (FileStream stream = File.Create(path))
                    {
                        // Seeking to the end gives the block count, by which progress is shown.
                        double blocks = (ulong)libsie.libsie.sie_spigot_seek(spigot, new UIntPtr(ulong.MaxValue));
                        // The seek to the end moved the spigot, so it is rewound to block zero
                        // before reading.
                        libsie.libsie.sie_spigot_seek(spigot, UIntPtr.Zero);

                        IntPtr output;
                        // This is the stride for walking the unmanaged array of sie_raw rows.
                        int rowSize = Marshal.SizeOf(typeof(libsie.libsie.sie_raw));

                        while ((output = libsie.libsie.sie_spigot_get(spigot)) != IntPtr.Zero)
                        {
                            tokenSource.Token.ThrowIfCancellationRequested();

                            long rows = (long)(ulong)libsie.libsie.sie_output_get_num_rows(output);
                            IntPtr raw = libsie.libsie.sie_output_get_raw(output, new UIntPtr(1));

                            for (long row = 0; row < rows; row++)
                            {
                                // The row's address is the array base plus row times the stride.
                                // On a 64-bit process a sie_raw takes 24 bytes, so row 2 starts 48
                                // bytes in.
                                libsie.libsie.sie_raw message = (libsie.libsie.sie_raw)Marshal.PtrToStructure(new IntPtr(raw.ToInt64() + row * rowSize), typeof(libsie.libsie.sie_raw));
                                // The message's size bytes are copied from native memory into this
                                // buffer and then written in row order.
                                byte[] buffer = new byte[(ulong)message.size];

                                Marshal.Copy(message.ptr, buffer, 0, buffer.Length);
                                stream.Write(buffer, 0, buffer.Length);
                                messages++;
                                bytes += buffer.Length;
                            }

                            // For example, 50 of 200 blocks read gives 0.25, which ProgressDialog
                            // shows as 250 of its 1000 steps.
                            double progress = (ulong)libsie.libsie.sie_spigot_tell(spigot) / blocks;
                            dialog.BeginInvoke((MethodInvoker)(() => { dialog.Progress = progress; }));
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Catching cancellation here keeps the error callback from running. This text
                    // then replaces the counts in the status line.
                    outcome = "Extraction cancelled.";
                }
                finally
                {
                    libsie.libsie.sie_release(spigot);
                }
            },
            tokenSource,
            (err) =>
            {
                // ProgressDialog calls this on its own thread with the message of any other
                // exception the work threw. Setting outcome keeps partial counts out of the status
                // line.
                outcome = "Extraction failed.";
                MessageBox.Show(this, "The raw data could not be extracted.\n\n" + err, "Error Extracting Raw Data",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }).ShowDialog(this);

            // With no outcome set, the counts are shown, for example "Wrote 120 messages (…) to
            // run1_CAN_1.bin."
            _statusLabel.Text = outcome ?? string.Format("Wrote {0} messages ({1}) to {2}.", messages, ByteCountRenderer.RenderSize(bytes), Path.GetFileName(path));
        }

        /// <summary>
        /// Called when the Close button is clicked.
        /// </summary>
        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        #region Private Methods

        /// <summary>
        /// Initializes the form controls.
        /// </summary>
        private void InitializeComponent()
        {
            this._pathLabel = new System.Windows.Forms.Label();
            this._pathBox = new System.Windows.Forms.TextBox();
            this._browseButton = new System.Windows.Forms.Button();
            this._statusLabel = new System.Windows.Forms.Label();
            this._extractButton = new System.Windows.Forms.Button();
            this._closeButton = new System.Windows.Forms.Button();
            this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // _pathLabel
            // 
            this._pathLabel.AutoSize = true;
            this._pathLabel.Location = new System.Drawing.Point(12, 15);
            this._pathLabel.Name = "_pathLabel";
            this._pathLabel.TabIndex = 0;
            this._pathLabel.Text = "Write the raw data to:";
            // 
            // _pathBox
            // 
            this._pathBox.Location = new System.Drawing.Point(12, 38);
            this._pathBox.Name = "_pathBox";
            this._pathBox.Size = new System.Drawing.Size(440, 22);
            this._pathBox.TabIndex = 1;
            // 
            // _browseButton
            // 
            this._browseButton.Location = new System.Drawing.Point(458, 36);
            this._browseButton.Name = "_browseButton";
            this._browseButton.Size = new System.Drawing.Size(90, 27);
            this._browseButton.TabIndex = 2;
            this._browseButton.Text = "&Browse...";
            this._browseButton.Click += new System.EventHandler(this.OnBrowseButtonClick);
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoEllipsis = true;
            this._statusLabel.Location = new System.Drawing.Point(12, 72);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(536, 20);
            this._statusLabel.TabIndex = 3;
            // 
            // _extractButton
            // 
            this._extractButton.Location = new System.Drawing.Point(362, 102);
            this._extractButton.Name = "_extractButton";
            this._extractButton.Size = new System.Drawing.Size(90, 27);
            this._extractButton.TabIndex = 4;
            this._extractButton.Text = "&Extract";
            this._extractButton.Click += new System.EventHandler(this.OnExtractButtonClick);
            // 
            // _closeButton
            // 
            this._closeButton.Location = new System.Drawing.Point(458, 102);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(90, 27);
            this._closeButton.TabIndex = 5;
            this._closeButton.Text = "&Close";
            this._closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // _saveFileDialog
            // 
            this._saveFileDialog.Filter = "All files (*.*)|*.*";
            this._saveFileDialog.Title = "Extract Raw Data";
            // 
            // ExtractionForm
            // 
            this.AcceptButton = this._extractButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.ClientSize = new System.Drawing.Size(560, 141);
            this.Controls.Add(this._pathLabel);
            this.Controls.Add(this._pathBox);
            this.Controls.Add(this._browseButton);
            this.Controls.Add(this._statusLabel);
            this.Controls.Add(this._extractButton);
            this.Controls.Add(this._closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtractionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Extract raw data";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label _pathLabel;
        private System.Windows.Forms.TextBox _pathBox;
        private System.Windows.Forms.Button _browseButton;
        /// <summary>
        /// This holds the result of the most recent extraction.
        /// </summary>
        private System.Windows.Forms.Label _statusLabel;
        private System.Windows.Forms.Button _extractButton;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.SaveFileDialog _saveFileDialog;
    }
}
