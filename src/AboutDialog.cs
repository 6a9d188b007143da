using System;
using System.Reflection;
using System.Windows.Forms;

namespace Quatezo.DownloadManager
{
    /// <summary>
    /// Dialog that shows the product's name, version and copyright.
    /// </summary>
    public class AboutDialog : Form
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AboutDialog"/> class from the assembly's attributes.
        /// </summary>
        public AboutDialog()
        {
            // This must run first, because the labels assigned below are created here.
            InitializeComponent();

            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));

            this.Text = "About " + Application.ProductName;
            _productLabel.Text = Application.ProductName + " " + Application.ProductVersion;
            _copyrightLabel.Text = (copyright == null) ? "" : copyright.Copyright;
        }

        #region Private Methods

        /// <summary>
        /// Initializes the form controls.
        /// </summary>
        private void InitializeComponent()
        {
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._productLabel = new System.Windows.Forms.Label();
            this._copyrightLabel = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _pictureBox
            // 
            this._pictureBox.Image = global::Quatezo.DownloadManager.Properties.Resources.about_somatxr;
            this._pictureBox.Location = new System.Drawing.Point(12, 12);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(128, 128);
            this._pictureBox.TabIndex = 0;
            this._pictureBox.TabStop = false;
            // 
            // _productLabel
            // 
            this._productLabel.AutoSize = true;
            this._productLabel.Location = new System.Drawing.Point(156, 20);
            this._productLabel.Name = "_productLabel";
            this._productLabel.TabIndex = 1;
            // 
            // _copyrightLabel
            // 
            this._copyrightLabel.AutoSize = true;
            this._copyrightLabel.Location = new System.Drawing.Point(156, 50);
            this._copyrightLabel.Name = "_copyrightLabel";
            this._copyrightLabel.TabIndex = 2;
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(357, 113);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 27);
            this._okButton.TabIndex = 3;
            this._okButton.Text = "OK";
            // 
            // AboutDialog
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._okButton;
            this.ClientSize = new System.Drawing.Size(444, 152);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._productLabel);
            this.Controls.Add(this._copyrightLabel);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _productLabel;
        private System.Windows.Forms.Label _copyrightLabel;
        private System.Windows.Forms.Button _okButton;
    }
}
