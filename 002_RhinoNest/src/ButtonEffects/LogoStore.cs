/*
 * Keeps one shared logo image in a static field. Assigning Logo saves it as a PNG in the plugin's
 * settings folder and records that file's path through a register call. Load reads the recorded
 * path back and decodes the file, or uses a built-in resource image when the file is missing.
 */
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Drawing.Imaging;

namespace ButtonEffects
{
    internal class LogoStore
    {
        public const string SharedFolderPath = "\\\\RhinoNestRhino6\\\\4\\\\";
        private const string UserLogoKey = "UserLogo";
        private static System.Drawing.Image logo;

        public static System.Drawing.Image Logo
        {
            get { return LogoStore.logo; }
            set
            {
                // The same file name is used every time, so each new logo replaces the previous
                // one.
                string RhinoNestUserLogoFile = Path.Combine(RhinoNest.RhinoNestPlugin.ThePlugin.SettingsFolder, StringTable.GetString(1899));
                if (File.Exists(RhinoNestUserLogoFile))
                {
                    File.Delete(RhinoNestUserLogoFile);
                }
                LogoStore.logo = value;
                LogoStore.logo.Save(RhinoNestUserLogoFile, ImageFormat.Png);
                IXVANOR.Register.SaveOnCu(StringTable.GetString(1924), StringTable.GetString(1969), RhinoNestUserLogoFile);
            }
        }
        public static void Load()
        {
            string imagefilename = IXVANOR.Register.LoadOnCu(StringTable.GetString(1924), StringTable.GetString(1969));
            // Reading all the bytes first closes the file before decoding, so the Logo setter can
            // delete it later.
            LogoStore.logo = File.Exists(imagefilename) ? System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(imagefilename))) : ImageResources.RN_LOGO;
        }

    }
}
