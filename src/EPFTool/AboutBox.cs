/*
 * A fixed, non-resizable dialog that shows four static labels and is centred on its parent. The
 * constructor lays the labels out, and Dispose releases any component container before the base
 * form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPFTool
{
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label authorLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Label emailLabel;

		/// <summary>
		/// The components container is released only on an explicit dispose; a finalizer pass
		/// (disposing false) goes straight to the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.authorLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.emailLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(28, 8);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(179, 13);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "EPF Tool - EPF Viewer/Exporter";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// authorLabel
			// 
			this.authorLabel.AutoSize = true;
			this.authorLabel.Location = new System.Drawing.Point(57, 28);
			this.authorLabel.Name = "authorLabel";
			this.authorLabel.Size = new System.Drawing.Size(121, 13);
			this.authorLabel.TabIndex = 1;
			this.authorLabel.Text = "Jordan \'Quill\' Miller - 2006";
			// 
			// versionLabel
			// 
			this.versionLabel.AutoSize = true;
			this.versionLabel.Location = new System.Drawing.Point(84, 68);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(67, 13);
			this.versionLabel.TabIndex = 2;
			this.versionLabel.Text = "Version 1.0a";
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new System.Drawing.Point(63, 48);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(109, 13);
			this.emailLabel.TabIndex = 3;
			this.emailLabel.Text = "jmiller@mail.example";
			// 
			// AboutBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(234, 86);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.authorLabel);
			this.Controls.Add(this.titleLabel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About EPF Tool";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public AboutBox()
		{
			InitializeComponent();
		}
	}
}
