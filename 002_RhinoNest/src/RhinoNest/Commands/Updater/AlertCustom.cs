/*
 * Shows a pop-up balloon that announces a new plugin version, with the plugin icon, a localized
 * message and a clickable "Update now" label. The constructor calls InitializeComponent first, so
 * the controls exist before the icon and the texts are set on them. On load, the version is
 * appended to the message and a 10-second timer starts. Clicking the label opens the stored link
 * if it is an absolute http or https URI, and either that click or the timer tick closes the
 * alert.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Extension_Library;
using Rhino;
using RNLocalization;

namespace RhinoNest.Commands.Updater
{
   public class AlertCustom : Balloon
    {
        private ReflectionImage _image;
        private LabelX _A_new_version_of_RhinoNest_is_available_;
        private LabelX _Update_now___;
        private Timer _timer;
        private IContainer components;
        private ButtonItem _buttonItem;
        private string _linkToDownload;
        private string _newVersion;

        // constructor
        public AlertCustom(string newVersion, string linkToDownload)
        {
            InitializeComponent();
            Bitmap icon = Properties.Resources.RhinoNestIcon60;
            // The icon is scaled to 64x64 so that it fits inside the 70x94 image control.
            icon = icon.ResizeImage(64, 64);
            _image.Image = icon;

            _newVersion = newVersion;
            _linkToDownload = linkToDownload;

            _A_new_version_of_RhinoNest_is_available_.Text = Localize.sA_new_version_of_RhinoNest_is_available_;
            _Update_now___.Text = Localize.sUpdate_now___;
        }

        // Clean up any resources being used.
        protected override void Dispose( bool disposing )
        {
            // The container owns the timer, so disposing it also releases the timer.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new Container();
            _image = new ReflectionImage();
            _A_new_version_of_RhinoNest_is_available_ = new LabelX();
            _buttonItem = new ButtonItem();
            _Update_now___ = new LabelX();
            _timer = new Timer(components);
            SuspendLayout();

            // _image
            _image.BackColor = Color.Transparent;
            _image.BackgroundStyle.CornerType = eCornerType.Square;
            _image.Location = new Point(13, 5);
            _image.Name = "_image";
            _image.Size = new Size(70, 94);
            _image.TabIndex = 0;

            // _A_new_version_of_RhinoNest_is_available_
            _A_new_version_of_RhinoNest_is_available_.BackColor = Color.Transparent;
            _A_new_version_of_RhinoNest_is_available_.BackgroundStyle.CornerType = eCornerType.Square;
            _A_new_version_of_RhinoNest_is_available_.Font = new Font(FontFamily.GenericSansSerif, 9.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            _A_new_version_of_RhinoNest_is_available_.Location = new Point(89, 3);
            _A_new_version_of_RhinoNest_is_available_.Name = "_A_new_version_of_RhinoNest_is_available_";
            _A_new_version_of_RhinoNest_is_available_.Size = new Size(161, 62);
            _A_new_version_of_RhinoNest_is_available_.TabIndex = 3;
            _A_new_version_of_RhinoNest_is_available_.TextAlignment = StringAlignment.Center;
            _A_new_version_of_RhinoNest_is_available_.WordWrap = true;

            // _buttonItem
            _buttonItem.Name = "_buttonItem";

            // _Update_now___
            _Update_now___.BackColor = Color.Transparent;
            _Update_now___.BackgroundStyle.CornerType = eCornerType.Square;
            _Update_now___.Font = new Font(FontFamily.GenericSansSerif, 9.75f, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            _Update_now___.Location = new Point(95, 71);
            _Update_now___.Name = "_Update_now___";
            _Update_now___.Size = new Size(155, 18);
            _Update_now___.TabIndex = 4;
            _Update_now___.TextAlignment = StringAlignment.Center;
            _Update_now___.WordWrap = true;
            _Update_now___.Click += new EventHandler(UpdateNow_Click);

            // _timer
            _timer.Interval = 10000;
            _timer.Tick += new EventHandler(Timer_Tick);

            // AlertCustom
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(255, 255, 255);
            BackColor2 = Color.FromArgb(201, 217, 239);
            BorderColor = Color.FromArgb(101, 147, 207);
            CaptionFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
            ClientSize = new Size(280, 95);
            Controls.Add(_Update_now___);
            Controls.Add(_A_new_version_of_RhinoNest_is_available_);
            Controls.Add(_image);
            ForeColor = Color.FromArgb(76, 76, 76);
            Location = new Point(0, 0);
            Name = "AlertCustom";
            Style = eBallonStyle.Office2007Alert;
            TopMost = true;
            Load += new EventHandler(AlertCustom_Load);
            ResumeLayout(false);
        }

        // open the download link and close the alert
        private void UpdateNow_Click(object sender, EventArgs e)
        {
            try
            {
                Uri downloadUri;
                // Only absolute http or https links are launched; a null, relative or other-scheme
                // link fails this check and nothing opens.
                if (Uri.TryCreate(_linkToDownload, UriKind.Absolute, out downloadUri) &&
                    (downloadUri.Scheme == Uri.UriSchemeHttps || downloadUri.Scheme == Uri.UriSchemeHttp))
                {
                    Process.Start(downloadUri.AbsoluteUri);
                }
            }
            catch
            {
            }
            // This runs whether the launch succeeded, was skipped or threw, because the catch
            // above swallows every error.
            Close();
        }

        private void AlertCustom_Load(object sender, EventArgs e)
        {
            // The constructor already set the localized text, so the version lands after it,
            // separated by a space.
            _A_new_version_of_RhinoNest_is_available_.Text = _A_new_version_of_RhinoNest_is_available_.Text + " " + _newVersion;
            // With the 10000 ms interval, the alert closes itself after 10 seconds unless it was
            // clicked first.
            _timer.Enabled = true;
            RhinoApp.SetFocusToMainWindow();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
