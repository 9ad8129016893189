/*
 * A fixed dialog that shows a zoomed picture, a bold title, a read-only scrolling text box and an
 * OK button that Enter and Escape both trigger; SetInfoText fills the text box after construction.
 */
using System.Windows.Forms;

namespace Galdanor.Irrgarten.Solver
{
	/// <summary>
	/// Zeigt das Info-Bild, den Programmtitel und einen Info-Text zum aktuellen Irrgarten.
	/// </summary>
	public class AboutDialog : Form
	{
		#region Designer Generated Code

		private System.Windows.Forms.PictureBox pictureBoxAbout;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxInfo;
		private System.Windows.Forms.Button buttonOK;

		private void InitializeComponent()
		{
			this.pictureBoxAbout = new System.Windows.Forms.PictureBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxInfo = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAbout)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxAbout
			// 
			this.pictureBoxAbout.Image = Galdanor.Irrgarten.Solver.Properties.Resources.About;
			this.pictureBoxAbout.Location = new System.Drawing.Point(12, 12);
			this.pictureBoxAbout.Name = "pictureBoxAbout";
			this.pictureBoxAbout.Size = new System.Drawing.Size(128, 128);
			this.pictureBoxAbout.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxAbout.TabIndex = 0;
			this.pictureBoxAbout.TabStop = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(152, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(320, 24);
			this.labelTitle.TabIndex = 1;
			this.labelTitle.Text = "Irrgarten-Lösungsassistent";
			// 
			// textBoxInfo
			// 
			this.textBoxInfo.Location = new System.Drawing.Point(152, 44);
			this.textBoxInfo.Multiline = true;
			this.textBoxInfo.Name = "textBoxInfo";
			this.textBoxInfo.ReadOnly = true;
			this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxInfo.Size = new System.Drawing.Size(320, 96);
			this.textBoxInfo.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(397, 152);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(484, 187);
			this.Controls.Add(this.pictureBoxAbout);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.textBoxInfo);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Über...";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxAbout)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public AboutDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setzt den Text, den das Info-Feld zeigt.
		/// </summary>
		public void SetInfoText(string text)
		{
			textBoxInfo.Text = text;
		}
	}
}
