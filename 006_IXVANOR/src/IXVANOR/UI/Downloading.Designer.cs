using System;
using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class Downloading
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelDescription;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private PictureBox pictureBox1;
        private Progress<long> m_progress;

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

        private void CreateUI()
        {
            this.labelDescription = new System.Windows.Forms.Label();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();

            this.labelDescription.AutoSize = true;
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Font = new System.Drawing.Font(Core.StringTable.Decode(101), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.Location = new System.Drawing.Point(139, 70);
            this.labelDescription.Name = Core.StringTable.Decode(685);
            this.labelDescription.Size = new System.Drawing.Size(155, 15);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = Core.StringTable.Decode(704);

            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBarX1.Location = new System.Drawing.Point(5, 88);
            this.progressBarX1.Name = Core.StringTable.Decode(745);
            this.progressBarX1.Size = new System.Drawing.Size(292, 12);
            this.progressBarX1.TabIndex = 1;
            this.progressBarX1.Text = Core.StringTable.Decode(745);

            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = Core.ImageResources.elements_logo_85x85;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox1.Image = Core.ImageResources.elements_logo_85x85;
            this.pictureBox1.Location = new System.Drawing.Point(3, 4);
            this.pictureBox1.Name = Core.StringTable.Decode(772);
            this.pictureBox1.Size = new System.Drawing.Size(85, 85);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;

            // 
            // Downloading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(217)))), ((int)(((byte)(239)))));
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
            this.ClientSize = new System.Drawing.Size(302, 105);
            this.Controls.Add(this.progressBarX1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelDescription);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(76)))), ((int)(((byte)(76)))));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = Core.StringTable.Decode(795);
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Style = DevComponents.DotNetBar.eBallonStyle.Office2007Alert;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
