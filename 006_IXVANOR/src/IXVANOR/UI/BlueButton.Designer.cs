using System.Windows.Forms;

namespace IXVANOR.UI
{
    public partial class BlueButton
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button m_button;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void CreateUI()
        {
            this.m_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_button
            // 
            this.m_button.BackgroundImage = Core.ImageResources.button_signin_background_normal;
            this.m_button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_button.FlatAppearance.BorderSize = 0;
            this.m_button.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.m_button.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.m_button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_button.Font = new System.Drawing.Font(Core.StringTable.Decode(627), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_button.ForeColor = System.Drawing.Color.White;
            this.m_button.Location = new System.Drawing.Point(0, 0);
            this.m_button.Name = Core.StringTable.Decode(638);
            this.m_button.Size = new System.Drawing.Size(188, 38);
            this.m_button.TabIndex = 0;
            this.m_button.Text = Core.StringTable.Decode(651);
            this.m_button.UseVisualStyleBackColor = true;
            this.m_button.Click += new System.EventHandler(this.Button_Click1);

            // 
            // BlueButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.m_button);
            this.Name = Core.StringTable.Decode(664);
            this.Size = new System.Drawing.Size(188, 38);
            this.ResumeLayout(false);
        }
    }
}
