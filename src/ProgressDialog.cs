using System;
using System.Threading;
using System.Windows.Forms;

namespace Quatezo.DownloadManager
{
    /// <summary>
    /// Dialog that runs a piece of work on a background thread, showing its message and progress.
    /// </summary>
    public class ProgressDialog : Form
    {
        private Action<object> _work;
        private CancellationTokenSource _tokenSource;
        private Action<string> _error;

        /// <summary>
        /// Set on the dialog's thread once the work has returned, so the dialog may close.
        /// </summary>
        private bool _done = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressDialog"/> class.
        /// </summary>
        /// <param name="work">The work, run with this dialog as its argument once the dialog is shown.</param>
        /// <param name="tokenSource">Cancelled when the user cancels or closes the dialog.</param>
        /// <param name="error">Called on the dialog's thread with the message of an exception the work threw.</param>
        public ProgressDialog(Action<object> work, CancellationTokenSource tokenSource, Action<string> error)
        {
            InitializeComponent();

            _work = work;
            _tokenSource = tokenSource;
            _error = error;
        }

        /// <summary>
        /// Sets the message shown above the progress bar.
        /// </summary>
        public string Message
        {
            set { _messageLabel.Text = value; }
        }

        /// <summary>
        /// Sets the progress, from 0 to 1.
        /// </summary>
        public double Progress
        {
            set { _progressBar.Value = (int)(value * _progressBar.Maximum); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            Thread thread = new Thread(() =>
            {
                try
                {
                    _work(this);
                }
                catch (Exception ex)
                {
                    Invoke((MethodInvoker)(() => _error(ex.Message)));
                }

                BeginInvoke((MethodInvoker)(() => { _done = true; Close(); }));
            });

            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Cancel and the close box ask the work to stop; the dialog closes when it has.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_done)
            {
                _tokenSource.Cancel();
                _cancelButton.Enabled = false;
                e.Cancel = true;
            }

            base.OnFormClosing(e);
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        #region Private Methods

        /// <summary>
        /// Initializes the form controls.
        /// </summary>
        private void InitializeComponent()
        {
            this._messageLabel = new System.Windows.Forms.Label();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _messageLabel
            // 
            this._messageLabel.AutoEllipsis = true;
            this._messageLabel.Location = new System.Drawing.Point(12, 12);
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.Size = new System.Drawing.Size(376, 20);
            this._messageLabel.TabIndex = 0;
            // 
            // _progressBar
            // 
            this._progressBar.Location = new System.Drawing.Point(12, 38);
            this._progressBar.Maximum = 1000;
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(376, 23);
            this._progressBar.TabIndex = 1;
            // 
            // _cancelButton
            // 
            this._cancelButton.Location = new System.Drawing.Point(313, 72);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 27);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 111);
            this.Controls.Add(this._messageLabel);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Please wait";
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Label _messageLabel;
        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.Button _cancelButton;
    }
}
