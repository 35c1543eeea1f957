/*
 * Settings page control that shows the license owner's details and license status, offers buttons
 * to release the license or open the license manager, and lets the user pick a company logo. The
 * constructor builds the controls and swaps the designer's English captions for localized strings.
 * The Load event then calls AddLicenseInfoToUI, which reads the static LicensingCommands state
 * into the value labels, and both button handlers call it again after they act. A picked logo is
 * only previewed and kept in mLogo until ApplyChange writes it to RhinoNestSettings.CompanyLogo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RhinoNestKernel.Licensing;
using RNLocalization;
using DotNetBar = DevComponents.DotNetBar;

namespace RhinoNest.UI.Settings
{
    public class LicenseControl : UserControl
    {
        /// <summary>
        /// Logo picked in the file dialog but not yet saved; null means nothing was picked since
        /// construction, so ApplyChange leaves the stored setting alone.
        /// </summary>
        private Image mLogo;

        private IContainer components;
        private DotNetBar.ButtonX btnLicMng;
        private DotNetBar.ButtonX GetLicense;
        private DotNetBar.Controls.GroupPanel gpUser;
        private DotNetBar.LabelX lbLicenseTypeCache;
        private DotNetBar.LabelX lbLicenseType;
        private DotNetBar.LabelX lbLicenseStatusCache;
        private DotNetBar.LabelX lbLicenseStatus;
        private DotNetBar.LabelX lbCountryCache;
        private DotNetBar.LabelX lbCountry;
        private DotNetBar.LabelX lbPhoneCache;
        private DotNetBar.LabelX lbPhone;
        private DotNetBar.LabelX lbEmailCache;
        private DotNetBar.LabelX lbCompanyorSchoolCache;
        private DotNetBar.LabelX lbUsernameCache;
        private DotNetBar.LabelX lbEmail;
        private DotNetBar.LabelX lbCompanyorSchool;
        private DotNetBar.LabelX lbUserName;
        private DotNetBar.Controls.GroupPanel gpLogo;
        private PictureBox pbLogo;
        private Panel pnlButtons;

        public LicenseControl()
        {
            // Must run first, because every following line writes to controls it creates and
            // replaces their placeholder captions.
            InitializeComponent();

            mLogo = null;

            lbUserName.Text = Localize.sUser_Name;
            lbCompanyorSchool.Text = Localize.sCompany_or_School;
            lbEmail.Text = Localize.sEmail;
            lbPhone.Text = Localize.sPhone;
            lbCountry.Text = Localize.sCountry;
            lbLicenseType.Text = Localize.sLicense_Type;
            lbLicenseStatus.Text = Localize.sLicense_Status;
            GetLicense.Text = Localize.sRelease_License;
            btnLicMng.Text = Localize.sLicense_Manager;
            gpUser.Text = Localize.sUser_Information;
            gpLogo.Text = Localize.sUser_Logo;
            // Shows the currently saved logo without touching mLogo, so an unchanged logo is never
            // written back.
            pbLogo.BackgroundImage = RhinoNestSettings.CompanyLogo;
            var toolTip = new ToolTip();
            toolTip.SetToolTip(pbLogo, Localize.sSelect_a_new_user_logo_clicking_here_);
        }

        public void AddLicenseInfoToUI()
        {
            // When the license is not valid, only a command-line message is written and the labels
            // keep their old text, which is "-" on first load.
            if (!LicensingCommands.ValidLicense)
            {
                Rhino.RhinoApp.WriteLine($"{Localize.sThereisaproblemoflicense}");
                return;
            }

            lbUsernameCache.Text = LicensingCommands.OrderOwnerInfo.UserName;
            lbCompanyorSchoolCache.Text = LicensingCommands.OrderOwnerInfo.Company;
            lbEmailCache.Text = LicensingCommands.OrderOwnerInfo.Email;
            lbPhoneCache.Text = LicensingCommands.OrderOwnerInfo.Phone;
            // The stored country value is turned into a display name by CountryHelper.
            lbCountryCache.Text = CountryHelper.GetCountryName(LicensingCommands.OrderOwnerInfo.Country);
            
            var message = "";
            // In the valid branch, an evaluation license shows its remaining days and hides the
            // release button. For example, DaysRemain() of 12 puts 12 into the format placeholder.
            // Other licenses run each type check in turn, each writing the same label, so the last
            // check that matches sets the shown type.
            if (LicensingCommands.OrderOwnerInfo.LicIsValid())
            {
                if (LicensingCommands.OrderOwnerInfo.IsEvaluationLic())
                {
                    message = string.Format(Localize.sYour_evaluation_license_is_valid___0__days_remaining,
                        LicensingCommands.OrderOwnerInfo.DaysRemain());
                    if (LicensingCommands.OrderOwnerInfo.IsEvaluationLic())
                        lbLicenseTypeCache.Text = Localize.sEvaluation_License;
                    GetLicense.Visible = false;
                }
                else
                {
                    message = Localize.sYour_license_is_running__Enjoy_RhinoNest_;
                    if (LicensingCommands.OrderOwnerInfo.IsCommercialLic())
                        lbLicenseTypeCache.Text = Localize.sCommercial_License;
                    if (LicensingCommands.OrderOwnerInfo.IsEducationalLic())
                        lbLicenseTypeCache.Text = Localize.sEducational_License;
                    if (LicensingCommands.OrderOwnerInfo.IsLabLic())
                        lbLicenseTypeCache.Text = Localize.sLab_School_License;
                    if (LicensingCommands.OrderOwnerInfo.IsNotForResaleLic())
                        lbLicenseTypeCache.Text = Localize.sNot_for_Resale_License;
                    if (LicensingCommands.OrderOwnerInfo.IsEvaluationLic())
                        lbLicenseTypeCache.Text = Localize.sEvaluation_License;
                    GetLicense.Visible = true;
                }

                // A server license hides the release button in both sub-branches, overriding the
                // true set just above.
                if (LicensingCommands.OrderOwnerInfo.IsServerlic)
                    GetLicense.Visible = false;
            }
            else
            {
                // In the invalid branch the three status checks run in order and each overwrites
                // message, so the last match wins: not activated over invalid key over expired
                // evaluation.
                GetLicense.Visible = false;
                lbLicenseTypeCache.Text = Localize.sNot_available;
                if (LicensingCommands.OrderOwnerInfo.IsEvalExpired())
                    message =
                        Localize
                            .sYour_evaluation_license_is_expired__Please_contact_to_support_ellevel_com_to_extend_it_;
                if (!LicensingCommands.OrderOwnerInfo.LicIsValid())
                    message =
                        Localize
                            .sLicenseInfoControl_AddLicenseInfoToUI_Your_Product_Key_is_invalid__Please_contact_to_support_ellevel_com_to_extend_it_;
                if (LicensingCommands.OrderOwnerInfo.NotActivated())
                    message =
                        Localize
                            .sYour_license_is_not_activated__Please_click_on_License_Manager_to_activate_it_;
            }

            // If no case above set a message, the status label is cleared to an empty string.
            lbLicenseStatusCache.Text = message;
        }

        /// <summary>
        /// ReleaseLicense reports success through its return value and failure text through
        /// errorMessage, so the box shows either the confirmation or that text. The labels are then
        /// refreshed to show the new state.
        /// </summary>
        private void GetLicense_Click(object sender, EventArgs e)
        {
            MessageBox.Show(LicensingCommands.OrderOwnerInfo.ReleaseLicense(out var errorMessage)
                ? Localize.sYour_license_has_been_released_
                : errorMessage, Localize.AplicationTitle);
            AddLicenseInfoToUI();
        }

        /// <summary>
        /// Opens the license setup dialog modally over the Rhino main window. Its result is not
        /// checked, and the labels are refreshed whatever the user did there.
        /// </summary>
        private void btnLicMng_Click(object sender, EventArgs e)
        {
            var setupDlg = new LicenseSetupDlg();
            if (!setupDlg.Visible)
            {
                var res = setupDlg.ShowDialog(Rhino.RhinoApp.MainWindow());
            }
            AddLicenseInfoToUI();
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so the labels fill when the control is first
        /// shown.
        /// </summary>
        private void LicenseControl_Load(object sender, EventArgs e)
        {
            AddLicenseInfoToUI();
        }

        /// <summary>
        /// Lets the user choose one existing image file, then previews it and holds it in mLogo.
        /// Cancelling changes nothing, and nothing is saved until ApplyChange.
        /// </summary>
        private void Picture_Click(object sender, EventArgs e)
        {
            var openFile = new OpenFileDialog()
            {
                CheckFileExists = true,
                Filter = Localize.sImage_Files____png____jpg____png___jpg,
                Multiselect = false,
            };
            if (openFile.ShowDialog(Rhino.RhinoApp.MainApplicationWindow) == DialogResult.OK)
            {
                var image = Image.FromFile(openFile.FileName);
                pbLogo.BackgroundImage = image;
                mLogo = image;
            }
        }

        /// <summary>
        /// Commits a picked logo to the settings; it returns true in every case.
        /// </summary>
        internal bool ApplyChange()
        {
            if (mLogo != null) RhinoNestSettings.CompanyLogo = mLogo;
            return true;
        }

        /// <summary>
        /// Disposes the components container when disposing, then lets the base class dispose the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shared look for both group panels: a 90-degree gradient between the two panel background
        /// colors, a 1-pixel solid border on all sides, corners rounded at diameter 4, and a title
        /// centered at the top. Corners switch to square on mouse over and mouse down.
        /// </summary>
        private static void SetupGroupPanelStyle(DotNetBar.Controls.GroupPanel panel)
        {
            panel.Style.BackColor2SchemePart = DotNetBar.eColorSchemePart.PanelBackground2;
            panel.Style.BackColorGradientAngle = 90;
            panel.Style.BackColorSchemePart = DotNetBar.eColorSchemePart.PanelBackground;
            panel.Style.BorderBottom = DotNetBar.eStyleBorderType.Solid;
            panel.Style.BorderBottomWidth = 1;
            panel.Style.BorderColorSchemePart = DotNetBar.eColorSchemePart.PanelBorder;
            panel.Style.BorderLeft = DotNetBar.eStyleBorderType.Solid;
            panel.Style.BorderLeftWidth = 1;
            panel.Style.BorderRight = DotNetBar.eStyleBorderType.Solid;
            panel.Style.BorderRightWidth = 1;
            panel.Style.BorderTop = DotNetBar.eStyleBorderType.Solid;
            panel.Style.BorderTopWidth = 1;
            panel.Style.CornerDiameter = 4;
            panel.Style.CornerType = DotNetBar.eCornerType.Rounded;
            panel.Style.TextAlignment = DotNetBar.eStyleTextAlignment.Center;
            panel.Style.TextColorSchemePart = DotNetBar.eColorSchemePart.PanelText;
            panel.Style.TextLineAlignment = DotNetBar.eStyleTextAlignment.Near;
            panel.StyleMouseDown.CornerType = DotNetBar.eCornerType.Square;
            panel.StyleMouseOver.CornerType = DotNetBar.eCornerType.Square;
        }

        /// <summary>
        /// When valueStyle is true the label gets a bold italic 8.25 pt font in the default family.
        /// This marks the "-" value labels that AddLicenseInfoToUI fills, while caption labels keep
        /// the default font.
        /// </summary>
        private static void SetupLabel(DotNetBar.LabelX label, string name, Point location, Size size, int tabIndex,
            string text, bool valueStyle)
        {
            label.BackColor = Color.Transparent;
            label.BackgroundStyle.CornerType = DotNetBar.eCornerType.Square;
            if (valueStyle)
                label.Font = new Font(DefaultFont.FontFamily, 8.25F, FontStyle.Bold | FontStyle.Italic,
                    GraphicsUnit.Point, 0);
            label.Location = location;
            label.Name = name;
            label.Size = size;
            label.TabIndex = tabIndex;
            label.Text = text;
            label.WordWrap = true;
        }

        /// <summary>
        /// Builds the layout from top to bottom: the user info group, the button panel at y 249,
        /// then the logo group at y 298. Captions sit at x 12 and values at x 135, on rows 22 px
        /// apart (3, 25, 47 … 113). The status value is 75 px tall with text aligned to the top so
        /// wrapped text reads downward. Layout is suspended during setup, and Dpi scaling from a 96
        /// base resizes everything on higher-DPI screens.
        /// </summary>
        private void InitializeComponent()
        {
            btnLicMng = new DotNetBar.ButtonX();
            GetLicense = new DotNetBar.ButtonX();
            gpUser = new DotNetBar.Controls.GroupPanel();
            lbLicenseTypeCache = new DotNetBar.LabelX();
            lbLicenseType = new DotNetBar.LabelX();
            lbLicenseStatusCache = new DotNetBar.LabelX();
            lbLicenseStatus = new DotNetBar.LabelX();
            lbCountryCache = new DotNetBar.LabelX();
            lbCountry = new DotNetBar.LabelX();
            lbPhoneCache = new DotNetBar.LabelX();
            lbPhone = new DotNetBar.LabelX();
            lbEmailCache = new DotNetBar.LabelX();
            lbCompanyorSchoolCache = new DotNetBar.LabelX();
            lbUsernameCache = new DotNetBar.LabelX();
            lbEmail = new DotNetBar.LabelX();
            lbCompanyorSchool = new DotNetBar.LabelX();
            lbUserName = new DotNetBar.LabelX();
            gpLogo = new DotNetBar.Controls.GroupPanel();
            pbLogo = new PictureBox();
            pnlButtons = new Panel();
            gpUser.SuspendLayout();
            gpLogo.SuspendLayout();
            ((ISupportInitialize)pbLogo).BeginInit();
            pnlButtons.SuspendLayout();
            SuspendLayout();

            btnLicMng.AccessibleRole = AccessibleRole.PushButton;
            btnLicMng.Anchor = AnchorStyles.Top;
            btnLicMng.ColorTable = DotNetBar.eButtonColor.OrangeWithBackground;
            btnLicMng.Location = new Point(4, 4);
            btnLicMng.Name = "btnLicMng";
            btnLicMng.Size = new Size(165, 30);
            btnLicMng.Style = DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            btnLicMng.TabIndex = 45;
            btnLicMng.Text = "License Manager";
            btnLicMng.Click += btnLicMng_Click;

            GetLicense.AccessibleRole = AccessibleRole.PushButton;
            GetLicense.Anchor = AnchorStyles.Top;
            GetLicense.ColorTable = DotNetBar.eButtonColor.OrangeWithBackground;
            GetLicense.Location = new Point(173, 4);
            GetLicense.Name = "GetLicense";
            GetLicense.Size = new Size(173, 30);
            GetLicense.Style = DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            GetLicense.TabIndex = 44;
            GetLicense.Text = "Release License";
            GetLicense.Click += GetLicense_Click;

            gpUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpUser.CanvasColor = SystemColors.Control;
            gpUser.ColorSchemeStyle = DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            gpUser.Controls.Add(lbLicenseTypeCache);
            gpUser.Controls.Add(lbLicenseType);
            gpUser.Controls.Add(lbLicenseStatusCache);
            gpUser.Controls.Add(lbLicenseStatus);
            gpUser.Controls.Add(lbCountryCache);
            gpUser.Controls.Add(lbCountry);
            gpUser.Controls.Add(lbPhoneCache);
            gpUser.Controls.Add(lbPhone);
            gpUser.Controls.Add(lbEmailCache);
            gpUser.Controls.Add(lbCompanyorSchoolCache);
            gpUser.Controls.Add(lbUsernameCache);
            gpUser.Controls.Add(lbEmail);
            gpUser.Controls.Add(lbCompanyorSchool);
            gpUser.Controls.Add(lbUserName);
            gpUser.DisabledBackColor = Color.Empty;
            gpUser.Location = new Point(6, 3);
            gpUser.Name = "gpUser";
            gpUser.Size = new Size(351, 239);
            SetupGroupPanelStyle(gpUser);
            gpUser.TabIndex = 43;
            gpUser.Text = "User Information";

            SetupLabel(lbLicenseTypeCache, "lbLicenseTypeCache", new Point(135, 113), new Size(487, 16), 40, "-", true);
            SetupLabel(lbLicenseType, "lbLicenseType", new Point(12, 113), new Size(92, 16), 39, "License Type", false);
            lbLicenseStatusCache.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SetupLabel(lbLicenseStatusCache, "lbLicenseStatusCache", new Point(135, 138), new Size(195, 75), 38, "-", true);
            lbLicenseStatusCache.TextLineAlignment = StringAlignment.Near;
            SetupLabel(lbLicenseStatus, "lbLicenseStatus", new Point(12, 138), new Size(92, 16), 37, "License Status", false);
            SetupLabel(lbCountryCache, "lbCountryCache", new Point(135, 91), new Size(487, 16), 36, "-", true);
            SetupLabel(lbCountry, "lbCountry", new Point(12, 91), new Size(92, 16), 35, "Country", false);
            SetupLabel(lbPhoneCache, "lbPhoneCache", new Point(135, 69), new Size(487, 16), 34, "-", true);
            SetupLabel(lbPhone, "lbPhone", new Point(12, 69), new Size(92, 16), 33, "Phone", false);
            SetupLabel(lbEmailCache, "lbEmailCache", new Point(135, 47), new Size(487, 16), 32, "-", true);
            SetupLabel(lbCompanyorSchoolCache, "lbCompanyorSchoolCache", new Point(135, 25), new Size(487, 16), 31, "-", true);
            SetupLabel(lbUsernameCache, "lbUsernameCache", new Point(135, 3), new Size(487, 16), 30, "-", true);
            SetupLabel(lbEmail, "lbEmail", new Point(12, 47), new Size(92, 16), 28, "Email", false);
            SetupLabel(lbCompanyorSchool, "lbCompanyorSchool", new Point(12, 25), new Size(114, 16), 27, "Company or School", false);
            SetupLabel(lbUserName, "lbUserName", new Point(12, 3), new Size(92, 16), 26, "User Name", false);

            gpLogo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpLogo.CanvasColor = SystemColors.Control;
            gpLogo.ColorSchemeStyle = DotNetBar.eDotNetBarStyle.Office2007;
            gpLogo.Controls.Add(pbLogo);
            gpLogo.DisabledBackColor = Color.Empty;
            gpLogo.Location = new Point(6, 298);
            gpLogo.Name = "gpLogo";
            gpLogo.Size = new Size(351, 150);
            SetupGroupPanelStyle(gpLogo);
            gpLogo.TabIndex = 46;
            gpLogo.Text = "User Logo";

            pbLogo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pbLogo.BackgroundImageLayout = ImageLayout.Zoom;
            pbLogo.Location = new Point(3, 3);
            pbLogo.Name = "pbLogo";
            pbLogo.Size = new Size(337, 123);
            pbLogo.TabIndex = 0;
            pbLogo.TabStop = false;
            pbLogo.Click += Picture_Click;

            pnlButtons.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pnlButtons.Controls.Add(btnLicMng);
            pnlButtons.Controls.Add(GetLicense);
            pnlButtons.Location = new Point(3, 249);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.Size = new Size(351, 37);
            pnlButtons.TabIndex = 47;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(pnlButtons);
            Controls.Add(gpLogo);
            Controls.Add(gpUser);
            Name = "LicenseControl";
            Size = new Size(364, 544);
            Load += LicenseControl_Load;
            gpUser.ResumeLayout(false);
            gpLogo.ResumeLayout(false);
            ((ISupportInitialize)pbLogo).EndInit();
            pnlButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
