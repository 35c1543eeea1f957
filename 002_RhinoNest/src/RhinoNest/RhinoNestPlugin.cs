/*
 * Hosts the nesting plug-in inside Rhino and wires together its folders, licensing, usage history
 * and update check. The constructor registers the single instance and derives per-user folders,
 * and OnLoad then prepares those folders, registers the panel, hooks command starts, starts the
 * update check and creates the license manager. Every command from this plug-in passes through the
 * license check before its English name is added to a history list. At shutdown, that history is
 * sent as analytics. Options pages and license validation share the same license manager, so it
 * has to exist before they run.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AccountManager.UI;
using ButtonEffects;
using RhinoNestKernel;
using IXVANOR;
using IXVANOR.Analytics;
using IXVANOR.NetUtils.Api;
using IXVANOR.Product;
using IXVANOR.Updater;
using IXVANOR.UI;
using IXVANORRhino.UI;
using RhinoNest.UI.Panels;
using RNLocalization;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI;
using Command = Rhino.Commands.Command;

#endregion


namespace RhinoNest
{
    /// <summary>
    /// Rhino creates one instance of this class, and the static ThePlugin property exposes it to
    /// the rest of the code.
    /// </summary>
    public class RhinoNestPlugin : PlugIn
    {
        private const string BackupFolder = @"Northwind Works\RhinoNestRhino6\4\";
        internal LicenseManager licensing;
        /// <summary>
        /// Holds the English names of commands run in this session; it is emptied each time it is
        /// sent.
        /// </summary>
        private List<string> _commandsHistory;
        private ObjectManager _objectManager;
        private static RhinoNestPlugin _thePlugin;

        private string _parametersFolder;
        private IxvanorProduct _product;
        private string _settingsFolder;
        private string _userFolder;
        /// <summary>
        /// Ensures the packaging dialog is shown only until licensing succeeds after one of its
        /// showings.
        /// </summary>
        private bool _showPackagingDialog = true;

        public RhinoNestPlugin()
        {
            // Setting the static instance first makes it available before any other initialisation
            // runs.
            ThePlugin = this;
            _commandsHistory = new List<string>();

            var assembly = Assembly.GetExecutingAssembly();
            // Takes the product identity from the executing assembly's name and version.
            Product = new IxvanorProduct(assembly.GetName().Name, assembly.GetName().Version.ToString());
            var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);


            // Roaming per-user application data is the root for all of the plug-in's files;
            // Settings and Parameters are subfolders beneath it.
            UserFolder = Path.Combine(appDataFolder, @"Northwind Works\RhinoNest4\");

            SettingsFolder = Path.Combine(UserFolder, @"Settings\");


            ParametersFolder = Path.Combine(UserFolder, @"Parameters\");
        }

        public static RhinoNestPlugin ThePlugin
        {
            get { return _thePlugin; }
            private set { _thePlugin = value; }
        }

        /// <summary>
        /// The plug-in is loaded on first use of its commands or when the Options dialog opens, not
        /// at Rhino startup.
        /// </summary>
        public override PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeededOrOptionsDialog;


        public string ParametersFolder
        {
            get { return _parametersFolder; }
            private set { _parametersFolder = value; }
        }

        public IxvanorProduct Product
        {
            get { return _product; }
            private set { _product = value; }
        }

        public string SettingsFolder
        {
            get { return _settingsFolder; }
            private set { _settingsFolder = value; }
        }

        public string UserFolder
        {
            get { return _userFolder; }
            private set { _userFolder = value; }
        }

        internal ObjectManager Objects
        {
            get
            {
                // Creates the manager lazily on first access, so after ResetObjectManager the next
                // read builds a fresh one.
                if (_objectManager == null) _objectManager = new ObjectManager();
                return _objectManager;
            }
        }

        public void TryToGetZooLicense()
        {
            // Reads the serial number from both the current-user and the machine-wide registry; a
            // missing value is normalised to an empty string so the comparisons below never see
            // null.
            var serialNumber = Register.LoadOnCu("RhinoNest4", "SerialNumber");
            var serialNumberLM = Register.LoadOnLm("RhinoNest4", "SerialNumber");


            if (string.IsNullOrEmpty(serialNumber))
                serialNumber = string.Empty;
            if (string.IsNullOrEmpty(serialNumberLM))
                serialNumberLM = string.Empty;


            // Because && binds tighter than ||, a current-user value of "ZOO" always leads to
            // GetLicense. A machine value of "ZOO" does so only when the user value is not "T2D".
            // For example, user "T2D" with machine "ZOO" takes the ReturnLicense branch.
            if (serialNumber == "ZOO" || serialNumberLM == "ZOO" && serialNumber != "T2D"
            )
            {
                var getLicense = GetLicense(LicenseBuildType.Release, ValidateProductLicense,
                    ValidateProductLicenseChanged);
            }
            else
            {
                var returnLicense = ReturnLicense();
            }
        }

        private void ValidateProductLicenseChanged(LicenseLeaseChangedEventArgs e, out Icon icon)
        {
            // Only supplies the plug-in icon for the lease-change notification; the event
            // arguments are not inspected.
            icon = ImageResources.RhinoNest;
        }

        internal void ResetObjectManager()
        {
            _objectManager = null;
        }

        /// <summary>
        ///     Called when the plug-in is being loaded.
        /// </summary>
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            // Any failure from the base loader is returned unchanged, and none of the setup below
            // runs in that case.
            var loadReturnCode = base.OnLoad(ref errorMessage);
            if (loadReturnCode != LoadReturnCode.Success)
                return loadReturnCode;

            LocalizeModule.SetCurrentCulture(AppearanceSettings.LanguageIdentifier);

            // The backup toolbar is only copied on first run, when the user folder does not exist
            // yet. It is copied from the Backup folder next to the assembly and opened only if
            // Rhino has not already opened that path.
            if (!Directory.Exists(UserFolder))
            {
                Directory.CreateDirectory(UserFolder);

                var backupToolbarPath = Path.Combine(UserFolder, "RhinoNest4_backup.rui");
                var assemblyFolder =
                    System.Reflection.Assembly.GetExecutingAssembly().Location;
                assemblyFolder = Path.GetDirectoryName(assemblyFolder);
                if (assemblyFolder != null)
                {
                    var backupToolbarPathSource = Path.Combine(assemblyFolder, @"Backup\", "RhinoNest4_backup.rui");

                    if (!File.Exists(backupToolbarPath))
                        if (File.Exists(backupToolbarPathSource))
                        {
                            File.Copy(backupToolbarPathSource, backupToolbarPath, true);

                            if (RhinoApp.ToolbarFiles.FindByPath(backupToolbarPath) == null)
                                RhinoApp.ToolbarFiles.Open(backupToolbarPath);
                        }
                }
            }

            if (!Directory.Exists(SettingsFolder)) Directory.CreateDirectory(SettingsFolder);

            // Sets formatting culture to en-US after the localisation culture has been chosen from
            // Rhino's language setting.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");


            LogoStore.Load();


            Panels.RegisterPanel(this, typeof(PanelCommands), Localize.sRhinoNest, ImageResources.RhinoNest);

            // Subscribing here means every later command start goes through Command_BeginCommand.
            Command.BeginCommand += Command_BeginCommand;
            DoUpdateCheckAsync();
            // Creates the license manager and runs the first license check. OptionsDialogPages,
            // UpdateZooLicense and SaveCommandsHistoryAsync all dereference it.
            PluginReferenceCreate();


            return loadReturnCode;
        }

        protected override void OnShutdown()
        {
            // Starts sending the history without waiting for it, then lets the base shutdown
            // continue.
            SaveCommandsHistoryAsync();
            base.OnShutdown();
        }


        protected override void OptionsDialogPages(List<OptionsDialogPage> pages)
        {
            var analyticsText = StringTable.GetString(2052);

            // The license page receives UpdateZooLicense and TryToGetZooLicense as callbacks, and
            // the analytics page is nested beneath it.
            var licensePage = new OptionsPage(StringTable.GetString(2143),
                new LicenseOptionsUC(licensing, ImageResources.RN_LOGO, analyticsText, UpdateZooLicense,
                    TryToGetZooLicense, StringTable.GetString(1409)), false);

            licensePage.Children.Add(new OptionsPage(StringTable.GetString(2176),
                new PanelAnalyticsControl(this), false));

            pages.Add(licensePage);
        }

        private void UpdateZooLicense()
        {
            // When already licensed, the only possible step is the packaging dialog, and the
            // method returns either way.
            if (licensing.IsLicensed())
            {
                if (licensing.NeedsPackaging() && _showPackagingDialog)
                {
                    DialogHost.ShowModal(new PackagingDialog(licensing, ImageResources.packaging_rhinonest));
                    if (licensing.IsLicensed())
                        _showPackagingDialog = false;
                }
                return;
            }

            var product = new IxvanorProduct(StringTable.GetString(1409), Version);
            // Opens the select dialog in license-selection mode if the user is logged in,
            // otherwise in login mode.
            var mode = licensing.IsLoggedIn() ? LicenseDialogMode.SelectLicense : LicenseDialogMode.Login;
            var selectDialog = new LicenseSelectDialog(licensing, product, mode,
                ImageResources.SELECT_LICENSE_RHINONEST_LOGO);

            DialogHost.ShowModal(selectDialog);
            if (licensing.IsLicensed())
                return;

            // If still unlicensed after the select dialog and the user is logged in, the packaging
            // dialog is offered while the flag allows it.
            if (licensing.IsLoggedIn())
            {
                if (!licensing.IsLicensed() && _showPackagingDialog)
                    DialogHost.ShowModal(new PackagingDialog(licensing, ImageResources.packaging_rhinonest));

                if (licensing.IsLicensed())
                    _showPackagingDialog = false;
            }
        }

        private void Command_BeginCommand(object sender, CommandEventArgs e)
        {
            // Only commands whose plug-in name matches this plug-in are checked and recorded;
            // commands from other plug-ins are ignored.
            if (e.CommandPluginName == Name)
            {
                UpdateZooLicense();

                _commandsHistory?.Add(e.CommandEnglishName);
            }
        }

        private void PluginReferenceCreate()
        {
            var productInfo = ProductInfo.Default2;

            licensing = new LicenseManager(productInfo, new IxvanorProduct(productInfo.ApplicationName, Version));

            TryToGetZooLicense();
        }

        /// <summary>
        ///     Sends the history of used commands.
        /// </summary>
        private async void SaveCommandsHistoryAsync()
        {
            // Nothing is sent when no command ran. Otherwise the request is built with serial
            // number 0 from the license manager and the active skin, and the list is then cleared.
            if (_commandsHistory.Count > 0)
            {
                var data = new DataAnalyticsRequest(Product, licensing.GetSerialNumber(0),
                    Skin.ActiveSkin.ToString(), _commandsHistory);
                _commandsHistory.Clear();

                await IxvanorAnalytics.SendAnalytics(2, data, null);
            }
        }

        /// <summary>
        ///     Starts the check for a newer version.
        /// </summary>
        private void DoUpdateCheckAsync()
        {
            try
            {
                // The check runs unless the CheckDailyUpdates setting is false; the Beta setting,
                // default false, selects which channel string is sent with Rhino's major version.
                var checkDailyUpdates = Settings.GetBool("CheckDailyUpdates", true);
                if (checkDailyUpdates)
                {
                    var isBetaChecked = Settings.GetBool("Beta", false);

                    var data =
                        new DataUpdaterRequest(Product,
                            isBetaChecked ? StringTable.GetString(2266) : StringTable.GetString(2253), RhinoApp.Version.Major);

                    // The result arrives through UpdateCheckCallback, and any exception thrown
                    // while starting the check is swallowed so loading continues.
                    var response = IxvanorUpdater.CheckUpdates(4, data, UpdateCheckCallback);
                }
            }
            catch (Exception)
            {
            }
        }


        private void UpdateCheckCallback(ResponseParser<DataUpdaterResponse> r)
        {
            // An alert is shown only when the result is "ok" and a newer version is reported; it
            // is parented to Rhino's main window.
            if (r.Result == "ok")
                if (r.Data.NewVersionAvailable)
                {
                    var Results = r.Data;

                    var alertCustom = new AlertCustom(Results.Product, ImageResources.RhinoNestIcon60, Results.Url);
                    alertCustom.Show(NativeWindow.FromHandle((IntPtr) RhinoApp.MainWindowHandle()));
                }
        }

        private ValidateResult ValidateProductLicense(string key, out LicenseData data)
        {
            // The out data is always assigned, so callers get an empty LicenseData on failure.
            data = new LicenseData();
            if (string.IsNullOrEmpty(key))
                return ValidateResult.ErrorShowMessage;
            var parts = key.Split(';');
            // A key must split into exactly four ';'-separated fields. For "a;b;c;d", serialNumber
            // is "a", firstName is "b" and exoticKey is "c".
            if (parts.Length != 4)
                return ValidateResult.ErrorShowMessage;

            data.ProductLicense = key;
            data.SerialNumber   = LicenseKeyParser.GetSerialNumber(key);
            // Title, build type, count, missing expiry and icon are fixed values and are not taken
            // from the key.
            data.LicenseTitle   = "Rhino Non-Commercial License";
            data.BuildType      = LicenseBuildType.Release;
            data.LicenseCount   = 1;
            data.DateToExpire   = null;
            data.ProductIcon    = ImageResources.RhinoNest;

            var serialNumber = parts[0];
            var firstName    = parts[1];
            var exoticKey    = parts[2];

            licensing.SetLicenseData(serialNumber, firstName, exoticKey);

            return ValidateResult.Success;
        }
    }
}
