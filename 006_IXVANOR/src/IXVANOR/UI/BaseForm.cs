/*
 * Provides a borderless, centred window with a header holding a brand image, a logo image and a
 * close button. Derived forms put pages into the content panel with AddContent. They then call
 * ShowControl so that only the page at the given position is visible.
 */
using System;
using System.Windows.Forms;
using Core;

namespace IXVANOR.UI
{
    public class BaseForm : Form
    {
        #region Constructors

        public BaseForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Pages start hidden and fill the panel. Their index is their position in
        /// panelContent.Controls, so it follows the order they were added.
        /// </summary>
        protected void AddContent(UserControl control)
        {
            control.Visible = false;
            control.Dock = DockStyle.Fill;
            panelContent.Controls.Add(control);
        }

        /// <summary>
        /// An index outside the panel's range returns early and leaves current visibility
        /// unchanged. For example, with three pages, ShowControl(1) shows the second page and hides
        /// the other two.
        /// </summary>
        protected void ShowControl(int index)
        {
            if (index < 0 || index >= panelContent.Controls.Count)
                return;

            for (var i = 0; i < panelContent.Controls.Count; i++)
                panelContent.Controls[i].Visible = (i == index);
        }

        protected void ImageVisible(bool visible)
        {
            imageLogo.Visible = visible;
        }

        #endregion

        #region Events

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Repaints the table holding the brand and logo images each time the form becomes active.
        /// </summary>
        private void BaseForm_Activated(object sender, EventArgs e)
        {
            tableLayoutPanel2.Refresh();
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

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.PictureBox imageLogo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox imageBrand;

        /// <summary>
        /// The form has no border, so btnClose in the header's top-right cell is its own close
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            panelContent = new System.Windows.Forms.Panel();
            panelHeader = new System.Windows.Forms.Panel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            btnClose = new System.Windows.Forms.Button();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            imageLogo = new System.Windows.Forms.PictureBox();
            imageBrand = new System.Windows.Forms.PictureBox();
            panelHeader.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imageLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imageBrand).BeginInit();
            SuspendLayout();

            //panelContent
            panelContent.BackColor = System.Drawing.Color.Transparent;
            panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            panelContent.Location = new System.Drawing.Point(0, 120);
            panelContent.Margin = new System.Windows.Forms.Padding(0);
            panelContent.Name = "panel1";
            panelContent.Size = new System.Drawing.Size(885, 421);
            panelContent.TabIndex = 0;

            //panelHeader
            panelHeader.BackColor = System.Drawing.Color.Transparent;
            panelHeader.Controls.Add(tableLayoutPanel1);
            panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeader.Location = new System.Drawing.Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new System.Drawing.Size(885, 120);
            panelHeader.TabIndex = 1;

            //tableLayoutPanel1
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(btnClose, 2, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(885, 120);
            tableLayoutPanel1.TabIndex = 3;

            //btnClose
            btnClose.BackgroundImage = ImageResources.close;
            btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btnClose.Dock = System.Windows.Forms.DockStyle.Right;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClose.Location = new System.Drawing.Point(860, 3);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(22, 19);
            btnClose.TabIndex = 0;
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new System.EventHandler(btnClose_Click);

            //tableLayoutPanel2
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel2.Controls.Add(imageLogo, 0, 1);
            tableLayoutPanel2.Controls.Add(imageBrand, 0, 0);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(320, 28);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            tableLayoutPanel2.Size = new System.Drawing.Size(244, 89);
            tableLayoutPanel2.TabIndex = 1;

            //imageLogo
            imageLogo.BackgroundImage = ImageResources.accountCredentials;
            imageLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            imageLogo.Dock = System.Windows.Forms.DockStyle.Bottom;
            imageLogo.InitialImage = null;
            imageLogo.Location = new System.Drawing.Point(3, 56);
            imageLogo.Name = "imageLogo";
            imageLogo.Size = new System.Drawing.Size(238, 30);
            imageLogo.TabIndex = 0;
            imageLogo.TabStop = false;

            //imageBrand
            imageBrand.BackgroundImage = ImageResources.vallevel_logo;
            imageBrand.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            imageBrand.Dock = System.Windows.Forms.DockStyle.Fill;
            imageBrand.Location = new System.Drawing.Point(0, 0);
            imageBrand.Margin = new System.Windows.Forms.Padding(0);
            imageBrand.Name = "imageBrand";
            imageBrand.Size = new System.Drawing.Size(244, 53);
            imageBrand.TabIndex = 1;
            imageBrand.TabStop = false;

            //BaseForm
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(42, 43, 45);
            BackgroundImage = ImageResources.form_background;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(885, 541);
            Controls.Add(panelContent);
            Controls.Add(panelHeader);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "BaseForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "BaseForm";
            Activated += new System.EventHandler(BaseForm_Activated);
            panelHeader.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)imageLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)imageBrand).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
