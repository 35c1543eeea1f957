/*
 * Shows a small balloon alert near the bottom-right corner of the primary screen saying a new
 * version of the given product is available, with a link label that opens the supplied url.
 * Loading the alert starts a five-second timer. When that timer ticks, or the user clicks either
 * close target, StopAndDispose stops the timer and closes the alert. If the url cannot be opened,
 * the text changes to a not-available message and the timer interval becomes fifteen seconds.
 */
using DevComponents.DotNetBar;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using IXVANOR.Product;
using RNLocalization;

namespace IXVANOR.UI
{
    public class AlertCustom : Balloon
    {
        /// <summary>
        /// Set once in the constructor and handed to Process.Start when the link label is clicked.
        /// </summary>
        readonly string url;
        private LabelX labelX1;
        private System.Windows.Forms.Timer timerSeeAlert;

        #region Constructor

        public AlertCustom(IxvanorProduct product, Image iconImage, string url)
        {
            InitializeComponent();
            this.iconImage.BackgroundImage = iconImage;
            this.LabelX2.Text = string.Format(Localize.sA_new_version_of_RhinoNest_is_available_, product.Name);
            labelX1.Text = Localize.sUpdate_now___;
            this.url = url;
            // Sits 10 pixels left of the working area's right edge and flush with its bottom. For
            // example, with a right edge of 1920 and a Width of 302, x = 1920 - 302 - 10 = 1608.
            Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Right - Width - 10, Screen.PrimaryScreen.WorkingArea.Bottom - Height);
        }

        #endregion

        #region Mouse Events

        private void labelX1_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void labelX1_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Any exception from launching the url is caught here. The alert then shows the
        /// not-available text and clears the link so it cannot be clicked again.
        /// </summary>
        private void labelX1_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception)
            {
                LabelX2.Text = Localize.sNot_available;
                labelX1.Text = string.Empty;
                timerSeeAlert.Interval = 15000;
            }
        }

        /// <summary>
        /// The timer is created here rather than in the constructor, so the countdown starts only
        /// when the alert loads.
        /// </summary>
        private void AlertCustom_Load(object sender, EventArgs e)
        {
            timerSeeAlert = new Timer { Interval = 5000 };
            timerSeeAlert.Tick += TimerSeeAlert_Tick;
            timerSeeAlert.Enabled = true;
        }

        private void TimerSeeAlert_Tick(object sender, EventArgs e)
        {
            StopAndDispose();
        }

        private void AlertCustom_CloseButtonClick(object sender, EventArgs e)
        {
            StopAndDispose();
        }

        /// <summary>
        /// The timer tick, the balloon's close button and the transparent labelX3 all end here. The
        /// timer is stopped and disposed before Close.
        /// </summary>
        private void StopAndDispose()
        {
            timerSeeAlert.Stop();
            timerSeeAlert.Dispose();
            this.Close();
        }

        #endregion

        #region Dispose and Initialize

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

        private System.Windows.Forms.PictureBox iconImage;
        private System.Windows.Forms.Label labelX3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private DevComponents.DotNetBar.LabelX LabelX2;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// labelX3 has transparent text in the top-right corner and serves as a hidden click area
        /// that closes the alert.
        /// </summary>
        private void InitializeComponent()
        {
            labelX1 = new DevComponents.DotNetBar.LabelX();
            LabelX2 = new DevComponents.DotNetBar.LabelX();
            panel1 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            iconImage = new System.Windows.Forms.PictureBox();
            labelX3 = new System.Windows.Forms.Label();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)iconImage).BeginInit();
            SuspendLayout();

            //labelX1
            labelX1.BackColor = System.Drawing.Color.Transparent;
            labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Dock = System.Windows.Forms.DockStyle.Fill;
            labelX1.Font = new Font("Tahoma", 9.75F, ((FontStyle.Bold | FontStyle.Underline)), GraphicsUnit.Point, ((byte)(0)));
            labelX1.Location = new System.Drawing.Point(0, 56);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(207, 19);
            labelX1.TabIndex = 7;
            labelX1.Text = "labelX1";
            labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            labelX1.WordWrap = true;
            labelX1.Click += new System.EventHandler(labelX1_Click);
            labelX1.MouseEnter += new System.EventHandler(labelX1_MouseEnter);
            labelX1.MouseLeave += new System.EventHandler(labelX1_MouseLeave);

            //LabelX2
            LabelX2.BackColor = System.Drawing.Color.Transparent;
            LabelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            LabelX2.Dock = System.Windows.Forms.DockStyle.Top;
            LabelX2.Font = new Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            LabelX2.Location = new System.Drawing.Point(0, 0);
            LabelX2.Name = "LabelX2";
            LabelX2.Size = new System.Drawing.Size(207, 56);
            LabelX2.TabIndex = 6;
            LabelX2.Text = "labelX2";
            LabelX2.TextAlignment = System.Drawing.StringAlignment.Center;
            LabelX2.WordWrap = true;

            //panel1
            panel1.BackColor = System.Drawing.Color.Transparent;
            panel1.Controls.Add(labelX3);
            panel1.Controls.Add(panel2);
            panel1.Controls.Add(iconImage);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(10, 20, 10, 10);
            panel1.Size = new System.Drawing.Size(302, 105);
            panel1.TabIndex = 8;

            //panel2
            panel2.Controls.Add(labelX1);
            panel2.Controls.Add(LabelX2);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(85, 20);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(207, 75);
            panel2.TabIndex = 8;

            //iconImage
            iconImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            iconImage.Dock = System.Windows.Forms.DockStyle.Left;
            iconImage.Location = new System.Drawing.Point(10, 20);
            iconImage.Name = "iconImage";
            iconImage.Size = new System.Drawing.Size(75, 75);
            iconImage.TabIndex = 9;
            iconImage.TabStop = false;

            //labelX3
            labelX3.Anchor = ((AnchorStyles)((AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right)
               ));
            labelX3.ForeColor = System.Drawing.Color.Transparent;
            labelX3.Location = new System.Drawing.Point(278, 3);
            labelX3.Name = "labelX3";
            labelX3.Size = new System.Drawing.Size(24, 14);
            labelX3.TabIndex = 10;
            labelX3.Click += new System.EventHandler(AlertCustom_CloseButtonClick);

            //AlertCustom
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            BackColor2 = System.Drawing.Color.FromArgb(201, 217, 239);
            BorderColor = System.Drawing.Color.FromArgb(101, 147, 207);
            ClientSize = new System.Drawing.Size(302, 105);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 8F, ((FontStyle.Bold)));
            ForeColor = System.Drawing.Color.FromArgb(76, 76, 76);
            Location = new System.Drawing.Point(0, 0);
            Name = "AlertCustom";
            Style = DevComponents.DotNetBar.eBallonStyle.Office2007Alert;
            CloseButtonClick += new System.EventHandler(AlertCustom_CloseButtonClick);
            Load += AlertCustom_Load;
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)iconImage).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
