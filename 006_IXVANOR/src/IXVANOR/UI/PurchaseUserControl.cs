/*
 * Purchase tile that stacks an image, a description and a button in a single-column table. The
 * public constructor fills these in after the designer layout is built. The button's click is
 * raised to subscribers as ButtonClick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core;

namespace IXVANOR.UI
{
    public class PurchaseUserControl : UserControl
    {
        private IContainer components;

        private TableLayoutPanel tableLayoutPanel;

        private PictureBox pictureBox;

        private BlueButton button;

        private Label descriptionLabel;

        /// <summary>
        /// Chains to the protected constructor first so that the child controls exist before they
        /// are assigned.
        /// </summary>
        public PurchaseUserControl(Image img, string buttonText, string labelText) : this()
        {
            this.pictureBox.BackgroundImage = img;
            this.button.SetText(buttonText);
            this.descriptionLabel.Text = labelText;
        }

        protected PurchaseUserControl()
        {
            this.InitializeComponent();
        }

        public event EventHandler ButtonClick;

        /// <summary>
        /// Re-raises the inner button's event unchanged, so sender is the button and not this
        /// control.
        /// </summary>
        private void Button_ButtonClick(object sender, EventArgs e)
        {
            this.ButtonClick?.Invoke(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.descriptionLabel = new Label();
            this.button = new BlueButton();
            this.pictureBox = new PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            this.SuspendLayout();

            // tableLayoutPanel
            this.tableLayoutPanel.BackgroundImageLayout = ImageLayout.Center;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.pictureBox, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.button, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.descriptionLabel, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = StringTable.Decode(947);
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 72F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 18F));
            this.tableLayoutPanel.Size = new Size(254, 336);
            this.tableLayoutPanel.TabIndex = 0;

            // descriptionLabel
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Dock = DockStyle.Fill;
            this.descriptionLabel.Font = new Font(StringTable.Decode(1209), 9.75F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.descriptionLabel.ForeColor = Color.FromArgb(170, 170, 170);
            this.descriptionLabel.Location = new Point(3, 241);
            this.descriptionLabel.Name = StringTable.Decode(1238);
            this.descriptionLabel.Size = new Size(248, 33);
            this.descriptionLabel.TabIndex = 2;
            this.descriptionLabel.TextAlign = ContentAlignment.TopCenter;

            // button
            this.button.BackColor = Color.Transparent;
            this.button.BackgroundImageLayout = ImageLayout.Stretch;
            this.button.Dock = DockStyle.Fill;
            this.button.Location = new Point(3, 277);
            this.button.Name = StringTable.Decode(1271);
            this.button.Size = new Size(248, 56);
            this.button.TabIndex = 1;
            this.button.ButtonClick += new EventHandler(this.Button_ButtonClick);

            // pictureBox
            this.pictureBox.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox.Dock = DockStyle.Fill;
            this.pictureBox.Location = new Point(3, 3);
            this.pictureBox.Name = StringTable.Decode(1292);
            this.pictureBox.Size = new Size(248, 235);
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;

            // PurchaseUserControl
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = StringTable.Decode(1313);
            this.Size = new Size(254, 336);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)this.pictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }
}
