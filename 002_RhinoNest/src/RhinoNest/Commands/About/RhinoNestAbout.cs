/*
 * Shows a borderless about form with the plugin version and a website label, opened modally over
 * the Rhino main window by the RhinoNestAbout command. Any key press or mouse press on the form
 * closes it. Clicking the website label starts the system handler for its address.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;


namespace RhinoNest.Commands.About
{
	
	public class AboutDlg : System.Windows.Forms.Form
	{
		

		private System.ComponentModel.IContainer components;
		
		public AboutDlg()
		{
			InitializeComponent();
		}
		
		void AboutDlg_KeyDown(object sender, KeyEventArgs e)
		{
			Close();
		}
		
		void AboutDlg_Load(object sender, EventArgs e)
		{
			// Replaces the designer placeholder text "Version" with the plugin's version string
			// once the form loads.
			versionLabel.Text =  RhinoNestPlugin.ThePlugin.Version;
		}

		void AboutDlg_MouseDown(object sender, MouseEventArgs e)
		{
			Close();
		}
	
		void LabelLinkClicked(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.nesting-tools.example");
		}
		
		/// <summary>
		/// Disposes designer-created components only on an explicit dispose, then lets the base
		/// Form release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDlg));
			this.versionLabel = new System.Windows.Forms.Label();
			this.websiteLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// versionLabel
			// 
			this.versionLabel.BackColor = System.Drawing.Color.Transparent;
			this.versionLabel.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.versionLabel.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.versionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.versionLabel.Location = new System.Drawing.Point(12, 174);
			this.versionLabel.Name = "labelVersion";
			this.versionLabel.Size = new System.Drawing.Size(477, 26);
			this.versionLabel.TabIndex = 0;
			this.versionLabel.Text = "Version";
			this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// websiteLabel
			// 
			this.websiteLabel.BackColor = System.Drawing.Color.Transparent;
			this.websiteLabel.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.websiteLabel.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.websiteLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.websiteLabel.Location = new System.Drawing.Point(1, 432);
			this.websiteLabel.Margin = new System.Windows.Forms.Padding(3);
			this.websiteLabel.Name = "labelURL";
			this.websiteLabel.Size = new System.Drawing.Size(415, 26);
			this.websiteLabel.TabIndex = 1;
			this.websiteLabel.Text = "http://www.nesting-tools.example";
			this.websiteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.websiteLabel.Click += new System.EventHandler(this.LabelLinkClicked);
			// 
			// AboutDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(416, 622);
			this.Controls.Add(this.websiteLabel);
			this.Controls.Add(this.versionLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AboutDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "AboutDlg";
			this.Load += new System.EventHandler(this.AboutDlg_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AboutDlg_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AboutDlg_MouseDown);
			this.ResumeLayout(false);
		}
		internal System.Windows.Forms.Label versionLabel;
		internal System.Windows.Forms.Label websiteLabel;

		#endregion
	}

	[System.Runtime.InteropServices.Guid("cf10cf1e-9218-402f-9580-6d16cafe0a3e")]
	public class RhinoNestAbout : Rhino.Commands.Command
	{
		/// <summary>
		/// Rhino creates the command object; the constructor records it so the static Instance
		/// property can return it.
		/// </summary>
		public RhinoNestAbout()
		{
			_instance = this;
		}
		
		///<summary>The only instance of the RhinoNestAbout command.</summary>
		static RhinoNestAbout _instance;
		public static RhinoNestAbout Instance
		{
			get { return _instance; }
		}
		
		public override string EnglishName
		{
			get { return RNLocalization.Common.comRhinoNestAbout; }
		}
		
		public override string LocalName
		{
			get { return RNLocalization.Localize.comRhinoNestAbout; }
		}
		
		protected override Rhino.Commands.Result RunCommand(RhinoDoc doc, RunMode mode)
		{
			var about = new AboutDlg();
			
			// ShowDialog blocks until the form closes, so the command returns only after the user
			// has dismissed it. The result is Success however the form was closed.
			about.ShowDialog(RhinoApp.MainApplicationWindow);
			return Result.Success;
		}
	}
}
