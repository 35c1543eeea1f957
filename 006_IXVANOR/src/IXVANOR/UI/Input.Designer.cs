using System.ComponentModel;
using System.Windows.Forms;

namespace IXVANOR.UI
{
    partial class Input
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void CreateUI()
        {
            this.textBox = new System.Windows.Forms.TextBox();
            this.layoutTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.layoutTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(30)))), ((int)(((byte)(31)))));
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox.Font = new System.Drawing.Font(Core.StringTable.Decode(627), 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox.ForeColor = System.Drawing.Color.White;
            this.textBox.Location = new System.Drawing.Point(10, 12);
            this.textBox.Margin = new System.Windows.Forms.Padding(0);
            this.textBox.Name = Core.StringTable.Decode(847);
            this.textBox.Size = new System.Drawing.Size(263, 18);
            this.textBox.TabIndex = 1;
            // 
            // layoutTableLayoutPanel
            // 
            this.layoutTableLayoutPanel.ColumnCount = 1;
            this.layoutTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutTableLayoutPanel.Controls.Add(this.textBox, 0, 1);
            this.layoutTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.layoutTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutTableLayoutPanel.Name = Core.StringTable.Decode(872);
            this.layoutTableLayoutPanel.Padding = new System.Windows.Forms.Padding(10);
            this.layoutTableLayoutPanel.RowCount = 3;
            this.layoutTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.layoutTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.layoutTableLayoutPanel.Size = new System.Drawing.Size(283, 44);
            this.layoutTableLayoutPanel.TabIndex = 2;
            // 
            // Input
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Core.ImageResources.input_background;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.layoutTableLayoutPanel);
            this.DoubleBuffered = true;
            this.Name = Core.StringTable.Decode(907);
            this.Size = new System.Drawing.Size(283, 44);
            this.layoutTableLayoutPanel.ResumeLayout(false);
            this.layoutTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TextBox textBox;

        private TableLayoutPanel layoutTableLayoutPanel;
    }
}
